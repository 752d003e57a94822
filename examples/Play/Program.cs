// The example host: does Unity's part for the game (it builds the scenes, runs the frames and feeds a
// player's clicks) and prints what the screen would show. The game's own classes do the rest.
//   Play menu                        the level select: each level open or not, its beakers, the total
//   Play [--random] N [x,y | wait S]...
//                                    plays level N, from the level select's loading screen: each x,y is a
//                                    click on that board cell, wait S lets S seconds of game time pass
using System;
using System.Linq;
using UnityEngine;

if (args.Length == 0 || args[0] != "menu" && !int.TryParse(args[args[0] == "--random" ? Math.Min(1, args.Length - 1) : 0], out _))
{
    Console.WriteLine("usage: Play menu | Play [--random] N [x,y | wait S]...");
    return 2;
}

if (args[0] == "menu")
{
    MenuScene menu = new MenuScene();
    Engine.Frame(Scenes.Step);
    for (int n = 0; n < menu.levels.Count; n++)
        Console.WriteLine($"Level {n + 1}: {(menu.levels[n].ButtonLevel.enabled ? "open" : "closed")}, beakers {BeakersOf(menu.beakers[n])}/3");
    Console.WriteLine("Beakers: " + menu.Text("BeakerCount").text);
    return 0;
}

bool random = args[0] == "--random";
int level = int.Parse(args[random ? 1 : 0]);
LevelScene scene = Scenes.Load(level, random, menu => Console.WriteLine(menu.Text("loadingText").text + " " + menu.Text("SliderText").text));
if (scene == null)
{
    Console.WriteLine("You win! (scene 3: there is no level " + level + ")");
    return 0;
}
Console.WriteLine($"{scene.Text("LevelName").text} (level {scene.Text("LevelNumber").text}): {scene.Text("GoalText").text}");
Console.WriteLine(scene.Text("HighScoreText").text);
scene.Open();
if (scene.State == GameState.CREDITS)
{
    Console.WriteLine("Credits (the game's UI, its info and the back button are off)");
    return 0;
}
Show(scene);
for (int a = random ? 2 : 1; a < args.Length; a++)
{
    if (args[a] == "wait" && a + 1 < args.Length)
    {
        float seconds = float.Parse(args[++a], System.Globalization.CultureInfo.InvariantCulture);
        scene.Run(seconds);
        Console.WriteLine($"-- waited {seconds} s");
    }
    else
    {
        string[] cell = args[a].Split(',');
        scene.Click(int.Parse(cell[0]), int.Parse(cell[1]));
        Console.WriteLine($"-- click {args[a]}");
    }
    Show(scene);
}
scene.Finish();
if (scene.Object("end").activeSelf)
{
    int beakers = Enumerable.Range(1, 3).Count(i => scene.Object("beaker" + i).activeSelf);
    Console.WriteLine($"== {scene.Text("EndResult").text}: score {scene.Text("EndScore").text}, {scene.Text("EndHighScore").text}, beakers {beakers}/3"
        + $", Next {(((UnityEngine.UI.Button)scene.objects["btnNextButton"]).interactable ? "open" : "closed")}");
}
return 0;

static int BeakersOf(Beaker beaker) =>
    new[] { beaker.Beaker1, beaker.Beaker2, beaker.Beaker3 }.Count(image => image.sprite == beaker.FullBeaker.sprite);

//the board (top row first), then moves, score, goals, the queue, the bomb and the tutorial
static void Show(LevelScene scene)
{
    for (int y = 5; y >= 0; y--)
        Console.WriteLine($"{y} | " + string.Concat(Enumerable.Range(0, 6).Select(x => scene.Cell(x, y))));
    Console.WriteLine("    0 1 2 3 4 5   (0 vapor 1 liquid 2 blob 3 solid 4 crystal B bomb . blank; * locked)");
    string goals = scene.Text("PercentText").text;
    foreach (string g in new[] { "GoalText2", "GoalText3" })
        if (scene.Text(g).gameObject.activeSelf) goals += ", " + scene.Text(g).text;
    Console.WriteLine($"moves {scene.Text("MovesText").text}, score {scene.Text("ScoreText").text}, goals {goals}, queue {string.Join(" ", scene.Queue())}");
    if (scene.Object("BombBackground").activeSelf)
        Console.WriteLine("bomb " + scene.Text("BombTimerText").text);
    if (scene.Object("ThoughtBubble").activeSelf)
        Console.WriteLine("tutorial: " + scene.Text("TutorialText").text + (scene.Object("Pointer").activeSelf ? "  (pointer shown)" : ""));
    Console.WriteLine("state " + scene.State);
}
