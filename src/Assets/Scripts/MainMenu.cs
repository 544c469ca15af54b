/*
 * Handles pause, respawn and scene changes for menus and in-game UI; pause state is a static flag
 * that outlives scene loads, so respawn resets it along with score and time scale.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    public GameObject pauseScreen;
    public GameObject playScreen;
    public GameObject hangar;
    public GameObject exitButton;
    public bool inGame;
    public static bool paused;
    public bool inHangar;
    Transform player;
    void Start ()
    {
        if(inGame)
        {
            player = GameObject.Find("Player").transform;
        }

        // Application.Quit has no effect in the editor or web player, so the exit button is hidden
        // there.
        if(Application.isWebPlayer || Application.isEditor)
        {
            if(exitButton)
            {
                exitButton.SetActive(false);
            }
        }
    }
    void Update()
    {
        if(inGame)
        {
            // Escape toggles pause except while in the hangar; Return only resumes, and also
            // respawns once the player is dead.
            if(Input.GetKeyDown(KeyCode.Escape) && !inHangar)
            {
                Pause(); 
                pauseScreen.SetActive(paused);
            }
            if(paused && Input.GetKeyDown(KeyCode.Return))
            {
                Pause(); 
                pauseScreen.SetActive(paused);
            }
            if(player.GetComponent<HealthScript>().dead && Input.GetKeyDown(KeyCode.Return))
            {
                Spawn();
            }
        }
    }

    public void Pause ()
    {
        if(!paused)
        {
            playScreen.SetActive(false);
            paused = true;
            Time.timeScale = 0;
        }
        else
        {
            playScreen.SetActive(true);
            paused = false;
            Time.timeScale = 1;
        }
        // The cursor shows only while paused.
        Cursor.visible = paused; 
    }

    public void Spawn ()
    {
            ScoreCounter.Score = 0;
            ScoreCounter.ScoreMulti = 1;
            Time.timeScale = 1;
            paused = false;
        Application.LoadLevel ("Level01");
        Cursor.visible = false;
    }

    public void GoToMainMenu()
    {
        // Time.timeScale persists across scene loads, so leaving from a paused game must restore
        // it.
        Time.timeScale = 1;
        Application.LoadLevel ("MainMenu");
    }

    public void Exit ()
    {
        Application.Quit ();
    }

    public void ToggleHangar (bool value)
    {
        inHangar = value;
    }
}
