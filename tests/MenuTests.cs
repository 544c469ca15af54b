/*
 * Drives the main menu, settings sliders, music, pause screen and help message through the Menu
 * and Manager objects. Button presses are sent as messages rather than clicks. Several tests
 * restart with keepPrefs to check that a setting saved in one run is read back in the next. Shown
 * and ActiveChildren check activeSelf only, not whether a parent is active.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The main menu and back, settings and music, pause and help.
public class MenuTests
{
    /// <summary>
    /// The method is called by name on the object's components. arg is null when no argument is
    /// given.
    /// </summary>
    static void Click(string path, string method, object arg = null) => Game.Find(path).SendMessage(method, arg);

    static Slider Bar(string path) => Game.Get<Slider>(path);

    static bool Shown(string path) => Game.Find(path).activeSelf;

    static void Level()
    {
        Game.Start("Level01");
        Game.Get<Receiver>("Receiver").SpawnEnemies = false;
        Game.Run(1);
    }

    static int ActiveChildren(string path)
    {
        int n = 0;
        foreach (Transform t in Game.Find(path).transform)
        {
            n += t.gameObject.activeSelf ? 1 : 0;
        }
        return n;
    }

    [Fact]
    public void MenuStartsTheRunAndComesBack()
    {
        Game.Start("MainMenu");
        Game.Run(1);
        Assert.True(Shown("UI/Canvas/Exit"));
        // Score and multiplier are set to non-default values so the checks after Spawn show that
        // starting the level resets them.
        ScoreCounter.Score = 500;
        ScoreCounter.ScoreMulti = 7;
        Click("Menu", "Spawn");
        Game.Run(2);
        Assert.Equal("Level01", Host.SceneName);
        Assert.Equal(0, ScoreCounter.Score);
        Assert.Equal(1, ScoreCounter.ScoreMulti);
        Click("Manager", "GoToMainMenu");
        Game.Run(1);
        Assert.Equal("MainMenu", Host.SceneName);
        Click("Menu", "Exit");
        // Exit must set Host.Quit.
        Assert.True(Host.Quit);
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void SlidersSetTheVolumesAndTheNextLevelsDensity()
    {
        Game.Start("MainMenu");
        Game.Run(1);
        Bar("UI/Canvas/Settings/SFX").value = 0.3f;
        Bar("UI/Canvas/Settings/MFX").value = 0.2f;
        // A tree density of 50 gives 4 active trees in the level, and 0 clouds leaves none. The
        // music volume of 0.2 must carry across the scene load.
        Bar("UI/Canvas/Settings/TreeDensity").value = 50;
        Bar("UI/Canvas/Settings/CloudDensity").value = 0;
        Game.Run(1);
        Assert.Equal(0.3f, SoundManager.SFXVolume);
        Assert.Equal(0.2f, Game.Get<AudioSource>("Music").volume);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("SFXVolume"));
        Assert.Equal(50, PlayerPrefs.GetInt("TreeDensity"));
        Click("Menu", "Spawn");
        Game.Run(2);
        Assert.Equal(4, ActiveChildren("Trees"));
        Assert.Equal(0, ActiveChildren("Clouds"));
        Assert.Equal(0.2f, Game.Get<AudioSource>("Music").volume);
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void FirstRunStartsAtTheDefaultsAndLaterRunsReadBack()
    {
        Game.Start("MainMenu");
        Game.Run(1);
        // On a first run, with fresh prefs, the sliders start at 0.6 and 100, and FirstTimeLoad is
        // stored as 1.
        Assert.Equal(0.6f, Bar("UI/Canvas/Settings/SFX").value, 4);
        Assert.Equal(0.6f, Bar("UI/Canvas/Settings/MFX").value, 4);
        Assert.Equal(100, Bar("UI/Canvas/Settings/TreeDensity").value);
        Assert.Equal(100, Bar("UI/Canvas/Settings/CloudDensity").value);
        Assert.Equal(0.6f, SoundManager.MFXVolume, 4);
        Assert.Equal(1, PlayerPrefs.GetInt("FirstTimeLoad"));
        Bar("UI/Canvas/Settings/SFX").value = 0.3f;
        Bar("UI/Canvas/Settings/TreeDensity").value = 30;

        // Restarting with the same prefs file must restore 0.3 and 30 and apply 30 to
        // QualitySettings.treeDensity.
        Game.Start("MainMenu", keepPrefs: true);
        Game.Run(1);
        Assert.Equal(0.3f, Bar("UI/Canvas/Settings/SFX").value);
        Assert.Equal(0.6f, Bar("UI/Canvas/Settings/MFX").value, 4);
        Assert.Equal(30, Bar("UI/Canvas/Settings/TreeDensity").value);
        Assert.Equal(30, QualitySettings.treeDensity);
        Assert.Equal(0.3f, SoundManager.SFXVolume);
    }

    [Fact]
    public void MusicPlaysTheNextSongWhenOneEnds()
    {
        Game.Start("MainMenu");
        var music = Game.Get<SoundManager>("Music");
        // A 1-long clip is set before the first frame and the list is replaced after it. "First"
        // must still play at frame 49 and be followed by "Next" by frame 51.
        music.songs = new[] { new AudioClip("First", 1) };
        Game.Run(1);
        music.songs = new[] { new AudioClip("Next", 1) };
        AudioSource source = Game.Get<AudioSource>("Music");
        Game.Run(48);
        Assert.Equal("First", source.clip.name);
        Assert.True(source.isPlaying);
        Game.Run(2);
        Assert.Equal("Next", source.clip.name);
        // The new song plays at the stored music volume.
        Assert.Equal(SoundManager.MFXVolume, source.volume);
    }

    [Fact]
    public void PauseScreenSlidersSetTheVolumes()
    {
        Level();
        // Escape opens the pause screen, whose own sliders must also change the music volume and
        // the saved SFX volume.
        Game.Run(1, KeyCode.Escape);
        Assert.Equal(0.6f, Bar("UI/Canvas/PauseScreen/SFX").value, 4);
        Bar("UI/Canvas/PauseScreen/MFX").value = 0.1f;
        Bar("UI/Canvas/PauseScreen/SFX").value = 0.4f;
        Game.Run(1);
        Assert.Equal(0.1f, Game.Get<AudioSource>("Music").volume);
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("SFXVolume"));
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        Level();
        Game.Run(1, KeyCode.Escape);
        Vector3 at = Game.Find("Player").transform.position;
        Game.Run(100);
        // While paused, timeScale is 0 and 100 frames leave the player exactly where it was.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("UI/Canvas/PauseScreen"));
        Assert.False(Shown("UI/Canvas/PlayScreen"));
        Assert.Equal(at, Game.Find("Player").transform.position);
        Game.Run(1, KeyCode.Escape);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("UI/Canvas/PauseScreen"));
        Assert.True(Shown("UI/Canvas/PlayScreen"));
        Assert.Empty(Game.Errors());
    }

    [Fact]
    public void ReturnResumesAndClosesTheHelpForGood()
    {
        Level();
        // The help message shows on a level's first start. Return on the pause screen resumes the
        // game and closes the help.
        Assert.True(Shown("UI/Canvas/Message"));
        Game.Run(1, KeyCode.Escape);
        Game.Run(1, KeyCode.Return);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("UI/Canvas/PlayScreen"));
        Assert.False(Shown("UI/Canvas/PauseScreen"));
        Assert.False(Shown("UI/Canvas/Message"));

        // Restarting with the same prefs keeps the help closed.
        Game.Start("Level01", keepPrefs: true);
        Game.Run(1);
        Assert.False(Shown("UI/Canvas/Message"));
    }

    [Fact]
    public void OpenHangarBlocksPause()
    {
        Level();
        // While the hangar is open, Escape must not pause. Once it is closed, Escape pauses.
        Click("Manager", "ToggleHangar", true);
        Game.Run(1, KeyCode.Escape);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("UI/Canvas/PauseScreen"));
        Click("Manager", "ToggleHangar", false);
        Game.Run(1, KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void LeavingWhilePausedStartsTheNextRunUnpaused()
    {
        Level();
        Game.Run(1, KeyCode.Escape);
        // Going to the menu while paused restores timeScale to 1. The next run starts with
        // MainMenu.paused false, and Escape can pause it again.
        Click("Manager", "GoToMainMenu");
        Game.Run(1);
        Assert.Equal(1, Time.timeScale);
        Click("Menu", "Spawn");
        Game.Run(2);
        Assert.False(MainMenu.paused);
        Game.Run(1, KeyCode.Escape);
        Assert.True(Shown("UI/Canvas/PauseScreen"));
        Assert.Empty(Game.Errors());
    }
}
