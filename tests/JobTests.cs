using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.Menus;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, numbered as there, then the rules and error paths they rest on.
// Each test starts from a clean engine, PlayerPrefs and store, and builds the example's scene.
public class JobTests
{
    GameData data => GameData.instance;
    GameHud hud => GameHud.instance;
    Mission mission => Scene.mission;

    /// <summary>
    /// Host, PlayerPrefs, Store.paid and the manager's store controller are all static, so each
    /// would otherwise carry state from an earlier test; they must be cleared before Scene.Build
    /// creates the new objects.
    /// </summary>
    public JobTests()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        Store.paid = false;
        // Nulls the IAP manager's private static controller through reflection, so the manager
        // counts as not initialized until Host.Run lets it start again.
        typeof(vg_IAPManagers).GetField("m_StoreController", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Scene.Build();
    }

    /// <summary>
    /// Swaps Console.Out for a StringWriter while act runs and returns everything written, which is
    /// how tests read the logged errors, played sounds and drawn lines that the stubs print.
    /// </summary>
    static string Output(Action act)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        act();
        Console.SetOut(console);
        return output.ToString();
    }

    /// <summary>
    /// Scene constants such as FailMenu index MenuManager's menus list, and each entry's
    /// MessageMenu holds the text and type the tests check.
    /// </summary>
    static MessageMenu Menu(int index) => MenuManager.instance.menus[index].menu.GetComponent<MessageMenu>();
    static Color Colour(ParkSpot spot) => spot.meshRenderer[0].sharedMaterial.GetColor("_Color");

    [Fact]
    public void Job01_ProgressIsSavedAndReadBack()
    {
        data.purchasedCars.Add(2);
        data.SetCar(1);
        data.invertControls = 1;
        data.totalmoney = 70;
        data.noAds = true;
        data.totalCoins = 9;
        data.vibration = false;
        data.gameGotRated = true;
        data.Save();
        // A new GameData component has never had these fields set, so matching values show they
        // came back from what Save stored.
        GameData loaded = new GameObject("Loaded").AddComponent<GameData>();
        Assert.Equal(new List<int> { 2 }, loaded.purchasedCars);
        Assert.Equal((1, 1, 70, true, 9, false, true), (loaded.currentCarNumber, loaded.invertControls, loaded.totalmoney, loaded.noAds, loaded.totalCoins, loaded.vibration, loaded.gameGotRated));
    }

    [Fact]
    public void Job02_MoneyAddsNeverBelowZeroSavedAndTold()
    {
        int told = 0;
        data.gameDataChanged += () => told++;
        data.AddMoney(100);
        Assert.Equal(100, PlayerPrefs.GetInt("totalmoney"));
        data.AddMoney(-250);
        Assert.Equal(0, data.totalmoney);
        // A default of -1 tells a stored 0 apart from a key that was never written.
        Assert.Equal(0, PlayerPrefs.GetInt("totalmoney", -1));
        // Each AddMoney call raises gameDataChanged once, and here 100 - 250 is clamped to 0
        // rather than -150.
        Assert.Equal(2, told);
    }

    // The daily top-up once a day and only under 3; the hourly coin once an hour and only under 80.
    [Fact]
    public void Job03_CoinsNeverBelowZeroDailyAndHourlyCoins()
    {
        // Setting a negative total stores 0, which is why the PlayerPrefs key reads 0 and not the
        // default -1.
        data.totalCoins = -4;
        Assert.Equal(0, PlayerPrefs.GetInt("totalCoints", -1));
        // After 0.1 s the daily top-up has run, taking the 0 coins to 3.
        Host.Run(0.1f);
        Assert.Equal(3, data.totalCoins);
        data.totalCoins = 1;
        data.gameObject.SendMessage("GetFreeCoints", null);
        // A second daily request on the same day leaves the total at 1.
        Assert.Equal(1, data.totalCoins);
        // Replacing the stored date with "0" makes the last top-up look old, but the reloaded
        // total of 4 is not under 3, so it stays 4.
        PlayerPrefs.SetString("freeCoinsDate", "0");
        PlayerPrefs.SetInt("totalCoints", 4);
        data.Load();
        data.gameObject.SendMessage("GetFreeCoints", null);
        Assert.Equal(4, data.totalCoins);

        Assert.True(data.LastTimeFreeCoin());
        // The hourly coin takes 4 to 5, is saved at once, and then counts as taken for this hour.
        data.AddFreeCoin();
        Assert.Equal(5, PlayerPrefs.GetInt("totalCoints"));
        Assert.False(data.LastTimeFreeCoin());
        PlayerPrefs.SetString("randomCoinDate", "0");
        PlayerPrefs.SetInt("totalCoints", 80);
        data.Load();
        // With the date reset but 80 coins stored, the hourly coin is refused because 80 is not
        // under 80.
        Assert.False(data.LastTimeFreeCoin());
    }

    [Fact]
    public void Job04_TheChosenCarIsTheTruckSpawned()
    {
        data.SetCar(1);
        // The spawn happens only once simulated time runs, so currentTruck is checked after
        // Host.Run.
        Host.Run(0.1f);
        Assert.Equal("Truck B", GameManager.instance.currentTruck.name);
    }

    [Fact]
    public void Job05_AdsOnUnlessNoAdsWasBought()
    {
        Assert.True(LoadingScreen.instance.EnableAd);
        PlayerPrefs.SetInt("noAds", 1);
        // The scene is rebuilt so that LoadingScreen reads the saved noAds flag on start-up.
        Scene.Build();
        Assert.False(LoadingScreen.instance.EnableAd);
    }

    [Fact]
    public void Job06_ADeclinedPurchaseOpensTheFailMenuWithTheReason()
    {
        // Time must run first so the manager can initialize the store; Store.paid is still false,
        // so the stub declines the purchase.
        Host.Run(0.1f);
        vg_IAPManagers.instance.BuyProduct(1);
        Assert.True(Menu(Scene.FailMenu).gameObject.activeSelf);
        Assert.Equal("Fail to purchase product. PurchaseFailureReason:PaymentDeclined", Menu(Scene.FailMenu).text.text);
    }

    [Fact]
    public void Job06_StoreNotReadyUnknownProductAndRestore()
    {
        // Before any Host.Run the store has not started, so both restoring and buying fail on the
        // missing initialization.
        Assert.Contains("RestorePurchases FAIL. Not initialized.", Output(vg_IAPManagers.instance.RestorePurchases));
        vg_IAPManagers.instance.BuyProduct("coins_pack");
        Assert.Equal("FAIL. To initialize.", Menu(Scene.FailMenu).text.text);
        Host.Run(0.1f);
        string unknown = null;
        vg_IAPManagers.instance.onUnrecognizedPurchase.AddListener((message, id) => unknown = id);
        // An id that matches none of the configured products goes to onUnrecognizedPurchase, with
        // the id as its second argument.
        vg_IAPManagers.instance.ProcessPurchase(new PurchaseEventArgs(new Product { definition = new ProductDefinition { id = "gems" } }));
        Assert.Equal("gems", unknown);
        // Once the store has started, RestorePurchases gets past the initialization check but
        // stops on the platform, which the stub always reports as LinuxPlayer.
        Assert.Contains("Not supported on this platform. Current = LinuxPlayer", Output(vg_IAPManagers.instance.RestorePurchases));
    }

    [Fact]
    public void Job06_AStoreWithNoProductsFailsToStart()
    {
        string error = null;
        vg_IAPManagers.instance.onInitializeFail.AddListener(message => error = message);
        // The product list is emptied before Host.Run, so the stub's Initialize gets an empty
        // builder and fails; the listener receives the reason's enum name as its message.
        vg_IAPManagers.instance.products.Clear();
        Host.Run(0.1f);
        Assert.Equal("NoProductsAvailable", error);
    }

    [Fact]
    public void Job07_APaidPurchaseTurnsAdsOffAndAsksForARating()
    {
        Host.Run(0.1f);
        // Setting Store.paid makes the stub hand the product straight to ProcessPurchase instead
        // of declining it.
        Store.paid = true;
        vg_IAPManagers.instance.BuyProduct("money_pack");
        Assert.False(LoadingScreen.instance.EnableAd);
        Assert.Equal(1, PlayerPrefs.GetInt("noAds"));
        MessageMenu box = Menu(Scene.MessageBoxMenu);
        Assert.True(box.gameObject.activeSelf);
        Assert.Equal(("Do you like to rate this game", MessageType.RateMe), (box.text.text, box.type));
    }

    [Theory]
    [InlineData(true, "50", "You have received 50 rewind", 55, 0)]
    [InlineData(false, "1000", "You have received $1000", 5, 1000)]
    public void Job08_09_CoinAndMoneyPacks(bool coinPack, string shown, string message, int coins, int money)
    {
        Host.Run(0.1f);
        MenuManager.instance.OpenMenu(Scene.ShopMenu);
        // The price texts are read only after the shop menu has been opened.
        Assert.Equal(shown, (coinPack ? Scene.coinsButton.coinsText : Scene.moneyButton.moneyText).text);
        Store.paid = true;
        (coinPack ? (vg_IAPProductButton)Scene.coinsButton : Scene.moneyButton).BuyProduct();
        Assert.Equal(message, Menu(Scene.ProductMessageMenu).text.text);
        // The money row expects 5 coins, which is the scene's starting total, so the coin pack's
        // 50 gives 55 and leaves money at 0.
        Assert.Equal((coins, money), (data.totalCoins, data.totalmoney));
        Assert.Equal(1, PlayerPrefs.GetInt("achievementBuyIAP"));
    }

    [Fact]
    public void Job10_TheMissionPlaysToItsReward()
    {
        Host.Run(0.1f);
        CarPlayer car = mission.currentCar, truck = mission.currentTruck;
        TrailerController trailer = truck.trailer.GetComponent<TrailerController>();
        // The mission's first step is the car's, and its spot is the first of the spots that the
        // spawned trailer carries.
        Assert.Same(trailer.trailerMissions[0], mission.currentParkSpot);
        Assert.Equal("0/3", hud.objectiveText.text);
        Assert.Same(car.transform, Camera.main.transform.parent);
        // With a precision of 1, the door's x angle is compared with 90 after rounding to one
        // decimal place.
        Assert.Equal(90, trailer.door.localRotation.eulerAngles.x, 1);

        // The mission runs in three steps, car then truck then car, and each step needs a Host.Run
        // longer than the three-second countdown to finish.
        Scene.Park(car, mission.currentParkSpot, 2, true);
        Host.Run(4);
        Assert.Equal(("1/3", Scene.groundSpots[0].transform), (hud.objectiveText.text, hud.spotFinder.worldObject));
        // The recorded time of the first spot falls between 3 and 3.2 seconds.
        Assert.InRange(mission.parkSpotsInfo[0].time, 3f, 3.2f);
        // After the car's step the camera follows the truck, the door is back at 0 degrees and the
        // car is joined to the trailer's rigidbody.
        Assert.Same(truck.transform, Camera.main.transform.parent);
        Assert.Equal(0, trailer.door.localRotation.eulerAngles.x, 1);
        Assert.Same(trailer.Rigid, car.GetComponent<FixedJoint>().connectedBody);

        Scene.Park(truck, mission.currentParkSpot, 2, true);
        Host.Run(4);
        Assert.Equal(("2/3", Scene.groundSpots[1].transform), (hud.objectiveText.text, hud.spotFinder.worldObject));
        Assert.Same(car.transform, Camera.main.transform.parent);
        // When the truck's step finishes, the camera goes back to the car and the FixedJoint is
        // removed.
        Assert.Null(car.GetComponent<FixedJoint>());

        Scene.Park(car, mission.currentParkSpot, 2, true);
        Host.Run(4);
        Assert.Equal("3/3", hud.objectiveText.text);
        // Finishing the third spot pays the 500 reward into totalmoney.
        Assert.Equal(500, data.totalmoney);
    }

    [Fact]
    public void Job10_ATrailerStepWithNoSpotInTheTrailerIsLogged()
    {
        TrailerSpawner spawner = data.cars[0].GetComponent<TrailerSpawner>();
        // The prefab is changed before Host.Run spawns the trailer, and swapping the first two
        // steps puts a trailer step first, so that step finds no spot.
        spawner.trailerPrefab.GetComponent<TrailerController>().trailerMissions = new ParkSpot[0];
        MissionSettings[] steps = mission.missionSettings;
        (steps[0], steps[1]) = (steps[1], steps[0]);
        Assert.Contains("Error: PARKSPOT = NULL", Output(() => Host.Run(0.1f)));
        Assert.Equal("0/3", hud.objectiveText.text);
    }

    [Fact]
    public void Job11_ParkingDetection()
    {
        Host.Run(0.1f);
        CarPlayer car = mission.currentCar;
        ParkSpot spot = mission.currentParkSpot;
        // Each Park call checks one parking state: a bad placement turns the spot yellow and shows
        // the "Wrong parking" sprite.
        Scene.Park(car, spot, 2, false);
        Assert.Equal(Color.yellow, Colour(spot));
        Assert.Equal("Wrong parking", hud.parkTimer.GetComponent<Image>().sprite.name);
        Assert.True(hud.parkTimer.gameObject.activeSelf);

        // With the other Park argument, the spot stays yellow, the timer is hidden and the camera
        // help is shown.
        Scene.Park(car, spot, 1, true);
        Assert.Equal(Color.yellow, Colour(spot));
        Assert.False(hud.parkTimer.gameObject.activeSelf);
        Assert.True(hud.cameraHelp.activeSelf);

        // With inputGear set to 2 the same placement succeeds: the spot turns green, the gear
        // arrow shows the "Gear 0" sprite and the camera help is hidden.
        car.axisCarController.inputGear = 2;
        Scene.Park(car, spot, 2, true);
        Assert.Equal(Color.green, Colour(spot));
        Assert.False(hud.parkTimer.gameObject.activeSelf);
        Assert.Equal("Gear 0", hud.gearShiftArrow.sprite.name);
        Assert.False(hud.cameraHelp.activeSelf);

        // Leaving turns the spot red and shows its ParkingText and the spot finder again.
        Scene.Leave(car, spot);
        Assert.Equal(Color.red, Colour(spot));
        Assert.True(spot.ParkingText.activeSelf);
        Assert.True(hud.spotFinder.gameObject.activeSelf);

        // The spot also ends red after the truck parks in it and leaves.
        Scene.Park(mission.currentTruck, spot, 2, true);
        Scene.Leave(mission.currentTruck, spot);
        Assert.Equal(Color.red, Colour(spot));
    }

    [Fact]
    public void Job12_TheCountdownCompletesTheSpot()
    {
        Host.Run(0.1f);
        Image image = hud.parkTimer.GetComponent<Image>();
        Scene.Park(mission.currentCar, mission.currentParkSpot, 2, true);
        // A countdown broken after 1 s and followed by 3 idle seconds does not complete, so the
        // index is still 0.
        Host.Run(1);
        Scene.Park(mission.currentCar, mission.currentParkSpot, 2, false);
        Host.Run(3);
        Assert.Equal(0, mission.currentParkSpotIndex);
        var sprites = new List<string>();
        string sounds = Output(() =>
        {
            Scene.Park(mission.currentCar, mission.currentParkSpot, 2, true);
            // One sprite is read each second before time advances, which gives 3, 2 and 1, and
            // then "Parked" once the loop ends.
            for (int second = 0; second < 3; second++)
            {
                sprites.Add(image.sprite.name);
                Host.Run(1);
            }
        });
        sprites.Add(image.sprite.name);
        Assert.Equal(new[] { "3", "2", "1", "Parked" }, sprites);
        Assert.Equal(3, Regex.Matches(sounds, "sound Tick").Count);
        Assert.Contains("sound Complete", sounds);
        Assert.Equal(1, PlayerPrefs.GetInt("achievementParkCar"));
        Assert.Equal(1, mission.currentParkSpotIndex);
        // 0.2 s later the timer is partway through both its fade and its scale-up; after a further
        // 0.5 s it has been hidden.
        Host.Run(0.2f);
        Assert.InRange(image.color.a, 0.01f, 0.99f);
        Assert.InRange(hud.parkTimer.transform.localScale.x, 1.01f, 1.49f);
        Host.Run(0.5f);
        Assert.False(hud.parkTimer.gameObject.activeSelf);
    }

    [Fact]
    public void Job13_TheSpotFinderPointsToTheTargetFromTheCameraHeading()
    {
        Host.Run(0.1f);
        mission.currentCar.transform.rotation = Quaternion.Euler(0, 90, 0);
        Transform cam = Camera.main.transform;
        Transform target = new GameObject("Target").transform;
        // The car is turned 90 degrees, and the target is placed 10 units along the camera's own x
        // axis, so the finder's angle depends on the camera heading.
        target.position = cam.position + cam.rotation * new Vector3(10, 0, 0);
        hud.SetSpotTarget(target);
        Host.Run(0.1f);
        // The finder's z angle must be 270 degrees, to one decimal place.
        Assert.Equal(270, hud.spotFinder.UI_Element.eulerAngles.z, 1);
        Scene.Park(mission.currentCar, mission.currentParkSpot, 2, true);
        Assert.False(hud.spotFinder.gameObject.activeSelf);
    }

    [Fact]
    public void Job14_GizmosDrawTheirArrowsAndBoxes()
    {
        Host.Run(0.1f);
        foreach ((Component c, int lines) in new (Component, int)[] { (mission.currentParkSpot, 15), (Scene.spawnPoint, 15), (Scene.truckSpawnPoint, 18) })
            Assert.Equal(lines, Regex.Matches(Output(() => c.gameObject.SendMessage("OnDrawGizmos", null)), "^line ", RegexOptions.Multiline).Count);
    }
}
