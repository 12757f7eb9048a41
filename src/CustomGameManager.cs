/*
 * Runs one gameplay scene that holds up to eight missions (0–7), chosen by the stored
 * "CurrentMission" value and kept in the static currentMissionNumber. Awake picks the mission,
 * skins the player and places them at that mission's spawn point; Start turns on the mission's
 * objects and sets coins and music. UI buttons then call AcceptButton to begin the mission and
 * Pause, Resume, Restart, HOme, NextMission or Decline to move around. Gameplay code reports kills
 * through GangsterKilled and failure through GameOverFunction. Both end in delayed panels, and
 * Zalrotro.IntegrationManager is notified along the way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;







public class CustomGameManager : MonoBehaviour
{


    /// <summary>
    /// Assigned in Awake only when still null, so the first manager to wake keeps the slot.
    /// </summary>
    public static CustomGameManager Instance;

    public GameObject Player, Tomy;

    public Material playerMaterial;

    public GameObject[] MissionObjects, MissionStartObject, MissionEndObject, Vehicles;
    public Transform[] SpawnPoint;


    public GameObject ShowHidePanel, MissionHandlerPanel, PausePanel, CongratulationScreen, MissionFailedPanel;


    public Texture[] playerTextures;
    public GameObject[] PlayerAccessories;


    public string[] LevelObjectives;


    public int[] MissionCash;

    public float[] MissionTime;

    public Text MissionReward, TotalCoins;


    /// <summary>
    /// Kills counted in this scene; it starts at zero again each time the scene loads.
    /// </summary>
    int killed;
    /// <summary>
    /// Lets ShowGameOverPanel report failure only once per scene, even if game over is triggered
    /// more than once.
    /// </summary>
    bool called;

    /// <summary>
    /// Static, so other scripts can read the mission without a reference. It indexes SpawnPoint,
    /// MissionObjects, MissionStartObject, Vehicles and MissionCash.
    /// </summary>
    public static int currentMissionNumber;




    public AudioSource SoundManagerCustom;


    void Awake()
    {

        // A stored value past the last mission (for example 8 after NextMission from mission 7) is
        // replaced by a random mission 0–7. Random.Range with ints excludes 8. The result is
        // written back so later reads agree.
        if (PlayerPrefs.GetInt("CurrentMission") > 7)
        {
            PlayerPrefs.SetInt("CurrentMission", Random.Range(0, 8));
            currentMissionNumber = PlayerPrefs.GetInt("CurrentMission");
        }
        else
        {
            currentMissionNumber = PlayerPrefs.GetInt("CurrentMission");
        }


        Zalrotro.IntegrationManager.Instance.UpdateAnalytics("GamePlayLoaded");

        if (currentMissionNumber > 7)
        {
            currentMissionNumber = Random.Range(0, 8);
        }

        // PlayerSelection.currentIndex picks both the body texture and the matching accessory, so
        // both arrays must be at least that long.
        playerMaterial.mainTexture = playerTextures[PlayerSelection.currentIndex];

        PlayerAccessories[PlayerSelection.currentIndex].SetActive(true);

        Player.transform.position = SpawnPoint[currentMissionNumber].position;


        if (Instance == null)
        {
            Instance = this;
        }

    }

    void Start()
    {

        called = false;

        MissionObjects[currentMissionNumber].SetActive(true);

        TotalCoins.text = "$" + PlayerPrefs.GetInt("TotalCash");


        // GetInt returns 0 for a missing key, so music is muted until "PlayMusics" is saved as
        // nonzero.
        if (PlayerPrefs.GetInt("PlayMusics") == 0)
        {
            SoundManagerCustom.mute = true;

        }
        else
        {
            SoundManagerCustom.mute = false;
        }


    }


    void Update()
    {

    }


    public void GameOverFunction()
    {

        // Invoke uses scaled time, so while paused (timeScale 0) the 3-second delay does not
        // advance.
        Invoke("ShowGameOverPanel", 3);

    }


    void ShowGameOverPanel()
    {

        MissionFailedPanel.SetActive(true);
        if (!called)
        {
            called = true;
            Zalrotro.IntegrationManager.Instance.OnGameFailed();
            Zalrotro.IntegrationManager.Instance.UpdateAnalytics("MissionFailed");
        }
    }




    public void NextMission()
    {
        // Only the stored value changes here. The reload runs Awake again, which reads the new
        // mission.
        PlayerPrefs.SetInt("CurrentMission", PlayerPrefs.GetInt("CurrentMission") + 1);
        SceneManager.LoadScene("Gameplay");
    }

    public void Decline()
    {

        SceneManager.LoadScene("MainMenuBlockot");
    }



    public void GangsterKilled()
    {


        killed++;

        // Kill targets per mission: 1 and 6 need 4, 2 and 3 need 5, 5 needs 3. Missions 0, 4 and 7
        // never complete here. The exact == test fires completion once, on the kill that reaches
        // the target.
        switch (currentMissionNumber)
        {               //Missions List

            case 1:

                if (killed == 4)
                {
                    Invoke("MissionCompletedFunction", 3);

                }
                break;

            case 2:

                if (killed == 5)
                {
                    Invoke("MissionCompletedFunction", 3);

                }
                break;
            case 6:

                if (killed == 4)
                {
                    Invoke("MissionCompletedFunction", 3);

                }
                break;

            case 3:
                if (killed == 5)
                {
                    Invoke("MissionCompletedFunction", 3);

                }
                break;

            case 5:
                if (killed == 3)
                {
                    Invoke("MissionCompletedFunction", 3);

                }
                break;


        }


    }




    public void AcceptButton()
    {

        // Missions 0, 4 and 7 also enable their Vehicles entry. Every listed mission enables its
        // start object and hides the mission panel.
        switch (currentMissionNumber)
        {

            case 4:
                Vehicles[currentMissionNumber].SetActive(true);
                MissionStartObject[currentMissionNumber].SetActive(true);
                MissionHandlerPanel.SetActive(false);
                break;
            case 6:
                MissionStartObject[currentMissionNumber].SetActive(true);
                MissionHandlerPanel.SetActive(false);

                break;
            case 0:

                Vehicles[currentMissionNumber].SetActive(true);
                MissionStartObject[currentMissionNumber].SetActive(true);
                MissionHandlerPanel.SetActive(false);
                break;
            case 7:
                Vehicles[currentMissionNumber].SetActive(true);
                MissionStartObject[currentMissionNumber].SetActive(true);
                MissionHandlerPanel.SetActive(false);
                break;
            case 2:
                MissionStartObject[currentMissionNumber].SetActive(true);
                MissionHandlerPanel.SetActive(false);

                break;
            case 1:
                MissionStartObject[currentMissionNumber].SetActive(true);
                MissionHandlerPanel.SetActive(false);

                break;
            case 3:
                MissionStartObject[currentMissionNumber].SetActive(true);
                MissionHandlerPanel.SetActive(false);

                break;
            case 5:
                MissionStartObject[currentMissionNumber].SetActive(true);
                MissionHandlerPanel.SetActive(false);

                break;
            default:
                print("No code for accept button");
                break;
        }


    }

    public void MissionCompletedFunction()
    {
        CongratulationScreen.SetActive(true);
        MissionReward.text = "$" + MissionCash[currentMissionNumber].ToString();
        // Adds the reward to the saved total, for example 500 + MissionCash 200 gives 700.
        PlayerPrefs.SetInt("TotalCash", PlayerPrefs.GetInt("TotalCash") + MissionCash[currentMissionNumber]);
        Zalrotro.IntegrationManager.Instance.OnGameCompleted();
    }




    public void Pause()
    {
        // Freezes physics, scaled timers and pending Invoke calls until Resume.
        Time.timeScale = 0.0f;
        Zalrotro.IntegrationManager.Instance.OnGamePause();
        PausePanel.SetActive(true);
    }



    public void Resume()
    {
        Time.timeScale = 1.0f;
        PausePanel.SetActive(false);

    }

    public void Restart()
    {
        // Time.timeScale survives a scene load, so it is reset before leaving a possibly paused
        // game.
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("Gameplay");
    }

    public void HOme()
    {
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("MainMenuBlockot");
    }




}
