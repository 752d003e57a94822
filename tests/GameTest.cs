using System;
using System.IO;
using UnityEngine;
using Xunit;

//the frames, the game's state and PlayerPrefs are the engine's, one for the run: tests take turns
[assembly: CollectionBehavior(DisableTestParallelization = true)]

//each test starts with no progress, time running and no scene
public abstract class GameTest
{
    protected static readonly string Prefs = Path.Combine(Path.GetTempPath(), "GameTests-PlayerPrefs.txt");

    protected GameTest()
    {
        // Set before anything reads PlayerPrefs, so every test's progress goes to this temp file,
        // deleted on the next line.
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Prefs);
        File.Delete(Prefs);
        Console.SetError(TextWriter.Null);
        Time.timeScale = 1f;
        Engine.BeginScene(0);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame(Scenes.Step);
    }

    //a level as the level select starts it, opened: the door, the start panel or the tutorial's first message
    protected static LevelScene Play(int level, bool random = false)
    {
        LevelScene scene = Scenes.Load(level, random);
        scene.Open();
        return scene;
    }

    protected static string Column(LevelScene scene, int x)
    {
        string cells = "";
        // Six rows. Trim drops the padding, so a blank or plain cell gives one character and a
        // marked one gives two.
        for (int y = 0; y < 6; y++)
            cells += scene.Cell(x, y).Trim();
        return cells;
    }
}
