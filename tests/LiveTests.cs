/*
 * Drives the live scene from the farm with simulated time and input, then checks on-screen text
 * and the saved ESTATUS record. Each test starts with Farm.Arrive and then runs the helpers in
 * order: GoOnStage, ToShow, then CatchEverything or TalkThrough. That order matters because each
 * helper expects the scene the previous one leaves behind. Host.Advance takes seconds, so the
 * waits are sized to the game: 62 one-second steps plus 8 more cover the 60-second show and its
 * result.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LiveTests
{
    /// <summary>From the farm's live window onto the stage: rehearsal or not, confirmed.</summary>
    static LiveManager GoOnStage(HomeManager home, bool rehearsal)
    {
        // The button bar opens the live window, and the one-second advance gives it time before
        // its toggle and buttons are used.
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Live);
        Host.Advance(1);
        // The toggle is set and its change handler is then called directly. In
        // ALiveNeedsEnoughCoins… this pair switches the shown cost from 3,000 to 300 オル.
        home.objLiveControls.tglRehearsal.isOn = rehearsal;
        home.OnLiveWindow_ChangedValue(rehearsal);
        home.OnLiveWindow_LiveButton_Clicked();
        // Farm.Yes waits half a second, answers Yes and lets 2 seconds run. A refused live, such
        // as one with too few coins, leaves no LiveManager, so this returns null.
        Farm.Yes(home);
        return Host.Find<LiveManager>();
    }

    /// <summary>Past the countdown, closing the first-live window.</summary>
    static void ToShow(LiveManager live)
    {
        Host.Advance(6);
        // The first-live window is the InstantWindow that carries a LiveManager. It may not
        // appear, so a missing one is skipped rather than treated as an error.
        InstantWindow first = Host.FindAll(typeof(InstantWindow)).Cast<InstantWindow>().FirstOrDefault(w => w.myLiveManager != null);
        if (first != null)
        {
            first.OnCloseButton_Clicked();
        }
        Host.Advance(0.1f);
    }

    /// <summary>Catches every item but the voltage-down ones until the show ends and the result is out.</summary>
    static void CatchEverything(LiveManager live)
    {
        // Items are looked up again each second because new ones keep being thrown. 62 seconds
        // outlasts the timer, which reads 60 once ToShow is done.
        for (int second = 0; second < 62; second++)
        {
            // VoltageDown items are left alone, so only items that help the result touch the
            // catcher.
            foreach (LiveThrowitem item in Thrown().Where(t => t.ItemKbn != CommonFunction.ThrowItemKbn.VoltageDown))
            {
                Catch(live, item);
            }
            Host.Advance(1);
        }
        // These 8 seconds let the show end and the result window fill in before the caller reads
        // the ranks.
        Host.Advance(8);
    }

    /// <summary>Taps through the girl's talk until the scene changes.</summary>
    static void TalkThrough(LiveManager live)
    {
        Host.Advance(2);
        // The loop stops once the LiveManager is gone, meaning the scene has changed. The cap of
        // 400 taps, each followed by 0.2 s, bounds it if the scene never changes.
        for (int tap = 0; tap < 400 && Host.Find<LiveManager>() != null; tap++)
        {
            Play.Tap(live.OnTalking_Clicked);
        }
        Host.Advance(2);
    }

    static LiveThrowitem[] Thrown()
    {
        return Host.FindAll(typeof(LiveThrowitem)).Cast<LiveThrowitem>().ToArray();
    }

    /// <summary>The catch as physics would deliver it: the item touches the catcher.</summary>
    static void Catch(LiveManager live, LiveThrowitem item)
    {
        // Uses a collision between the item and the catcher body instead of calling a handler, so
        // the item's own contact code decides what a catch does.
        Host.Collide(item.gameObject, live.objCatcherBody);
    }

    /// <summary>The story tutorials before the first live, as a player who has followed the girl's lines.</summary>
    static void StoryUpToTheFirstLive()
    {
        // The codes are walked by doubling, so only Serif1 and its power-of-two multiples up to
        // Serif8 are marked as viewed.
        for (int serif = (int)CommonFunction.TutorialCd.Serif1; serif <= (int)CommonFunction.TutorialCd.Serif8; serif *= 2)
        {
            CommonManager.GetInstance().ViewedTutorial((CommonFunction.TutorialCd)serif);
        }
    }

    /// <summary>
    /// Before the story tutorials, stage 1 costs 0 オル and a normal live is refused with a request
    /// to pick rehearsal mode. After the story, a rehearsal starts on stage 1 and money stays at
    /// 1000, the starting amount, because the cost was 0.
    /// </summary>
    [Fact]
    public void GoingOnStageShowsTheStageAndTakesItsCost()
    {
        HomeManager home = Farm.Arrive();
        StoryUpToTheFirstLive();
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Live);
        Host.Advance(1);
        Assert.Equal("レベル1", home.objLiveControls.txtStageLevel.text);
        Assert.Equal("0 オル", home.objLiveControls.txtCost.text);
        home.OnLiveWindow_LiveButton_Clicked();
        Host.Advance(0.5f);
        Assert.Equal("チュートリアル中のため、\r\nリハーサルモードを選んでください。", home.objConfirmControls.txtMessage.text);
        home.OnConfirm_OkButton_Clicked();
        home.OnSubWindow_CloseButton_Clicked();

        LiveManager live = GoOnStage(home, true);
        Assert.NotNull(live);
        Assert.Equal((1, true), (CommonManager.LiveStageNo, CommonManager.IsRihearsalMode));
        Assert.Equal(1000, Play.Db.SelectEStatus().Money);
        Play.NoErrors();
    }

    /// <summary>
    /// Once Serif9 is viewed, a full live costs 3,000 and is refused with 1000 coins, and no
    /// LiveManager appears. A rehearsal costs 300, which leaves 1000 − 300 = 700.
    /// </summary>
    [Fact]
    public void ALiveNeedsEnoughCoinsOnceTheFreeRehearsalIsUsed()
    {
        HomeManager home = Farm.Arrive();
        CommonManager.GetInstance().ViewedTutorial(CommonFunction.TutorialCd.Serif9);
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Live);
        Host.Advance(1);
        Assert.Equal("3,000 オル", home.objLiveControls.txtCost.text);
        home.OnLiveWindow_LiveButton_Clicked();
        Farm.Yes(home);
        Assert.Equal("オルが足りません。", home.objConfirmControls.txtMessage.text);
        Assert.Null(Host.Find<LiveManager>());

        home.OnConfirm_OkButton_Clicked();
        home.objLiveControls.tglRehearsal.isOn = true;
        home.OnLiveWindow_ChangedValue(true);
        Assert.Equal("300 オル", home.objLiveControls.txtCost.text);
        home.OnLiveWindow_LiveButton_Clicked();
        Farm.Yes(home);
        Assert.NotNull(Host.Find<LiveManager>());
        Assert.Equal(700, Play.Db.SelectEStatus().Money);
    }

    /// <summary>
    /// Three seconds into the show, items exist. A mouse press places exactly one pin at the
    /// pressed point. Catching an upward or money item makes a 1 combo, and two seconds later the
    /// timer reads in the fifties.
    /// </summary>
    [Fact]
    public void TheShowThrowsItemsTapsPlacePinsAndCatchesMoveTheVoltage()
    {
        HomeManager home = Farm.Arrive();
        LiveManager live = GoOnStage(home, true);
        ToShow(live);
        Assert.Equal("残り時間 60 秒", live.txtTimer.text);

        Host.Advance(3);
        Assert.NotEmpty(Thrown());
        Host.PressMouse(100, 200);
        Host.Advance(0.1f);
        LivePin pin = Host.FindAll(typeof(LivePin)).Cast<LivePin>().Single();
        Assert.Equal((100f, 200f), (pin.transform.position.x, pin.transform.position.y));

        LiveThrowitem up = Thrown().First(t => t.ItemKbn == CommonFunction.ThrowItemKbn.VoltageUp || t.ItemKbn == CommonFunction.ThrowItemKbn.Money);
        Catch(live, up);
        Assert.Equal("1 Combo!", live.txtCombo.text);
        Host.Advance(2);
        Assert.StartsWith("残り時間 5", live.txtTimer.text);
        Assert.NotEqual("0％", live.txtVoltage.text);
        Play.NoErrors();
    }

    /// <summary>
    /// Abilities of 500 each give a status rank of SSS, and catching every helpful item gives a
    /// technic rank of SSS. The full live moves StoryNo to 2 and adds coins. Any item outside the
    /// listed codes counts as a reward. Exiting opens the girl's talk, which ends on the farm.
    /// </summary>
    [Fact]
    public void TheResultShowsTheRanksSavesTheRewardsAndARankUpLeadsThroughTheStoryTalkToTheFarm()
    {
        HomeManager home = Farm.Arrive();
        Farm.SetStatus(s => { s.Money = 5000; s.VoiceAbility = 500; s.VisualAbility = 500; s.DanceAbility = 500; });
        LiveManager live = GoOnStage(home, false);
        ToShow(live);
        CatchEverything(live);

        Assert.Equal("SSS", live.txtResult_StatusRank.text);
        Assert.Equal("SSS", live.txtResult_TechnicRank.text);
        Assert.False(string.IsNullOrEmpty(live.txtResult_TotalRank.text));
        ESTATUS status = Play.Db.SelectEStatus();
        Assert.Equal(2, status.StoryNo);
        Assert.Equal(1, status.SystemKbn);
        Assert.True(status.Money > 1000);
        Assert.Contains("入手しました", live.txtResult_Other.text);
        Assert.True(Play.Db.SelectInt("select count(*) from EITEM where ItemCd not in (2000, 3000, 4000, 5000, 6000)") > 0);

        live.OnLiveResult_ExitButton_Clicked();
        Host.Advance(2);
        Assert.True(live.objSerif.activeSelf);
        TalkThrough(live);
        Assert.NotNull(Host.Find<HomeManager>());
        Play.NoErrors();
    }

    /// <summary>
    /// After 70 seconds with no catches the technic rank reads 圏外 and StoryNo stays at 1, so the
    /// story moves on only after a successful live.
    /// </summary>
    [Fact]
    public void CatchingNothingRanksTheTechnicAsNone()
    {
        HomeManager home = Farm.Arrive();
        LiveManager live = GoOnStage(home, true);
        ToShow(live);
        Host.Advance(70);

        Assert.Equal("圏外", live.txtResult_TechnicRank.text);
        Assert.Equal(1, Play.Db.SelectEStatus().StoryNo);

        live.OnLiveResult_ExitButton_Clicked();
        Host.Advance(2);
        Assert.NotNull(Host.Find<HomeManager>());
    }

    /// <summary>
    /// Money is read after GoOnStage, so the cost is already paid. Cancelling five seconds in stops
    /// the show: after 70 more seconds there is still no result window and no payout. The OK then
    /// returns to the farm and unloads the live.
    /// </summary>
    [Fact]
    public void ACancelledLiveStopsAndGivesNothing()
    {
        HomeManager home = Farm.Arrive();
        LiveManager live = GoOnStage(home, true);
        long money = Play.Db.SelectEStatus().Money;
        ToShow(live);
        Host.Advance(5);

        live.OnCancelButton_Clicked();
        Host.Advance(1);
        live.OnConfirm_YesButton_Clicked();
        Host.Advance(70);
        Assert.False(live.objResultWindow.activeSelf);
        Assert.Equal(money, Play.Db.SelectEStatus().Money);

        live.OnConfirm_OkButton_Clicked();
        Host.Advance(2);
        Assert.NotNull(Host.Find<HomeManager>());
        Assert.Null(Host.Find<LiveManager>());
    }

    /// <summary>
    /// Opening options pauses the game (timeScale 0) and closing them resumes it. With stage light
    /// off and pen light on, the saved values are 2 and 1, and the untouched catcher option reads
    /// 2.
    /// </summary>
    [Fact]
    public void LiveOptionsAreSavedInPlayerPrefs()
    {
        HomeManager home = Farm.Arrive();
        LiveManager live = GoOnStage(home, true);
        ToShow(live);

        live.OnOptionButton_Clicked();
        Assert.Equal(0, Time.timeScale);
        live.tglStageLight.isOn = false;
        live.tglPenLight.isOn = true;
        live.OnOptionCloseButton_Clicked();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal((2, 1, 2), (PlayerPrefs.GetInt("MayQueenGirl1_option_stagelight"), PlayerPrefs.GetInt("MayQueenGirl1_option_penlight"), PlayerPrefs.GetInt("MayQueenGirl1_option_catcher")));
    }

    /// <summary>
    /// StoryNo 10 selects stage 10. A winning live there leads through the talk to the ending. The
    /// roll is polled every 10 seconds for up to 900 until the final panel shows. Confirming quits
    /// the host and saves StoryNo 11 with IsCleared 1.
    /// </summary>
    [Fact]
    public void TheLastStageLeadsToTheEndingWhoseRollEndsInAConfirmThatQuits()
    {
        string folder = Play.NewFolder();
        HomeManager home = Farm.Arrive(folder);
        Farm.SetStatus(s => { s.StoryNo = 10; s.Money = 50000; s.VoiceAbility = 9000; s.VisualAbility = 9000; s.DanceAbility = 9000; });
        LiveManager live = GoOnStage(home, false);
        Assert.Equal(10, CommonManager.LiveStageNo);
        ToShow(live);
        CatchEverything(live);
        live.OnLiveResult_ExitButton_Clicked();
        TalkThrough(live);

        EndingManager ending = Host.Find<EndingManager>();
        Assert.NotNull(ending);
        for (int second = 0; second < 900 && !ending.objFinal.activeSelf; second += 10)
        {
            Host.Advance(10);
        }
        Assert.True(ending.objFinal.activeSelf);
        Assert.False(string.IsNullOrEmpty(ending.txtRoll1.text));

        ending.ShowConfirmWindow();
        ending.OnConfirm_OkButton_Clicked();
        Host.Advance(1);
        Assert.True(Host.HasQuit);
        ESTATUS status = Play.Db.SelectEStatus();
        Assert.Equal((11, 1), (status.StoryNo, status.IsCleared));
        Play.NoErrors();
    }
}
