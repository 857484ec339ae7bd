/*
 * Exercises the home screen's sub-windows (item list, collection, options, sharing, quitting, help
 * and the bonus) and the catch-up after time away, driving button handlers and Host's frame clock,
 * then reading the shown text, Play.Db and PlayerPrefs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeWindowTests
{
    /// <summary>
    /// Reads the master name of each listed item in list order; the collection test expects masked
    /// entries to read as question marks.
    /// </summary>
    static string[] ListedNames()
    {
        return Farm.Listed().Select(i => i.GetItem().recRITEM.ItemNm).ToArray();
    }

    [Fact]
    public void ItemListPagesFiltersOrdersAndDescribes()
    {
        HomeManager home = Farm.Arrive(null, 2001, 4001);
        HomeManager.ItemListControl list = home.objItemListControls;
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Library);
        Host.Advance(1);
        home.OnLibrary_OtherButton_Clicked();
        Host.Advance(1);

        // The Other list opens on page 1 of 2, and Next and Prev step between the pages.
        Assert.Equal("1/2", list.txtPage.text);
        home.OnItemList_NextButton_Clicked();
        Host.Advance(0.5f);
        Assert.Equal("2/2", list.txtPage.text);
        home.OnItemList_PrevButton_Clicked();
        Host.Advance(0.5f);
        Assert.Equal("1/2", list.txtPage.text);
        home.OnSubWindow_CloseButton_Clicked();

        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Home);
        Host.Advance(1);
        home.OnItemList_DisplayButton_Clicked();
        Assert.Equal("ウィッグ", list.txtDisplay.text);
        // The display filter now shows both owned wigs; the names are sorted because the list
        // order depends on the order button.
        Assert.Equal(new[] { "はじめのウィッグ", "リボンのウィッグ" }, ListedNames().OrderBy(n => n));
        string order = list.txtOrder.text;
        home.OnItemList_OrderButton_Clicked();
        // Pressing the order button switches its label to another sort.
        Assert.NotEqual(order, list.txtOrder.text);

        Farm.ListedItem(2001).OnShopItem_Clicked();
        // Tapping a listed item fills the description panel with its name and text.
        Assert.Equal("リボンのウィッグ", list.txtDesc_Name.text);
        Assert.False(string.IsNullOrEmpty(list.txtDesc_Decription.text));
        Play.NoErrors();
    }

    [Fact]
    public void CollectionListsEveryMasterItemOfAKindMaskingTheUnobtained()
    {
        HomeManager home = Farm.Arrive();
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Library);
        Host.Advance(1);

        // The collection opens on wigs: every master wig, with the unowned one masked.
        Assert.Equal(new[] { "はじめのウィッグ", "？？？？？" }, ListedNames());
        home.OnLibrary_SeedButton_Clicked();
        Host.Advance(1);
        // All three seed items are masked, since no seeds were given.
        Assert.Equal(new[] { "？？？？？", "？？？？？", "？？？？？" }, ListedNames());
        // Each of the other kind buttons must list at least one entry, ending back on wigs.
        foreach (System.Action kind in new System.Action[] { home.OnLibrary_EyeButton_Clicked, home.OnLibrary_WearButton_Clicked,
            home.OnLibrary_BottomsButton_Clicked, home.OnLibrary_ShoesButton_Clicked, home.OnLibrary_YasaiButton_Clicked,
            home.OnLibrary_OtherButton_Clicked, home.OnLibrary_WigButton_Clicked })
        {
            kind();
            Host.Advance(1);
            Assert.NotEmpty(ListedNames());
        }
        Play.NoErrors();
    }

    [Fact]
    public void OptionsSetTheVolumesOpenTheAddressesAndAreSavedOnLeaving()
    {
        HomeManager home = Farm.Arrive();
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Option);
        Host.Advance(1);

        home.objOptionControls.slBgm.value = 0.3f;
        home.OnOptionSlider_BgmVolumeChanged();
        home.objOptionControls.slEffect.value = 0.4f;
        home.OnOptionSlider_EffectVolumeChanged();
        home.objOptionControls.tglEffect.isOn = true;
        home.OnOptionToggle_EffectChanged(true);
        // Slider changes go straight to the audio sources of the music and effect managers.
        Assert.Equal(0.3f, Host.Find<BgmManager>().GetComponent<AudioSource>().volume);
        Assert.Equal(0.4f, Host.Find<EffectManager>().GetComponent<AudioSource>().volume);
        Assert.True(CommonManager.IsSkipEffect);

        home.OnOption_HpButtonClicked();
        home.OnOption_AppListButtonClicked();
        CommonManager.GetInstance().OnBannerClicked();
        // The home page, app list and banner each open one URL.
        Assert.Equal(3, Host.OpenedUrls.Count);
        Assert.Equal(new[] { "https://example.com/company", "https://example.com/apps" }, Host.OpenedUrls.Take(2));

        home.OnSubWindow_CloseButton_Clicked();
        Host.Advance(0.5f);
        ESTATUS status = Play.Db.SelectEStatus();
        // Closing the options saves both volumes and the skip flag as 1.
        Assert.Equal((0.3f, 0.4f, 1), (status.BgmVolume, status.SeVolume, status.IsSkipEffect));
        Play.NoErrors();
    }

    [Fact]
    public void SharingGivesThreeSeedsOnceADay()
    {
        HomeManager home = Farm.Arrive();
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Option);
        Host.Advance(1);

        home.OnOption_SnsButton_Clicked();
        Farm.Yes(home);
        // Sharing gives 3 seeds; a second share on the same day is refused and leaves the count at
        // 3.
        Assert.Equal(3, Play.Db.SelectEStatus().Seed);
        Assert.Equal("不思議なタネ3個を入手しました。", Play.Text("txtMessage").text);
        home.OnConfirm_OkButton_Clicked();

        home.OnOption_SnsButton_Clicked();
        Host.Advance(0.5f);
        Assert.Equal("シェア機能は1日に1回のみ\r\nご利用できます。", Play.Text("txtMessage").text);
        home.OnConfirm_OkButton_Clicked();
        Assert.Equal(3, Play.Db.SelectEStatus().Seed);
    }

    [Fact]
    public void QuitFromTheOptionsKeepsThemOrTheBackKeySavesAndQuits()
    {
        string folder = Play.NewFolder();
        HomeManager home = Farm.Arrive(folder);
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Option);
        Host.Advance(1);
        home.objOptionControls.slBgm.value = 0.2f;
        home.OnOptionSlider_BgmVolumeChanged();
        home.OnOption_QuitButtonClicked();
        Farm.Yes(home);
        // Quitting with Yes ends the game, and the volume changed just before is already saved.
        Assert.True(Host.HasQuit);
        Assert.Equal(0.2f, Play.Db.SelectEStatus().BgmVolume);

        Play.Boot(folder);
        Host.Find<TitleManager>().OnTitleTap_Clicked();
        Host.Advance(3);
        home = Host.Find<HomeManager>();
        // The back key on the home screen asks to quit; Yes saves and quits with the status
        // intact.
        Host.PressKey(KeyCode.Escape);
        Host.Advance(0.5f);
        Assert.Equal("ゲームをおわりますか？", Play.Text("txtMessage").text);
        Farm.Yes(home);
        Assert.True(Host.HasQuit);
        Assert.Equal("はなこ", Play.Db.SelectEStatus().CharaName);
    }

    [Fact]
    public void HelpOpensATopicsPagesAndPagesThrough()
    {
        HomeManager home = Farm.Arrive();
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Help);
        Host.Advance(1);

        Host.Find<HelpMenuWindow>().OnMenuButton_Clicked(3);
        HelpCommonWindow pages = Host.Find<HelpCommonWindow>();
        // Topic 3 opens four pages that Next and Prev step through, and topic 8 has one page.
        Assert.Equal(("ファーム", "1/4"), (pages.txtTitle.text, pages.txtPage.text));
        pages.OnNextButon_Clicked();
        Assert.Equal("2/4", pages.txtPage.text);
        pages.OnPrevButton_Clicked();
        Assert.Equal("1/4", pages.txtPage.text);

        Host.Find<HelpMenuWindow>().OnMenuButton_Clicked(8);
        Assert.Equal(("設定", "1/1"), (pages.txtTitle.text, pages.txtPage.text));

        // With the window's effect manager removed, topics and paging must still work.
        Host.Find<HelpMenuWindow>().myEffectManager = null;
        Host.Find<HelpMenuWindow>().OnMenuButton_Clicked(3);
        pages.OnNextButon_Clicked();
        Assert.Equal("2/4", pages.txtPage.text);
        Play.NoErrors();
    }

    [Fact]
    public void TheBonusShowsAnAdOrNoneWhenAdsAreSkippedGivesASeedAndComesBackTwentyMinutesLater()
    {
        HomeManager home = Farm.Arrive();
        Assert.True(home.objCommonControls.enableInfo_Bonus);

        home.OnInformation_CanGetBonus_Clicked();
        Farm.Yes(home);
        // Claiming with Yes gives one seed and hides the bonus.
        Assert.Equal(1, Play.Db.SelectEStatus().Seed);
        Assert.False(home.objCommonControls.enableInfo_Bonus);
        home.OnConfirm_OkButton_Clicked();

        // The bonus comes back 20 minutes after the stamp in this key: a stamp 19 minutes old
        // keeps it hidden and one 21 minutes old shows it, each checked after 61 seconds of
        // frames.
        PlayerPrefs.SetString("MayQueenGirl1_date_ads", System.DateTime.Now.AddMinutes(-19).ToString("yyyy-MM-dd-HH-mm-ss"));
        Host.Advance(61);
        Assert.False(home.objCommonControls.enableInfo_Bonus);
        PlayerPrefs.SetString("MayQueenGirl1_date_ads", System.DateTime.Now.AddMinutes(-21).ToString("yyyy-MM-dd-HH-mm-ss"));
        Host.Advance(61);
        Assert.True(home.objCommonControls.enableInfo_Bonus);

        // With ads skipped, a click grants the seed without a Yes, and the bonus again returns
        // after 20 minutes.
        Farm.SetStatus(s => s.IsSkipAd = 1);
        home.OnInformation_CanGetBonus_Clicked();
        Host.Advance(1);
        Assert.Equal(2, Play.Db.SelectEStatus().Seed);
        home.OnConfirm_OkButton_Clicked();
        PlayerPrefs.SetString("MayQueenGirl1_date_ads", System.DateTime.Now.AddMinutes(-21).ToString("yyyy-MM-dd-HH-mm-ss"));
        Host.Advance(61);
        Assert.True(home.objCommonControls.enableInfo_Bonus);
        Play.NoErrors();
    }

    [Fact]
    public void AwayTimeInALowerTierChargesACropFinishedInItsShareAtThatRate()
    {
        HomeManager home = Farm.Arrive(null, 3, 2);
        SeedItem carrot = Farm.Plant(home, 3, 0);
        SeedItem tomato = Farm.Plant(home, 2, 1);
        TSTATUS t = CommonManager.GetInstance().myTStatus;
        // Fertiliser is set to 4 plus 600 seconds' worth at HiryoValue per second, so budget comes
        // to 600 whole seconds, give or take float rounding.
        t.recEHIRYO.Hiryo = (float)(4 + 600 * t.HiryoValue);
        double budget = System.Math.Floor((t.recEHIRYO.Hiryo - 4) / t.HiryoValue);
        double carrotUse = carrot.GetOddSec() / 0.65, away = 440 * t.GrowRate;
        // The carrot finishes on carrotUse seconds of the budget at 0.65 a second, and the tomato
        // is expected to get the rest of the budget at 0.65 and the remaining away time at 0.5.
        // For example, with budget 600, a GrowRate of 1 and a carrot 130 seconds from ripe,
        // carrotUse is 200, and the tomato gets 400 s at 0.65 (260) plus 40 s at 0.5 (20), losing
        // 280 seconds.
        double expected = tomato.GetOddSec() - 0.65 * (budget - carrotUse) - 0.5 * (away - (budget - carrotUse));

        // The app is away for 440 seconds, then half a second of frames applies the catch-up.
        Host.Pause(440);
        Host.Advance(0.5f);
        Assert.True(carrot.CanGet);
        Assert.InRange(tomato.GetOddSec(), expected - 3, expected + 2);
        Play.NoErrors();
    }

    [Fact]
    public void AwayAndBackSavesTheFarmAndCatchesUp()
    {
        HomeManager home = Farm.Arrive(null, 2);
        SeedItem plot = Farm.Plant(home, 2, 0);
        Host.Advance(5);
        double left = plot.GetOddSec();

        Host.Pause(100);
        // Going away saves the plot's remaining time, within a second of what was shown.
        Assert.InRange(Play.Db.SelectESeedList().Single().OddSec, left - 1, left + 1);
        Host.Advance(3);
        // Three seconds after coming back, about the 100 seconds spent away have been taken off.
        Assert.InRange(plot.GetOddSec(), left - 110, left - 90);
        Play.NoErrors();
    }

    [Fact]
    public void AwayAndBackOnALaterVisitCatchesUp()
    {
        string folder = Play.NewFolder();
        Farm.Plant(Farm.Arrive(folder, 2), 2, 0);
        Host.Quit();

        // Arriving again from the saved folder reloads the plot, and the same catch-up applies on
        // this later visit.
        Farm.Arrive(folder);
        double left = Farm.Plot(0).GetOddSec();
        Host.Pause(100);
        Host.Advance(3);
        Assert.InRange(Farm.Plot(0).GetOddSec(), left - 110, left - 90);
        Play.NoErrors();
    }
}
