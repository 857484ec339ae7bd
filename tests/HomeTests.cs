/*
 * Drives the home screen's dressing, dye, training, boost and selling flows after Farm.Arrive with
 * given starting items, using Farm.Choose to pick a listed item and Farm.Yes to answer the
 * confirmation, then checks the saved status and item rows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeTests
{
    [Fact]
    public void DressingEquipsAChosenCostume()
    {
        HomeManager home = Farm.Arrive(null, 2001);
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Home);
        Host.Advance(1);

        Farm.Choose(2001);
        home.OnEquipConfirm_EquipButton_Clicked();
        Host.Advance(1);

        // Equipping 2001 fills slot 1 in the saved status, the wig label and the in-memory
        // equipment record.
        Assert.Equal(2001, Play.Db.SelectEStatus().ItemCd1);
        Assert.Equal("リボンのウィッグ", home.objHomeControls.txtWig.text);
        Assert.Equal(2001, CommonManager.GetInstance().myTStatus.recEquipR1.ItemCd);

        // Choosing a worn item and pressing equip takes it off; the test treats 5000 as worn in
        // slot 4 from the start, so both slots end at 0 and their sprites are gone.
        foreach (int equipped in new[] { 2001, 5000 })
        {
            Farm.Choose(equipped);
            home.OnEquipConfirm_EquipButton_Clicked();
            Host.Advance(1);
        }
        home.OnSubWindow_CloseButton_Clicked();
        Host.Advance(1);
        Assert.Equal((0, 0), (Play.Db.SelectEStatus().ItemCd1, Play.Db.SelectEStatus().ItemCd4));
        Assert.DoesNotContain(Host.FindAll(typeof(SpriteRenderer)), r => r.gameObject.ToString() is "img_wig0_x16" or "img_item5000_x16");
        Play.NoErrors();
    }

    [Fact]
    public void DyeRaisesTheCostumesAbilityAndIsUsedUp()
    {
        HomeManager home = Farm.Arrive(null, 10003);
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Home);
        Host.Advance(1);
        long before = Play.Db.SelectEItemList(" where ItemCd = 2000 ", "SeqNo").Single().Voice;

        Farm.Choose(2000);
        home.OnEquipConfirm_SeedButton_Clicked(1);
        Farm.Yes(home);

        // The dye raises 2000's Voice by 1 or 2 and is itself used up.
        Assert.InRange(Play.Db.SelectEItemList(" where ItemCd = 2000 ", "SeqNo").Single().Voice, before + 1, before + 2);
        Assert.Empty(Play.Db.SelectEItemList(" where ItemCd = 10003 ", "SeqNo"));
        Play.NoErrors();
    }

    [Fact]
    public void TrainingRaisesAnAbilityForItsPriceAndIsRefusedWithoutIt()
    {
        HomeManager home = Farm.Arrive();
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Home);
        Host.Advance(1);
        home.OnHome_StatusButton_Clicked();
        Host.Advance(1);

        long price = CommonFunction.GetStatusUpCost(CommonManager.GetInstance(), 1, 1);
        home.OnHome_StatusUpButton_Clicked(1);
        Farm.Yes(home);
        ESTATUS status = Play.Db.SelectEStatus();
        // Money drops from the starting 1000 by that price, and the count for ability 1 reaches 1.
        Assert.Equal((1000 - price, 1), (status.Money, status.VoiceAbilityCnt));
        Assert.True(status.VoiceAbility > 0);

        home.OnHome_StatusUpButton_Clicked(4);
        Host.Advance(0.5f);
        // Button 4 costs seeds, and with none the purchase is refused and nothing changes.
        Assert.Equal("不思議なタネが不足しています。", Play.Text("txtMessage").text);
        home.OnConfirm_OkButton_Clicked();
        Assert.Equal(0, Play.Db.SelectEStatus().Seed);
        Assert.Equal(1, Play.Db.SelectEStatus().VoiceAbilityCnt);
        Play.NoErrors();
    }

    [Fact]
    public void ABoostRunsForAnHourAndRunsDown()
    {
        HomeManager home = Farm.Arrive(null, 30014);
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Home);
        Host.Advance(1);
        home.OnHome_ItemButton_Clicked();
        Host.Advance(1);

        Farm.Choose(30014);
        Farm.Yes(home);

        Assert.Empty(Play.Db.SelectEItemList(" where ItemCd = 30014 ", "SeqNo"));
        EUSING boost = Play.Db.SelectEUsingList(" where ItemCd = 30014 ").Single();
        // A boost runs for an hour, 3600 seconds, less the frames already run.
        Assert.InRange(boost.OddSec, 3590, 3600);
        Assert.Contains("愛情玉手箱", home.objHomeControls.txtItem_TapUp.text);

        // Shortening the in-memory timer to 2 seconds lets 4 seconds of frames end the boost and
        // delete its row.
        CommonManager.GetInstance().myTStatus.usingItem.Single().OddSec = 2;
        Host.Advance(4);
        Assert.Empty(Play.Db.SelectEUsingList(" where ItemCd = 30014 "));
        Play.NoErrors();
    }

    [Fact]
    public void SellingChosenVegetablesAddsTheirPrice()
    {
        HomeManager home = Farm.Arrive(null, 1001, 1001, 1002, 10001, 10001);
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Sale);
        Host.Advance(1);

        home.OnSale_SelAllButton_Clicked();
        home.OnSale_ReleaseAllButton_Clicked();
        foreach (int itemCd in new[] { 1001, 1001, 10001, 10001 })
        {
            Farm.ListedItem(itemCd).OnItem_ChangeNumButton_Clicked(1);
        }
        home.OnSale_DecideButton_Clicked();
        Farm.Yes(home);

        // The two 1001s and two 10001s together sell for 120 on top of the starting 1000; the
        // unpicked 1002 stays.
        Assert.Equal(1120, Play.Db.SelectEStatus().Money);
        Assert.Equal("1,120", home.objCommonControls.txtCoin.text);
        Assert.Empty(Play.Db.SelectEItemList(" where ItemCd = 1001 ", "SeqNo"));
        Assert.Single(Play.Db.SelectEItemList(" where ItemCd = 1002 ", "SeqNo"));
        Play.NoErrors();
    }
}
