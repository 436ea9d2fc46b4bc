/*
 * Runs the game's contract flow end to end on the test host: opening the menu, choosing a
 * contract, stepping through briefing slides, playing missions, and checking result screens,
 * profile data and the saved profile file. Nearly every test calls StartMenu first and then Play
 * with a contract and a start mission index. When Play gets false the briefing stays on screen,
 * and the test moves through it with SetNextSlide or PassBriefing. The three helpers check whether
 * the drive panel is active, open the pause screen before pressing one of its buttons, and compare
 * a map marker's anchored position.
 */
using System.IO;
using Construction;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests : ExampleTest
{
    /// <summary>
    /// GameObject.Find returns only active objects, so this is true only while the drive-mode panel
    /// is active.
    /// </summary>
    private static bool DriveControlsShown => GameObject.Find("DriveModePanel") != null;

    /// <summary>
    /// The pause screen is shown through GUIController before the button handler runs, so the
    /// handler acts on the screen that is actually open.
    /// </summary>
    private static void OnPause(System.Action<ScreenPause> button)
    {
        Singleton<GUIController>.Instance.showScreen(Scenes.Pause);
        button(Scenes.Pause);
    }

    private static void AssertAt(UnityEngine.UI.Image marker, float x, float y)
    {
        // The third argument is decimal places, so x and y only need to match to two decimals.
        Assert.Equal(x, marker.rectTransform.anchoredPosition.x, 2);
        Assert.Equal(y, marker.rectTransform.anchoredPosition.y, 2);
    }

    [Fact]
    public void ContractStart_HidesObjectsAndBriefsBeforeTheMission()
    {
        StartMenu();
        // The count is taken before Play, so the check further down shows that entering the
        // contract raised it by exactly one.
        var ads = MIBEVO_Show.Instance.ShownCount;
        Play(Scenes.Contract, 0, false);
        Assert.Null(Singleton<CarController>.Instance.CurrentCar);
        Assert.Equal(0, Scenes.Missions.CurrentContract.Id);
        Assert.False(Scenes.Billboard.activeSelf);
        Assert.Equal("Mission 1", Scenes.BriefingCaption.text);
        Assert.Equal("Drive the excavator to the pit, following the arrow.", Scenes.BriefingText.text);
        Assert.Equal(ads + 1, MIBEVO_Show.Instance.ShownCount);
        // The first call moves to the second slide. The next call, on the last slide, closes the
        // briefing and activates the current mission.
        Scenes.Briefing.SetNextSlide();
        Assert.Equal("Dig the ground from the pile and load it into the truck.", Scenes.BriefingText.text);
        Scenes.Briefing.SetNextSlide();
        Assert.False(Scenes.Briefing.gameObject.activeSelf);
        Assert.True(Scenes.Missions.CurrentMission.gameObject.activeSelf);
        Assert.Equal(CarType.Excavator, Singleton<CarController>.Instance.CurrentCarType);
        var contract = Scenes.Missions.CurrentContract.gameObject;
        // Turning the contract object off brings the billboard back and turning it on hides it
        // again, so the billboard's visibility tracks whether the contract is active.
        contract.SetActive(false);
        Assert.True(Scenes.Billboard.activeSelf);
        contract.SetActive(true);
        Assert.False(Scenes.Billboard.activeSelf);
    }

    [Fact]
    public void ContractChoice_StartsTheChosenMission_AndRefusesALockedOne()
    {
        StartMenu();
        // The log is captured before any screen opens, so the screen-opened names checked at the
        // end are recorded.
        var log = CaptureLog();
        var contract = Scenes.ContractsConfig.contracts[0];
        // The contract's prefab is rebuilt and its config gets one more mission, so the missions
        // popup has a second entry at index 1 that starts locked.
        contract.prefab = Scenes.BuildContract(0, 1000, 2);
        contract.missionsConfig.missions.Add(new MissionConfig());
        Scenes.Gui.showScreen(Scenes.Contracts);
        Assert.Equal("The pit by the road", Scenes.Contracts.GetComponentInChildren<Text>().text);
        var choose = Scenes.Contracts.GetComponentInChildren<Button>();
        Click(() => Host.Press(choose));
        var locked = Scenes.MissionsPopup.GetComponentsInChildren<Button>()[1];
        Assert.False(locked.interactable);
        // The disabled button is pressed and the mission handler is also called directly for index
        // 1. The null selected prefab afterwards shows the lock holds in the handler itself, not
        // only through the button's interactable flag.
        Click(() => Host.Press(locked));
        Click(() => Scenes.Contracts.OnMissionClick(1));
        Assert.Null(MissionController.selectContractPrefab);
        // Finishing mission 0 of contract 0 unlocks index 1, so the same popup button now starts
        // it. After 0.3 s of frames, MissionNumber is 1, which is zero-based.
        Profile.FinishMission(0, 0);
        Click(() => Host.Press(choose));
        Click(() => Host.Press(Scenes.MissionsPopup.GetComponentsInChildren<Button>()[1]));
        Host.Run(0.3f, Dt);
        Assert.Equal(1, Scenes.Missions.CurrentMission.MissionNumber);
        Assert.Contains("ContractsOpened", log.ToString());
        Assert.Contains("ContractPopupOpened", log.ToString());
    }

    [Fact]
    public void Mission_SpawnsTheExcavatorAndRunsReachThenFill()
    {
        // The prefab's maker wires the mission's start to show a flag and the fill task's start to hide it.
        var mission = Scenes.Contract.GetComponentInChildren<Mission>();
        var flag = new GameObject("Flag");
        flag.transform.SetParent(mission.transform, false);
        flag.SetActive(false);
        // One events component goes on the mission's object and one on the fill task's object,
        // before the menu starts and the contract is instantiated.
        var wired = new MonoBehaviour[] { mission.gameObject.AddComponent<MissionEvents>(), mission.GetComponentInChildren<TaskFillContent>().gameObject.AddComponent<ExtTaskEvents>() };
        for (var i = 0; i < 2; i++)
        {
            // Fresh start and finish events are assigned first, so the listener below has an event
            // to attach to and the finish events are not left unset.
            Host.Set(wired[i], "startEvents", new UnityEvent());
            Host.Set(wired[i], "finishEvents", new UnityEvent());
            Host.AddPersistentListener(Host.Get<UnityEvent>(wired[i], "startEvents"), flag, "SetActive", i == 0);
        }
        StartMenu();
        Play(Scenes.Contract, 0, false);
        // The flag starts inactive and Find skips inactive objects, so null here means the
        // mission's start event has not fired during the briefing.
        Assert.Null(GameObject.Find("Flag"));
        PassBriefing();
        Assert.NotNull(GameObject.Find("Flag"));
        var car = Singleton<CarController>.Instance.CurrentCar;
        Assert.Equal(0, car.transform.position.y, 3);
        Assert.Equal(DrivingMode.DriveMode, Singleton<CarController>.Instance.GetDriveMode);
        Assert.True(DriveControlsShown);
        Assert.IsType<TaskReach>(Scenes.Missions.CurrentMission.CurrentTask);
        // The steps text shows task progress: one step for the reach task, then "0 / 2" for the
        // two loads of the fill task.
        Assert.Equal("0 / 1", Scenes.StepsText.text);
        Program.DriveToPit();
        Assert.IsType<TaskFillContent>(Scenes.Missions.CurrentMission.CurrentTask);
        Assert.Null(GameObject.Find("Flag"));
        Assert.Equal("0 / 2", Scenes.StepsText.text);
        Program.DigLoad();
        Assert.Equal("1 / 2", Scenes.StepsText.text);
        Assert.False(Scenes.Completed.gameObject.activeSelf);
        Program.DigLoad();
        Assert.True(Scenes.Completed.gameObject.activeSelf);
        // Completing mission 0 raises maxUnlockedMission of contract 0 to 1.
        Assert.Equal(1, Profile.GetContractData(0).maxUnlockedMission);
    }

    [Fact]
    public void CompletedContract_LoadsTheMenuAndPaysTheRewardOnce()
    {
        // The debug build flag makes the pause screen's debug mission buttons usable. The pause
        // test, which leaves it unset, finds the next-mission button inactive.
        Host.IsDebugBuild = true;
        StartMenu();
        // The contract is played and completed twice. The money total is the same after both
        // passes, so the reward is only added the first time the contract finishes.
        for (var play = 0; play < 2; play++)
        {
            Play(Scenes.Contract, 0);
            OnPause(pause => pause.DebugNextMission());
            Assert.True(Scenes.Completed.gameObject.activeSelf);
            Click(Scenes.Completed.OnMenuClick);
            Assert.NotNull(Singleton<GUIController>.Instance.FindScreenWithCast<StoryUI>());
            Assert.Equal(1200000 + Scenes.Reward, Profile.Money);
            Assert.True(Profile.GetContractData(0).finished);
            Assert.False(Profile.GetContractData(1).locked);
        }
    }

    [Fact]
    public void NextReplayLastAndForceComplete_StartTheRightMission()
    {
        Host.IsDebugBuild = true;
        StartMenu();
        var contract = Scenes.BuildContract(3, 1000, 3);
        Play(contract, 0);
        // Running 1.1 s of frames gives InfoDebug time to refresh. It shows contract index 3 as
        // "Contruct: 4" and mission index 0 as "Mission: 1", both one-based.
        Host.Run(1.1f, Dt);
        var info = Object.FindObjectOfType<InfoDebug>();
        Assert.Equal("Contruct: 4", info.contructText.text);
        Assert.Equal("Mission: 1", info.missionText.text);
        OnPause(pause => pause.DebugNextMission());
        Assert.True(Scenes.Victory.gameObject.activeSelf);
        Assert.Equal(1, Profile.GetContractData(3).maxUnlockedMission);
        Scenes.Victory.OnNextClick();
        Assert.Equal("Mission 2", Scenes.BriefingCaption.text);
        Assert.Equal("contract3.missionDesc2", Scenes.BriefingText.text);
        PassBriefing();
        var first = Scenes.Missions.CurrentContract;
        // Try-again replaces the contract instance (NotSame) and restarts the same mission, so the
        // briefing shows "Mission 2" again.
        OnPause(pause => pause.TryAgainClick());
        Host.Run(0.1f, Dt);
        Assert.NotSame(first, Scenes.Missions.CurrentContract);
        Assert.Equal("Mission 2", Scenes.BriefingCaption.text);
        PassBriefing();
        Assert.Equal(1, Scenes.Missions.CurrentMission.MissionNumber);
        // The last-mission debug button jumps to mission 3 of 3, index 2. Finishing it then shows
        // the completed screen and unlocks all 3 missions.
        OnPause(pause => pause.DebugLastMission());
        Assert.Equal("Mission 3", Scenes.BriefingCaption.text);
        PassBriefing();
        Assert.Equal(2, Scenes.Missions.CurrentMission.MissionNumber);
        OnPause(pause => pause.DebugNextMission());
        Assert.True(Scenes.Completed.gameObject.activeSelf);
        Assert.Equal(3, Profile.GetContractData(3).maxUnlockedMission);
    }

    [Fact]
    public void Briefing_OfAnIndexPastTheEnd_StartsTheLastMission()
    {
        StartMenu();
        // Mission index 7 is past the end of a three-mission contract. The briefing and the
        // mission that starts are both the last one, index 2.
        Play(Scenes.BuildContract(3, 1000, 3), 7, false);
        Assert.Equal("Mission 3", Scenes.BriefingCaption.text);
        Assert.Equal("contract3.missionDesc3", Scenes.BriefingText.text);
        Scenes.Briefing.SetNextSlide();
        Assert.Equal(2, Scenes.Missions.CurrentMission.MissionNumber);
        Assert.True(Scenes.Missions.CurrentMission.gameObject.activeSelf);
    }

    [Fact]
    public void Failures_ShowLoseThenAutoComplete_WhoseButtonsReplayAndComplete()
    {
        StartMenu();
        var contract = Scenes.BuildContract(4, 1000, 1);
        var cliff = new GameObject("Cliff");
        cliff.transform.SetParent(contract.GetComponentInChildren<Mission>().transform, false);
        // The cliff is a trigger box at the mission's origin, where the car spawns, so each play
        // of the mission loses at once through the lose trigger.
        Box(cliff, 2, true);
        Host.Set(cliff.AddComponent<MissionLoseTrigger>(), "playerTag", "Player");
        Play(contract, 0);
        for (var fail = 1; fail <= 4; fail++)
        {
            // Fails 1 and 2 show the lose screen. From fail 3 on, the auto-complete screen and the
            // profile's flag are shown instead, while the profile counts every fail.
            Assert.Equal(fail < 3, Scenes.Lose.gameObject.activeSelf);
            Assert.Equal(fail >= 3, Scenes.AutoComplete.gameObject.activeSelf);
            Assert.Equal(fail >= 3, Profile.IsAutoCompleteShow);
            Assert.Equal(fail, Host.Get<int>(Profile, "failedMissionCount"));
            // The fourth fail is not replayed; it is ended with the complete button.
            if (fail < 4)
            {
                var failed = Scenes.Missions.CurrentContract;
                Click(fail < 3 ? Scenes.Lose.TryAgainClick : Scenes.AutoComplete.TryAgainClick);
                Host.Run(0.1f, Dt);
                Assert.NotSame(failed, Scenes.Missions.CurrentContract);
                PassBriefing();
            }
        }
        Scenes.AutoComplete.CompleteClick();
        Assert.True(Scenes.Completed.gameObject.activeSelf);
        // After completing, the saved profile shows the fail counter reset to 0 under the key
        // "failedMissingCount", exactly as written, and mission 1 unlocked.
        var save = File.ReadAllText(Path.Combine(Host.PersistentDataPath, "playerProfile.json"));
        Assert.Contains("\"failedMissingCount\": 0", save);
        Assert.Contains("\"maxUnlockedMission\": 1", save);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void ResultScreenMenuButtons_ShowLoadingAndLoadTheMenu(int screen)
    {
        StartMenu();
        Play(Scenes.Contract, 0);
        var loading = false;
        Click(() =>
        {
            switch (screen)
            {
                case 0: Scenes.Victory.OnMenuClick(); break;
                case 1: Scenes.Lose.OnMenuClick(); break;
                default: Scenes.Pause.OnMenuClick(); break;
            }
            // The loading screen's state is read inside the same callback, straight after the menu
            // handler runs, before the test asserts that the story menu screen exists.
            loading = Scenes.Loading.gameObject.activeSelf;
        });
        Assert.True(loading);
        Assert.NotNull(Singleton<GUIController>.Instance.FindScreenWithCast<StoryUI>());
    }

    [Fact]
    public void Pause_ShowsTheMissionTextAndResumes()
    {
        StartMenu();
        Play(Scenes.Contract, 0);
        Singleton<GUIController>.Instance.showScreen(Scenes.Pause);
        // Showing the pause screen hides the drive panel. Resuming makes it active again.
        Assert.False(DriveControlsShown);
        Assert.Equal("Mission 1", Scenes.PauseName.text);
        Assert.Equal("Drive the excavator to the pit, following the arrow.", Scenes.PauseText.text);
        Assert.False(Host.Get<UnityEngine.UI.Button>(Scenes.Pause, "debugButtonNext").gameObject.activeSelf);
        Scenes.Pause.OnResumeClick();
        Assert.False(Scenes.Pause.gameObject.activeSelf);
        Assert.True(DriveControlsShown);
    }

    [Fact]
    public void Map_PlacesTheCarMarkerAndTheTargetMarker_HiddenWithoutATarget()
    {
        StartMenu();
        Play(Scenes.Contract, 0);
        var car = Singleton<CarController>.Instance.CurrentCar.transform;
        car.rotation = Quaternion.Euler(0, 30, 0);
        Singleton<GUIController>.Instance.showScreen(Scenes.Map);
        AssertAt(Scenes.CarMarker, 128, 76.8f);
        // A car yaw of 30 degrees gives the marker a z rotation of 330, which is the yaw with its
        // sign reversed.
        Assert.Equal(330, Scenes.CarMarker.rectTransform.rotation.eulerAngles.z, 3);
        Assert.True(Scenes.TargetMarker.gameObject.activeSelf);
        AssertAt(Scenes.TargetMarker, 128, 179.2f);
        Scenes.Map.OnResumeClick();
        Assert.True(DriveControlsShown);

        car.rotation = Quaternion.identity;
        // Once the car has driven to the pit there is no target left, so reopening the map hides
        // the target marker.
        Program.DriveToPit();
        Singleton<GUIController>.Instance.showScreen(Scenes.Map);
        Assert.False(Scenes.TargetMarker.gameObject.activeSelf);
    }
}
