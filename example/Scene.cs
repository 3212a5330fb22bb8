// The parking scene, built in code as Unity would load it from the scene file: everything under an inactive root,
// then the root activated, so that each Awake runs in this order and finds what it reaches. Park and Leave are the
// host's physics: they move a vehicle and send the trigger messages.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.Menus;

public static class Scene
{
    public const int ShopMenu = 0, ProductMessageMenu = 1, FailMenu = 2, MessageBoxMenu = 3;
    public static Mission mission;
    public static ParkSpot[] groundSpots;
    public static SpawnPoint spawnPoint;
    public static TruckSpawnPoint truckSpawnPoint;
    public static IAPCoinsProductButton coinsButton;
    public static IAPMoneyProductButton moneyButton;
    static Transform root;

    public static void Build()
    {
        root = new GameObject("Scene").transform;
        root.gameObject.SetActive(false);
        Add<Camera>("Main Camera", root).gameObject.tag = "MainCamera";
        Add<LoadingScreen>("Loading screen", root);
        GameData data = Add<GameData>("Game data", root);
        MenuManager menus = Add<MenuManager>("Menus", root);
        menus.messageBoxMenu = MessageBoxMenu;
        menus.menus = new[] { "Shop", "Product message", "Fail message", "Message box" }.Select(name => Menu(name, menus.transform)).ToArray();
        Add<AchievementsManager>("Achievements", root);
        AudioManager audio = Add<AudioManager>("Audio", root);
        audio.sources = new[] { audio.gameObject.AddComponent<AudioSource>() };
        IAPManagers iap = Add<IAPManagers>("IAP", root);
        iap.failPurchaseMenu = FailMenu;
        iap.products.Add(new vg_IAPManagers.IAPProduct { productID = "coins_pack" });
        iap.products.Add(new vg_IAPManagers.IAPProduct { productID = "money_pack" });
        BuildHud();

        Transform prefabs = Obj("Prefabs", root).transform;
        prefabs.gameObject.SetActive(false);
        CarPlayer car = Vehicle("Car", "Car", prefabs);
        TrailerController trailer = Add<TrailerController>("Trailer", prefabs);
        trailer.gameObject.tag = "Trailer";
        trailer.gameObject.AddComponent<Collider>();
        trailer.Rigid = trailer.gameObject.AddComponent<Rigidbody>();
        trailer.door = Obj("Door", trailer.transform).transform;
        trailer.trailerMissions = new[] { Spot("Trailer spot", trailer.transform, new Vector3(0, 1, 2), true, true) };
        data.cars = new[] { Truck("Truck A", car, trailer), Truck("Truck B", car, trailer) };

        groundSpots = new[] { Spot("Truck spot", root, new Vector3(30, 0, 40), false, false), Spot("Car spot", root, new Vector3(-20, 0, 30), true, false) };
        spawnPoint = Add<SpawnPoint>("Car spawn point", root);
        spawnPoint.transform.localPosition = new Vector3(-5, 0, 0);
        truckSpawnPoint = Add<TruckSpawnPoint>("Truck spawn point", root);
        truckSpawnPoint.transform.localPosition = new Vector3(5, 0, 0);
        mission = Add<Mission>("Mission", root);
        mission.missionTime = 180;
        mission.spawnPoint = spawnPoint;
        mission.truckSpawnPoint = truckSpawnPoint;
        mission.missionSettings = new[]
        {
            new MissionSettings(),
            new MissionSettings { carParking = true, parkspot = groundSpots[0] },
            new MissionSettings { carParking = true, parkspot = groundSpots[1] },
        };
        Add<GameManager>("Game manager", root).mission = mission;

        Transform shop = menus.menus[ShopMenu].menu.transform;
        coinsButton = Add<IAPCoinsProductButton>("Coins pack", shop);
        coinsButton.productID = "coins_pack";
        coinsButton.coins = 50;
        coinsButton.coinsText = coinsButton.gameObject.AddComponent<Text>();
        coinsButton.productPurchaseMessage = ProductMessageMenu;
        moneyButton = Add<IAPMoneyProductButton>("Money pack", shop);
        moneyButton.productID = "money_pack";
        moneyButton.money = 1000;
        moneyButton.moneyText = moneyButton.gameObject.AddComponent<Text>();
        moneyButton.productPurchaseMessage = ProductMessageMenu;
        root.gameObject.SetActive(true);
    }

