/*
 * Runs one parking mission. It spawns the selected truck, the trailer and the car that truck
 * carries, then goes through missionSettings in order, showing one park spot at a time and
 * switching which vehicle the player drives. Every entry without carParking is given the trailer's
 * first park spot. ActivateNextParkSpot records the time for the finished spot and returns true
 * when none remain. It depends on SpawnPlayer having created the trailer and the car.
 */
using UnityEngine;
using DG.Tweening;
using WelbeVel;

public class Mission : MonoBehaviour {

	public float missionTime;
	public float recordTime;
	public int reward = 500;
	public int startGearSiftArrow = 3;
	public SpawnPoint spawnPoint;
	public TruckSpawnPoint truckSpawnPoint;
	bool carInTruck;
	public MissionSettings[] missionSettings;
	/// <summary>
	/// Binds the car to the trailer body after a spot marked inTrailer is finished.
	/// </summary>
	FixedJoint carJoint;

	[HideInInspector]
	public CarPlayer currentTruck;
	[HideInInspector]
	public CarPlayer currentCar;


	TrailerController trailerController;
	[System.NonSerialized]
	public ParkSpotInfo[] parkSpotsInfo;

	[System.NonSerialized]
	public int currentParkSpotIndex;

	public ParkSpot currentParkSpot
	{
		get {
			return missionSettings [currentParkSpotIndex].parkspot;
		}
	}

	public void Awake()
	{
		// The mission starts inactive, so Start runs only once something activates it.
		gameObject.SetActive (false);
		// Resize allocates the array when it is null, and the loop gives each slot a fresh object.
		System.Array.Resize (ref parkSpotsInfo, missionSettings.Length);

		for (int i = 0; i < missionSettings.Length; i++) {
			parkSpotsInfo [i] = new ParkSpotInfo ();
		}


	}

	void Start()
	{	
		GameHud.instance.ObjectiveProgress (currentParkSpotIndex, missionSettings.Length);
		GameHud.instance.SetSpotTarget (missionSettings [currentParkSpotIndex].parkspot.transform);
	}

	public void SpawnPlayer()
    {
		if (GameManager.instance.currentCar != null)   
			Destroy(GameManager.instance.currentCar.gameObject);


		// The truck prefab is chosen by the stored car index into GameData.cars.
		currentTruck = Instantiate (GameData.instance.cars[GameData.instance.currentCarNumber], truckSpawnPoint.transform.position, truckSpawnPoint.transform.rotation);
        GameManager.instance.currentTruck = currentTruck;
        currentTruck.GetComponent<TrailerSpawner>().SpawnTrailer();
        trailerController = currentTruck.trailer.GetComponent<TrailerController>();

		// The car prefab comes from the truck's ShopItem, so each truck brings its own car.
		currentCar = Instantiate(currentTruck.gameObject.GetComponent<ShopItem>().car, spawnPoint.transform.position, spawnPoint.transform.rotation).GetComponent<CarPlayer>();

		// Must run after the trailer is spawned because it reads trailerController.
		RegisterTrailerMission ();



		// Only the first spot is shown; ParkSpot hides itself in its own Awake.
		missionSettings [0].parkspot.gameObject.SetActive (true);
		CheckVehicleToPark ();
	}


	public void StartMission  () {
		
    }

	void CheckVehicleToPark()
	{
		// carPark decides whether the car or the truck becomes the driven vehicle and takes the
		// camera.
		if (missionSettings [currentParkSpotIndex].parkspot.carPark) {
			GameManager.instance.currentCar = currentCar;
			GameManager.instance.currentCar.SetCamera ();

		} else {
			GameManager.instance.currentCar = currentTruck;
			GameManager.instance.currentCar.SetCamera ();
		}
		ToggleTrailerDoor ();
	}

	public bool ActivateNextParkSpot()
	{
		parkSpotsInfo [currentParkSpotIndex].activated = true;

		// The time is missionTime minus the HUD timer's current value; with missionTime 120 and a
		// timer reading 85, that gives 35.
		parkSpotsInfo [currentParkSpotIndex].time = missionTime - GameHud.instance.timerUI.time;
		missionSettings [currentParkSpotIndex].parkspot.gameObject.SetActive (false);
		currentParkSpotIndex++;

		GameHud.instance.ObjectiveProgress (currentParkSpotIndex, missionSettings.Length);

		// With 3 settings, finishing the third spot makes the index 3, and the method returns
		// before any further spot is shown.
		if (currentParkSpotIndex >= missionSettings.Length)
			return true;

		CheckVehicleToPark ();


		// If the spot just finished lies inside the trailer, the car is fixed to the trailer's
		// body so they move together. Otherwise any earlier joint is removed.
		if (missionSettings [currentParkSpotIndex - 1].parkspot.inTrailer) {
			carJoint = currentCar.gameObject.AddComponent<FixedJoint>();
			carJoint.connectedBody = trailerController.Rigid;
		} else if (carJoint != null) Destroy (carJoint);

		missionSettings [currentParkSpotIndex].parkspot.gameObject.SetActive (true);
		GameHud.instance.SetSpotfinder (true);
		GameHud.instance.SetSpotTarget (missionSettings [currentParkSpotIndex].parkspot.transform);
		return false;
	}

	void RegisterTrailerMission()
	{
		for (int i = 0; i < missionSettings.Length; i++) {
			if (!missionSettings [i].carParking) {
				// Only the trailer's first park spot is used for every trailer entry.
				if (trailerController.trailerMissions.Length > 0) {
					missionSettings [i].parkspot = trailerController.trailerMissions [0];
				} else
					Debug.LogError ("PARKSPOT = NULL");

			}
		}
	}

	void ToggleTrailerDoor()
	{
		// While the car is driven, the trailer is held still (kinematic, no gravity) and its door
		// toggled with true. While the truck is driven, the trailer moves under physics again.
		if (GameManager.instance.currentCar == currentCar) {
			trailerController.Rigid.isKinematic = true;
			trailerController.Rigid.useGravity = false;
			trailerController.ToggleDoor (true);
		} else {
			trailerController.Rigid.isKinematic = false;
			trailerController.Rigid.useGravity = true;
			trailerController.ToggleDoor (false);
		}
	}

	public class ParkSpotInfo
	{
		public bool activated;
		public float time;
	}
}
