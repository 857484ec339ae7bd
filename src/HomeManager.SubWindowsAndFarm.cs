/*
 * Drives the home screen's switch between sub windows and runs the farm grid of seed plots.
 * ShowSubWindows turns a button code into an action mode and records the previous and current
 * modes. For any mode but the farm, it slides the button bar away and starts ShowSubWindowRoutine,
 * which launches that mode's window coroutine and waits for CommonManager.IsReadyDisplay before
 * showing the panel. The static IsBusy and IsUpdatingData flags act as a shared lock: entry points
 * return early or wait while they are set, and release them when their work is done. The farm part
 * builds the plots, fills them from ESEED and RITEM rows, grows them once per second and after
 * time away, and counts down timed boost items kept in EUSING.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class HomeManager : ManagerBase
{
    #region common methods.
    /// <summary>
    /// Entry point for the bottom button bar. It takes both flags and releases them before starting
    /// the coroutine, because ShowSubWindowRoutine first waits for them to be false and then takes
    /// them itself; if they stayed set here, that wait would never end.
    /// </summary>
    private void ShowSubWindows(int btnKbn)
    {
        // Ignores the press while another transition or data write holds the shared flags.
        if (CommonManager.IsBusy) { return; }
        if (CommonManager.IsUpdatingData) { return; }

        CommonManager.IsBusy = true;
        CommonManager.IsUpdatingData = true;

        CommonFunction.ActionMode toMode = CommonFunction.ActionMode.None;
        switch (btnKbn)
        {
            case (int)CommonFunction.ButtnoKbn.Farm: toMode = CommonFunction.ActionMode.Farm; break;
            case (int)CommonFunction.ButtnoKbn.Seed: toMode = CommonFunction.ActionMode.Seed; break;
            case (int)CommonFunction.ButtnoKbn.Hiryo: toMode = CommonFunction.ActionMode.Hiryo; break;
            case (int)CommonFunction.ButtnoKbn.Home: toMode = CommonFunction.ActionMode.Home; break;
            case (int)CommonFunction.ButtnoKbn.Sale: toMode = CommonFunction.ActionMode.Sale; break;
            case (int)CommonFunction.ButtnoKbn.Shop: toMode = CommonFunction.ActionMode.Shop; break;
            case (int)CommonFunction.ButtnoKbn.Live: toMode = CommonFunction.ActionMode.Live; break;
            case (int)CommonFunction.ButtnoKbn.Library: toMode = CommonFunction.ActionMode.Library; break;
            case (int)CommonFunction.ButtnoKbn.Grow: toMode = CommonFunction.ActionMode.Grow; break;
            case (int)CommonFunction.ButtnoKbn.Option: toMode = CommonFunction.ActionMode.Option; break;
            case (int)CommonFunction.ButtnoKbn.Help: toMode = CommonFunction.ActionMode.Help; break;
            // An unknown button code releases the flags and returns, leaving the mode unchanged.
            default: 
                CommonManager.IsBusy = false;
                CommonManager.IsUpdatingData = false;
                return;
        }

        // Pressing the button of the mode already shown does nothing, so the window is not
        // rebuilt.
        if (toMode == CommonManager.NowActionMode)
        {
            CommonManager.IsBusy = false;
            CommonManager.IsUpdatingData = false;
            return;
        }

        CommonManager.PrevActionMode = CommonManager.NowActionMode;
        CommonManager.NowActionMode = toMode;

        if (CommonManager.PrevActionMode == CommonFunction.ActionMode.Option)
        {
            //-- オプション類を保存する
            SaveOption();
        }

        // Every sub window is hidden and the dimming backdrop switched on; the farm branch below
        // switches the backdrop off again, since the farm is the base view rather than a sub
        // window.
        HideAllWindows();
        objCommonControls.imgBlackBack.gameObject.SetActive(true);

        // The farm needs no sub window, so the bar is re-enabled and the method returns without
        // starting the routine.
        if (btnKbn == (int)CommonFunction.ButtnoKbn.Farm)
        {
            objCommonControls.imgBlackBack.gameObject.SetActive(false);
            SetButtonBarEnable(true);
            CommonManager.IsBusy = false;
            CommonManager.IsUpdatingData = false;
            return;
        }

        // Disables the bar and slides it to its hidden position while the next window loads.
        DoButtonBarMotion(false);
        CommonManager.IsBusy = false;
        CommonManager.IsUpdatingData = false;
        StartCoroutine(ShowSubWindowRoutine());
    }

    /// <summary>
    /// With isHide false, the bar is disabled and moved to the HidePos anchor. With isHide true, it
    /// is moved to the BasePos anchor and enabled. The flag therefore also sets the enabled state:
    /// input is off during the slide-out and on from the start of the slide-back.
    /// </summary>
    private void DoButtonBarMotion(bool isHide)
    {
        if (!isHide)
        {
            //-- 表示する
            SetButtonBarEnable(isHide);

            // The tween lasts 0.2 seconds; ShowSubWindowRoutine stops any tween still running on
            // this object before reversing it.
            CommonFunction.DoMotion_Move( objCommonControls.objUnderButtons
                                        , objCommonControls.objUnderButtons_HidePos.transform.position
                                        , 0.2f
                                        );
        }
        else
        {
            //-- 非表示にする
            CommonFunction.DoMotion_Move( objCommonControls.objUnderButtons
                                        , objCommonControls.objUnderButtons_BasePos.transform.position
                                        , 0.2f
                                        );
            SetButtonBarEnable(isHide);
        }
    }

	/// <summary>
	/// Runs after ShowSubWindows has released the flags, so it waits for them, takes them, and
	/// clears IsReadyDisplay. Each window coroutine sets IsReadyDisplay to true once its content is
	/// loaded; ShowSeedWindow does this as its last step. Both flags stay set until the panel is
	/// shown, so button presses during loading are ignored.
	/// </summary>
	private IEnumerator ShowSubWindowRoutine()
    {
        while (CommonManager.IsBusy) { yield return null; }
        while (CommonManager.IsUpdatingData) { yield return null; }
        CommonManager.IsBusy = true;
        CommonManager.IsUpdatingData = true;
        CommonManager.IsReadyDisplay = false;

        // Each case starts a window coroutine without waiting for it; the wait happens on
        // IsReadyDisplay below. Farm and None have no case here.
        switch (CommonManager.NowActionMode)
        {
            case CommonFunction.ActionMode.Home  : StartCoroutine(ShowHomeWindow()); break;
            case CommonFunction.ActionMode.Seed  : StartCoroutine(ShowSeedWindow()); break;
            case CommonFunction.ActionMode.Hiryo : StartCoroutine(ShowHiryodWindow()); break;
            case CommonFunction.ActionMode.Sale  : StartCoroutine(ShowSaleWindow()); break;
            // Shop loads a separate scene after one frame instead of starting a window coroutine,
            // and the ready wait below still applies to it.
            case CommonFunction.ActionMode.Shop  : 
                yield return null;
                myCommonManager.LoadShopScene();
                break;
            case CommonFunction.ActionMode.Option: StartCoroutine(ShowOptionWindow()); break;
            case CommonFunction.ActionMode.Live  : StartCoroutine(ShowLiveWindow()); break;
            case CommonFunction.ActionMode.Library: StartCoroutine(ShowLibraryWindow()); break;
            case CommonFunction.ActionMode.Grow  : StartCoroutine(ShowGrowWindow()); break;
            case CommonFunction.ActionMode.Help  : StartCoroutine(ShowHelpWindow()); break;
        }

        // Blocks until the chosen window reports ready; the shared flags stay set for the whole
        // wait.
        while (!CommonManager.IsReadyDisplay) { yield return null; }
        // Stops the slide-out tween if it is still running, so the slide-back tween started next
        // does not fight it.
        iTween.Stop(objCommonControls.objUnderButtons);
        yield return null;

        DoButtonBarMotion(true);

        // Seed also removes the dimming backdrop, so the farm plots stay visible behind the seed
        // list while the player picks a plot.
        if (CommonManager.NowActionMode == CommonFunction.ActionMode.Shop)
        {
            myCommonManager.ShowShopWindow();
        }
        else if (CommonManager.NowActionMode == CommonFunction.ActionMode.Seed)
        {
            objCommonControls.imgBlackBack.gameObject.SetActive(false);
            objSubWindowControls.objSubWindow_Parent.SetActive(true);
            objSubWindowControls.objSubWindow.SetActive(true);
        }
        else
        {
            objSubWindowControls.objSubWindow_Parent.SetActive(true);
            objSubWindowControls.objSubWindow.SetActive(true);
        }

        CommonManager.IsBusy = false;
        CommonManager.IsUpdatingData = false;

        // On the Help screen, when CheckTutorial reports the Serif10 step, a tutorial-completion
        // message is shown.
        if (CommonManager.NowActionMode == CommonFunction.ActionMode.Help)
        {
            if (CheckTutorial(CommonFunction.TutorialCd.Serif10))
            {
                ShowConfirmWindow("お疲れ様でした。\r\n以上でチュートリアルは完了です。\r\nそれでは引き続き、メークインガールを\r\nお楽しみ下さい！");
            }
        }

        // A Year equal to DateTime.MinValue.Year means no real time was obtained. Only when a real
        // time exists is the current time stored under C_SaveKey_OutDt in the form
        // yyyy-MM-dd-HH-mm-ss, so a time of 14:05:09 ends in -14-05-09.
        if (CommonManager.myRealTime.Year != DateTime.MinValue.Year)
        {
            string td = CommonFunction.GetNowDate().ToString("yyyy-MM-dd-HH-mm-ss");
            PlayerPrefs.SetString(CommonFunction.C_SaveKey_OutDt, td);
            PlayerPrefs.Save();
        }

        //-- 念の為、データは更新しておく
        SaveFarmState();
	}
    #endregion

    #region sub window methods.
    /// <summary>
    /// Close button shared by the sub windows. It returns to farm mode directly, without the slide
    /// routine; it saves options when leaving the options screen and re-enables the bar. It does
    /// not take or release the busy flags.
    /// </summary>
    public void OnSubWindow_CloseButton_Clicked()
    {
        PlaySE(CommonFunction.EffectNo.cancel, 1);

        HideAllWindows();

        CommonManager.PrevActionMode = CommonManager.NowActionMode;
        CommonManager.NowActionMode = CommonFunction.ActionMode.Farm;

        if (CommonManager.PrevActionMode == CommonFunction.ActionMode.Option)
        {
            //-- オプション類を保存する
            SaveOption();
        }

        SetButtonBarEnable(true);
    }
    #endregion

	#region farm methods.
	/// <summary>
	/// isFirst does the full setup: build the plots if needed, show or hide the third row by item
	/// ownership, clear the plots, refill them from the database and check for harvestable crops.
	/// Later calls only refresh the boost items and put the plots back into timer mode.
	/// </summary>
	public void ShowFarmWindow(bool isFirst)
    {
        HideAllWindows();
        CommonManager.PrevActionMode = CommonManager.NowActionMode;
        CommonManager.NowActionMode = CommonFunction.ActionMode.Farm;

        if (isFirst)
        {
            InitializeFarmWindow();
            SetUneState();
            ClearFarm();

            SetFarmDatas();

            //-- 出荷できる商品を取得できるかチェック
            CheckCanGetSeeds();
        }

        // Also charges the time elapsed since OutDate to the active boost items.
        SetUsingItemState();

        SetSeedListMode(true);
        SetButtonBarEnable(true);
    }

    /// <summary>
    /// One-second growth tick. Each plot that is available, still has time left and is not yet
    /// harvestable loses hiryoRate * GrowRate seconds; with a rate of 1.5 and GrowRate 2, that is 3
    /// seconds per tick. Fertilizer drops by HiryoValue once for each such plot. At the end the
    /// routine starts a new copy of itself, so a single start keeps it ticking.
    /// </summary>
    private IEnumerator GrouwTimerRoutine()
    {
        // An empty or not yet built plot list gets an extra 0.1 second wait before the regular
        // one-second wait.
        if (objFarmControls.itemList == null || objFarmControls.itemList.Count == 0)
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(1f);

        float hiryoRate = GetHiryoRate();
        float growRate = myCommonManager.myTStatus.GrowRate;
        // Computed once per tick, so every plot in this pass uses the same rate; it is negated
        // before being passed to AddOddSec.
        double decSec = -1 * hiryoRate * growRate;

        for (int i = 0; i < objFarmControls.itemList.Count; i++)
        {
            SeedItem seedItem = objFarmControls.itemList[i];
            if (seedItem.GetOddSec() > 0 && seedItem.IsAvailable && !seedItem.CanGet)
            {
                seedItem.AddOddSec(decSec);

                if (myCommonManager.myTStatus.recEHIRYO != null &&
                    myCommonManager.myTStatus.recEHIRYO.HiryoCd > 0)
                {
                    // Charged per growing plot, so three growing plots use three times HiryoValue
                    // in one tick; the stock is clamped at zero and is touched only when an EHIRYO
                    // record with a positive HiryoCd exists.
                    myCommonManager.myTStatus.recEHIRYO.Hiryo -= (float)myCommonManager.myTStatus.HiryoValue;
                    if (myCommonManager.myTStatus.recEHIRYO.Hiryo < 0)
                    {
                        myCommonManager.myTStatus.recEHIRYO.Hiryo = 0;
                    }
                }
            }
        }

        CheckHiryoState();

        DateTime dt = CommonFunction.GetNowDate();
        // The boost countdown runs only with a real clock and at least one active item.
        if (dt.Year != DateTime.MinValue.Year &&
            myCommonManager.myTStatus.usingItem != null && 
            myCommonManager.myTStatus.usingItem.Count > 0)
        {
            EUSING rec30014 = myCommonManager.myTStatus.usingItem.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.TapGrowPlus_Inst);
            EUSING rec30015 = myCommonManager.myTStatus.usingItem.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.GrowSpeedUp_Inst);
            EUSING rec30016 = myCommonManager.myTStatus.usingItem.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.PriceUp_Inst);

            for (int i = 0; i < myCommonManager.myTStatus.usingItem.Count; i++)
            {
                // Every active item loses one second per tick, matching the one-second wait above.
                myCommonManager.myTStatus.usingItem[i].OddSec--;
            }

            string txt1 = string.Empty;
            string txt2 = string.Empty;
            string txt3 = string.Empty;
            if (rec30014 != null && rec30014.OddSec > 0)
            {
                // Only the Minutes and Seconds parts go into the format, so 125 remaining seconds
                // are shown as 02 and 05.
                TimeSpan ts = new TimeSpan(0, 0, rec30014.OddSec);
                txt1 = string.Format(HomeManager.UsingFormat1, ts.Minutes.ToString("00"), ts.Seconds.ToString("00"));
            }

            if (rec30015 != null && rec30015.OddSec > 0)
            {
                TimeSpan ts = new TimeSpan(0, 0, rec30015.OddSec);
                txt2 = string.Format(HomeManager.UsingFormat2, ts.Minutes.ToString("00"), ts.Seconds.ToString("00"));
            }

            if (rec30016 != null && rec30016.OddSec > 0)
            {
                TimeSpan ts = new TimeSpan(0, 0, rec30016.OddSec);
                txt3 = string.Format(HomeManager.UsingFormat3, ts.Minutes.ToString("00"), ts.Seconds.ToString("00"));
            }

            // An empty string hides its label; SetUsingItemStateSub then removes any expired
            // items.
            SetUsingItemStateSub(txt1, txt2, txt3);
        }

        StartCoroutine(GrouwTimerRoutine());
    }

    /// <summary>
    /// The third plot row is visible only while the player holds an UnePlus item with a positive
    /// ItemCd; its plots still exist while it is hidden.
    /// </summary>
    public void SetUneState()
    {
        EITEM rec = myCommonManager.myTStatus.HoldItems.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.UnePlus);

        if (rec != null && rec.ItemCd > 0)
        {
            objFarmControls.objFarmLine3.SetActive(true);
        }
        else
        {
            objFarmControls.objFarmLine3.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the plot grid only once; a non-null itemList means it is already built. Three rows of
    /// three prefab instances are added in row order 1, 2, 3, and a plot's list index plus one is
    /// the FieldNo that SetFarmDatas uses.
    /// </summary>
    private void InitializeFarmWindow()
    {
        if (objFarmControls.itemList != null) { return; }

        GameObject prefabObj = Resources.Load<GameObject>("control/FieldItemObjects");

        objFarmControls.itemList = new List<SeedItem>();

        //-- 誤って作り過ぎたときの対策
        for (int i = objFarmControls.objFarmLine1.transform.childCount - 1; i >= 0; i--)
        {
            // Walks from the last child down, so removing children does not shift the indexes
            // still to visit.
            UnityEngine.Object.Destroy(objFarmControls.objFarmLine1.transform.GetChild(i).gameObject);
        }
        for (int i = objFarmControls.objFarmLine2.transform.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(objFarmControls.objFarmLine2.transform.GetChild(i).gameObject);
        }
        for (int i = objFarmControls.objFarmLine3.transform.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(objFarmControls.objFarmLine3.transform.GetChild(i).gameObject);
        }

        //-- 1列目
        for (int i = 0; i < 3; i++)
        {
            GameObject obj = UnityEngine.Object.Instantiate(prefabObj, objFarmControls.objFarmLine1.transform);
            SeedItem seedItem = obj.GetComponent<SeedItem>();
            // Instances without a SeedItem component are not added to the list, so they get no
            // FieldNo.
            if (seedItem != null)
            {
                objFarmControls.itemList.Add(seedItem);
            }
        }

        //-- 2列目
        for (int i = 0; i < 3; i++)
        {
            GameObject obj = UnityEngine.Object.Instantiate(prefabObj, objFarmControls.objFarmLine2.transform);
            SeedItem seedItem = obj.GetComponent<SeedItem>();
            if (seedItem != null)
            {
                objFarmControls.itemList.Add(seedItem);
            }
        }

        //-- 3列目
        for (int i = 0; i < 3; i++)
        {
            GameObject obj = UnityEngine.Object.Instantiate(prefabObj, objFarmControls.objFarmLine3.transform);
            SeedItem seedItem = obj.GetComponent<SeedItem>();
            if (seedItem != null)
            {
                objFarmControls.itemList.Add(seedItem);
            }
        }
    }

    /// <summary>
    /// Loads all ESEED rows, collects their distinct NextItemCd values and fetches those RITEM rows
    /// in one query. It then gives each plot a fresh TSEED whose FieldNo is its index plus one; the
    /// first plot of row 2 is FieldNo 4. A plot with no ESEED row gets a TSEED whose recESEED is
    /// null.
    /// </summary>
    private void SetFarmDatas()
    {
        List<ESEED> recs1 = myDBManager.SelectESeedList();
        // A null result is treated as an empty list, so the Find calls below always have a list.
        if (recs1 == null) { recs1 = new List<ESEED>(); }
        List<RITEM> recs2 = new List<RITEM>();

        if (recs1.Count > 0)
        {
            List<int> nextCds = new List<int>();
            for (int i = 0; i < recs1.Count; i++)
            {
                // Duplicates are skipped, so two plots that grow into the same item add only one
                // code to the WHERE clause.
                if(!nextCds.Contains(recs1[i].NextItemCd))
                {
                    nextCds.Add(recs1[i].NextItemCd);
                }
            }

            if (nextCds.Count > 0)
            {
                recs2 = myDBManager.SelectRItemList(CommonFunction.CreateSql_Where(nextCds, "ItemCd"));
            }
        }

        for (int i = 0; i < objFarmControls.itemList.Count; i++)
        {
            TSEED ts = new TSEED();
            ts.myCommonManager = myCommonManager;
            ts.myHomeManager = this;
            ts.myEffectManager = myEffectManager;
            ts.FieldNo = i + 1;
            ts.recESEED = recs1.Find(val => val.FieldNo == ts.FieldNo);

            if (ts.recESEED != null)
            {
                ts.recRITEM_Next = recs2.Find(val => val.ItemCd == ts.recESEED.NextItemCd);
            }

            objFarmControls.itemList[i].ShowData(ts);
        }
    }

    /// <summary>
    /// Applies the time spent away to the boost items and refreshes their labels. The elapsed time
    /// is now minus OutDate in whole seconds, taken off each item's OddSec: OddSec 600 with 250
    /// seconds away leaves 350, shown as 05:50.
    /// </summary>
    private void SetUsingItemState()
    {
        bool isShow = false;

        if (myCommonManager.myTStatus.usingItem != null &&
            myCommonManager.myTStatus.usingItem.Count > 0)
        {
            isShow = true;
        }

        if (objHomeControls.objItemArea.activeSelf != isShow)
        {
            objHomeControls.objItemArea.SetActive(isShow);
        }

        objHomeControls.txtItem_TapUp.text = string.Empty;
        objHomeControls.txtItem_GrowUp.text = string.Empty;
        objHomeControls.txtItem_PriceUp.text = string.Empty;

        if (!isShow) { return; }

        EUSING rec30014 = myCommonManager.myTStatus.usingItem.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.TapGrowPlus_Inst);
        EUSING rec30015 = myCommonManager.myTStatus.usingItem.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.GrowSpeedUp_Inst);
        EUSING rec30016 = myCommonManager.myTStatus.usingItem.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.PriceUp_Inst);
        // A found record whose ItemCd is 0 counts as absent.
        if (rec30014 != null && rec30014.ItemCd == 0) { rec30014 = null; }
        if (rec30015 != null && rec30015.ItemCd == 0) { rec30015 = null; }
        if (rec30016 != null && rec30016.ItemCd == 0) { rec30016 = null; }

        DateTime dt = CommonFunction.GetNowDate();
        string txt1 = string.Empty;
        string txt2 = string.Empty;
        string txt3 = string.Empty;

        // Without a real current time or a stored OutDate, the remaining time cannot be worked
        // out, so each active item shows its name with --:-- and its OddSec is left as is.
        if (dt.Year == DateTime.MinValue.Year || OutDate.Year == DateTime.MinValue.Year)
        {
            if (rec30014 != null) { txt1 = @"愛情玉手箱" + "\r\nあと--:--"; }
            if (rec30015 != null) { txt2 = @"栄養玉手箱" + "\r\nあと--:--"; }
            if (rec30016 != null) { txt3 = @"プレミアム玉手箱" + "\r\nあと--:--"; }
        }
        else
        {
            // Subtracts the full gap since OutDate; this method does not change OutDate.
            TimeSpan ts = dt - OutDate;
            if (rec30014 != null) { rec30014.OddSec -= (int)ts.TotalSeconds; }
            if (rec30015 != null) { rec30015.OddSec -= (int)ts.TotalSeconds; }
            if (rec30016 != null) { rec30016.OddSec -= (int)ts.TotalSeconds; }

            if (rec30014 != null && rec30014.OddSec > 0)
            {
                TimeSpan ts2 = new TimeSpan(0, 0, rec30014.OddSec);
                txt1 = string.Format(HomeManager.UsingFormat1
                                    , ts2.Minutes.ToString("00")
                                    , ts2.Seconds.ToString("00")
                                    );
            }

            if (rec30015 != null && rec30015.OddSec > 0)
            {
                TimeSpan ts2 = new TimeSpan(0, 0, rec30015.OddSec);
                txt2 = string.Format(HomeManager.UsingFormat2
                                    , ts2.Minutes.ToString("00")
                                    , ts2.Seconds.ToString("00")
                                    );
            }

            if (rec30016 != null && rec30016.OddSec > 0)
            {
                TimeSpan ts2 = new TimeSpan(0, 0, rec30016.OddSec);
                txt3 = string.Format(HomeManager.UsingFormat3
                                    , ts2.Minutes.ToString("00")
                                    , ts2.Seconds.ToString("00")
                                    );
            }
        }

        SetUsingItemStateSub(txt1, txt2, txt3);
    }

    /// <summary>
    /// Shows each label that has text and hides the others. The item area is shown when at least
    /// one label has text. The method ends by removing expired items, so both the tick and the
    /// refresh path purge them.
    /// </summary>
    private void SetUsingItemStateSub(string txt1, string txt2, string txt3)
    {
        bool isShow = false;

        if (!string.IsNullOrEmpty(txt1))
        {
            if (!objHomeControls.txtItem_TapUp.gameObject.activeSelf)
            {
                objHomeControls.txtItem_TapUp.gameObject.SetActive(true);
            }
            objHomeControls.txtItem_TapUp.text = txt1;
            isShow = true;
        }
        else
        {
            objHomeControls.txtItem_TapUp.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(txt2))
        {
            if (!objHomeControls.txtItem_GrowUp.gameObject.activeSelf)
            {
                objHomeControls.txtItem_GrowUp.gameObject.SetActive(true);
            }
            objHomeControls.txtItem_GrowUp.text = txt2;
            isShow = true;
        }
        else
        {
            objHomeControls.txtItem_GrowUp.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(txt3))
        {
            if (!objHomeControls.txtItem_PriceUp.gameObject.activeSelf)
            {
                objHomeControls.txtItem_PriceUp.gameObject.SetActive(true);
            }
            objHomeControls.txtItem_PriceUp.text = txt3;
            isShow = true;
        }
        else
        {
            objHomeControls.txtItem_PriceUp.gameObject.SetActive(false);
        }

        if (isShow)
        {
            if (!objHomeControls.objItemArea.activeSelf)
            {
                objHomeControls.objItemArea.SetActive(true);
            }
        }
        else
        {
            if (objHomeControls.objItemArea.activeSelf)
            {
                objHomeControls.objItemArea.SetActive(false);
            }
        }

        DeleteOverlapItems();
    }

    /// <summary>
    /// Removes every in-memory item whose OddSec is zero or less, passes the removed records to a
    /// coroutine that deletes their EUSING rows, and recalculates status without those boosts.
    /// Skipped without a real clock, so no item expires against an unknown time.
    /// </summary>
    private void DeleteOverlapItems()
    {
        if (CommonFunction.GetNowDate().Year == DateTime.MinValue.Year) { return; }

        if (myCommonManager.myTStatus.usingItem == null ||
            myCommonManager.myTStatus.usingItem.Count == 0)
        {
            return;
        }

        // FindAll runs before RemoveAll, so the coroutine still holds the records after they leave
        // usingItem.
        List<EUSING> delList = myCommonManager.myTStatus.usingItem.FindAll(val => val.OddSec <= 0);
        if (delList == null || (delList != null && delList.Count == 0)) { return; }

        //-- 削除アイテム以外を取り出す
        myCommonManager.myTStatus.usingItem.RemoveAll(val => val.OddSec <= 0);

        StartCoroutine(DeleteOverlapItemsRoutine(delList));

        // Runs at once, before the database delete, which first waits for IsUpdatingData to clear.
        RecalcStatus(false);
    }

    /// <summary>
    /// Builds one DELETE with an OR for each item code; codes 5 and 7 give ItemCd = 5 or ItemCd =
    /// 7. It waits only for IsUpdatingData, then holds both flags around the query.
    /// </summary>
    private IEnumerator DeleteOverlapItemsRoutine(List<EUSING> delList)
    {
        if (delList == null || delList.Count == 0){ yield break; }

        while (CommonManager.IsUpdatingData) { yield return null; }

        CommonManager.IsBusy = true;
        CommonManager.IsUpdatingData = true;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(" delete from EUSING where ");
        for (int i = 0; i < delList.Count; i++)
        {
            if (i != 0) { sb.Append(" or "); }
            sb.Append(" ItemCd = " + delList[i].ItemCd.ToString() + " ");
        }

        myDBManager.ExexuteNonQuery(sb.ToString());

        CommonManager.IsUpdatingData = false;
        CommonManager.IsBusy = false;
    }

    /// <summary>
    /// Refresh after time away. Offline growth is applied first so the plots redraw with the
    /// reduced remaining time; the boost labels and fertilizer state are refreshed after that.
    /// </summary>
    private void ReShowFarmDatas()
    {
        GrowUp();

        for (int i = 0; i < objFarmControls.itemList.Count; i++)
        {
            objFarmControls.itemList[i].ReShowData();
        }

        SetUsingItemState();

        CheckHiryoState();
    }

    /// <summary>
    /// Offline growth. The time since OutDate, capped at three days (259200 seconds), is multiplied
    /// by GrowRate, and each growing plot may use at most that many seconds. Fertilizer above
    /// C_HiryoLimit_100, _80 and _65 buys seconds at rates 1, 0.8 and 0.65, and the rest of the
    /// time runs at 0.5. The remaining seconds go back into each ESEED row, and the fertilizer
    /// stock drops by the seconds used times HiryoValue, not below zero.
    /// </summary>
    private void GrowUp()
    {
        if (OutDate.Year == DateTime.MinValue.Year) { return; }
        DateTime ot = OutDate;
        DateTime nt = CommonFunction.GetNowDate();
        TimeSpan ts = nt - ot;
        double sec = ts.TotalDays > 3 ? 1d * 3 * 24 * 60 * 60 : ts.TotalSeconds;
        sec *= myCommonManager.myTStatus.GrowRate;
        // Zero or negative elapsed time, as when the clock has gone back, leaves everything
        // unchanged.
        if (sec <= 0d) { return; }

        EHIRYO recEHIRYO = myCommonManager.myTStatus.recEHIRYO;
        double hiryo = recEHIRYO.Hiryo;
        double hiryoValue = myCommonManager.myTStatus.HiryoValue;

        //-- データの準備
        List<HiryoManageClass> manageRecs = new List<HiryoManageClass>();
        for (int i = 0; i < objFarmControls.itemList.Count; i++)
        {
            if ( objFarmControls.itemList[i] != null &&
                 objFarmControls.itemList[i].GetItem() != null)
            {
                TSEED ts2 = objFarmControls.itemList[i].GetItem();
                // Only plots with a row and time left take part, each starting with sec as its
                // usable budget.
                if ( ts2.recESEED != null &&
                     ts2.recESEED.OddSec > 0)
                {
                    HiryoManageClass r = new HiryoManageClass();
                    r.rec = ts2.recESEED;
                    r.OddSec = ts2.recESEED.OddSec;
                    r.UseableSec = sec;
                    r.UseSec = 0;
                    manageRecs.Add(r);
                }
            }
        }

        if (manageRecs == null || (manageRecs != null && manageRecs.Count == 0))
        {
            //-- ないことはない想定だが。。
            return;
        }

        //-- 残り時間が短い順に並び替えしておく
        List<HiryoManageClass> recs = new List<HiryoManageClass>();
        // Sorted by remaining time, shortest first, so plots that finish early in DecreaseOddSec
        // pass their unused share to the longer ones after them.
        recs.AddRange(manageRecs.OrderBy(val => val.OddSec));
        manageRecs = recs;

        double dec100 = 0;
        double dec80  = 0;
        double dec65  = 0;
        double dec50  = double.MaxValue;

        // Each step turns the fertilizer above a limit into seconds at that level. With hiryo 130,
        // a limit of 100 and HiryoValue 2, that gives floor(30 / 2) = 15 seconds at full rate, and
        // hiryo drops to the limit for the next step.
        if (hiryo >= CommonFunction.C_HiryoLimit_100)
        {
            double loopRemind = hiryo - CommonFunction.C_HiryoLimit_100;
            dec100 = Math.Floor(loopRemind / hiryoValue) * 1;
            hiryo -= loopRemind;
        }

        if (hiryo >= CommonFunction.C_HiryoLimit_80)
        {
            double loopRemind = hiryo - CommonFunction.C_HiryoLimit_80;
            dec80 = Math.Floor(loopRemind / hiryoValue) * 1;
            hiryo -= loopRemind;
        }

        if (hiryo >= CommonFunction.C_HiryoLimit_65)
        {
            double loopRemind = hiryo - CommonFunction.C_HiryoLimit_65;
            dec65 = Math.Floor(loopRemind / hiryoValue) * 1;
            hiryo -= loopRemind;
        }

        // Time below the lowest limit is unbounded; DecreaseOddSec still caps each plot at its
        // UseableSec.
        dec50 = double.MaxValue;

        //-- 減らす
        List<HiryoManageClass> recs2 = manageRecs.FindAll(val => val.OddSec > 0);
        // Each phase works on the plots still growing after the previous one, and UseableSec
        // carries over between phases, so all phases share one sec budget per plot.
        if (dec100 > 0 && recs2 != null && recs2.Count > 0)
        {
            DecreaseOddSec(recs2, dec100, 1);
        }
        recs2 = manageRecs.FindAll(val => val.OddSec > 0);
        if (dec80 > 0 && recs2 != null && recs2.Count > 0)
        {
            DecreaseOddSec(recs2, dec80, 0.8);
        }
        recs2 = manageRecs.FindAll(val => val.OddSec > 0);
        if (dec65 > 0 && recs2 != null && recs2.Count > 0)
        {
            DecreaseOddSec(recs2, dec65, 0.65);
        }
        recs2 = manageRecs.FindAll(val => val.OddSec > 0);
        if (dec50 > 0 && recs2 != null && recs2.Count > 0)
        {
            DecreaseOddSec(recs2, dec50, 0.5);
        }

        double sumUseSec = 0;
        for (int i = 0; i < manageRecs.Count; i++)
        {
            // Fractional seconds are rounded back to whole seconds in the ESEED row.
            manageRecs[i].rec.OddSec = CommonFunction.ToInt(Math.Round(manageRecs[i].OddSec, 0));
            sumUseSec += manageRecs[i].UseSec;
        }

        myCommonManager.myTStatus.recEHIRYO.Hiryo -= ((float)sumUseSec) * (float)hiryoValue;
        if (myCommonManager.myTStatus.recEHIRYO.Hiryo < 0)
        {
            myCommonManager.myTStatus.recEHIRYO.Hiryo = 0;
        }
	}

    /// <summary>
    /// Shares dSec of budget evenly over the plots, each share capped by that plot's UseableSec.
    /// Growth equals budget times rate, and a plot that would finish uses only OddSec / rate.
    /// Example: dSec 100, two plots, rate 0.5, first OddSec 10. The share is 50; since 10 &lt; 25,
    /// the first plot uses 20 and finishes, and the remaining 80 becomes the second plot's share.
    /// </summary>
    private void DecreaseOddSec(List<HiryoManageClass> recs, double dSec, double rate)
    {
        double remindDec = dSec;
        double avgNum = remindDec / recs.Count;
        for (int i = 0; i < recs.Count; i++)
        {
            HiryoManageClass rec = recs[i];
            double decNum = avgNum;
            if (rec.UseableSec < decNum)
            {
                decNum = rec.UseableSec;
            }

            if (rec.OddSec < decNum * rate)
            {
                rec.UseSec += rec.OddSec / rate;
                remindDec -= rec.OddSec / rate;
                rec.OddSec = 0;
                rec.UseableSec = 0;
            }
            else
            {
                rec.OddSec -= decNum * rate;
                rec.UseableSec -= decNum;
                rec.UseSec += decNum;
                remindDec -= decNum;
            }

            // Recomputes the share from what is left, so budget unused by early finishers moves to
            // the later plots.
            if (i + 1 < recs.Count)
            { 
                avgNum = remindDec / (recs.Count - i - 1);
            }
        }
    }

    /// <summary>
    /// Resets every plot before SetFarmDatas refills them.
    /// </summary>
    private void ClearFarm()
    {
        for (int i = 0; i < objFarmControls.itemList.Count; i++)
        {
            objFarmControls.itemList[i].Clear();
        }
    }

    #endregion

	#region seed methods.
    /// <summary>
    /// Called when a seed is chosen for a plot. It rejects the choice if the plot has no real clock
    /// or has a harvest waiting. Otherwise it stores the pair in tmpSeedItem and tmpTItem, which
    /// PutNewSeed reads. If the plot already holds a seed it asks for confirmation; if not, it
    /// plants at once.
    /// </summary>
    public void OnSeedSelected(SeedItem seedItem, TITEM selItem)
    {
        // Cleared first, so a rejected choice leaves no earlier pair behind for PutNewSeed.
        tmpSeedItem = null;
        tmpTItem = null;

        if (seedItem == null || selItem == null) { return; }

        if(!seedItem.IsAvailable)
        {
            PlaySE(CommonFunction.EffectNo.button, 1);
            ShowConfirmWindow("現在の時刻を取得できていないため、\r\nタネを植えられません。\r\n設定を確認し、アプリを再起動して下さい。");
            return;
        }

        if(seedItem.CanGet)
        {
            PlaySE(CommonFunction.EffectNo.button, 1);
            ShowConfirmWindow("収穫していない作物があります。");
            return;
        }

        TSEED ts = seedItem.GetItem();
        if(ts == null) { return; }

        // An empty plot is given a new ESEED; a SeedItemCd of 0 is read as no seed planted.
        if (ts.recESEED == null)
        {
            ts.recESEED = new ESEED();
        }

        ESEED rec = ts.recESEED;
        tmpSeedItem = seedItem;
        tmpTItem = selItem;

        if (rec.SeedItemCd != 0)
        {
            PlaySE(CommonFunction.EffectNo.button, 1);
            ShowConfirmWindow(CommonFunction.ConfirmMode.AlreadySeed);
        }
        else
        {
            StartCoroutine(PutNewSeed());
        }
    }

    /// <summary>
    /// Maps levels 1 to 3 to their sprites; any other level gives null.
    /// </summary>
    public Sprite GetSeedLevelSpite(int level)
    {
        if(level == 1)
        {
            return objFarmControls.sprLevel1;
        }
        else if(level == 2)
        {
            return objFarmControls.sprLevel2;
        }
        else if (level == 3)
        {
            return objFarmControls.sprLevel3;
        }

        return null;
    }

    /// <summary>
    /// Plants tmpTItem into tmpSeedItem. It deletes the plot's old ESEED row and uses up one seed
    /// item through DeleteDatas. It then writes a new row whose OddSec is the seed's Minute times
    /// 60, so 15 minutes gives 900 seconds. Finally it refreshes the plot and clears the stored
    /// pair.
    /// </summary>
    private IEnumerator PutNewSeed()
    {
        // Without a stored pair, it only resets the confirm controls.
        if(tmpSeedItem == null ||  tmpTItem == null)
        {
            InitializeConfirmControls();
            yield break;
        }

        while (CommonManager.IsUpdatingData) { yield return null; }

        CommonManager.IsBusy = true;
        CommonManager.IsUpdatingData = true;

        RITEM recNext = tmpTItem.recRITEM_Next;
        EITEM recEITEM = tmpTItem.recEITEM;
        RITEM recRITEM = tmpTItem.recRITEM;
        TSEED recTSEED = tmpSeedItem.GetItem();

        myDBManager.ExexuteNonQuery(@" delete from ESEED where FieldNo = " + recTSEED.FieldNo.ToString() + " ");

        yield return null;

        // Set before DeleteDatas starts, and the loop below waits until it is cleared.
        isProcessingDeleteDatas = true;
        StartCoroutine(DeleteDatas(recRITEM.ItemCd, 1));
        while (isProcessingDeleteDatas)
        {
            yield return null;
        }

        OnItemList_UsedItem(recRITEM.ItemCd);

        ESEED updData = new ESEED();
        updData.FieldNo = recTSEED.FieldNo;
        updData.OddSec = recRITEM.Minute * 60;
        updData.Minute = recRITEM.Minute;
        updData.SeedItemCd = recRITEM.ItemCd;
        updData.NextItemCd = recNext.ItemCd;

        myDBManager.UpdateRecord(updData);

        // Planting seed code 1 while the Serif2 step is unseen adds one to myStatus.Seed, saves
        // it, marks the step as seen and shows its message.
        if (updData.SeedItemCd == 1 && !myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif2))
        {
            myCommonManager.myStatus.Seed++;
            myDBManager.UpdateRecord(myCommonManager.myStatus);

            myCommonManager.ViewedTutorial(CommonFunction.TutorialCd.Serif2);
            myCommonManager.ShowInstantMessage(CommonFunction.TutorialCd.Serif2);
            ChangedMoney();
        }

        // OutDate becomes now, so later elapsed-time calculations in GrowUp and SetUsingItemState
        // start from this moment.
        OutDate = CommonFunction.GetNowDate();
        
        recTSEED.recESEED = updData;
        recTSEED.recRITEM_Next = recNext;

        tmpSeedItem.ShowData(recTSEED);
        tmpSeedItem.SetTimer(false);
        InitializeConfirmControls();

        tmpSeedItem = null;
        tmpTItem = null;

        PlaySE(CommonFunction.EffectNo.put, 1);

        CommonManager.IsUpdatingData = false;
        CommonManager.IsBusy = false;
    }

    /// <summary>
    /// Lays out the seed sub window and loads the item list in Seed mode, ordered by GetDate. It
    /// polls until isProcessing_SetAndDisplayItemListData clears, then puts the plots into
    /// selection mode. Last, it sets IsReadyDisplay, which lets ShowSubWindowRoutine continue.
    /// </summary>
    private IEnumerator ShowSeedWindow()
    {
        yield return null;

        CommonFunction.CopySize(objSubWindowControls.objSubWindowPos_Seed, objSubWindowControls.objSubWindow_Parent);
        CommonFunction.CopySize(objSeedControls.objSubWindowPos_ItemList, objSubWindowControls.objSubWindow_ItemList, objSeedControls.objSubWindow_Seed.transform);
        objSubWindowControls.objSubWindow_ItemList.SetActive(true);

        isProcessing_SetAndDisplayItemListData = true;
        StartCoroutine(SetAndDisplayItemListData(ItemListShowMode.Field
                                                , ItemListDisplayMode.Seed
                                                , ItemListOrderMode.GetDate
                                                , 4
                                                , false));

        while (isProcessing_SetAndDisplayItemListData)
        {
            yield return new WaitForSeconds(0.01f);
        }

        objSeedControls.objSubWindow_Seed.SetActive(true);
        objSubWindowControls.txtSubWindowTitle.text = "タネを植える";

        myCommonManager.ShowTutorialWindow(CommonFunction.TutorialCd.Seed, objCommonControls.tranLastCanvas, this);
        objItemListControls.objLoading.SetActive(false);
        SetSeedListMode(false);
        CommonManager.IsReadyDisplay = true;
    }

    /// <summary>
    /// Passes isNormal to each plot's SetTimer: true in the farm view, false while the seed list is
    /// open. Does nothing before the grid is built.
    /// </summary>
    private void SetSeedListMode(bool isNormal)
    {
        if(objFarmControls.itemList == null) { return; }

        for (int i = 0; i < objFarmControls.itemList.Count; i++)
        {
            objFarmControls.itemList[i].SetTimer(isNormal);
        }
    }
	#endregion
}
