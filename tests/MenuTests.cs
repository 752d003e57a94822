/*
 * Drives the level select and the end panel's Next button against PlayerPrefs progress set before
 * each scene is built. Menu builds a MenuScene and runs one frame, after which tests check level
 * buttons, beaker sprites and the beaker total. The loading tests advance the loading screen frame
 * by frame until SceneManager records a requested scene. Next builds a lone NextButton behaviour
 * on one object to see whether it leaves its button interactable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

//the level select: level buttons, beakers, the loading screen; and the end panel's Next button
public class MenuTests : GameTest
{
    /// <summary>
    /// Tests set their PlayerPrefs before calling this, and they read the scene only after its one
    /// frame has run.
    /// </summary>
    static MenuScene Menu()
    {
        MenuScene menu = new MenuScene();
        Frames(1);
        return menu;
    }

    [Fact]
    public void LevelOpensOnceThePreviousIsWon()
    {
        PlayerPrefs.SetInt("playerlevel1Won", 1);
        MenuScene menu = Menu();
        // Level 1 is open, and level 2 opens because level 1 is won. Level 3 stays disabled with
        // the "disabled" sprite, while an open level has no sprite.
        Assert.Equal(new[] { true, true, false }, menu.levels.ConvertAll(l => l.ButtonLevel.enabled));
        Assert.Equal("disabled", menu.levels[2].ButtonLevel.image.sprite.name);
        Assert.Null(menu.levels[1].ButtonLevel.image.sprite);
    }

    [Fact]
    public void BeakersOfALevel()
    {
        // A stored count of n shows n full beakers followed by empty ones. A level with no stored
        // count shows three empty beakers.
        PlayerPrefs.SetInt("playerlevel1BeakerCount", 2);
        PlayerPrefs.SetInt("playerlevel2BeakerCount", 3);
        MenuScene menu = Menu();
        Assert.Equal(new[] { "full beaker", "full beaker", "empty beaker" }, Sprites(menu.beakers[0]));
        Assert.Equal(new[] { "full beaker", "full beaker", "full beaker" }, Sprites(menu.beakers[1]));
        Assert.Equal(new[] { "empty beaker", "empty beaker", "empty beaker" }, Sprites(menu.beakers[2]));
    }

    static string[] Sprites(Beaker b) => new[] { b.Beaker1.sprite.name, b.Beaker2.sprite.name, b.Beaker3.sprite.name };

    [Fact]
    public void BeakerTotal()
    {
        // The total adds each level's count, 2 + 1 = 3; a level with no count adds nothing.
        PlayerPrefs.SetInt("playerlevel1BeakerCount", 2);
        PlayerPrefs.SetInt("playerlevel3BeakerCount", 1);
        Assert.Equal("3", Menu().Text("BeakerCount").text);
    }

    /// <summary>
    /// Runs up to 40 frames until some scene has been requested. sceneAskedFor stays negative until
    /// then, and its last value is returned either way.
    /// </summary>
    static int LoadUntilAsked()
    {
        for (int i = 0; i < 40 && SceneManager.sceneAskedFor < 0; i++)
            Frames(1);
        return SceneManager.sceneAskedFor;
    }

    [Fact]
    public void LoadingScreenLoadsALevelOrTheWinScene()
    {
        MenuScene menu = Menu();
        // LoadLevel(2) shows the loading text and background and is at 50% after two frames. It
        // then asks for scene 4 and stores 2 as levelnumber, while LoadLevel(4) asks for scene 3.
        menu.loading.LoadLevel(2);
        Assert.True(menu.Text("loadingText").enabled && menu.objects["LoadingBackground"] is Image { enabled: true });
        Assert.Equal("Loading", menu.Text("loadingText").text);
        Frames(2);
        Assert.Equal("50%", menu.Text("SliderText").text);
        Assert.Equal(50f, ((Slider)menu.objects["LoadLevelSlider"]).value);
        Assert.Equal(4, LoadUntilAsked());
        Assert.Equal(2, PlayerPrefs.GetInt("levelnumber"));

        Menu().loading.LoadLevel(4);
        Assert.Equal(3, LoadUntilAsked());

        //the level after the one named, or the win scene
        menu = Menu();
        menu.Text("SliderText").text = "1";
        // The text names the level just played, so "1" loads level 2 just as LoadLevel(2) did, and
        // "3" asks for scene 3 like LoadLevel(4).
        menu.loading.LoadLevelText(menu.Text("SliderText"));
        Assert.Equal(4, LoadUntilAsked());
        Assert.Equal(2, PlayerPrefs.GetInt("levelnumber"));
        menu = Menu();
        menu.Text("SliderText").text = "3";
        menu.loading.LoadLevelText(menu.Text("SliderText"));
        Assert.Equal(3, LoadUntilAsked());

        // Once SkipLoadingScreen is set, a single frame asks for scene 0.
        Menu().loading.SkipLoadingScreen = true;
        Frames(1);
        Assert.Equal(0, SceneManager.sceneAskedFor);
    }

    [Fact]
    public void NextOnlyWhereTheNextLevelExists()
    {
        // Next stays interactable after level 1 because level 1 is won and a level 2 follows.
        // After level 3, though also won, it is switched off since no level 4 follows, and after
        // an unwon level 2 it stays off.
        PlayerPrefs.SetInt("playerlevel1Won", 1);
        PlayerPrefs.SetInt("playerlevel3Won", 1);
        Assert.True(Next("1", false));
        Assert.False(Next("3", true));
        Assert.False(Next("2", false));
    }

    /// <summary>
    /// The button and the level text share one object, and NextButton reaches them by the names
    /// btnNextButton and CurrentLevel. One frame lets it decide interactable.
    /// </summary>
    static bool Next(string level, bool interactable)
    {
        GameObject o = new GameObject("Next");
        Button button = o.AddComponent<Button>();
        button.interactable = interactable;
        Text current = o.AddComponent<Text>();
        current.text = level;
        Scenes.Behaviour<NextButton>(new() { ["btnNextButton"] = button, ["CurrentLevel"] = current }, "NextButton");
        Frames(1);
        return button.interactable;
    }
}
