/*
 * A parking target that judges a vehicle tagged "Car" or "Truck" while it is inside the trigger.
 * Facing the same way and covering every hit box is a good park; anything else is a bad one, and
 * leaving resets the spot. Each outcome recolors the spot's meshes, shows or hides the parking
 * text and camera help, and drives the HUD's ParkTimer. A good park in gear 0 starts the
 * countdown, and facing the wrong way shows the wrong-parking sprite. Spots start disabled, and
 * Mission enables them one at a time.
 */
using UnityEngine;

public class ParkSpot : MonoBehaviour {

    public ParkHitBox[] ParkHitBox;
    public MeshRenderer[] meshRenderer;
    public GameObject ParkingText;

    ParkTimer timer;

    public bool carPark;
    public bool inTrailer;

    public Color goodParkedColor = Color.green;
    public Color badParkedColor = Color.yellow;
    public Color notParkedColor = Color.red;

	void OnTriggerStay(Collider other)
	{
        //Check if player
		if (other.tag == "Car" || other.tag == "Truck")
		{
            GameHud.instance.SetSpotfinder(false);
            // A positive dot product means the forward directions are less than 90 degrees apart.
            // A vehicle turned 60 degrees still counts as facing the right way; at 120 degrees it
            // is the wrong direction.
            if (Vector3.Dot(other.transform.rotation * Vector3.forward, transform.rotation * Vector3.forward) > 0){
                foreach (var pHit in ParkHitBox)
                {
                    // Any unflagged box means part of the spot is uncovered. That is a bad park
                    // without the wrong-direction flag, so the timer is hidden.
                    if (pHit.isTriggerd == false)
                    {
                        BadParked(other, false);
                        return;
                    }
                }
                GoodParked(other);
            }
            else {
                BadParked(other, true);
            }		
		}
	}

    void Awake () {
        // Resets the visuals before the object hides itself. This relies on GameHud.instance
        // existing, since NotParked calls ToggleCameraHelp.
        NotParked();
        gameObject.SetActive(false);
    }

    void Start () {
        GetParkTimer();
    }

    void GetParkTimer()
    {
        // The HUD may not exist yet, so each state method fetches the timer again.
        if (GameHud.instance) {
            timer = GameHud.instance.parkTimer;
        }
    }

    void OnEnable()
    {
        // Every time the spot is shown again, it goes back to the not-parked color with the
        // silhouette at full alpha.
        SetParkSpotColor(notParkedColor);
        SetParkSpotSilouette(notParkedColor, 1f);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Car" || other.tag == "Truck")
        {
            GameHud.instance.SetSpotfinder(true);
            GameHud.instance.ToggleCameraHelp(false);
            NotParked();
        }
    }

    protected virtual void OnDrawGizmos()
    {
        DebugExtension.DrawArrow(transform.position, transform.rotation * Vector3.forward, Color.green);
        Matrix4x4 cubeTransform = Matrix4x4.TRS(transform.position + new Vector3(0f, 0.5f, 0f), transform.rotation, Vector3.one);
       
        DebugExtension.DebugLocalCube(cubeTransform, new Vector3(2,1,4), Color.green, Vector3.zero, 0f, true);
    }

    public void SetParkSpotColor(Color color)
    {
        if (meshRenderer == null)
            return;
        foreach(MeshRenderer mesh in meshRenderer)
        {
            // sharedMaterial edits the material asset itself, so every renderer using that
            // material changes color together.
            mesh.sharedMaterial.SetColor("_Color", color);
            mesh.sharedMaterial.SetColor("_Color2", color);
            mesh.sharedMaterial.SetColor("_Color3", color);
        }
    }

    public void SetParkSpotSilouette(Color silouette, float alpha)
    {
        if (meshRenderer == null)
            return;
        foreach (MeshRenderer mesh in meshRenderer)
        {
            // Multiplying by alpha scales all four channels; with alpha 0.5, red (1,0,0,1) becomes
            // (0.5,0,0,0.5).
            mesh.sharedMaterial.SetColor("_Color3", silouette * alpha);
        }
    }

	protected virtual void GoodParked(Collider other)
	{
        GetParkTimer();
        SetParkSpotColor(goodParkedColor);
        ParkingText.SetActive(false);

        // The gear is read from the vehicle GameManager currently drives, not from the collider
        // that entered.
        AxisCarController carController = GameManager.instance.currentCar.axisCarController;

		// StartTimer ignores calls while it is already counting, so calling it on every
		// OnTriggerStay keeps a single countdown running.
		if (carController.inputGear == 0)
        {
            if (timer != null)
            {
                timer.gameObject.SetActive(true);
                timer.StartTimer();
            }
		}
		else
        {
            if (timer != null)
            {
                // Deactivating the timer also stops it, through ParkTimer.OnDisable calling
                // StopTimer.
                timer.gameObject.SetActive(false);
            }
            GameHud.instance.SetGearShiftArrow(0);
            GameHud.instance.ToggleCameraHelp(false);
        }
	}

    protected virtual void BadParked(Collider other, bool wrongDirection)
    {
        GetParkTimer();
        if (timer != null)
        {
            if (wrongDirection)
            {
                timer.gameObject.SetActive(true);
                // WrongParking swaps in the wrong-parking sprite and stops any countdown.
                timer.WrongParking();
            }
            else
            {
                timer.gameObject.SetActive(false);
            }
        }
        GameHud.instance.DisableGearShiftArrow();
        GameHud.instance.ToggleCameraHelp(true);
        SetParkSpotColor(badParkedColor);
        ParkingText.SetActive(false);
    }

    protected virtual void NotParked()
	{
        GetParkTimer();
        SetParkSpotColor(notParkedColor);
        ParkingText.SetActive(true);
        GameHud.instance.ToggleCameraHelp(false);
        if (timer != null)
        {
            timer.gameObject.SetActive(false);
        }
    }
}
