/*
 * Round-trips a one-level collection through LevelContainer. It parses XML text and checks that
 * each level field and each tutorial message field arrives with its typed value. It then saves the
 * collection to a temporary file, loads that file back and checks a sample of the same fields
 * again.
 */
using System.IO;
using Xunit;

public class LevelContainerTests : GameTest
{
    /// <summary>
    /// Each tutorial field holds a different number, so a value read into the wrong property would
    /// fail. PointerPositionX is negative and PointerScaleY is -1, which checks that signs survive
    /// parsing. The second message carries only Text.
    /// </summary>
    const string Text = @"<LevelCollection><Levels><Level name=""Test""><Board>1,o</Board><Moves>3</Moves><HasTutorial>1</HasTutorial>
<Tutorial><Message><Text>Hi</Text><Audio>Hello</Audio><Pointer>Arrow</Pointer><TextAreaPositionX>1</TextAreaPositionX>
<TextAreaPositionY>2</TextAreaPositionY><TextAreaWidth>3</TextAreaWidth><TextAreaHeight>4</TextAreaHeight><HasPointer>1</HasPointer>
<PointerWidth>5</PointerWidth><PointerHeight>6</PointerHeight><PointerPositionX>-7</PointerPositionX><PointerPositionY>8</PointerPositionY>
<PointerScaleY>-1</PointerScaleY><ChangeGameState>1</ChangeGameState><GameState>Playing</GameState></Message><Message><Text>Bye</Text></Message>
</Tutorial></Level></Levels></LevelCollection>";

    [Fact]
    public void ReadsSavesAndLoadsLevels()
    {
        LevelContainer levels = LevelContainer.LoadFromText(Text);
        Level level = levels.Levels[0];
        // Object arrays let one Equal compare strings and ints together; the last entry counts the
        // two Message elements.
        Assert.Equal(new object[] { "Test", "1,o", 3, 1, 2 }, new object[] { level.Name, level.Board, level.Moves, level.HasTutorial, level.TutorialMessages.Length });
        TutorialMessage m = level.TutorialMessages[0];
        Assert.Equal(new[] { "Hi", "Hello", "Arrow", "Playing" }, new[] { m.Text, m.Audio, m.Pointer, m.GameState });
        Assert.Equal(new[] { 1f, 2f, 3f, 4f, 5f, 6f, -7f, 8f, -1f }, new[] { m.TextAreaPositionX, m.TextAreaPositionY, m.TextAreaWidth, m.TextAreaHeight, m.PointerWidth, m.PointerHeight, m.PointerPositionX, m.PointerPositionY, m.PointerScaleY });
        Assert.Equal(new[] { 1, 1 }, new[] { m.HasPointer, m.ChangeGameState });
        Assert.Equal("Bye", level.TutorialMessages[1].Text);

        string file = Path.Combine(Path.GetTempPath(), "GameTests-Level.xml");
        levels.Save(file);
        Level again = LevelContainer.Load(file).Levels[0];
        // The file is deleted right after loading and before the asserts, so a failing assertion
        // leaves nothing in the temp folder.
        File.Delete(file);
        Assert.Equal(new object[] { "Test", "1,o", 3, "Hi", -7f, "Bye" }, new object[] { again.Name, again.Board, again.Moves, again.TutorialMessages[0].Text, again.TutorialMessages[0].PointerPositionX, again.TutorialMessages[1].Text });
    }
}
