/*
 * Checks the Gameplay scene end to end through the console host. Each test deletes stored prefs,
 * resets time scale, routes scene builds through Program.BuildScene while recording the scene
 * name, and captures console output. Load stores a mission number, loads the scene and finds the
 * manager by its GameController tag. Run feeds commands as typed input would. Timing checks pair a
 * wait just short of a delay with one just past it, since a wait of s seconds runs round(60s)
 * frames.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameplayTests
{
    /// <summary>
    /// Captures console output so the tests can count the lines printed by a call.
    /// </summary>
    readonly StringWriter output = new();
    /// <summary>
    /// Name of the last scene built, whether Gameplay or not; the main menu test reads it.
    /// </summary>
    string loadedScene;

    public GameplayTests()
    {
        // Starts each test with nothing stored, so every GetInt gives 0 until it is set.
        PlayerPrefs.DeleteAll();
        // A test that ends paused leaves time scale at 0, which would stop every wait in the next
        // test.
        Time.timeScale = 1;
        SceneManager.buildScene = name => Program.BuildScene(loadedScene = name);
        Console.SetOut(output);
    }

    static CustomGameManager Load(int mission)
    {
        // Stored before LoadScene, because Awake and Start run inside that call.
        PlayerPrefs.SetInt("CurrentMission", mission);
        SceneManager.LoadScene("Gameplay");
        return GameObject.FindGameObjectWithTag("GameController").GetComponent<CustomGameManager>();
    }

    static void Run(params string[] commands) => Array.ForEach(commands, Program.Run);

    [Fact]
    public void LoadingSetsUpTheStoredMission()
    {
        PlayerPrefs.SetInt("TotalCash", 500);
        PlayerPrefs.SetInt("PlayMusics", 1);
        PlayerSelection.currentIndex = 1;
        CustomGameManager manager = Load(3);
        Assert.Equal(new[] { "Mission3" }, manager.MissionObjects.Where(o => o.activeSelf).Select(o => o.name));
        Assert.Equal(manager.SpawnPoint[3].position, manager.Player.transform.position);
        Assert.Equal("$500", manager.TotalCoins.text);
        Assert.Same(manager.playerTextures[1], manager.playerMaterial.mainTexture);
        Assert.True(manager.PlayerAccessories[1].activeSelf && !manager.SoundManagerCustom.mute);
        Assert.Same(manager, CustomGameManager.Instance);
    }

    [Fact]
    public void AcceptStartsTheMission()
    {
        CustomGameManager manager = Load(4);
        Run("accept");
        Assert.True(manager.Vehicles[4].activeSelf && manager.MissionStartObject[4].activeSelf && !manager.MissionHandlerPanel.activeSelf);
        manager = Load(2);
        Run("accept");
        Assert.True(manager.MissionStartObject[2].activeSelf);
        Assert.DoesNotContain(manager.Vehicles, v => v.activeSelf);
    }

    [Fact]
    public void KillsCompleteTheMissionThreeSecondsAfterTheExactCount()
    {
        PlayerPrefs.SetInt("TotalCash", 500);
        CustomGameManager manager = Load(5);
        // Two kills, then 186 frames, then a third kill and 174 frames (2.9 s): no screen yet. 12
        // more frames make 3.1 s after the third kill, and the screen shows. Reward $600 is
        // MissionCash[5]. TotalCash 1100 is 500 plus 600 added once, even though two more kills
        // follow.
        Run("kill", "kill", "wait 3.1", "kill", "wait 2.9");
        Assert.False(manager.CongratulationScreen.activeSelf);
        Run("wait 0.2");
        Assert.True(manager.CongratulationScreen.activeSelf);
        Assert.Equal("$600", manager.MissionReward.text);
        Run("kill", "kill", "wait 4");
        Assert.Equal(1100, PlayerPrefs.GetInt("TotalCash"));
    }

    [Fact]
    public void FailShowsThePanelThreeSecondsLaterAndReportsOnce()
    {
        CustomGameManager manager = Load(0);
        // Two fails, then 2.9 s, show nothing. After 0.2 s more the panel is on, and each report
        // appears exactly once in the output.
        Run("fail", "fail", "wait 2.9");
        Assert.False(manager.MissionFailedPanel.activeSelf);
        Run("wait 0.2");
        Assert.True(manager.MissionFailedPanel.activeSelf);
        Assert.Single(Regex.Matches(output.ToString(), "OnGameFailed"));
        Assert.Single(Regex.Matches(output.ToString(), "MissionFailed"));
    }

    [Fact]
    public void PauseHoldsAPendingFailUntilResume()
    {
        CustomGameManager manager = Load(0);
        // At time scale 0 the 600 frames of wait 10 add no time. The fail due 3 s later stays
        // pending until resume and 3.1 s more have passed.
        Run("fail", "pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(manager.PausePanel.activeSelf);
        Run("wait 10");
        Assert.False(manager.MissionFailedPanel.activeSelf);
        Run("resume", "wait 3.1");
        Assert.True(manager.MissionFailedPanel.activeSelf && !manager.PausePanel.activeSelf);
    }

    [Fact]
    public void RestartWhilePausedReloadsTheSameMission()
    {
        CustomGameManager manager = Load(6);
        Run("pause", "restart");
        Assert.Equal(1, Time.timeScale);
        // The old manager was destroyed, so it compares equal to null, while Instance is the newly
        // built one.
        Assert.True(manager == null && CustomGameManager.Instance != null);
        Assert.True(CustomGameManager.Instance.MissionObjects[6].activeSelf);
    }

    [Theory]
    [InlineData("home")]
    [InlineData("decline")]
    public void HomeAndDeclineLoadTheMainMenu(string button)
    {
        CustomGameManager manager = Load(1);
        Run(button);
        // BuildScene makes nothing for this name, so no manager exists afterwards.
        Assert.Equal("MainMenuBlockot", loadedScene);
        Assert.True(manager == null && CustomGameManager.Instance == null);
    }

    [Fact]
    public void NextLoadsTheFollowingMissionAndWrapsAfterTheLast()
    {
        Load(3);
        Run("next");
        Assert.Equal(4, PlayerPrefs.GetInt("CurrentMission"));
        Assert.True(CustomGameManager.Instance.MissionObjects[4].activeSelf);
        Load(7);
        Run("next");
        // From the last mission only the range and the match with currentMissionNumber are
        // checked, not an exact value.
        Assert.InRange(PlayerPrefs.GetInt("CurrentMission"), 0, 7);
        Assert.Equal(PlayerPrefs.GetInt("CurrentMission"), CustomGameManager.currentMissionNumber);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(4)]
    public void OnlyAVehicleAttachesTheMarkerAndTheEndShowsAFrameLater(int mission)
    {
        CustomGameManager manager = Load(mission);
        GameObject marker = manager.MissionStartObject[mission];
        Transform parent = GameObject.FindGameObjectWithTag("Parent").transform;
        // Walking in, then 6 frames, leaves the marker without a parent. Driving in moves it onto
        // the Parent object and makes it that object's first child.
        Run("accept", "walk", "wait 0.1");
        Assert.Null(marker.transform.parent);
        Run("drive");
        // Of the two missions, only mission 4 shows ShowHidePanel at once.
        Assert.Equal(mission == 4, manager.ShowHidePanel.activeSelf);
        Assert.Equal(parent.position, marker.transform.position);
        Assert.Same(marker.transform, parent.GetChild(0));
        Assert.False(marker.GetComponent<SphereCollider>().enabled || marker.GetComponent<bl_MiniMapItem>().enabled);
        Assert.False(manager.MissionEndObject[mission].activeSelf);
        // A single frame: the end object appears only now, because scheduled work never runs in
        // the frame that scheduled it.
        Run("wait 0.02");
        Assert.True(manager.MissionEndObject[mission].activeSelf);
    }

    [Fact]
    public void AVehicleAtTheMarkerOfMissionSevenWalksTheGirlsIn()
    {
        CustomGameManager manager = Load(7);
        Run("accept", "drive");
        GameObject marker = manager.MissionStartObject[7];
        Transform girls = marker.GetComponent<MissionStartScript>().Girls.transform;
        // Mission 7 differs: after drive the girls play Walk and the end object is already on.
        Assert.All(new[] { 0, 1, 2 }, i => Assert.Equal("Walk", girls.GetChild(i).GetComponent<Animator>().state));
        Assert.True(manager.MissionEndObject[7].activeSelf);
        Vector3 start = girls.position;
        Run("wait 0.02");
        // One frame moves the girls 0.1 units toward the marker.
        Assert.Equal(Vector3.MoveTowards(start, marker.transform.position, 0.1f), girls.position);
        Assert.False(manager.ShowHidePanel.activeSelf);
        // 120 frames later the panel is on, the marker is off, and the marker is parented under
        // Parent.
        Run("wait 2");
        Assert.True(manager.ShowHidePanel.activeSelf && !marker.activeSelf);
        Assert.Same(GameObject.FindGameObjectWithTag("Parent").transform, marker.transform.parent);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(4)]
    [InlineData(7)]
    public void KillsNeverCompleteMissionsWithoutATarget(int mission)
    {
        CustomGameManager manager = Load(mission);
        // Eight kills and 240 frames never show the screen for these missions.
        Run(Enumerable.Repeat("kill", 8).Append("wait 4").ToArray());
        Assert.False(manager.CongratulationScreen.activeSelf);
    }

    [Fact]
    public void MusicIsMutedWithoutPlayMusics()
    {
        // No PlayMusics value is stored, so GetInt gives 0.
        Assert.True(Load(0).SoundManagerCustom.mute);
    }
}
