using System;
using System.IO;
using System.Linq;
using Construction;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays one short game as a player would: the welcome dialog, a purchase in the shop, the first
/// contract (drive the excavator to the pit, dig two loads into the dump zone) and its reward.
/// Lines starting with "> " are the player's side; the rest is the game's own log.
/// </summary>
public static class Program
{
    private const float Dt = 0.02f;

    public static int Main(string[] args)
    {
        Host.IsDebugBuild = false;
        Host.PersistentDataPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "save");
        var saveFile = Path.Combine(Host.PersistentDataPath, "playerProfile.json");
        File.Delete(saveFile);
        Say("save file: " + saveFile + " (a new player each run)");
        Scenes.Register();

        Host.LoadScene(GameManager.MENU_SCENE_NAME);
        Host.Run(0.1f, Dt);
        Say("dialog: " + Scenes.DialogText.text);
        Scenes.Dialog.OnCloseClick();
        Host.Run(0.1f, Dt);

        Say("opens the shop");
        Scenes.Gui.showScreen(Scenes.ShopWindow);
        Host.Run(0.04f, Dt);
        var buttons = Scenes.ShopWindow.GetComponentsInChildren<ShopItemButton>();
        foreach (var button in buttons)
        {
            var item = Host.Get<Button>(button, "itemButton");
            Say("  " + Host.Get<Text>(button, "caption").text + ": " + (Host.Get<Image>(button, "lockImage").gameObject.activeSelf ? "locked"
                : item.interactable ? "buy for " + Host.Get<Text>(button, "costText").text : "owned"));
        }
        var buy = buttons.First(b => Host.Get<Button>(b, "itemButton").interactable);
        Say("buys " + Host.Get<Text>(buy, "caption").text);
        buy.Click();
        Say("money " + Singleton<PlayerProfile>.Instance.Money);
        Scenes.Garage.gameObject.SetActive(true);
        Host.Frame(Dt);
        Say("garage shows: " + string.Join(", ", Host.Get<CarInGarage[]>(Scenes.Garage, "cars").Where(c => c.carModel.activeSelf).Select(c => c.type)));

        Say("opens the contracts");
        Scenes.Gui.showScreen(Scenes.Contracts);
        foreach (var item in Scenes.Contracts.GetComponentsInChildren<Button>())
        {
            Say("  " + item.GetComponentInChildren<Text>().text + ": " + (item.GetComponentInChildren<Image>(true).gameObject.activeSelf ? "finished" : item.interactable ? "open" : "locked"));
        }
        Say("chooses contract " + Scenes.ContractId);
        Host.Press(Scenes.Contracts.GetComponentsInChildren<Button>()[0]);
        Say("  missions offered: " + string.Join(", ", Scenes.MissionsPopup.GetComponentsInChildren<Button>().Where(b => b.interactable).Select(b => b.GetComponentInChildren<Text>().text)));
        Say("chooses mission 1");
        Host.Press(Scenes.MissionsPopup.GetComponentsInChildren<Button>()[0]);
        Host.Run(0.3f, Dt);
        while (Scenes.Briefing.gameObject.activeSelf)
        {
            Say("briefing: " + Scenes.BriefingCaption.text + ": " + Scenes.BriefingText.text);
            Scenes.Briefing.SetNextSlide();
        }

        var car = Singleton<CarController>.Instance.CurrentCar;
        Say("drives the " + car.Type + " along the arrow from z " + car.transform.position.z + "; steps " + Scenes.StepsText.text);
        DriveToPit();
        Say("stops at z " + car.transform.position.z + "; steps " + Scenes.StepsText.text + "; switches to work mode");
        Singleton<CarController>.Instance.SwitchDrivingMode();
        Host.Run(0.5f, Dt);
        for (var load = 1; load <= 2; load++)
        {
            Say("load " + load + ": scoop up and over in the pile, tower to the dump zone, scoop tipped back");
            DigLoad();
            Say("steps " + Scenes.StepsText.text);
        }

        Say("contract completed screen shown: " + Scenes.Completed.gameObject.activeSelf + "; presses its menu button");
        Scenes.Completed.OnMenuClick();
        Host.Run(0.1f, Dt);

        Say("money " + Singleton<PlayerProfile>.Instance.Money + "; saved progress:");
        Console.WriteLine(File.ReadAllText(saveFile));
        foreach (var error in Host.Errors)
        {
            Say("error: " + error.Message);
        }

        return Host.Errors.Count == 0 ? 0 : 1;
    }

    /// <summary>
    /// Drives the spawned car 40 m straight ahead (to the reach zone) and stops it.
    /// </summary>
    public static void DriveToPit()
    {
        var body = Singleton<CarController>.Instance.CurrentCar.GetComponent<Rigidbody>();
        body.velocity = body.transform.forward * 5;
        Host.Run(8f, Dt);
        body.velocity = Vector3.zero;
        Host.Run(0.5f, Dt);
    }

    /// <summary>
    /// One dig cycle with the excavator's joysticks: the scoop tilted up and over in the pile takes
    /// a load, the tower turns to the dump zone, the scoop tilted back gives it, and the tower turns
    /// back.
    /// </summary>
    public static void DigLoad()
    {
        Hold("ExcavatorScoop", 1, 1.4f);
        Hold("ExcavatorScoop", -1, 1.4f);
        Hold("ExcavatorHorizontal", 1, 4.5f);
        Hold("ExcavatorScoop", 1, 0.8f);
        Hold("ExcavatorScoop", -1, 0.8f);
        Hold("ExcavatorHorizontal", -1, 4.5f);
    }

    // Holds a joystick axis for that long, then lets it go.
    private static void Hold(string axis, float value, float seconds)
    {
        Host.SetAxis(axis, value);
        Host.Run(seconds, Dt);
        Host.SetAxis(axis, 0);
        Host.Frame(Dt);
    }

    private static void Say(string line)
    {
        Console.WriteLine("> " + line);
    }
}
