/*
 * Plays levels end to end through LevelScene. Each test opens a level as the level select would,
 * then clicks cells, runs frames or seconds, and checks the board, the attack queue, the UI texts,
 * the game state and what PlayerPrefs saved. Several tests write their own level text as level 9
 * next to the game's resources through WithRules, together with empty art files, and delete them
 * afterwards so later tests see only the shipped levels. Each cell reads as two characters, and
 * Column trims them and joins them for y from 0 to 5.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Completed;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

//the level scene: Completed.Main (and LevelCreator) as the level select starts them
public class LevelTests : GameTest
{
    /// <summary>
    /// The attack queue shows this entry first, twice, when level 1 opens; Queue() is compared
    /// against it as a whole string.
    /// </summary>
    static readonly string Plus = "400(00,01,02,03)";

    /// <summary>
    /// Clears level 2's tutorial. The first click is the one its first message points at, and it
    /// also performs that attack. The next two clicks step through the remaining messages, and the
    /// state is PLAYING after the third.
    /// </summary>
    static void Tutorial(LevelScene scene)
    {
        scene.Click(1, 1);
        scene.Click(0, 0);
        scene.Click(0, 0);
    }

    /// <summary>
    /// Tests read this after Finish to count the beakers a result earned.
    /// </summary>
    static bool Beaker(LevelScene scene, int i) => scene.Object("beaker" + i).activeSelf;

    [Fact]
    public void LevelWonThenLost()
    {
        LevelScene scene = Play(1);
        Assert.Equal(GameState.PLAYING, scene.State);
        Assert.Equal("Level First Reaction", scene.Text("LevelName").text);
        Assert.Equal("1", scene.Text("LevelNumber").text);
        Assert.StartsWith("Turn 10 substances", scene.Text("GoalText").text);
        Assert.Equal(new[] { "0/10", "4" }, new[] { scene.Text("PercentText").text, scene.Text("MovesText").text });
        Assert.Equal("32212", Column(scene, 0).Substring(1));
        Assert.Equal(". ", scene.Cell(5, 5));
        Assert.Equal(new[] { Plus, Plus, "300(00,01)" }, scene.Queue());

        // One click spends a move, turns the clicked cell and its four neighbours to kind 4, takes
        // the goal from 0/10 to 5/10, and shifts the queue by one with a new entry added at its
        // end.
        scene.Click(1, 1);
        Assert.Equal("4*4*4*4*4*", scene.Cell(1, 1) + scene.Cell(0, 1) + scene.Cell(2, 1) + scene.Cell(1, 0) + scene.Cell(1, 2));
        Assert.Equal(new[] { "5/10", "3", "2000" }, new[] { scene.Text("PercentText").text, scene.Text("MovesText").text, scene.Text("ScoreText").text });
        Assert.Equal(new[] { Plus, "300(00,01)", "200(08,09,10,11)" }, scene.Queue());
        Assert.Equal("400  ", GameObject.Find("Timer(Clone)").GetComponent<TextMesh>().text);

        // The second click meets the goal, so the state reaches SCORING before Finish plays out
        // the end of the level.
        scene.Click(4, 4);
        Assert.Equal(GameState.SCORING, scene.State);
        scene.Finish();
        //4000 + 5000 success + 2 moves x 1000 + 5 pattern tiles x 250
        Assert.Equal(new[] { "Success", "12250", "High score: 0" }, new[] { scene.Text("EndResult").text, scene.Text("EndScore").text, scene.Text("EndHighScore").text });
        Assert.True(Beaker(scene, 1) && Beaker(scene, 2) && Beaker(scene, 3));
        Assert.Equal(new[] { 1, 12250, 3 }, new[] { PlayerPrefs.GetInt("playerlevel1Won"), PlayerPrefs.GetInt("playerlevel1Score"), PlayerPrefs.GetInt("playerlevel1BeakerCount") });

        // On a replay the saved best shows as the high score. Four clicks that fall short of the
        // goal use up all four moves, ending in Try again.
        scene = Play(1);
        Assert.Equal("High score: 12250", scene.Text("HighScoreText").text);
        foreach (var (x, y) in new[] { (1, 4), (4, 1), (1, 4), (4, 1) })
            scene.Click(x, y);
        scene.Finish();
        Assert.Equal(new[] { "Try again", "5583", "3/10" }, new[] { scene.Text("EndResult").text, scene.Text("EndScore").text, scene.Text("PercentText").text });
        Assert.False(Beaker(scene, 1));
        //a lost game keeps what the won one saved
        Assert.Equal(new[] { 1, 12250, 3 }, new[] { PlayerPrefs.GetInt("playerlevel1Won"), PlayerPrefs.GetInt("playerlevel1Score"), PlayerPrefs.GetInt("playerlevel1BeakerCount") });
    }

    [Fact]
    public void EveryGoalIsNeededToWin()
    {
        LevelScene scene = Play(2);
        Tutorial(scene);
        scene.Frame();
        Assert.Equal(new[] { "5/5", "0/3", "0/2" }, new[] { scene.Text("PercentText").text, scene.Text("GoalText2").text, scene.Text("GoalText3").text });
        // The first goal is already full at 5/5, yet clicking (2,5) leaves the game PLAYING
        // because the other two goals are still at zero. Only after (4,4) fills 3/3 and 2/2 does
        // Finish give Success.
        scene.Click(2, 5);
        Assert.Equal(GameState.PLAYING, scene.State);

        scene.Click(4, 4);
        Assert.Equal(new[] { "5/5", "3/3", "2/2" }, new[] { scene.Text("PercentText").text, scene.Text("GoalText2").text, scene.Text("GoalText3").text });
        scene.Finish();
        Assert.Equal("Success", scene.Text("EndResult").text);
        Assert.Equal(1, PlayerPrefs.GetInt("playerlevel2Won"));
    }

    [Fact]
    public void TutorialStepsThroughItsMessages()
    {
        LevelScene scene = Play(2);
        // The level opens in INTRO showing the first message, its pointer and its thought bubble.
        Assert.Equal(GameState.INTRO, scene.State);
        Assert.StartsWith("Welcome to the lab!", scene.Text("TutorialText").text);
        Assert.True(scene.Object("Pointer").activeSelf);
        Assert.Equal(new Vector2(600f, 200f), scene.Object("ThoughtBubble").GetComponent<RectTransform>().sizeDelta);

        //its "Playing" message performs the click's attack
        scene.Click(1, 1);
        Assert.StartsWith("Well done!", scene.Text("TutorialText").text);
        Assert.False(scene.Object("Pointer").activeSelf);
        Assert.Equal("4 4 4 ", scene.Cell(1, 1) + scene.Cell(0, 1) + scene.Cell(1, 0));
        // The move counter reads 5 here and again once the tutorial has ended, so the tutorial's
        // attack takes no move from the player.
        Assert.Equal(new[] { "5", "INTRO" }, new[] { scene.Text("MovesText").text, scene.State.ToString() });

        scene.Click(0, 0);
        Assert.StartsWith("Watch the bomb", scene.Text("TutorialText").text);
        // The third message flips the pointer by giving it a y scale of -1.
        Assert.Equal(-1f, scene.Object("Pointer").transform.localScale.y);
        scene.Click(0, 0);
        Assert.Equal(GameState.PLAYING, scene.State);
        // The last click closes the tutorial canvas and hands control over to PLAYING.
        Assert.False(scene.Object("TutorialCanvas").activeSelf);
        Assert.Equal("5", scene.Text("MovesText").text);
    }

    [Fact]
    public void BombDetonatesUnlessDefused()
    {
        LevelScene scene = Play(2);
        Tutorial(scene);
        Assert.Equal(":15", scene.Text("BombTimerText").text);
        scene.Run(5.5f);
        Assert.Equal(":09", scene.Text("BombTimerText").text);
        // The bomb sits at (4,1). Left alone until the timer reaches :00, it turns the three by
        // three block at x 3 to 5, y 0 to 2 to kind 4.
        Assert.Equal("B ", scene.Cell(4, 1));
        scene.Run(9f);
        Assert.Equal(":00", scene.Text("BombTimerText").text);
        Assert.Equal("444444444", string.Concat(from x in new[] { 3, 4, 5 } from y in new[] { 0, 1, 2 } select scene.Cell(x, y).Trim()));

        scene = Play(2);
        Tutorial(scene);
        // Clicking the bomb turns it into a plain kind 4 cell. After the full time has passed, its
        // neighbour (3,1) keeps kind 0.
        scene.Click(4, 1);
        Assert.Equal("4 ", scene.Cell(4, 1));
        scene.Run(16f);
        Assert.Equal(new[] { "0 ", ":00" }, new[] { scene.Cell(3, 1), scene.Text("BombTimerText").text });
    }

    [Fact]
    public void CreditsLevel()
    {
        // Level 3 opens straight into CREDITS. The play UI and info are hidden, and the
        // back-to-level button is disabled, not interactable, and has its image turned off.
        LevelScene scene = Play(3);
        Assert.Equal(GameState.CREDITS, scene.State);
        Assert.True(scene.Object("Credits").activeSelf);
        Assert.False(scene.Object("UI").activeSelf || scene.Object("Info").activeSelf);
        Button back = (Button)scene.objects["BackToLevelButton"];
        Assert.False(back.enabled || back.interactable || back.image.enabled);
    }

    [Fact]
    public void RandomLevelFromTheNamedLevel()
    {
        // With random set, the scene runs LevelCreator. The checked cells and the queue match
        // level 1, but the target kind and the goal amount are drawn.
        LevelScene scene = Play(1, random: true);
        Assert.IsType<LevelCreator>(scene.game);
        Assert.Equal("33.", scene.Cell(1, 1)[0] + scene.Cell(4, 4).Substring(0, 1) + scene.Cell(5, 5)[0]);
        Assert.Equal(new[] { Plus, Plus, "300(00,01)" }, scene.Queue());
        Assert.InRange(scene.Field<int>("infectTo"), 0, 4);
        //25 to 63 percent of the board's 36 cells
        Assert.InRange(scene.Field<int>("GoalAmountToWin1"), 9, 23);
        //cells outside the pattern, which locks at once when solid is drawn
        foreach (var (x, y) in new[] { (4, 4), (1, 4), (4, 1), (1, 4) })
            scene.Click(x, y);
        scene.Finish();
        // The outcome depends on what was drawn, so the test only requires the saved won flag to
        // match whichever result was shown.
        Assert.Equal(scene.Text("EndResult").text == "Success" ? 1 : 0, PlayerPrefs.GetInt("playerlevel1Won"));
        //the rolling score stops at the total, and that is saved
        Assert.Equal(scene.Field<int>("_scoreTotal").ToString(), scene.Text("EndScore").text);
        Assert.Equal(scene.Text("EndScore").text, PlayerPrefs.GetInt("playerlevel1Score").ToString());
    }

    //24 vapors, two of them a pattern; 3 of each other kind
    const string VaporLevel = @"<LevelCollection><Levels><Level name=""Vapor""><GoalText>vapor</GoalText><Board>
0,p1,0,p1,0,o,0,o,0,o,0,o,
0,o,0,o,0,o,0,o,0,o,0,o,
0,o,0,o,0,o,0,o,0,o,0,o,
0,o,0,o,0,o,0,o,0,o,0,o,
1,o,1,o,1,o,2,o,2,o,2,o,
3,o,3,o,3,o,4,o,4,o,4,o</Board><NumberofAttackersShown>0</NumberofAttackersShown>
<Attackers>0</Attackers><Directions>0</Directions><Moves>1</Moves><InfectTo>4</InfectTo></Level></Levels></LevelCollection>";

    [Fact]
    public void RandomLevelWonOnItsDrawnKind() => WithRules(VaporLevel, () =>
    {
        //until vapor is drawn: its goal is met at once
        LevelScene scene = null;
        // The i == 0 term lets the first pass run while scene is still null. The loop reloads
        // until kind 0 (infectTo 0) is drawn, giving up after 100 tries.
        for (int i = 0; i < 100 && (i == 0 || scene.Field<int>("infectTo") != 0); i++)
            scene = Play(9, random: true);
        // The sprite name matches one of the empty art files WithRules wrote for this test.
        Assert.Equal("bw vapor", ((Image)scene.objects["GoalImage1"]).sprite.name);
        Assert.Equal("0*0*", scene.Cell(0, 0) + scene.Cell(0, 1));
        scene.Finish();
        //5000 success + 1 move x 1000 + 2 pattern tiles x 250
        Assert.Equal(new[] { "Success", "6500" }, new[] { scene.Text("EndResult").text, scene.Text("EndScore").text });
        Assert.Equal(new[] { 1, 6500 }, new[] { PlayerPrefs.GetInt("playerlevel9Won"), PlayerPrefs.GetInt("playerlevel9Score") });
        //Next follows the level's number: there is no level 10
        Assert.False(((Button)scene.objects["btnNextButton"]).interactable);
    }, "bw vapor", "bw crystal");

    [Fact]
    public void PauseAndResumeTheGame()
    {
        LevelScene scene = Play(1);
        GameObject panel = scene.Object("PausePanel");
        scene.manager.ShowPanel(panel);
        Assert.Equal(GameState.PAUSED, scene.State);
        Assert.True(panel.activeSelf);
        // While PAUSED, a click leaves the moves at 4. After HidePanel, the same click spends a
        // move.
        scene.Click(1, 1);
        Assert.Equal("4", scene.Text("MovesText").text);

        scene.manager.HidePanel(panel);
        Assert.Equal(GameState.PLAYING, scene.State);
        Assert.False(panel.activeSelf);
        scene.Click(1, 1);
        Assert.Equal("3", scene.Text("MovesText").text);
    }

    [Fact]
    public void BlankAndLockedCellsTakeNoMove()
    {
        LevelScene scene = Play(1);
        // The second click on (1,1) hits a cell the first click already locked, and (5,5) is a
        // blank '.' cell. Neither costs a move or moves the queue, so both stay as they were after
        // one click.
        scene.Click(1, 1);
        scene.Click(1, 1);
        scene.Click(5, 5);
        Assert.Equal("3", scene.Text("MovesText").text);
        Assert.Equal(new[] { Plus, "300(00,01)", "200(08,09,10,11)" }, scene.Queue());
    }

    [Fact]
    public void BeakersFollowTheThresholdsOnALostGame()
    {
        LevelScene scene = Play(1);
        // These four clicks use all four moves without meeting the goal. The result still earns
        // one beaker, saved with the score, while Won stays 0.
        foreach (var (x, y) in new[] { (1, 1), (1, 4), (4, 4), (1, 4) })
            scene.Click(x, y);
        scene.Finish();
        //5870 played + 5 locked pattern tiles x 250
        Assert.Equal(new[] { "Try again", "7120" }, new[] { scene.Text("EndResult").text, scene.Text("EndScore").text });
        Assert.Equal(new[] { true, false, false }, new[] { Beaker(scene, 1), Beaker(scene, 2), Beaker(scene, 3) });
        Assert.Equal(new[] { 0, 7120, 1 }, new[] { PlayerPrefs.GetInt("playerlevel1Won"), PlayerPrefs.GetInt("playerlevel1Score"), PlayerPrefs.GetInt("playerlevel1BeakerCount") });
    }

    //columns of kinds 0-4, a bomb in the fifth; a long vertical attack a column: 100, 200, 300, 400, 400
    const string RulesLevel = @"<LevelCollection><Levels><Level name=""Rules""><GoalText>rules</GoalText><Board>
0,o,1,o,2,o,3,o,4,o,-2,b,
0,o,1,o,2,o,3,o,4,o,-2,b,
0,o,1,o,2,o,3,o,4,o,-2,b,
0,o,1,o,2,o,3,o,4,o,-2,b,
1,o,5,o,1,o,1,o,1,o,-2,b,
-2,b,-2,b,-2,b,-2,b,-2,b,-2,b</Board><NumberofAttackersShown>1</NumberofAttackersShown>
<Attackers>0,1,2,3,3</Attackers><Directions>5,5,5,5,5</Directions><Moves>5</Moves><InfectTo>4</InfectTo>
<GoalAmountToWin1>30</GoalAmountToWin1><BombTime>100</BombTime></Level></Levels></LevelCollection>";

    //the level text is level 9, a file beside the game's levels, with blank art of those names, while play runs
    static void WithRules(string level, Action play, params string[] art)
    {
        // Files go in the Resources folder beside the test binaries. The level is listed first, so
        // files[0] receives the level text and the rest get empty content.
        string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        string[] files = art.Select(name => Path.Combine(folder, name + ".png")).Prepend(Path.Combine(folder, "Level_9.xml")).ToArray();
        File.WriteAllText(files[0], level);
        foreach (string file in files.Skip(1))
            File.WriteAllText(file, "");
        // The finally block removes the files even when play throws, so a failing test cannot
        // leave a level 9 behind for the others.
        try
        {
            play();
        }
        finally
        {
            foreach (string file in files)
                File.Delete(file);
        }
    }

    /// <summary>
    /// Opens the written text as level 9 with no art files.
    /// </summary>
    static void PlayRules(string level, Action<LevelScene> play) => WithRules(level, () => play(Play(9)));

    [Fact]
    public void AttackersTurnEachKindByTheirTable() => PlayRules(RulesLevel, scene =>
    {
        // Clicking y 2 of columns 0 to 4 spends all five moves, one attack per column, taken in
        // the order the Attackers list gives. Cells written as -2,b read back as '.'.
        for (int x = 0; x < 5; x++)
            scene.Click(x, 2);
        Assert.Equal(new[] { "00012.", "00123.", "12344.", "23444.", "3B333." }, Enumerable.Range(0, 5).Select(x => Column(scene, x)));
        //the Score table for the crystal goal
        Assert.Equal("5676", scene.Text("ScoreText").text);
    });

    [Fact]
    public void ScoreUnderAThousandShownAsItIs() => PlayRules(RulesLevel.Replace("<Moves>5</Moves>", "<Moves>1</Moves>"), scene =>
    {
        // With one move, a single attack ends the level short of the 30 goal, and the end score of
        // 587 stays under a thousand.
        scene.Click(0, 2);
        scene.Finish();
        Assert.Equal(new[] { "Try again", "587" }, new[] { scene.Text("EndResult").text, scene.Text("EndScore").text });
    });

    //36 random cells with no vapor would be a chance of (3/4)^36
    [Fact]
    public void RandomGemsSkipOnlyTheGoalKinds()
    {
        // All 36 cells are written as -1, so the kind of every cell is chosen when the level
        // opens.
        string board = string.Join(",", Enumerable.Repeat("-1,o", 36));
        string kinds = "";
        PlayRules(Regex.Replace(RulesLevel, "<Board>[^<]*</Board>", "<Board>" + board + "</Board>"), scene =>
            kinds = string.Concat(Enumerable.Range(0, 6).Select(x => Column(scene, x))));
        // InFectTo is 4 in RulesLevel, so no cell may start as kind 4, while kind 0 must appear at
        // least once.
        Assert.DoesNotContain('4', kinds);
        Assert.Contains('0', kinds);
    }
}
