/*
 * Plays the farm screen end to end: Farm.Arrive boots into the home screen holding the item codes
 * passed after the folder, Host.Advance moves the frame clock by seconds, and each test drives the
 * screen's handlers before checking the shown text and the rows in Play.Db. Every test but the
 * restart one ends with Play.NoErrors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FarmTests
{
    [Fact]
    public void ArrivalShowsTheFarmMarksTheFirstVisitAndStartsTheGirlsLines()
    {
        HomeManager home = Farm.Arrive();

        Assert.Equal("はなこ", Play.Text("txtCharaName").text);
        // Money 1000 is shown with a thousands separator.
        Assert.Equal("1,000", home.objCommonControls.txtCoin.text);
        Assert.Equal("0", home.objCommonControls.txtSeed.text);
        Assert.True(CommonManager.GetInstance().IsViewedTutorial(CommonFunction.TutorialCd.FirstBoot));
        Assert.False(string.IsNullOrEmpty(home.objCommonControls.txtSerif.text));
        // The visit stamp saved under this key is the one the restart test later backdates.
        Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("MayQueenGirl1_date")));
        Play.NoErrors();
    }

    [Fact]
    public void PlantingASeedFromTheSeedWindowSetsThePlotsTimeAndAPlantedPlotAsksFirst()
    {
        HomeManager home = Farm.Arrive(null, 1, 2);
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Seed);
        Host.Advance(1);

        SeedItem plot = Farm.Plot(0);
        Farm.DragOnto(Farm.ListedItem(1), plot);

        ESEED planted = Play.Db.SelectESeedList().Single();
        Assert.Equal(plot.GetItem().FieldNo, planted.FieldNo);
        // Seed 1 goes in with 60 seconds to grow, and its item row is used up.
        Assert.Equal((1, 60), (planted.SeedItemCd, planted.OddSec));
        Assert.Empty(Play.Db.SelectEItemList(" where ItemCd = 1 ", "SeqNo"));

        // A second seed on a planted plot only asks first; the plot keeps seed 1 until Yes, after
        // which seed 2 replaces it with its 300 seconds.
        Farm.DragOnto(Farm.ListedItem(2), plot);
        Assert.StartsWith("育てているタネがあります", Play.Text("txtMessage").text);
        Assert.Equal(1, Play.Db.SelectESeedList().Single().SeedItemCd);
        home.OnConfirm_YesButton_Clicked();
        Host.Advance(1);
        Assert.Equal((2, 300), (Play.Db.SelectESeedList().Single().SeedItemCd, Play.Db.SelectESeedList().Single().OddSec));
        Play.NoErrors();
    }

    [Fact]
    public void GrowthTimerTapsAndTheGrowBoardShortenThePlots()
    {
        HomeManager home = Farm.Arrive(null, 2);
        SeedItem plot = Farm.Plant(home, 2, 0);
        double start = plot.GetOddSec();

        TSTATUS t = CommonManager.GetInstance().myTStatus;
        // Seconds of growth per second of play, the fertiliser rate times the status grow rate;
        // the checks below scale by it.
        double rate = home.GetHiryoRate() * t.GrowRate;
        float fertiliser = t.recEHIRYO.Hiryo;
        Host.Advance(4);
        double afterTimer = plot.GetOddSec();
        Assert.True(t.recEHIRYO.Hiryo < fertiliser);
        // Four seconds of frames take off between 3 and 4 seconds' worth at that rate, and use up
        // some fertiliser.
        Assert.InRange(start - afterTimer, 3 * rate - 0.01, 4 * rate + 0.01);

        plot.OnMouse_Clicked();
        // A tap takes off TapValue seconds at the same rate, checked to 3 decimal places.
        Assert.Equal(afterTimer - rate * t.TapValue, plot.GetOddSec(), 3);

        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Grow);
        Host.Advance(1);
        double beforeBoard = plot.GetOddSec();
        home.OnGrow_GrowButton_Clicked(2);
        Host.Advance(0.5f);
        // With no seeds the grow board refuses, so only the timer moves the plot, by at most one
        // second's worth.
        Assert.Equal("不思議なタネが足りません。", Play.Text("txtMessage").text);
        home.OnConfirm_OkButton_Clicked();
        Assert.InRange(beforeBoard - plot.GetOddSec(), 0, rate + 0.01);

        ESTATUS status = CommonManager.GetInstance().myStatus;
        status.Seed = 5;
        Play.Db.UpdateRecord(status);
        home.OnGrow_GrowButton_Clicked(2);
        Host.Advance(0.5f);
        beforeBoard = plot.GetOddSec();
        home.OnConfirm_YesButton_Clicked();
        Host.Advance(0.1f);
        // Confirmed, the board takes off 35% of seed 2's 300 seconds, that is 105, plus up to one
        // tick, and costs 2 of the 5 seeds.
        Assert.InRange(beforeBoard - plot.GetOddSec(), 300 * 0.35 - 0.01, 300 * 0.35 + rate + 0.01);
        Assert.Equal(3, Play.Db.SelectEStatus().Seed);
        Play.NoErrors();
    }

    [Fact]
    public void ARipePlotIsHarvestedIntoItsVegetable()
    {
        HomeManager home = Farm.Arrive(null, 1);
        SeedItem plot = Farm.Plant(home, 1, 0);
        // 125 seconds of frames are expected to ripen seed 1's 60 seconds of growth.
        Host.Advance(125);
        Assert.True(plot.CanGet);

        plot.OnMouse_Clicked();
        Host.Advance(3);

        // A tap on a ripe plot turns it into one 1001 item, records 1001 in the item history and
        // clears the seed row.
        Assert.Single(Play.Db.SelectEItemList(" where ItemCd = 1001 ", "SeqNo"));
        Assert.NotNull(Play.Db.SelectEItemHistory(1001));
        Assert.Empty(Play.Db.SelectESeedList());
        Play.NoErrors();
    }

    [Fact]
    public void RipePlotsAreHarvestedAllAtOnceFromTheInformation()
    {
        HomeManager home = Farm.Arrive(null, 1, 1);
        Farm.Plant(home, 1, 0);
        Farm.Plant(home, 1, 1);
        Host.Advance(125);

        home.OnInformation_CanGetSeed_Clicked();
        Host.Advance(5);

        // One tap on the information harvests both ripe plots.
        Assert.Equal(2, Play.Db.SelectEItemList(" where ItemCd = 1001 ", "SeqNo").Count);
        Assert.Empty(Play.Db.SelectESeedList());
        Play.NoErrors();
    }

    [Fact]
    public void ChosenVegetablesBecomeFertiliser()
    {
        HomeManager home = Farm.Arrive(null, 1001, 1001, 1002);
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Hiryo);
        Host.Advance(1);

        float stored = CommonManager.GetInstance().myTStatus.recEHIRYO.Hiryo;
        home.OnFarm_HiryoSelAllButton_Clicked();
        home.OnFarm_HiryoReleaseAllButton_Clicked();
        // Selecting all and then releasing all must put the shown amount back to the stored
        // fertiliser, with one decimal and an L.
        Assert.Equal(stored.ToString("##0.0") + "L", home.objHiryoControls.txtBox_Now.text);
        Farm.ListedItem(1001).OnItem_ChangeNumButton_Clicked(1);
        Farm.ListedItem(1001).OnItem_ChangeNumButton_Clicked(1);
        string shown = home.objHiryoControls.txtBox_Now.text;
        // Two picks of 1001 add 0.2, so each 1001 is worth 0.1 of fertiliser.
        Assert.Equal((stored + 0.2f).ToString("##0.0") + "L", shown);

        home.OnFarm_HiryoDecideButton_Clicked();
        Host.Advance(0.5f);
        home.OnConfirm_YesButton_Clicked();
        Host.Advance(2);

        Assert.Empty(Play.Db.SelectEItemList(" where ItemCd = 1001 ", "SeqNo"));
        Assert.Single(Play.Db.SelectEItemList(" where ItemCd = 1002 ", "SeqNo"));
        // Both 1001 rows are used up, 1002 stays, and the saved amount matches the preview.
        Assert.Equal(shown, Play.Db.SelectEHiryo().Hiryo.ToString("##0.0") + "L");
        Play.NoErrors();
    }

    [Fact]
    public void TheFarmStateIsSavedOnLeavingAndARestartShowsTheSameFarm()
    {
        string folder = Play.NewFolder();
        HomeManager home = Farm.Arrive(folder, 2);
        SeedItem plot = Farm.Plant(home, 2, 0);
        Host.Advance(10);
        double left = plot.GetOddSec();
        Host.Quit();
        // Leaving writes the plot's remaining seconds, within one second of what the screen
        // showed.
        Assert.InRange(Play.Db.SelectESeedList().Single().OddSec, left - 1, left);
        // Backdating the visit stamp by 100 seconds makes the restart count that time as growth;
        // the 50 to 110 second window leaves room for the growth rate and the 3 seconds advanced.
        PlayerPrefs.SetString("MayQueenGirl1_date", System.DateTime.Now.AddSeconds(-100).ToString("yyyy-MM-dd-HH-mm-ss"));
        PlayerPrefs.Save();

        Play.Boot(folder);
        Host.Find<TitleManager>().OnTitleTap_Clicked();
        Host.Advance(3);
        Assert.InRange(Farm.Plot(0).GetOddSec(), left - 110, left - 50);
        Assert.Equal(2, Farm.Plot(0).GetItem().recESEED.SeedItemCd);
    }
}
