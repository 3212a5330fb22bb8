using UnityEngine;

namespace WelbeVel
{
    public class AchievementsManager : Singleton<AchievementsManager>
    {
        public enum AchievementsType { BuyIAP, ParkCar }

        public void ProgressAchievement(AchievementsType type, int steps)
        {
            ProgressAchievement(type, steps, false);
        }

        public void ProgressAchievement(AchievementsType type, int steps, bool saveNow)
        {
            PlayerPrefs.SetInt("achievement" + type, PlayerPrefs.GetInt("achievement" + type) + steps);
            if (saveNow)
                PlayerPrefs.Save();
        }
    }
}
