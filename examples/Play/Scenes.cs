// The example host's scenes: the objects that the game's Unity scenes hold, built in code, with the fields
// that a scene sets filled under their names; and the animations' part (the door, the start panel).
using System;
using System.Collections.Generic;
using System.Reflection;
using Completed;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    public const float Step = 0.05f; //game seconds a frame
    public const int LevelSelect = 1, YouWin = 3, Level = 4;

    public static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject o = new GameObject(name);
        o.SetActive(active);
        o.transform.parent = parent;
        return o;
    }

    public static T Add<T>(Dictionary<string, object> scene, string name, Transform parent = null, bool active = true) where T : Component, new()
    {
        T c = Make(name, parent, active).AddComponent<T>();
        scene[name] = c;
        return c;
    }

    //a UI button: its Image and the Button on one object
    public static Button Button(string name, Transform parent = null)
    {
        GameObject o = Make(name, parent);
        o.AddComponent<Image>();
        return o.AddComponent<Button>();
    }

    //adds a behaviour on an inactive object, fills its fields, then makes it active (its Awake), as a scene loads
    public static T Behaviour<T>(Dictionary<string, object> scene, string name, Transform parent = null) where T : MonoBehaviour, new()
    {
        GameObject o = Make(name, parent, false);
        T b = o.AddComponent<T>();
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (scene.TryGetValue(f.Name, out object value) && f.FieldType.IsInstanceOfType(value)) f.SetValue(b, value);
        o.SetActive(true);
        return b;
    }

    //starts level n as the level select does, through its loading screen; null when the game asks for scene 3
    public static LevelScene Load(int n, bool random, Action<MenuScene> eachFrame = null)
    {
        MenuScene menu = new MenuScene();
        menu.loading.LoadLevel(n);
        while (SceneManager.sceneAskedFor < 0)
        {
            Engine.Frame(Step);
            eachFrame?.Invoke(menu);
        }
        if (SceneManager.sceneAskedFor == YouWin)
        {
            Engine.BeginScene(YouWin);
            return null;
        }
        LevelScene scene = new LevelScene(random);
        Engine.Frame(Step);
        return scene;
    }

    //the shipped levels: Level_1 up to the first missing one
    public static int LevelCount()
    {
        int n = 0;
        while (Resources.Load<TextAsset>("Level_" + (n + 1)) != null) n++;
        return n;
    }
}

//The level select (scene 1): a PlayLevel and a Beaker for each level, the beaker total and the loading screen
public class MenuScene
{
    public readonly Dictionary<string, object> objects = new Dictionary<string, object>();
    public readonly List<PlayLevel> levels = new List<PlayLevel>();
    public readonly List<Beaker> beakers = new List<Beaker>();
    public readonly LoadingScreen loading;
    public readonly Sprite full = new Sprite { name = "full beaker" }, empty = new Sprite { name = "empty beaker" };

    public MenuScene()
    {
        Engine.BeginScene(Scenes.LevelSelect);
        int count = Scenes.LevelCount();
        Scenes.Add<Text>(objects, "BeakerCount");
        Scenes.Add<Image>(objects, "EmptyBeaker", null, false).sprite = empty;
        Scenes.Add<Image>(objects, "FullBeaker", null, false).sprite = full;
        objects["ButtonDisabledImage"] = new Sprite { name = "disabled" };
        for (int n = 1; n <= count; n++)
        {
            objects["levelnumber"] = n;
            Button button = Scenes.Button("Level " + n);
            objects["ButtonLevel"] = button;
            for (int i = 1; i <= 3; i++)
                Scenes.Add<Image>(objects, "Beaker" + i, button.transform);
            levels.Add(Scenes.Behaviour<PlayLevel>(objects, "PlayLevel " + n));
            beakers.Add(Scenes.Behaviour<Beaker>(objects, "Beaker " + n));
        }
        objects["LowestLevel"] = 1;
        objects["MaxLevel"] = count;
        Scenes.Behaviour<BeakerCount>(objects, "BeakerCounter");
        Scenes.Add<Text>(objects, "loadingText").enabled = false;
        Scenes.Add<Text>(objects, "SliderText");
        foreach (string name in new[] { "LoadingBackground", "SliderBackground" })
            Scenes.Add<Image>(objects, name).enabled = false;
        Scenes.Add<Slider>(objects, "LoadLevelSlider").enabled = false;
        loading = Scenes.Behaviour<LoadingScreen>(objects, "LoadingScreen");
    }

