using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Boots the game the way the example host does, on a fresh data folder.</summary>
static class Play
{
    public static string NewFolder()
    {
        return Directory.CreateTempSubdirectory("farm").FullName;
    }

    public static string Boot(string folder = null)
    {
        folder = folder ?? NewFolder();
        Host.Boot(folder);
        Host.Advance(3);
        return folder;
    }

    public static DBManager Db { get { return DBManager.GetInstance(); } }

    public static Text Text(string name)
    {
        return Host.FindAll(typeof(Text)).Cast<Text>().FirstOrDefault(t => t.gameObject.ToString() == name);
    }

    public static void NoErrors()
    {
        Assert.Empty(Host.Errors);
    }

    /// <summary>From the title into the opening, as a new player.</summary>
    public static OpeningManager ToOpening()
    {
        Boot();
        Host.Find<TitleManager>().OnTitleTap_Clicked();
        Host.Advance(12);
        return Host.Find<OpeningManager>();
    }

    /// <summary>A tap, then the time a player takes before the next one.</summary>
    public static void Tap(System.Action tap)
    {
        tap();
        Host.Advance(0.2f);
    }
}

static class Farm
{
    /// <summary>A named player with these items arrives at the farm and closes the first-visit window.</summary>
    public static HomeManager Arrive(string folder = null, params int[] itemCds)
    {
        Play.Boot(folder);
        ESTATUS status = Play.Db.SelectEStatus();
        status.CharaName = "はなこ";
        Play.Db.UpdateRecord(status);
        foreach (int itemCd in itemCds)
        {
            Play.Db.UpdateRecord(new EITEM { ItemCd = itemCd, SeqNo = CommonFunction.GetNewSeqNo(Play.Db, itemCd) });
        }
        Host.Find<TitleManager>().OnTitleTap_Clicked();
        Host.Advance(3);
        InstantWindow first = Host.Find<InstantWindow>();
        HomeManager home = Host.Find<HomeManager>();
        if (first != null)
        {
            first.OnCloseButton_Clicked();
            Host.Advance(1);
            home.OnConfirm_OkButton_Clicked();
        }
        Host.Advance(2);
        return home;
    }

    /// <summary>The entries of the item list on screen (the list alternates between two sets of slots).</summary>
    public static System.Collections.Generic.List<HomeItem> Listed()
    {
        HomeManager.ItemListControl list = Host.Find<HomeManager>().objItemListControls;
        return (list.isUsing1 ? list.itemList1 : list.itemList2).Where(i => i.objParent.activeSelf && i.GetItem() != null && i.GetItem().recRITEM != null).ToList();
    }

    public static HomeItem ListedItem(int itemCd)
    {
        return Listed().FirstOrDefault(i => i.GetItem().recRITEM.ItemCd == itemCd);
    }

    public static SeedItem Plot(int index)
    {
        return (SeedItem)Host.FindAll(typeof(SeedItem))[index];
    }

    /// <summary>Drags the listed item onto the plot, as the event system delivers it.</summary>
    public static void DragOnto(HomeItem item, SeedItem plot)
    {
        Host.Drag(item.objTapPanel, plot.gameObject);
        Host.Advance(1);
    }

    /// <summary>Opens the seed window and drags the seed onto that plot.</summary>
    public static SeedItem Plant(HomeManager home, int itemCd, int plotIndex)
    {
        home.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Seed);
        Host.Advance(1);
        SeedItem plot = Plot(plotIndex);
        DragOnto(ListedItem(itemCd), plot);
        home.OnSubWindow_CloseButton_Clicked();
        Host.Advance(0.5f);
        return plot;
    }

    /// <summary>Taps a listed item until it is chosen: once when the list already selected it, else twice.</summary>
    public static void Choose(int itemCd)
    {
        HomeItem item = ListedItem(itemCd);
        if (!item.IsActive())
        {
            item.OnShopItem_Clicked();
            Host.Advance(0.2f);
        }
        item.OnShopItem_Clicked();
        Host.Advance(0.5f);
    }

    /// <summary>Answers the open confirm window with Yes and lets its work run.</summary>
    public static void Yes(HomeManager home)
    {
        Host.Advance(0.5f);
        home.OnConfirm_YesButton_Clicked();
        Host.Advance(2);
    }

    public static void SetStatus(System.Action<ESTATUS> change)
    {
        ESTATUS status = CommonManager.GetInstance().myStatus;
        change(status);
        Play.Db.UpdateRecord(status);
    }
}
