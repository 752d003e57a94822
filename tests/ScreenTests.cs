/*
 * Exercises the GameManager's button handlers on level 1 and a few small standalone scripts, each
 * built on a bare GameObject and run for a frame or a few. Results are read from the game state,
 * PlayerPrefs, and the engine's record of requested scenes, opened links, quit requests, drawn GUI
 * buttons and time scale. The last test starts scene 5 for InGameGUI and steers it with simulated
 * key and button presses.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

//the game's buttons and small scripts, and the in-game GUI of 001_part
public class ScreenTests : GameTest
{
    [Fact]
    public void ButtonsDoWhatTheyName()
    {
        LevelScene scene = Play(1);
        GameManager gm = scene.manager;
        GameObject panel = scene.Object("PausePanel");
        gm.NextText(panel);
        Assert.True(panel.activeSelf && scene.State == GameState.PAUSED);
        gm.HideMe(panel);
        Assert.False(panel.activeSelf);
        gm.ShowMe(panel);
        Assert.True(panel.activeSelf);
        gm.SetGameStatePlaying(false);
        Assert.Equal(GameState.PAUSED, scene.State);
        gm.SetGameStatePlaying(true);
        Assert.Equal(GameState.PLAYING, scene.State);
        gm.SetGameStatePaused(true);
        Assert.Equal(GameState.PAUSED, scene.State);

        // changeLevelText reads the current level from the text and moves to the next one. "1"
        // stores levelnumber 2 and asks for scene 4, while "3" asks for scene 3, the same mapping
        // the loading screen uses.
        gm.changeLevel(5);
        Assert.Equal("5", scene.Text("LevelNumber").text);
        scene.Text("LevelNumber").text = "1";
        gm.changeLevelText(scene.Text("LevelNumber"));
        Assert.Equal(new[] { 2, 4 }, new[] { PlayerPrefs.GetInt("levelnumber"), SceneManager.sceneAskedFor });
        scene.Text("LevelNumber").text = "3";
        gm.changeLevelText(scene.Text("LevelNumber"));
        Assert.Equal(3, SceneManager.sceneAskedFor);
        gm.ChangetoScene(1);
        Assert.Equal(1, SceneManager.sceneAskedFor);

        Button pause = (Button)scene.objects["PauseButton"];
        pause.enabled = false;
        gm.EnableButton(pause);
        Assert.True(pause.enabled);
        Animation door = scene.Object("RightDoor").AddComponent<Animation>();
        gm.Animate(door);
        AudioSource sound = (AudioSource)scene.objects["SoundSource"];
        gm.PlaySound(sound);
        Assert.True(door.isPlaying && sound.isPlaying);
        PlayerPrefs.SetInt("playerlevel", 2);
        PlayerPrefs.SetInt("playerlevel1Won", 1);
        PlayerPrefs.SetInt("playerlevel1BeakerCount", 3);
        // DeleteProfile removes every key set just above, so each GetInt falls back to its -1
        // default.
        gm.DeleteProfile();
        Assert.Equal(new[] { -1, -1, -1 }, new[] { PlayerPrefs.GetInt("playerlevel", -1), PlayerPrefs.GetInt("playerlevel1Won", -1), PlayerPrefs.GetInt("playerlevel1BeakerCount", -1) });
        gm.GoToLink("https://example.org/lab");
        gm.ExitGame();
        // The opened link and the quit request are read back from Application.
        Assert.Equal("https://example.org/lab", Application.urlOpened);
        Assert.True(Application.quitAsked);
    }

    [Fact]
    public void IntroStartsPlayingOnceFlagged()
    {
        // The state starts PAUSED. Intro leaves it so until SetGameStatePlaying is set, and the
        // next frame then switches to PLAYING and enables the button.
        SimpleGameManager.instance.SetGameState(GameState.PAUSED);
        Button button = new GameObject("Play").AddComponent<Button>();
        button.enabled = false;
        Intro intro = Scenes.Behaviour<Intro>(new() { ["ButtonObject"] = button }, "Intro");
        Frames(1);
        Assert.Equal(GameState.PAUSED, SimpleGameManager.instance.gameState);
        intro.SetGameStatePlaying = true;
        Frames(1);
        Assert.Equal(GameState.PLAYING, SimpleGameManager.instance.gameState);
        Assert.True(button.enabled);
    }

    [Fact]
    public void BestTimeShownAndStoredAgain()
    {
        PlayerPrefs.SetFloat("bestTime", 75.5f);
        GameObject o = new GameObject("Best");
        GUIText text = o.AddComponent<GUIText>();
        BestScore best = o.AddComponent<BestScore>();
        Frames(1);
        // 75.5 seconds shows as 1, 15 and 5. After Destroy and one more frame, PlayerPrefs holds
        // the best time set after the text was shown.
        Assert.Equal("BEST TIME    :    1   .   15   .   5", text.text);
        best.bestTime = 62.25f;
        UnityEngine.Object.Destroy(o);
        Frames(1);
        Assert.Equal(62.25f, PlayerPrefs.GetFloat("bestTime"));
    }

    [Fact]
    public void RotatesAboutItselfEveryFrame()
    {
        GameObject o = new GameObject("Molecule");
        o.transform.position = new Vector3(1f, 2f, 3f);
        o.AddComponent<Rotatearound>();
        Quaternion before = o.transform.rotation;
        // The rotation changes on each of three frames while the position, rounded to four places
        // to absorb float error, stays at (1,2,3).
        for (int i = 0; i < 3; i++)
        {
            Frames(1);
            Assert.NotEqual(before, o.transform.rotation);
            before = o.transform.rotation;
        }
        Vector3 p = o.transform.position;
        Assert.Equal(new[] { 1f, 2f, 3f }, new[] { MathF.Round(p.x, 4), MathF.Round(p.y, 4), MathF.Round(p.z, 4) });
    }

    [Fact]
    public void InGameGuiPausesWinsAndLoses()
    {
        // In scene 5, escape stops time and draws Resume and Exit to Main Menu.
        Engine.BeginScene(5);
        InGameGUI gui = new GameObject("GUI").AddComponent<InGameGUI>();
        Engine.PressKey("escape");
        Frames(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { "Resume", "Exit to Main Menu" }, GUI.drawn);
        // The check waits two frames after Resume before expecting the buttons gone and time at 1
        // again.
        Engine.PressButton("Resume");
        Frames(1);
        Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(GUI.drawn);
        Engine.PressKey("escape");
        Frames(1);
        Engine.PressButton("Exit to Main Menu");
        Frames(1);
        // Exit to Main Menu restores time scale 1 and asks for scene 0.
        Assert.Equal(new[] { 1f, 0f }, new[] { Time.timeScale, SceneManager.sceneAskedFor });

        // Win stops time and stores 6 as playerlevel at once. Next Level then restores time and
        // asks for scene 6.
        gui.Win();
        Assert.Equal(new[] { 0f, 6f }, new[] { Time.timeScale, PlayerPrefs.GetInt("playerlevel") });
        Frames(1);
        Assert.Equal(new[] { "Next Level", "Exit to Main Menu" }, GUI.drawn);
        Engine.PressButton("Next Level");
        Frames(1);
        Assert.Equal(new[] { 1f, 6f }, new[] { Time.timeScale, SceneManager.sceneAskedFor });

        gui.StartCoroutine(gui.Lose());
        // Steps frames of Scenes.Step until just under 1.9 seconds of game time have passed. Up to
        // then Lose draws nothing, and three frames later it offers Try again, which reloads scene
        // 5.
        for (float t = 0f; t < 1.9f; t += Scenes.Step)
            Frames(1);
        Assert.Empty(GUI.drawn);
        Frames(3);
        Assert.Equal(new[] { "Try again", "Exit to Main Menu" }, GUI.drawn);
        Assert.Equal(0f, Time.timeScale);
        Engine.PressButton("Try again");
        Frames(1);
        Assert.Equal(new[] { 1f, 5f }, new[] { Time.timeScale, SceneManager.sceneAskedFor });
    }
}
