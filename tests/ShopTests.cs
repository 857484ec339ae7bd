/*
 * Drives the shop scene opened from the farm: tab lineups, forced changes, buying, special items,
 * store billing, trying on, and closing. Enter waits 3 seconds for the scene to load. Tile and
 * Lineup read only tiles whose price is shown. Buy pages forward to find a tile, opens its detail
 * window, adds one to the count per tap and decides. Money and seeds are set through
 * Farm.SetStatus, which writes the ESTATUS record.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests
{
    static ShopManager Enter(HomeManager home)
    {
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Shop);
        Host.Advance(3);
        return Host.Find<ShopManager>();
    }

    static ShopItem Tile(int itemCd)
    {
        // Only tiles with a visible price count, so slots without an item are skipped.
        return Host.FindAll(typeof(ShopItem)).Cast<ShopItem>()
            .FirstOrDefault(t => t.objPrice.activeSelf && t.GetItemClass() != null && t.GetItemClass().recRITEM.ItemCd == itemCd);
    }

    static int[] Lineup()
    {
        return Host.FindAll(typeof(ShopItem)).Cast<ShopItem>().Where(t => t.objPrice.activeSelf).Select(t => t.GetItemClass().recRITEM.ItemCd).ToArray();
    }

    /// <summary>Opens the tile's detail window, sets the count with +1 taps and decides.</summary>
    static void Buy(ShopManager shop, int itemCd, int count)
    {
        // Pages forward at most four times. If the item never shows, Tile returns null and the
        // click below throws.
        for (int page = 0; page < 4 && Tile(itemCd) == null; page++)
        {
            shop.OnShopItemList_ToNext();
            Host.Advance(0.5f);
        }
        Tile(itemCd).OnShopItem_Clicked();
        Host.Advance(0.5f);
        // The count starts at 0, as the −10 check elsewhere shows, so count taps of +1 give count.
        for (int i = 0; i < count; i++)
        {
            shop.OnDetailWindow_P1Button_Clicked();
        }
        shop.OnDetailWindow_DecideButton_Clicked();
        Host.Advance(1);
    }

    static void SetSeeds(long seeds)
    {
        Farm.SetStatus(s => s.Seed = seeds);
    }

    /// <summary>
    /// The seed lineup matches the ESHOP rows with ShopKbn 2 in OrderNo order. Setting their change
    /// time an hour back and revisiting the tab makes the shop rebuild them with a change time in
    /// the future.
    /// </summary>
    [Fact]
    public void TabsShowTheirLineupsKeptInTheShopTableUntilTheChangeTime()
    {
        HomeManager home = Farm.Arrive();
        ShopManager shop = Enter(home);
        Assert.Equal("コスチューム取扱店", shop.txtShopNameSub.text);
        Assert.Contains(2001, Lineup());
        Assert.Equal("300", Tile(2001).txtPrice.text);
        Assert.StartsWith("次の店舗切り替え時刻", shop.txtChangeTime.text);

        shop.OnShop_SeedButton_Clicked();
        Host.Advance(1);
        Assert.Equal(1, Lineup()[0]);
        Assert.Equal("無料提供", Tile(1).txtPrice.text);
        var seedShop = Play.Db.SelectEShopList(" where ShopKbn = 2 ", "OrderNo");
        Assert.Equal(Lineup(), seedShop.Select(s => s.ItemCd).ToArray());

        foreach (ESHOP row in seedShop)
        {
            row.ChangeDate = System.DateTime.Now.AddHours(-1).ToString("yyyy/MM/dd HH:mm:ss");
            Play.Db.UpdateRecord(row);
        }
        shop.OnShop_CosutumeButton_Clicked();
        Host.Advance(1);
        shop.OnShop_SeedButton_Clicked();
        Host.Advance(1);
        Assert.True(CommonFunction.ToDateTime(Play.Db.SelectEShopList(" where ShopKbn = 2 ", "OrderNo").First().ChangeDate) > System.DateTime.Now);

        shop.OnShop_ItemButton_Clicked();
        Host.Advance(1);
        Assert.Equal("特殊アイテム取扱店", shop.txtShopNameSub.text);
        Assert.Equal("100個", Tile(20000).txtSeed.text);
        Play.NoErrors();
    }

    /// <summary>
    /// With no seeds, the change confirm warns, and Yes still leaves the seeds at 0 and the lineup
    /// as it was. With 2 seeds a change costs one, leaving 1. The item shop's next and previous
    /// pages then return to the same lineup.
    /// </summary>
    [Fact]
    public void AForcedChangeCostsASeedAndTheItemShopPagesThrough()
    {
        HomeManager home = Farm.Arrive();
        ShopManager shop = Enter(home);

        int[] lineup = Lineup();
        shop.OnShop_ChangeButton_Clicked();
        Host.Advance(0.5f);
        Assert.EndsWith("<color=red>不思議なタネが足りません。</color>", shop.txtConfirm.text);
        shop.OnConfirm_YesButton_Clicked();
        Host.Advance(1);
        Assert.Equal(0, Play.Db.SelectEStatus().Seed);
        Assert.Equal(lineup, Lineup());

        SetSeeds(2);
        shop.OnShop_ChangeButton_Clicked();
        Host.Advance(0.5f);
        shop.OnConfirm_YesButton_Clicked();
        Host.Advance(2);
        Assert.Equal(1, Play.Db.SelectEStatus().Seed);

        shop.OnShop_ItemButton_Clicked();
        Host.Advance(1);
        int[] first = Lineup();
        shop.OnShopItemList_ToNext();
        Host.Advance(0.5f);
        Assert.NotEqual(first, Lineup());
        shop.OnShopItemList_ToPrev();
        Host.Advance(0.5f);
        Assert.Equal(first, Lineup());
        Play.NoErrors();
    }

    /// <summary>
    /// +10 on a costume stops at a count of 1 and −10 goes back to 0. Buying one at 300 from 1000
    /// leaves 700 everywhere and marks the tile sold out. With 100 coins, item 4001 is refused and
    /// nothing is written. Seeds 20 − 3 × 5 = 5 for item 30014. Asking for three of 10003 writes
    /// just one and takes 2 seeds, from 5 to 3.
    /// </summary>
    [Fact]
    public void BuyingWritesTheItemsAndTakesCoinsOrSeedsWithinTheLimits()
    {
        HomeManager home = Farm.Arrive();
        ShopManager shop = Enter(home);

        Tile(2001).OnShopItem_Clicked();
        Host.Advance(0.5f);
        Assert.Equal(("リボンのウィッグ", "0", "300"), (shop.txtBuyWindow_ItemName.text, shop.txtBuyWindow_HoldNum.text, shop.txtBuyWindow_Price.text));
        shop.OnDetailWindow_P10Button_Clicked();
        Assert.Equal("1", shop.txtBuyWindow_Cnt.text);
        shop.OnDetailWindow_M10Button_Clicked();
        Assert.Equal("0", shop.txtBuyWindow_Cnt.text);
        shop.OnDetailWindow_P1Button_Clicked();
        shop.OnDetailWindow_DecideButton_Clicked();
        Host.Advance(1);
        Assert.Single(Play.Db.SelectEItemList(" where ItemCd = 2001 ", "SeqNo"));
        Assert.NotNull(Play.Db.SelectEItemHistory(2001));
        Assert.Equal(700, Play.Db.SelectEStatus().Money);
        Assert.Equal("700", shop.txtMoney.text);
        Assert.Equal("700", home.objCommonControls.txtCoin.text);
        Assert.Equal("<color=red>うりきれ</color>", Tile(2001).txtPrice.text);
        shop.OnConfirm_OkButton_Clicked();

        Farm.SetStatus(s => s.Money = 100);
        Buy(shop, 4001, 1);
        Assert.Equal("オルが不足しています。", shop.txtConfirm.text);
        Assert.Empty(Play.Db.SelectEItemList(" where ItemCd = 4001 ", "SeqNo"));
        shop.OnConfirm_OkButton_Clicked();
        shop.OnDetailWindow_CloseButton_Clicked();

        shop.OnShop_ItemButton_Clicked();
        Host.Advance(1);
        SetSeeds(20);
        Buy(shop, 30014, 3);
        Assert.Equal(3, Play.Db.SelectEItemList(" where ItemCd = 30014 ", "SeqNo").Count);
        Assert.Equal(5, Play.Db.SelectEStatus().Seed);
        shop.OnConfirm_OkButton_Clicked();
        Buy(shop, 10003, 3);
        Assert.Single(Play.Db.SelectEItemList(" where ItemCd = 10003 ", "SeqNo"));
        Assert.Equal(3, Play.Db.SelectEStatus().Seed);
        Play.NoErrors();
    }

    /// <summary>
    /// Each special item takes effect at once: 30001 sets IsSkipAd and removes the banner, 30004
    /// shows the fourth shelf, and 30010 changes the farm box sprite.
    /// </summary>
    [Fact]
    public void SpecialItemsDoTheirPart()
    {
        HomeManager home = Farm.Arrive();
        ShopManager shop = Enter(home);
        shop.OnShop_ItemButton_Clicked();
        Host.Advance(1);
        SetSeeds(100);
        CommonManager common = CommonManager.GetInstance();

        Buy(shop, 30001, 1);
        shop.OnConfirm_OkButton_Clicked();
        Assert.Equal(1, Play.Db.SelectEStatus().IsSkipAd);
        Assert.True(common.objBanner == null);
        Assert.Null(Host.Find<NendUnityPlugin.AD.NendAdBanner>());

        Assert.False(shop.objTana4.activeSelf);
        Buy(shop, 30004, 1);
        shop.OnConfirm_OkButton_Clicked();
        Assert.True(shop.objTana4.activeSelf);

        Sprite box = home.objFarmControls.imgBox.sprite;
        Buy(shop, 30010, 1);
        shop.OnConfirm_OkButton_Clicked();
        Assert.NotEqual(box, home.objFarmControls.imgBox.sprite);
        Play.NoErrors();
    }

    /// <summary>
    /// Seed packs go through the store stub, which answers unpaid unless told otherwise, so the
    /// first purchase adds no seeds. After SetNextPurchasePaid, pack 20001 adds 510 to the 5 seeds
    /// held.
    /// </summary>
    [Fact]
    public void SeedPacksGoThroughBillingWhichAnswersUnpaidUnlessATestPays()
    {
        HomeManager home = Farm.Arrive();
        ShopManager shop = Enter(home);
        shop.OnShop_ItemButton_Clicked();
        Host.Advance(1);
        SetSeeds(5);

        Tile(20000).OnShopItem_Clicked();
        Host.Advance(0.5f);
        Assert.Equal("5 個", shop.txtBuyWindow_HoldNum.text);
        shop.OnDetailWindow_P1Button_Clicked();
        Assert.Equal("1", shop.txtBuyWindow_Cnt.text);
        shop.OnDetailWindow_DecideButton_Clicked();
        Host.Advance(1);
        Assert.StartsWith("アイテムは購入されませんでした。", home.objConfirmControls.txtMessage.text);
        Assert.Equal(5, Play.Db.SelectEStatus().Seed);
        home.OnConfirm_OkButton_Clicked();

        UnityEngine.Purchasing.Store.SetNextPurchasePaid();
        Buy(shop, 20001, 1);
        Assert.Equal(5 + 510, Play.Db.SelectEStatus().Seed);
        Play.NoErrors();
    }

    /// <summary>
    /// The try-on button switches its label both ways while ItemCd1 stays at 2000, so trying on
    /// writes nothing.
    /// </summary>
    [Fact]
    public void TryingOnDressesTheGirlInTheShopWithoutSaving()
    {
        HomeManager home = Farm.Arrive();
        ShopManager shop = Enter(home);
        Tile(2001).OnShopItem_Clicked();
        Host.Advance(0.5f);
        shop.OnDetailWindow_SichakuButton_Clicked();
        Host.Advance(0.5f);
        Assert.Equal("試着をやめる", shop.txtBuyWindow_Sichaku.text);
        shop.OnDetailWindow_SichakuButton_Clicked();
        Host.Advance(0.5f);
        Assert.Equal("試着をする", shop.txtBuyWindow_Sichaku.text);
        Assert.Equal(2000, Play.Db.SelectEStatus().ItemCd1);
        Play.NoErrors();
    }

    /// <summary>
    /// Closing the shop unloads scnShop, shows the new 700 balance on the farm and sets the action
    /// mode back to Farm.
    /// </summary>
    [Fact]
    public void ClosingTheShopShowsTheFarmWithTheNewBalance()
    {
        HomeManager home = Farm.Arrive();
        ShopManager shop = Enter(home);
        Buy(shop, 2001, 1);
        shop.OnConfirm_OkButton_Clicked();

        shop.OnCloseButton_Clicked();
        Host.Advance(1);
        Assert.Null(Host.Find<ShopManager>());
        Assert.False(CommonFunction.IsSceneLoaded("scnShop"));
        Assert.Equal("700", home.objCommonControls.txtCoin.text);
        Assert.Equal(CommonFunction.ActionMode.Farm, CommonManager.NowActionMode);
        Play.NoErrors();
    }
}
