// The start: plays Unity's part. It builds the parking scene, runs frames, and acts as the player and as physics;
// after each step it prints what the game shows.
using System;
using UnityEngine;
using WelbeVel.Menus;

Scene.Build();
GameData data = GameData.instance;
Mission mission = Scene.mission;
Console.WriteLine("Player data at the start: money " + data.totalmoney + ", coins " + data.totalCoins);
Host.Run(0.1f);
Show("Mission started");

Console.WriteLine("Editor: gizmos of a park spot, the spawn point and the truck spawn point");
foreach (Component c in new Component[] { mission.currentParkSpot, Scene.spawnPoint, Scene.truckSpawnPoint })
    c.gameObject.SendMessage("OnDrawGizmos", null);

CarPlayer car = mission.currentCar;
ParkSpot spot = mission.currentParkSpot;
Scene.Park(car, spot, 2, false);
Show("Car in the trailer facing the wrong way");
Scene.Park(car, spot, 1, true);
Show("Car partly in");
car.axisCarController.inputGear = 2;
Scene.Park(car, spot, 2, true);
Show("Car in place in gear 2");
car.axisCarController.inputGear = 0;
Scene.Park(car, spot, 2, true);
CountDown("Car in gear 0");

CarPlayer truck = mission.currentTruck;
Scene.Park(truck, mission.currentParkSpot, 2, true);
CountDown("Truck on its spot in gear 0");

spot = mission.currentParkSpot;
Scene.Park(car, spot, 2, true);
Show("Car on the last spot");
Scene.Leave(car, spot);
Show("Car left the spot");
Scene.Park(car, spot, 2, true);
CountDown("Car back on the last spot");

MenuManager.instance.OpenMenu(Scene.ShopMenu);
Console.WriteLine("Shop: coins pack shows " + Scene.coinsButton.coinsText.text + ", money pack shows " + Scene.moneyButton.moneyText.text);
Scene.coinsButton.BuyProduct();
Console.WriteLine("Tapped the coins pack; fail menu: " + MenuText(Scene.FailMenu));
Scene.moneyButton.BuyProduct();
Console.WriteLine("Tapped the money pack; fail menu: " + MenuText(Scene.FailMenu));
Console.WriteLine("Player data at the end: money " + data.totalmoney + ", coins " + data.totalCoins);

void CountDown(string step)
{
    for (int second = 0; second <= 4; second++)
    {
        Show(step + ", after " + second + " s");
        Host.Run(1);
    }
}

void Show(string step)
{
    GameHud hud = GameHud.instance;
    string spotColour = mission.currentParkSpotIndex < mission.missionSettings.Length
        ? mission.currentParkSpot.meshRenderer[0].sharedMaterial.GetColor("_Color").ToString() : "none";
    Console.WriteLine(step + ":\n  HUD " + hud.objectiveText.text + ", target " + hud.spotFinder.worldObject
        + ", arrow " + (hud.spotFinder.gameObject.activeSelf ? hud.spotFinder.UI_Element.eulerAngles.z.ToString("F0") + " deg" : "hidden")
        + ", spot colour " + spotColour
        + "\n  countdown " + (hud.parkTimer.gameObject.activeSelf ? hud.parkTimer.GetComponent<UnityEngine.UI.Image>().sprite : "hidden")
        + ", gear hint " + (hud.gearShiftArrow.gameObject.activeSelf ? hud.gearShiftArrow.sprite : "hidden")
        + ", camera hint " + (hud.cameraHelp.activeSelf ? "shown" : "hidden")
        + "\n  camera on " + Camera.main.transform.parent
        + ", money " + data.totalmoney);
}

string MenuText(int menu) => MenuManager.instance.menus[menu].menu.GetComponent<MessageMenu>().text.text;
