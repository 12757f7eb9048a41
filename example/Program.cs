// The start: a console host in the engine's place. It builds the Gameplay scene, turns typed
// commands into clicks, deaths, contacts and frames, and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Loads Gameplay through the hook and prints its state. It then runs one command per input
    /// line and prints again. It returns at end of input, or after a command that leaves no
    /// manager.
    /// </summary>
    public static void Main()
    {
        // Must be set before LoadScene, which calls this hook to create the scene's objects.
        SceneManager.buildScene = BuildScene;
        SceneManager.LoadScene("Gameplay");
        Show();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
            // Home and decline load a scene that BuildScene leaves empty. The old manager is
            // destroyed, so even a stale Instance compares equal to null here. That stops the loop
            // before Show reads a missing manager.
            if (CustomGameManager.Instance == null)
            {
                Console.WriteLine("Main menu loaded.");
                return;
            }
            Show();
        }
    }

    /// <summary>
    /// Every object made through Inactive, in creation order; Show lists the active ones by name.
    /// </summary>
    static List<GameObject> switched = new();

    // Any other scene, such as the main menu, is not part of this code.
    public static void BuildScene(string sceneName)
    {
        // Only Gameplay gets objects. For any other name the scene stays empty once the old
        // objects are destroyed.
        if (sceneName != "Gameplay")
        {
            return;
        }
        switched.Clear();
        // The GameController tag lets the tests find the manager with FindGameObjectWithTag.
        CustomGameManager manager = new GameObject("Manager") { tag = "GameController" }.AddComponent<CustomGameManager>();
        manager.Player = new GameObject("Player");
        manager.Player.AddComponent<Collider>();
        manager.playerMaterial = new Material();
        manager.playerTextures = new[] { new Texture { name = "Character0" }, new Texture { name = "Character1" } };
        manager.PlayerAccessories = new[] { Inactive("Accessory0"), Inactive("Accessory1") };
        manager.SpawnPoint = Eight("Spawn").Select(o => o.transform).ToArray();
        manager.MissionObjects = Eight("Mission");
        manager.Vehicles = Eight("Vehicle");
        manager.MissionStartObject = Eight("Start");
        manager.MissionEndObject = Eight("End");
        GameObject girls = new GameObject("Girls");
        girls.transform.position = new Vector3(75, 0, 0);
        // Three girls sit under one parent at x 75. Show prints the parent's position and the
        // first girl's Animator state.
        for (int i = 0; i < 3; i++)
        {
            new GameObject("Girl" + i).AddComponent<Animator>().transform.parent = girls.transform;
        }
        // Index i is a mission: spawn point at (10i, 0, -10), start marker at (10i, 0, 0). So
        // mission 3 spawns at (30, 0, -10), 10 units from its marker at (30, 0, 0). Vehicles get a
        // Collider for Enter to pass, and markers get the SphereCollider that Enter checks.
        for (int i = 0; i < 8; i++)
        {
            manager.SpawnPoint[i].position = new Vector3(10 * i, 0, -10);
            manager.Vehicles[i].tag = "Vehicle";
            manager.Vehicles[i].AddComponent<Collider>();
            GameObject marker = manager.MissionStartObject[i];
            marker.transform.position = new Vector3(10 * i, 0, 0);
            marker.AddComponent<SphereCollider>();
            marker.AddComponent<bl_MiniMapItem>();
            marker.AddComponent<MissionStartScript>().Girls = girls;
        }
        // Made through Inactive so it is listed, then switched on: the panel shown first.
        manager.MissionHandlerPanel = Inactive("MissionHandlerPanel");
        manager.MissionHandlerPanel.SetActive(true);
        manager.ShowHidePanel = Inactive("ShowHidePanel");
        manager.PausePanel = Inactive("PausePanel");
        manager.CongratulationScreen = Inactive("CongratulationScreen");
        manager.MissionFailedPanel = Inactive("MissionFailedPanel");
        // Reward per mission index, from 100 for mission 0 up to 800 for mission 7.
        manager.MissionCash = new[] { 100, 200, 300, 400, 500, 600, 700, 800 };
        manager.MissionReward = manager.gameObject.AddComponent<Text>();
        manager.TotalCoins = manager.gameObject.AddComponent<Text>();
        manager.SoundManagerCustom = manager.gameObject.AddComponent<AudioSource>();
        new GameObject("Parent") { tag = "Parent" }.transform.position = new Vector3(0, 0, 50);
    }

    // What the scripts switch on and off, and so what the screen lists.
    static GameObject Inactive(string name)
    {
        GameObject made = new GameObject(name);
        made.SetActive(false);
        switched.Add(made);
        return made;
    }

    static GameObject[] Eight(string name) => Enumerable.Range(0, 8).Select(i => Inactive(name + i)).ToArray();

    // One command, as a button, another script, physics or the frame loop would call.
    public static void Run(string command)
    {
        // Manager and mission are read once, before the command runs. The entries below stay bound
        // to this manager even if the command loads a new one.
        CustomGameManager manager = CustomGameManager.Instance;
        int mission = CustomGameManager.currentMissionNumber;
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var actions = new Dictionary<string, Action>
        {
            { "accept", manager.AcceptButton }, { "decline", manager.Decline }, { "pause", manager.Pause },
            { "resume", manager.Resume }, { "restart", manager.Restart }, { "home", manager.HOme },
            { "next", manager.NextMission }, { "kill", manager.GangsterKilled }, { "fail", manager.GameOverFunction },
            { "complete", manager.MissionCompletedFunction },
            { "drive", () => Enter(manager.MissionStartObject[mission], manager.Vehicles[mission]) },
            { "walk", () => Enter(manager.MissionStartObject[mission], manager.Player) },
        };
        // wait SECONDS runs round(60 × SECONDS) frames of 1/60 s: wait 3.1 runs 186 frames, and
        // wait 0.02 runs one. The invariant culture makes 3.1 parse the same in every locale.
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], CultureInfo.InvariantCulture, out float seconds))
        {
            for (int frame = 0; frame < Math.Round(seconds * 60); frame++)
            {
                // At time scale 0 frames still send Update, but scaled time stands still, so
                // nothing scheduled comes due.
                SceneManager.RunFrame(1 / 60f);
            }
        }
        else if (words.Length == 1 && actions.ContainsKey(words[0]))
        {
            actions[words[0]]();
        }
        else
        {
            // Any other input, including a wrong word count, prints this list and runs nothing.
            Console.WriteLine("Commands: accept, decline, pause, resume, restart, home, next, kill, fail, complete, drive, walk, wait SECONDS");
        }
    }

    // As in physics, only while both are active and the marker's sphere is enabled.
    static void Enter(GameObject marker, GameObject other)
    {
        // A trigger is imitated by sending OnTriggerEnter to the marker's scripts, with the other
        // object's Collider as argument.
        if (marker.activeSelf && other.activeSelf && marker.GetComponent<SphereCollider>().enabled)
        {
            marker.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
        }
    }

    static void Show()
    {
        CustomGameManager manager = CustomGameManager.Instance;
        // currentMissionNumber indexes the eight markers, so it must be 0 to 7.
        Transform marker = manager.MissionStartObject[CustomGameManager.currentMissionNumber].transform;
        Transform girls = marker.GetComponent<MissionStartScript>().Girls.transform;
        Console.WriteLine($"Mission {CustomGameManager.currentMissionNumber} | coins {manager.TotalCoins.text} | reward {manager.MissionReward.text} | music {(manager.SoundManagerCustom.mute ? "muted" : "on")} | time scale {Time.timeScale}");
        Console.WriteLine($"  active: {string.Join(", ", switched.Where(o => o.activeSelf).Select(o => o.name))}");
        Console.WriteLine($"  marker at {marker.position}{(marker.parent == null ? "" : " under " + marker.parent.gameObject.name)} | girls at {girls.position} {girls.GetChild(0).GetComponent<Animator>().state}");
    }
}
