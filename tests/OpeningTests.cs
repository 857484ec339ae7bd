/*
 * Drives the opening scene: typed story lines, name entry with its checks, and the questionnaire
 * whose answers set the abilities. ToNameBox taps past the first three lines to the name box.
 * ToQuestions builds on it: it enters a name, taps through the lines that follow, and opens the
 * question panel. Each Play.Tap adds 0.2 seconds, so a line that is still typing is finished by
 * one tap and left by the next.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OpeningTests
{
    static OpeningManager ToNameBox()
    {
        OpeningManager opening = Play.ToOpening();
        Play.Tap(opening.OnTalking_Clicked);
        Play.Tap(opening.OnTalking_Clicked);
        Play.Tap(opening.OnTalking_Clicked);
        return opening;
    }

    static OpeningManager ToQuestions(string name)
    {
        OpeningManager opening = ToNameBox();
        Host.Find<InputField>().text = name;
        Play.Tap(opening.OnInputOkButton_Clicked);
        // Each of these lines takes two taps, one to finish typing and one to advance, as the
        // first test shows.
        for (int line = 0; line < 11; line++)
        {
            Play.Tap(opening.OnTalking_Clicked);
            Play.Tap(opening.OnTalking_Clicked);
        }
        Play.Tap(opening.OnTalking_Clicked);
        Host.Advance(4);
        Play.Tap(opening.OnQuestionPanel_Clicked);
        return opening;
    }

    [Fact]
    public void StoryTypesEachLineAndATapFirstCompletesThenAdvances()
    {
        OpeningManager opening = Play.ToOpening();
        Assert.Equal("こんにちは！", Play.Text("txtSerif").text);

        opening.OnTalking_Clicked();
        Host.Advance(0.1f);
        // After only 0.1 seconds part of the line has been typed. The next tap completes the line
        // instead of skipping it.
        Assert.Equal("私の", Play.Text("txtSerif").text);
        Play.Tap(opening.OnTalking_Clicked);
        Assert.Equal("私の名前は…", Play.Text("txtSerif").text);
        Play.NoErrors();
    }

    [Fact]
    public void NameEntryRefusesEmptyLongAndForbiddenNamesThenSavesAValidOne()
    {
        OpeningManager opening = ToNameBox();
        InputField box = Host.Find<InputField>();

        // Three refused names, each with the reason shown in the placeholder: an empty name, 11
        // characters against a limit of 8, and a forbidden word. The box stays open and nothing is
        // saved.
        foreach (var (name, reason) in new[] { ("", "主人公の名前を入力してください"), ("ながいながいなまえです", "８文字以内で入力してください"), ("select", "使用できない文字があります") })
        {
            box.text = name;
            Play.Tap(opening.OnInputOkButton_Clicked);
            Assert.True(box.gameObject.activeInHierarchy);
            Assert.Equal(reason, Play.Text("txtPlaceHolder").text);
        }
        Assert.True(string.IsNullOrEmpty(Play.Db.SelectEStatus().CharaName));

        box.text = "はなこ";
        Play.Tap(opening.OnInputOkButton_Clicked);
        Assert.False(box.gameObject.activeInHierarchy);
        Assert.Equal("はなこ", Play.Db.SelectEStatus().CharaName);
        Assert.StartsWith("私", Play.Text("txtSerif").text);
    }

    [Fact]
    public void QuestionnaireHighlightsOnTheFirstTapAndAnswersOnTheSecond()
    {
        OpeningManager opening = ToQuestions("はなこ");
        Assert.Equal("好きなことは？", Play.Text("txtQuestionNaiyo").text);

        // The first tap on a choice only highlights it and leaves the question in place. The
        // second tap answers, and 1.5 seconds later the next question shows.
        Play.Tap(opening.OnQuestionSelection2_Clicked);
        Assert.Equal("好きなことは？", Play.Text("txtQuestionNaiyo").text);
        Play.Tap(opening.OnQuestionSelection2_Clicked);
        Host.Advance(1.5f);
        Assert.Equal("休みの日は？", Play.Text("txtQuestionNaiyo").text);
        Play.NoErrors();
    }

    [Fact]
    public void EndSavesTheAbilitiesAndGoesToTheFarm()
    {
        OpeningManager opening = ToQuestions("はなこ");
        Play.Tap(opening.OnQuestionSelection3_Clicked);
        Play.Tap(opening.OnQuestionSelection3_Clicked);
        Host.Advance(1.5f);
        Play.Tap(opening.OnQuestionSelection1_Clicked);
        Host.Advance(1.5f);
        // These 14 seconds cover the closing talk before the panel tap that ends the opening.
        Host.Advance(14);
        opening.OnQuestionPanel_Clicked();
        Host.Advance(2);

        ESTATUS status = Play.Db.SelectEStatus();
        // Answering the third choice and then the first saves these abilities, then the scene
        // moves to the farm and the opening is unloaded.
        Assert.Equal((5, 0, 10), (status.VoiceAbility, status.VisualAbility, status.DanceAbility));
        Assert.NotNull(Host.Find<HomeManager>());
        Assert.Null(Host.Find<OpeningManager>());
    }
}