    // The vehicle stands on the spot; its body, or its trailer, covers the first `covered` hit boxes.
    public static void Park(CarPlayer vehicle, ParkSpot spot, int covered, bool rightWay)
    {
        vehicle.transform.position = spot.transform.position;
        vehicle.transform.rotation = spot.transform.rotation * Quaternion.Euler(0, rightWay ? 0 : 180, 0);
        Collider body = vehicle.GetComponent<Collider>();
        Collider cover = vehicle.trailer ? vehicle.trailer.GetComponent<Collider>() : body;
        for (int i = 0; i < spot.ParkHitBox.Length; i++)
            spot.ParkHitBox[i].gameObject.SendMessage(i < covered ? "OnTriggerEnter" : "OnTriggerExit", cover);
        spot.gameObject.SendMessage("OnTriggerStay", body);
    }

    public static void Leave(CarPlayer vehicle, ParkSpot spot)
    {
        Park(vehicle, spot, 0, true);
        spot.gameObject.SendMessage("OnTriggerExit", vehicle.GetComponent<Collider>());
    }

    static void BuildHud()
    {
        GameHud hud = Add<GameHud>("HUD", root);
        Transform t = hud.transform;
        hud.objectiveText = Add<Text>("Objective", t);
        hud.spotFinder = Add<SpotFinder>("Spot finder", t);
        var arrow = new GameObject("Arrow");
        hud.spotFinder.UI_Element = arrow.AddComponent<RectTransform>();
        hud.spotFinder.UI_Element.SetParent(hud.spotFinder.transform);
        hud.cameraHelp = Obj("Camera hint", t);
        hud.parkTimer = Add<ParkTimer>("Park timer", t);
        hud.parkTimer.gameObject.AddComponent<Image>();
        hud.parkTimer.timeSprites = Sprites("3", "2", "1", "Parked");
        hud.parkTimer.wrongParking = new Sprite { name = "Wrong parking" };
        hud.parkTimer.tickSound = new AudioClip { name = "Tick" };
        hud.parkTimer.completeSound = new AudioClip { name = "Complete" };
        hud.timerUI = Add<TimerUI>("Mission clock", t);
        hud.timerUI.timeText = hud.timerUI.gameObject.AddComponent<Text>();
        hud.gearShiftArrow = Add<Image>("Gear hint", t);
        hud.gearShiftSprites = Sprites("Gear 0", "Gear 1", "Gear 2", "Gear 3");
    }

    static MenuManager.Menu Menu(string name, Transform parent)
    {
        MessageMenu menu = Add<MessageMenu>(name, parent);
        menu.text = menu.gameObject.AddComponent<Text>();
        menu.gameObject.SetActive(false);
        return new MenuManager.Menu { menu = menu.gameObject };
    }

    static CarPlayer Vehicle(string name, string tag, Transform parent)
    {
        CarPlayer vehicle = Add<CarPlayer>(name, parent);
        vehicle.gameObject.tag = tag;
        vehicle.gameObject.AddComponent<Collider>();
        vehicle.axisCarController = vehicle.gameObject.AddComponent<AxisCarController>();
        return vehicle;
    }

    static CarPlayer Truck(string name, CarPlayer car, TrailerController trailer)
    {
        CarPlayer truck = Vehicle(name, "Truck", car.transform.parent);
        TrailerSpawner spawner = truck.gameObject.AddComponent<TrailerSpawner>();
        spawner.trailerPrefab = trailer.gameObject;
        spawner.hitch = Obj("Hitch", truck.transform).transform;
        spawner.hitch.localPosition = new Vector3(0, 0, -4);
        truck.gameObject.AddComponent<ShopItem>().car = car.gameObject;
        return truck;
    }

    static ParkSpot Spot(string name, Transform parent, Vector3 position, bool carPark, bool inTrailer)
    {
        ParkSpot spot = Add<ParkSpot>(name, parent);
        spot.transform.localPosition = position;
        spot.carPark = carPark;
        spot.inTrailer = inTrailer;
        spot.ParkHitBox = new[] { Add<ParkHitBox>("Front box", spot.transform), Add<ParkHitBox>("Back box", spot.transform) };
        MeshRenderer mesh = spot.gameObject.AddComponent<MeshRenderer>();
        mesh.sharedMaterial = new Material { name = name };
        spot.meshRenderer = new[] { mesh };
        spot.ParkingText = Obj("Parking text", spot.transform);
        return spot;
    }

    static Sprite[] Sprites(params string[] names) => names.Select(name => new Sprite { name = name }).ToArray();

    static GameObject Obj(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new() => Obj(name, parent).AddComponent<T>();
}