    public Text Text(string name) => (Text)objects[name];
}

//The level scene (4): Completed.Main, or Completed.LevelCreator for a random level, with all that they use
public class LevelScene
{
    public readonly Dictionary<string, object> objects = new Dictionary<string, object>();
    public readonly MonoBehaviour game;
    public readonly GameManager manager;
    float time, introTime;

    public static readonly string[] Directions = { "00,01,02,03", "08,09,10,11", "00,01", "02,03", "04,05", "06,07", "12,13,14,15", "-1" };
    public static readonly string[] Attackers = { "100", "200", "300", "400", "900" };

    public LevelScene(bool random)
    {
        Engine.BeginScene(Scenes.Level);
        Dictionary<string, object> o = objects;
        //prefabs: kept under an inactive object, out of play
        Transform prefabs = Scenes.Make("Prefabs", null, false).transform;
        GameObject[] gems = new GameObject[7];
        for (int i = 0; i < gems.Length; i++)
        {
            gems[i] = Scenes.Make(i == 5 ? "Bomb" : i == 6 ? "Blank" : "Gem" + i, prefabs);
            gems[i].tag = i.ToString();
            gems[i].layer = 9;
            gems[i].AddComponent<Renderer>();
            gems[i].AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        }
        o["_listOfGems"] = gems;
        o["_listOfDirections"] = Array.ConvertAll(Directions, tag => Tagged("Direction " + tag, tag, prefabs));
        o["_listOfAttackers"] = Array.ConvertAll(Attackers, tag => Tagged("Attacker " + tag, tag, prefabs));
        foreach (GameObject a in (GameObject[])o["_listOfAttackers"])
            a.AddComponent<AudioSource>();
        foreach (string p in new[] { "p1", "p2", "p3" })
            o[p + "Pattern"] = Tagged(p + "Pattern", p, prefabs);
        foreach (string name in new[] { "background", "_indicator", "_particleEffect", "_particleEffectWhenMatch" })
            Put(name, prefabs);
        foreach (string name in new[] { "FireParticle", "FireExtinguisherParticle", "IceParticle", "RadiationParticle", "ElecParticle" })
            Scenes.Add<ParticleSystem>(o, name, prefabs);
        Scenes.Add<ParticleSystem>(o, "BombParticle");

        //the screen
        Transform ui = Put("UI").transform;
        ui.gameObject.AddComponent<Image>();
        foreach (string name in new[] { "LevelName", "LevelNumber", "HighScoreText", "ScoreText", "MovesText", "PercentText", "GoalText2", "GoalText3", "FloatingScoreText" })
            Scenes.Add<Text>(o, name, ui);
        foreach (string name in new[] { "LevelBackground", "ImageGoal", "GoalImage1", "GoalImage2", "GoalImage3" })
            Scenes.Add<Image>(o, name, ui);
        foreach (string name in new[] { "PauseButton", "BackToLevelButton", "InfoButton" })
            o[name] = Scenes.Button(name, ui);
        Text("LevelName").text = "Level";
        Text("HighScoreText").text = "High score: ";
        Put("Info");
        Put("Credits", null, false);
        Scenes.Add<Canvas>(o, "GameBoard");
        Scenes.Add<Text>(o, "GoalText", Put("beginning").transform);
        Put("RightDoor");
        Put("StartIntro", null, false);
        Scenes.Add<Text>(o, "BombTimerText", Put("BombBackground", null, false).transform, false);
        Put("PausePanel", null, false);
        Scenes.Add<TextMesh>(o, "Timer");

        //the tutorial
        Transform tutorial = Put("TutorialCanvas", null, false).transform;
        Put("Character", tutorial, false);
        Put("ThoughtBubble", tutorial, false).AddComponent<RectTransform>();
        Scenes.Add<Text>(o, "TutorialText", Object("ThoughtBubble").transform);
        Put("Pointer", tutorial, false).AddComponent<RectTransform>();
        Object("Pointer").AddComponent<Image>();

        //the end panel: score, high score, result, beakers and the Next button
        GameObject end = Put("end", null, false);
        foreach (string name in new[] { "EndScore", "EndHighScore", "EndResult" })
            Scenes.Add<Text>(o, name, end.transform);
        Text("EndHighScore").text = "High score:";
        for (int i = 1; i <= 3; i++)
            Put("beaker" + i, end.transform, false);
        o["btnNextButton"] = Scenes.Button("Next", end.transform);
        o["CurrentLevel"] = o["LevelNumber"];
        Scenes.Behaviour<NextButton>(o, "NextButton", end.transform);

        //sound, colours and what the scene sets
        Scenes.Add<AudioSource>(o, "IntroAudioSource");
        Scenes.Add<AudioSource>(o, "SoundSource");
        o["ScoreFont"] = new Font();
        //solid, vapor, crystal, blob, liquid, bomb
        o["colorList"] = new[] { new Color(0.6f, 0.4f, 0.2f), new Color(0.8f, 0.9f, 1f), new Color(0.5f, 0.2f, 0.9f), new Color(0.2f, 0.8f, 0.2f), new Color(0.2f, 0.4f, 1f), new Color(1f, 0.2f, 0.1f) };
        o["_gridWidth"] = 6;
        o["_gridHeight"] = 6;
        o["_BeginningGemIndex"] = 0;
        o["_EndGemMinusIndex"] = 4;
        o["PercentToWin"] = true;

        manager = Scenes.Behaviour<GameManager>(o, "GameManager");
        game = random ? Scenes.Behaviour<LevelCreator>(o, "LevelCreator") : Scenes.Behaviour<Main>(o, "Main");
    }

