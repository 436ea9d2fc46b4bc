/*
 * Drives the example game through its menu and game scenes and checks the player profile, the
 * story dialog, the shop and the garage. ExampleTest clears the static mission selection and
 * registers the scenes for each test. StartMenu loads the menu. Restart builds a fresh engine on
 * the same save folder so the saved profile is read back. Play sets the contract and mission in
 * MissionController's static fields before loading the game scene. Click hands an action to a
 * Finger object, whose Update runs it inside the next frame.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Construction;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs the example's scenes: the menu as the game starts, contracts taken as the menu takes them.
/// </summary>
public abstract class ExampleTest : SceneTest
{
    /// <summary>
    /// Time step passed to every Host.Run and Host.Frame call here, 0.02 seconds.
    /// </summary>
    protected const float Dt = 0.02f;

    /// <summary>
    /// SceneTest's constructor has already reset the host by now. The selection fields are static,
    /// so without this a contract chosen by an earlier Play would still be set when the next test
    /// loads a scene.
    /// </summary>
    protected ExampleTest()
    {
        MissionController.selectContractPrefab = null;
        MissionController.selectMissionIndex = 0;
        Scenes.Register();
    }

    /// <summary>
    /// Read anew on each access rather than cached, so after Restart it returns whatever
    /// PlayerProfile instance the new run holds.
    /// </summary>
    protected static PlayerProfile Profile => Singleton<PlayerProfile>.Instance;

    protected static void StartMenu()
    {
        // Runs 0.1 seconds after the load so the menu's start-up work, such as writing the profile
        // and opening the first dialog, has frames to happen in.
        Host.LoadScene(GameManager.MENU_SCENE_NAME);
        Host.Run(0.1f, Dt);
    }

    // A new engine run on the same save folder.
    protected static void Restart()
    {
        // The save path is read before Host.Reset and set back after it, so the profile file
        // written by the earlier run is found by the next one. The scenes are registered again on
        // the reset host.
        var path = Host.PersistentDataPath;
        Host.Reset();
        Host.PersistentDataPath = path;
        Scenes.Register();
        StartMenu();
    }

    protected static void Play(GameObject contract, int missionIndex, bool readBriefing = true)
    {
        // Both static fields must be set before the game scene loads. With readBriefing false, the
        // briefing stays open for a test that wants to see it.
        MissionController.selectContractPrefab = contract;
        MissionController.selectMissionIndex = missionIndex;
        SceneManager.LoadScene(GameManager.GAME_SCENE_NAME);
        Host.Run(0.3f, Dt);
        if (readBriefing)
        {
            PassBriefing();
        }
    }

    protected static void PassBriefing()
    {
        // Advances slide by slide until the briefing object is deactivated, then runs one frame so
        // the game reacts to its close.
        while (Scenes.Briefing.gameObject.activeSelf)
        {
            Scenes.Briefing.SetNextSlide();
        }
        Host.Frame(Dt);
    }

    // The game's log from now on: the story events show only there.
    protected static StringWriter CaptureLog()
    {
        // From here on, Console output goes into the returned writer, and the test reads it back
        // with ToString.
        var log = new StringWriter();
        System.Console.SetOut(log);
        return log;
    }

    // A touch on a button lands during a frame, as on a device.
    protected static void Click(System.Action action)
    {
        // The action is not called here. The new Finger runs it from its Update during the
        // following Host.Frame.
        new GameObject("Finger").AddComponent<Finger>().action = action;
        Host.Frame(Dt);
    }

    protected static ShopItemButton[] OpenShop()
    {
        // Runs 0.04 seconds so the shop's item buttons exist before they are collected; tests
        // index the result by position.
        Scenes.Gui.showScreen(Scenes.ShopWindow);
        Host.Run(0.04f, Dt);
        return Scenes.ShopWindow.GetComponentsInChildren<ShopItemButton>();
    }
}

public class Finger : MonoBehaviour
{
    public System.Action action;

    private void Update()
    {
        // The action is taken and cleared before it is invoked, so it fires once even though the
        // Finger object stays in the scene.
        var click = action;
        action = null;
        click?.Invoke();
    }
}

public class ProfileTests : ExampleTest
{
    /// <summary>
    /// The first start must give release defaults (not debug, levels locked), write
    /// playerProfile.json and open the welcome dialog. The second StartMenu checks that the same
    /// GameManager survives a scene load and keeps the flag the test changed.
    /// </summary>
    [Fact]
    public void Start_WakesTheManagerOnce_ThenTheProfileAndTheStory()
    {
        StartMenu();
        var manager = Singleton<GameManager>.Instance;
        Assert.False(manager.IsDebug);
        Assert.True(manager.IsLockLevels);
        Assert.True(File.Exists(Path.Combine(Host.PersistentDataPath, "playerProfile.json")));
        Assert.True(Scenes.Dialog.gameObject.activeSelf);
        Assert.Equal("Welcome to the company! Take your first contract and earn your first money.", Scenes.DialogText.text);

        manager.IsLockLevels = false;
        StartMenu();
        Assert.Same(manager, Singleton<GameManager>.Instance);
        Assert.False(manager.IsLockLevels);
    }

    /// <summary>
    /// In a release build, the creator's isDebug true and isLockLevels false are ignored and the
    /// defaults false and true hold. In a debug build they pass through unchanged.
    /// </summary>
    [Theory]
    [InlineData(false, false, true)]
    [InlineData(true, true, false)]
    public void ManagerFlags_ComeFromTheCreatorOnlyInADebugBuild(bool debugBuild, bool debug, bool locked)
    {
        Host.IsDebugBuild = debugBuild;
        Host.Build(() =>
        {
            var creator = new GameObject("Creator").AddComponent<GameManagerCreator>();
            Host.Set(creator, "isDebug", true);
            Host.Set(creator, "isLockLevels", false);
        });
        Host.Frame(Dt);
        Assert.Equal(debug, Singleton<GameManager>.Instance.IsDebug);
        Assert.Equal(locked, Singleton<GameManager>.Instance.IsLockLevels);
    }

    /// <summary>
    /// With step 2 saved, the restarted menu shows the returning text. Closing it leaves the step
    /// at 2 instead of moving the story on.
    /// </summary>
    [Fact]
    public void SavedStepPastOne_ShowsTheIntroDialogFirst()
    {
        StartMenu();
        Profile.SetHistoryStep(2);
        Restart();
        Assert.Equal("Welcome back, builder! New contracts are waiting.", Scenes.DialogText.text);
        Scenes.Dialog.OnCloseClick();
        Host.Run(0.1f, Dt);
        Assert.False(Scenes.Dialog.gameObject.activeSelf);
        Assert.Equal(2, Profile.CurrentHistoryStepId);
    }

    /// <summary>
    /// 1200000 minus 200 gives 1199800 after the restart. FinishMission(0, 0) gives contract 0 a
    /// maxUnlockedMission of 1. FailMission's count shows up in the saved JSON under
    /// failedMissingCount.
    /// </summary>
    [Fact]
    public void Profile_IsSavedAsJsonAndReadBackOnTheNextStart()
    {
        StartMenu();
        Assert.Equal(1200000, Profile.Money);
        Assert.Equal(new[] { "Truck", "Excavator", "CraneTower" }, Profile.PurchasedCars);
        Assert.False(Profile.IsCarLocked("CraneTower"));
        Assert.False(Profile.GetContractData(0).locked);
        Profile.ChangeMoney(-200);
        Profile.AddCar("Roller");
        Profile.FinishMission(0, 0);
        Profile.FailMission();

        Restart();
        Assert.Equal(1199800, Profile.Money);
        Assert.Contains("Roller", Profile.PurchasedCars);
        Assert.Equal(1, Profile.GetContractData(0).maxUnlockedMission);
        Assert.Contains("\"failedMissingCount\": 1", File.ReadAllText(Path.Combine(Host.PersistentDataPath, "playerProfile.json")));
    }

    /// <summary>
    /// SetMoney(500) reports (1200000, 500). ChangeMoney(-700) reports (500, -200), so money may go
    /// below zero. After removal, ChangeMoney(1) is not seen.
    /// </summary>
    [Fact]
    public void MoneyListeners_GetOldAndNewValuesUntilRemoved()
    {
        StartMenu();
        var calls = new List<(int, int)>();
        System.Action<int, int> listener = (from, to) => calls.Add((from, to));
        Profile.AddChangeMoneyActoin(listener);
        Profile.SetMoney(500);
        Profile.ChangeMoney(-700);
        Profile.RemoveChangeMoneyActoin(listener);
        Profile.ChangeMoney(1);
        Assert.Equal(new[] { (1200000, 500), (500, -200) }, calls);
    }

    /// <summary>
    /// Contract 1 has no data until contract 0 is finished. FinishMission(1, 3) raises the maximum
    /// to 4, and the later FinishMission(1, 1) does not lower it. Contract 7, never unlocked, still
    /// gets data with maximum 1.
    /// </summary>
    [Fact]
    public void FinishingAContract_UnlocksTheNext_AndMissionProgressOnlyGrows()
    {
        StartMenu();
        Assert.Null(Profile.GetContractData(1));
        Profile.FinishContract(0);
        Assert.True(Profile.GetContractData(0).finished);
        Assert.False(Profile.GetContractData(1).locked);
        Profile.FinishMission(1, 3);
        Profile.FinishMission(1, 1);
        Assert.Equal(4, Profile.GetContractData(1).maxUnlockedMission);
        Profile.FinishMission(7, 0);
        Assert.Equal(1, Profile.GetContractData(7).maxUnlockedMission);
    }

    /// <summary>
    /// While IsDebug is on, an unbought, locked car reads as purchased and unlocked. Once it is
    /// off, UnlockCar and AddCar are needed for the same answers.
    /// </summary>
    [Fact]
    public void Cars_AreBoughtAndUnlocked_AndDebugModeOwnsThemAll()
    {
        StartMenu();
        Assert.False(Profile.IsCarPurchased("Tank"));
        Assert.True(Profile.IsCarLocked("Tank"));
        Singleton<GameManager>.Instance.IsDebug = true;
        Assert.True(Profile.IsCarPurchased("Tank"));
        Assert.False(Profile.IsCarLocked("Tank"));
        Singleton<GameManager>.Instance.IsDebug = false;
        Profile.UnlockCar("Tank");
        Profile.AddCar("Tank");
        Assert.False(Profile.IsCarLocked("Tank"));
        Assert.True(Profile.IsCarPurchased("Tank"));
    }

    /// <summary>
    /// Finishing contract 0 and closing the welcome dialog unlocks Bulldozer and moves to step 1 at
    /// once. The next story dialog appears only after a frame.
    /// </summary>
    [Fact]
    public void ClosingTheDialog_RunsTheStepActionsAndAdvancesTheStory()
    {
        StartMenu();
        Assert.True(Profile.IsCarLocked("Bulldozer"));
        Profile.FinishContract(0);
        Scenes.Dialog.OnCloseClick();
        Assert.False(Scenes.Dialog.gameObject.activeSelf);
        Assert.False(Profile.IsCarLocked("Bulldozer"));
        Assert.Equal(1, Profile.CurrentHistoryStepId);
        Host.Frame(Dt);
        Assert.True(Scenes.Dialog.gameObject.activeSelf);
        Assert.Equal("Good job! Here is a bonus and a new machine for your fleet.", Scenes.DialogText.text);
    }

    /// <summary>
    /// Debug mode ignores the event and finished story ignores it too. In between, the bonus
    /// dialog's close adds 50000: 1200000 plus 50000 gives 1250000.
    /// </summary>
    [Fact]
    public void StoryStep_WaitsForItsCondition_AndDebugOrAFinishedStoryIgnoresEvents()
    {
        StartMenu();
        Scenes.Dialog.OnCloseClick();
        Host.Run(0.1f, Dt);
        Assert.False(Scenes.Dialog.gameObject.activeSelf);
        Profile.FinishContract(0);
        Singleton<GameManager>.Instance.IsDebug = true;
        Scenes.Story.RaiseEvent(StoryEvent.StoryDialogEnd);
        Assert.False(Scenes.Dialog.gameObject.activeSelf);
        Singleton<GameManager>.Instance.IsDebug = false;
        Scenes.Story.RaiseEvent(StoryEvent.StoryDialogEnd);
        Assert.True(Scenes.Dialog.gameObject.activeSelf);
        Scenes.Dialog.OnCloseClick();
        Assert.Equal(1250000, Profile.Money);
        Assert.True(Profile.IsStoryFinished);
        Scenes.Story.RaiseEvent(StoryEvent.StoryDialogEnd);
        Assert.False(Scenes.Dialog.gameObject.activeSelf);
    }

    /// <summary>
    /// While the welcome dialog is still open, item 3 is locked and its button not interactable.
    /// Closing the dialog unlocks Bulldozer, so the reopened shop sells it for 150000: 1200000
    /// minus 150000 leaves 1050000.
    /// </summary>
    [Fact]
    public void Shop_ShowsTheConfigCars_AndSellsAnUnlockedOneOnce()
    {
        StartMenu();
        var log = CaptureLog();
        var locked = OpenShop()[3];
        Assert.Contains("Raise story event: ShopOpened", log.ToString());
        Assert.True(Host.Get<Image>(locked, "lockImage").gameObject.activeSelf);
        Assert.False(Host.Get<Button>(locked, "itemButton").interactable);
        Scenes.Dialog.OnCloseClick();
        var buttons = OpenShop();
        Assert.Equal(new[] { 1, 2, 3, 4 }, Scenes.Shop.GetShopItems().Select(item => item.id));
        Assert.False(Host.Get<Button>(buttons[0], "itemButton").interactable);
        Assert.Equal("Bulldozer", Host.Get<Text>(buttons[3], "caption").text);
        Assert.Equal("150000", Host.Get<Text>(buttons[3], "costText").text);
        Assert.True(Host.Get<Button>(buttons[3], "itemButton").interactable);
        buttons[3].Click();
        Assert.Equal(1050000, Profile.Money);
        Assert.True(Profile.IsCarPurchased("Bulldozer"));
        Assert.True(Scenes.Shop.GetShopItems()[3].purchased);
        // The engine's button passes on no click once it is not interactable.
        Assert.False(Host.Get<Button>(buttons[3], "itemButton").interactable);
    }

    /// <summary>
    /// 149999 is one short of the Bulldozer's 150000, so the click buys nothing and takes no money.
    /// </summary>
    [Fact]
    public void Purchase_NeedsEnoughMoney()
    {
        StartMenu();
        Scenes.Dialog.OnCloseClick();
        var bulldozer = OpenShop()[3];
        Profile.SetMoney(149999);
        bulldozer.Click();
        Assert.False(Profile.IsCarPurchased("Bulldozer"));
        Assert.Equal(149999, Profile.Money);
    }

    /// <summary>
    /// The garage is activated and given a frame. Only cars whose model is active count as shown,
    /// and those must match the three starting cars in order.
    /// </summary>
    [Fact]
    public void Garage_ShowsTheOwnedCarsOnly()
    {
        StartMenu();
        Scenes.Garage.gameObject.SetActive(true);
        Host.Frame(Dt);
        var shown = Host.Get<CarInGarage[]>(Scenes.Garage, "cars").Where(car => car.carModel.activeSelf).Select(car => car.type);
        Assert.Equal(new[] { CarType.Truck, CarType.Excavator, CarType.CraneTower }, shown);
    }
}
