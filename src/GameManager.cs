using WelbeVel;

public class GameManager : Singleton<GameManager>
{
    public Mission mission;
    public CarPlayer currentCar;
    public CarPlayer currentTruck;

    void Start()
    {
        GameHud.instance.timerUI.time = mission.missionTime;
        GameHud.instance.SetGearShiftArrow(mission.startGearSiftArrow);
        GameHud.instance.parkTimer.onComplete = ParkSpotCompleted;
        mission.SpawnPlayer();
        mission.gameObject.SetActive(true);
    }

    void ParkSpotCompleted()
    {
        if (mission.ActivateNextParkSpot())
            GameData.instance.AddMoney(mission.reward);
    }
}