    GameObject Put(string name, Transform parent = null, bool active = true)
    {
        GameObject o = Scenes.Make(name, parent, active);
        objects[name] = o;
        return o;
    }

    static GameObject Tagged(string name, string tag, Transform parent)
    {
        GameObject o = Scenes.Make(name, parent);
        o.tag = tag;
        return o;
    }

    public Text Text(string name) => (Text)objects[name];
    public GameObject Object(string name) => (GameObject)objects[name];
    public GameState State => SimpleGameManager.instance.gameState;

    //a field of the game's behaviour, as Unity's inspector shows it
    public T Field<T>(string name) => (T)game.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);

    //the cell's kind: 0-4, B a bomb, . blank; * locked
    public string Cell(int x, int y)
    {
        GameObject gem = Field<GameObject[,]>("_arrayOfShapes")[x, y];
        string kind = gem.tag == "1000" ? "." : int.Parse(gem.tag) >= 5 ? "B" : gem.tag;
        return kind + (gem.GetComponent<Collider2D>().enabled ? " " : "*");
    }

    //the visible queue: attacker, then its directions
    public List<string> Queue()
    {
        List<string> queue = new List<string>();
        GameObject[] attackers = Field<GameObject[]>("_arrayOfAttackers"), directions = Field<GameObject[]>("_arrayOfDirections");
        for (int i = 0; i < attackers.Length; i++)
            if (attackers[i].activeSelf) queue.Add(attackers[i].tag + "(" + directions[i].tag + ")");
        return queue;
    }

    public void Frame()
    {
        Engine.Frame(Scenes.Step);
        time += Scenes.Step;
        //the door's animation ends after a second, and the start panel a second after it shows
        if (Object("RightDoor").activeSelf && time >= 1f)
        {
            Object("RightDoor").SetActive(false);
            Object("beginning").SetActive(false);
        }
        if (Object("StartIntro").activeSelf && (introTime += Scenes.Step) >= 1f)
            Object("StartIntro").SetActive(false);
    }

    public void Run(float seconds, Func<bool> until = null)
    {
        for (float t = 0f; t < seconds && (until == null || !until()); t += Scenes.Step)
            Frame();
    }

    //the door opens and the start panel plays, or the tutorial shows its first message
    public void Open() => Run(10f, () => State != GameState.INTRO && State != GameState.PAUSED || Object("ThoughtBubble").activeSelf);

    //a player's click on the board cell x,y
    public void Click(int x, int y)
    {
        Engine.Click(new Vector3(x * 0.8f, y * 0.8f, 0f));
        Frame();
    }

    //runs frames until the end panel settles, once the game is scoring or ended
    public void Finish()
    {
        string last = null;
        for (int same = 0; same < 10 && (State == GameState.SCORING || State == GameState.END) && time < 300f; Frame())
        {
            same = Object("end").activeSelf && Text("EndScore").text == last ? same + 1 : 0;
            last = Text("EndScore").text;
        }
    }
}
