using UnityEngine;
using UnityEngine.UI;
using WelbeVel;

public class GameHud : Singleton<GameHud>
{
    public Text objectiveText;
    public SpotFinder spotFinder;
    public GameObject cameraHelp;
    public ParkTimer parkTimer;
    public TimerUI timerUI;
    public Image gearShiftArrow;
    // The hint's picture for each gear, pointing at that gear.
    public Sprite[] gearShiftSprites;

    public void ObjectiveProgress(int done, int total)
    {
        objectiveText.text = done + "/" + total;
    }

    public void SetSpotTarget(Transform target)
    {
        spotFinder.worldObject = target;
    }

    public void SetSpotfinder(bool show)
    {
        spotFinder.gameObject.SetActive(show);
    }

    public void ToggleCameraHelp(bool show)
    {
        cameraHelp.SetActive(show);
    }

    public void SetGearShiftArrow(int gear)
    {
        gearShiftArrow.sprite = gearShiftSprites[gear];
        gearShiftArrow.gameObject.SetActive(true);
    }

    public void DisableGearShiftArrow()
    {
        gearShiftArrow.gameObject.SetActive(false);
    }
}
