/*
 * Keeps a pending combo score and a draining multiplier timer in public static and instance
 * fields, banks the pending score into endScore when the timer runs out or the player dies, and
 * counts displayedScore up toward endScore every frame. Start must run first to find the UI
 * elements under UI/Canvas/PlayScreen. Update then redraws the padded score, ticks the multiplier
 * unless dead or paused, and steps the display. Dead stores the high score in PlayerPrefs and
 * fills in the death screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreCounter : MonoBehaviour
{
    Text scoreUI;
    Text scoreMulti;
    Slider scoreMultiSlider;
    Text multiplierScore;

    public static int Score;
    public static int ScoreMulti = 1;
    public bool playerIsDead;
    public int endScore;
    public int displayedScore;
    /// <summary>
    /// Last ScoreMulti value seen, so a change is noticed once and refills the timer a single time.
    /// </summary>
    int oldMulti = 1;

    public int trackSpeed = 1;
    public float multiplier;
    public float multiplierDecrease = 1;
    public float maxMultiplier = 100;

    void Start()
    {
        scoreUI = GameObject.Find("UI").transform.Find("Canvas").Find("PlayScreen").Find("Score").GetComponent<Text>();
        scoreMulti = GameObject.Find("UI").transform.Find("Canvas").Find("PlayScreen").Find("ScoreMultiplier").GetComponent<Text>();
        scoreMultiSlider = scoreMulti.transform.Find("Slider").GetComponent<Slider>();
        scoreMultiSlider.maxValue = maxMultiplier;
        multiplierScore = scoreMulti.transform.Find("Score").GetComponent<Text>();
    }

    void Update()
    {
        UpdateScore();

        if (!playerIsDead && !MainMenu.paused)
        {
            ScoreMultiplierMethod();
        }
        if (displayedScore < endScore)
        {
            // Closes the gap in trackSpeed steps until within 40, then snaps; e.g. displayed 100,
            // end 150, speed 1 climbs to 110, then 110 + 40 >= 150 jumps to 150.
            if (displayedScore + 40 >= endScore)
            {
                displayedScore = endScore;
            }
            else
            {
                displayedScore += trackSpeed;
            }
        }
    }

    void ScoreMultiplierMethod()
    {
        // Any change to ScoreMulti refills the timer to maxMultiplier.
        if (oldMulti != ScoreMulti)
        {
            oldMulti = ScoreMulti;
            multiplier = maxMultiplier;
        }

        bool multiplierActive = true;
        if (multiplier > 1)
        {
            // With the defaults this drains 1 per second, so a full timer lasts 100 seconds.
            multiplier -= multiplierDecrease * Time.deltaTime;
        }
        else
        {
            // Timer expired: the pending Score is banked, the multiplier returns to 1 and its
            // widget is hidden.
            endScore += Score;
            Score = 0;
            ScoreMulti = 1;
            oldMulti = 1;
            multiplierActive = false;
        }
        scoreMultiSlider.value = multiplier;

        scoreMulti.gameObject.SetActive(multiplierActive);
        // Values of 20 or more are shown as MAX.
        if (ScoreMulti < 20)
        {
            scoreMulti.text = ScoreMulti + "x";
        }
        else
        {
            scoreMulti.text = "MAX";
        }

        multiplierScore.text = "" + Score;
    }

    void UpdateScore()
    {
        // Pads the score to six digits, e.g. 42 becomes "Score: 000042"; from 100000 up no padding
        // is added.
        if (displayedScore == 0)
        {
            scoreUI.text = "Score: 000000";
        }
        if (displayedScore < 10 && displayedScore != 0)
        {
            scoreUI.text = "Score: 00000" + (displayedScore);
        }
        if (displayedScore < 100 && displayedScore >= 10)
        {
            scoreUI.text = "Score: 0000" + (displayedScore);
        }

        if (displayedScore < 1000 && displayedScore >= 100)
        {
            scoreUI.text = "Score: 000" + (displayedScore);
        }

        if (displayedScore < 10000 && displayedScore >= 1000)
        {
            scoreUI.text = "Score: 00" + (displayedScore);
        }
        if (displayedScore < 100000 && displayedScore >= 10000)
        {
            scoreUI.text = "Score: 0" + (displayedScore);
        }
        if (displayedScore >= 100000)
        {
            scoreUI.text = "Score: " + (displayedScore);
        }
    }

    public void Dead()
    {
        playerIsDead = true;
        // The pending Score is banked here because ScoreMultiplierMethod stops running once
        // playerIsDead is set.
        endScore += Score;
        Transform playscreen = scoreMulti.transform.parent;
        playscreen.gameObject.SetActive(false);
        // GetInt returns 0 when no high score has been saved yet.
        int highScore = PlayerPrefs.GetInt("HighScore");
        if (highScore < endScore)
        {
            PlayerPrefs.SetInt("HighScore", endScore);
            highScore = endScore;
        }
        Transform deathScreen = playscreen.parent.Find("DeathScreen").Find("Panel");
        deathScreen.Find("HighScore").GetComponent<Text>().text = "HighScore: " + highScore.ToString();
        deathScreen.Find("Score").GetComponent<Text>().text = "Score: " + endScore.ToString();
    }
}
