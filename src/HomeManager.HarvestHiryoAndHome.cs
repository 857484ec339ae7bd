/*
 * Runs the home screen's harvest, fertilizer box and room-wear flows as coroutines on the manager.
 * Each routine that writes to the database takes the shared static flags
 * CommonManager.IsUpdatingData and IsBusy, and releases them again before each of its early
 * aborts, so work started from buttons is serialized across frames. Harvesting moves a ready
 * slot's ESEED row into a new EITEM and animates a flying object. The fertilizer window converts
 * selected items into litres in the box, and the room-wear window equips clothes and spends dyes
 * to raise item stats. SaveFarmStateCore writes the remaining timers of seeds, active boosts and
 * the box level back in bulk SQL updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ホーム用管理
/// </summary>
public partial class HomeManager : ManagerBase
{
    /// <summary>
    /// やおや
    /// </summary>
    /// <param name="item"></param>
    public void GetYasai(SeedItem item)
    {
        // The caller returns at once, and the harvest runs over later frames in GetYasaiRoutine.
        StartCoroutine(GetYasaiRoutine(item));
    }
    /// <summary>
    /// Harvests one slot. It spawns a HomeYasaiObject from the slot's result image, deletes the
    /// ESEED row for that field, queues the new EITEM insert, rebinds the slot and plays the bell.
    /// </summary>
    private IEnumerator GetYasaiRoutine(SeedItem item)
    {
        // 無効は帰る
        if (item == null || !item.CanGet)
        {
            // Null items and slots whose CanGet is false are ignored without touching the shared
            // flags.
            yield break;
        }

        // 他機能動作中は待機
        while (CommonManager.IsUpdatingData || CommonManager.IsBusy)
        {
            // Polls once per frame until no other routine holds either flag. Both flags are then
            // taken together, so every exit below must clear both again.
            yield return null;
        }
        CommonManager.IsBusy = true;
        CommonManager.IsUpdatingData = true;

        // 桃色やおや追加
        GameObject objPrefab = Resources.Load<GameObject>("control/HomeYasaiObject");
        // A missing prefab aborts the harvest before any database change and releases both flags.
        if (objPrefab == null)
        {
            CommonManager.IsUpdatingData = false;
            CommonManager.IsBusy = false;
            yield break;
        }
        // The clone is created as a child of the result image, so its first position is relative
        // to that image.
        GameObject obj = GameObject.Instantiate(objPrefab, item.imgResult.gameObject.transform);
        HomeYasaiMotion hm = obj.GetComponent<HomeYasaiMotion>();
        // Without the motion component the clone is destroyed and the harvest aborts, still with
        // no database change.
        if (hm == null)
        {
            GameObject.Destroy(obj);
            CommonManager.IsUpdatingData = false;
            CommonManager.IsBusy = false;
            yield break;
        }
        hm.objHome = this.objFarmControls.objHome;
        hm.myEffectManager = this.myEffectManager;
        // The result image's pivot is set to the centre only while the clone is zeroed on it, then
        // set to bottom-centre two lines below.
        RectTransform rectResult = item.imgResult.gameObject.GetComponent<RectTransform>();
        rectResult.pivot = new Vector2(0.5f, 0.5f);
        RectTransform rect = obj.GetComponent<RectTransform>();
        rect.localPosition = new Vector3(0f, 0f, 0f);
        rectResult.pivot = new Vector2(0.5f, 0f);
        // SetParent keeps the world position by default, so the clone stays over the slot after it
        // leaves the image's hierarchy for the farm canvas.
        obj.transform.SetParent(this.objFarmControls.tranCanvas);
        hm.SetSprite(item.imgResult.sprite);

        // やおやを削除
        myDBManager.ExexuteNonQuery(" delete from ESEED where FieldNo = " + item.GetItem().recESEED.FieldNo.ToString() + " ");
        yield return null;

        // やおやをアイテム化
        EITEM eItem = CommonFunction.CreateInitializedEITEM(item.GetItem().recRITEM_Next);
        // UpdateYasaiRecord waits on IsUpdatingData, which this routine still holds. Its insert
        // therefore runs only after this routine clears the flag further down.
        StartCoroutine(UpdateYasaiRecord(eItem));

        // 初取得かつ七色のタネならチュートリアルを表示
        if (item.GetItem().recESEED.SeedItemCd == 1)
        {
            // チュートリアル(やおや)を表示
            this.CheckTutorial(CommonFunction.TutorialCd.Serif6);
        }

        // 空中に表示して落下モーション入れて消す
        TSEED ts = new TSEED();
        // The slot is rebound to a new TSEED that carries only the field number and the manager
        // references, with no seed record.
        ts.myCommonManager = this.myCommonManager;
        ts.myHomeManager = this;
        ts.myEffectManager = this.myEffectManager;
        ts.FieldNo = item.GetItem().recESEED.FieldNo;
        item.ShowData(ts);
        obj.SetActive(true);     // リスナーが登録されていないので有効化
        // Forces z to 0 after reparenting, keeping the x and y that resulted from the move.
        rect.localPosition = new Vector3(rect.localPosition.x, rect.localPosition.y, 0f);
        // やおやゲット時の効果音(鐘)
        this.PlaySE(CommonFunction.EffectNo.bell, 1);

        // Releasing IsUpdatingData here is what lets the queued UpdateYasaiRecord start on a later
        // frame.
        CommonManager.IsUpdatingData = false;
        CommonManager.IsBusy = false;

        // 収穫可能状態のチェック
        CheckCanGetSeeds();
    }

    /// <summary>
    /// アイテム登録
    /// </summary>
    /// <param name="rec"></param>
    private IEnumerator UpdateYasaiRecord(EITEM rec)
    {
        // Waits for any holder of IsUpdatingData, including the GetYasaiRoutine that started it.
        // IsBusy is neither checked nor set here.
        while (CommonManager.IsUpdatingData)
        {
            yield return null;
        }

        CommonManager.IsUpdatingData = true;

        // SeqNo comes from GetNewSeqNo for this ItemCd. The yields between steps spread the
        // database calls over frames.
        rec.SeqNo = CommonFunction.GetNewSeqNo(myDBManager, rec.ItemCd);
        yield return null;
        myDBManager.InsertRecord(rec);
        yield return null;
        // The history record is written with only ItemCd filled in.
        EITEM_HISTORY his = new EITEM_HISTORY();
        his.ItemCd = rec.ItemCd;
        myDBManager.UpdateRecord(his);

        CommonManager.IsUpdatingData = false;
    }

    /// <summary>
    /// ファームの状態を保存
    /// </summary>
    public void SaveFarmState()
    {
        // Starts the coroutine and returns. SaveFarmStateCore is the synchronous path that writes
        // immediately.
        StartCoroutine(SaveFarmStateRoutine());
    }
    /// <summary>
    /// ファームの状態を保存(内部)
    /// </summary>
    private IEnumerator SaveFarmStateRoutine()
    {
        // When the farm has no slots, nothing is saved and no flag is taken.
        if (objFarmControls.itemList == null || objFarmControls.itemList.Count == 0)
        {
            yield break;
        }

        // 他機能動作中は待機
        while (CommonManager.IsUpdatingData || crtnAutoSum != null)
        {
            yield return null;
        }

        // Besides IsUpdatingData, the loop also waits for crtnAutoSum to be null, so the save
        // never overlaps that coroutine. Only IsUpdatingData is held around the synchronous core;
        // IsBusy is left alone.
        CommonManager.IsUpdatingData = true;
        SaveFarmStateCore();
        CommonManager.IsUpdatingData = false;
    }
    /// <summary>
    /// ファームの状態を保存(内部)
    /// </summary>
    public void SaveFarmStateCore()
    {
        // ファーム状態
        if (objFarmControls.itemList == null || objFarmControls.itemList.Count == 0)
        {
            return;
        }

        // 収穫可能な種だけ
        List<ESEED> recESEEDs = new List<ESEED>();
        // Collects ESEED records from slots that are non-null, return an item, are IsAvailable and
        // hold a seed (SeedItemCd not 0).
        for (int i = 0; i < objFarmControls.itemList.Count; i++)
        {
            SeedItem item = objFarmControls.itemList[i];
            if (item != null)
            {
                TSEED ts = item.GetItem();
                if (ts != null && item.IsAvailable)
                {
                    if (ts.recESEED != null && ts.recESEED.SeedItemCd != 0)
                    {
                        recESEEDs.Add(ts.recESEED);
                    }
                }
            }
        }
        // If no slot qualifies, nothing is written and stored ESEED timers keep their values.
        if (recESEEDs.Count > 0)
        {
            // 種データ用
            string strsqlSummaryESEED1 = " update ESEED set OddSec = case {0} else 0 end";
            // Builds one statement for all fields. For example, fields 3 and 5 with OddSec 120 and
            // 40 give "update ESEED set OddSec = case when FieldNo = 3 then 120 when FieldNo = 5
            // then 40 else 0 end". The statement has no where clause, so every ESEED row not in
            // the list gets 0.
            string strsqlSummaryESEED2 = " when FieldNo = {0} then {1} ";
            StringBuilder sbSummaryESEED = new StringBuilder();
            for (int i = 0; i < recESEEDs.Count; i++)
            {
                sbSummaryESEED.Append(string.Format(strsqlSummaryESEED2, recESEEDs[i].FieldNo.ToString(), recESEEDs[i].OddSec.ToString()));
            }
            myDBManager.ExexuteNonQuery(string.Format(strsqlSummaryESEED1, sbSummaryESEED.ToString()));
        }

        // 肥料使用アイテム
        if (myCommonManager.myTStatus.usingItem != null && myCommonManager.myTStatus.usingItem.Count > 0)
        {
            List<EUSING> recsItem = myCommonManager.myTStatus.usingItem;
            // 使用アイテム
            string strsqlSummaryEITEM1 = " update EUSING set OddSec = case {0} else 0 end";
            // Uses the same case pattern for active item effects, keyed by ItemCd. EUSING rows
            // absent from usingItem get OddSec 0.
            string strsqlSummaryEITEM2 = " when ItemCd = {0} then {1} ";
            StringBuilder sbSummaryEITEM = new StringBuilder();
            for (int i = 0; i < recsItem.Count; i++)
            {
                sbSummaryEITEM.Append(string.Format(strsqlSummaryEITEM2, recsItem[i].ItemCd.ToString(), recsItem[i].OddSec.ToString()));
            }
            myDBManager.ExexuteNonQuery(string.Format(strsqlSummaryEITEM1, sbSummaryEITEM.ToString()));
        }

        // 肥料ボックス
        if (myCommonManager.myTStatus.recEHIRYO != null && myCommonManager.myTStatus.recEHIRYO.HiryoCd > 0)
        {
            // Writes the in-memory box level only when an EHIRYO record with HiryoCd above 0 is
            // loaded. The update has no where clause, so it applies to every EHIRYO row.
            EHIRYO eh = myCommonManager.myTStatus.recEHIRYO;
            string strSummaryHiryo = " update EHIRYO set Hiryo = " + eh.Hiryo.ToString() + " ";
            myDBManager.ExexuteNonQuery(strSummaryHiryo);
        }
    }


    /// <summary>
    /// 肥料鉢
    /// </summary>
    private IEnumerator ShowHiryodWindow()
    {
        // Opens the fertilizer window. It lays out the sub-window and item list, loads the
        // fertilizer list and waits for it, then shows the box capacity and initial preview and
        // marks the display ready.
        yield return null;
        CommonFunction.CopySize(objSubWindowControls.objSubWindowPos_Hiryo, objSubWindowControls.objSubWindow_Parent);

        CommonFunction.CopySize(objHiryoControls.objSubWindowPos_ItemList, objSubWindowControls.objSubWindow_ItemList, objHiryoControls.objSubWindow_Hiryo.transform);
        objSubWindowControls.objSubWindow_ItemList.SetActive(true);
        isProcessing_SetAndDisplayItemListData = true;
        // The list loader runs as its own coroutine. The flag is set before it starts and is
        // polled every 0.01 s below, so this window continues only once the flag is cleared.
        StartCoroutine(SetAndDisplayItemListData(ItemListShowMode.Hiryo, ItemListDisplayMode.All, ItemListOrderMode.GetDate, 6, false));
        while (isProcessing_SetAndDisplayItemListData)
        {
            yield return new WaitForSeconds(0.01f);
        }
        // 缶キャップのステンシル用
        if (objHiryoControls.imgBoxBase.sprite == null)
        {
            // Copies the farm box sprite into both box images only when the base image has no
            // sprite yet.
            objHiryoControls.imgBoxBase.sprite = objFarmControls.imgBox.sprite;
            objHiryoControls.imgBox.sprite = objFarmControls.imgBox.sprite;
        }

        // ボックスの量
        float max = myCommonManager.myTStatus.StorageMax;
        // The format "##0.0" always shows one decimal, so a StorageMax of 20 becomes "20.0".
        objHiryoControls.txtBox_Max.text = "MAX/" + max.ToString("##0.0") + "L";
        objHiryoControls.txtDesc.text = "6.0～" + max.ToString("##0.0") + "L";

        // Resetting afterVal and recomputing with the current selection gives the starting
        // preview.
        afterVal = 0f;
        OnHiryoItemChanged();

        objHiryoControls.objSubWindow_Hiryo.SetActive(true);

        this.objSubWindowControls.txtSubWindowTitle.text = "肥料を作る";

        this.myCommonManager.ShowTutorialWindow(CommonFunction.TutorialCd.Hiryo, this.objCommonControls.tranLastCanvas, this);

        objItemListControls.objLoading.SetActive(false);
        // IsReadyDisplay is set only after the list, preview, title and tutorial request are in
        // place.
        CommonManager.IsReadyDisplay = true;
    }
    /// <summary>
    /// アイテム選択変更時
    /// </summary>
    public void OnHiryoItemChanged()
    {
        // Recomputes the preview afterVal from the stored level plus every selected item.
        // HiryoFull sets the addition to StorageMax, and Hiryo_10 and Hiryo_20 add 10% and 20% of
        // StorageMax per unit. Any other item adds Ability/100 per unit, times ReduceRate.
        // Example: StorageMax 20, level 3.0, two Hiryo_10 (+4.0) and three units of Ability 150 at
        // ReduceRate 0.5 (+2.25) give 9.25, shown as 9.2.
        afterVal = myCommonManager.myTStatus.recEHIRYO.Hiryo;
        float addResult = 0f;
        // allSum counts selected units, not distinct items, for the "items selected" label.
        long allSum = 0;
        // ボックス表示
        objHiryoControls.txtBox_Now.text = myCommonManager.myTStatus.recEHIRYO.Hiryo.ToString("##0.0") + "L";
        objHiryoControls.imgBox.fillAmount = 0f;
        objHiryoControls.txtItemCnt.text = "0 個の\r\nアイテムを選択しています";

        // With no list, the addition stays 0, so the preview equals the stored level and the label
        // shows 0.
        if (objItemListControls.tListAll != null && objItemListControls.tListAll.Count > 0)
        {
            List<TITEM> selAll = objItemListControls.tListAll.FindAll(val => val.SelNum > 0);
            if (selAll == null)
            {
                selAll = new List<TITEM>();
            }
            float reducerate = myCommonManager.myTStatus.ReduceRate;
            for (int i = 0; i < selAll.Count; i++)
            {
                long addNum = selAll[i].SelNum;
                RITEM rRec = selAll[i].recRITEM;
                // 純水
                if (rRec.ItemCd == (int)CommonFunction.ItemCdEnum.HiryoFull)
                {
                    // A HiryoFull selection replaces whatever earlier items added. Items after it
                    // in the list still add on top, and the cap below trims the total.
                    addResult = myCommonManager.myTStatus.StorageMax;
                }
                else if (rRec.ItemCd == (int)CommonFunction.ItemCdEnum.Hiryo_10)
                {
                    addResult += myCommonManager.myTStatus.StorageMax * 0.1f * addNum;
                }
                else if (rRec.ItemCd == (int)CommonFunction.ItemCdEnum.Hiryo_20)
                {
                    addResult += myCommonManager.myTStatus.StorageMax * 0.2f * addNum;
                }
                else
                {
                    // For example, Ability 50 with 4 units and ReduceRate 1 adds 50/100 × 4 × 1 =
                    // 2.0.
                    addResult += (rRec.Ability / 100f) * addNum * reducerate;
                }
                allSum += addNum;
            }
        }
        afterVal += addResult;
        // 小数点2桁切り捨て
        afterVal = Mathf.Floor(afterVal * 10f) / 10f;
        // The line above truncates to one decimal (9.25 becomes 9.2). The value is then capped at
        // StorageMax, so the fill never goes above 1.
        if (afterVal > myCommonManager.myTStatus.StorageMax)
        {
            afterVal = myCommonManager.myTStatus.StorageMax;
        }

        objHiryoControls.txtItemCnt.text = allSum.ToString() + " 個の\r\nアイテムを選択しています";
        objHiryoControls.txtBox_Now.text = afterVal.ToString("##0.0") + "L";
        objHiryoControls.imgBox.fillAmount = afterVal / myCommonManager.myTStatus.StorageMax;
    }
    /// <summary>
    /// 肥料選択(全て選択ボタン)押下
    /// </summary>
    public void OnFarm_HiryoSelAllButton_Clicked()
    {
        // Sets every item's SelNum to its record's SeqNo, which these screens use as the held
        // count. It then pushes the visible rows to their maximum and recomputes the preview.
        this.PlaySE(CommonFunction.EffectNo.button, 1);
        // 全件を最大数で選択
        if (objItemListControls.tListAll != null && objItemListControls.tListAll.Count > 0)
        {
            for (int i = 0; i < objItemListControls.tListAll.Count; i++)
            {
                objItemListControls.tListAll[i].SelNum = objItemListControls.tListAll[i].recEITEM.SeqNo;
            }
        }
        // Only the row list chosen by isUsing1 is updated on screen, while tListAll carries the
        // selection for every item.
        if (objItemListControls.isUsing1)
        {
            foreach (HomeItem hi in objItemListControls.itemList1)
            {
                hi.NumToMax();
            }
        }
        else
        {
            foreach (HomeItem hi in objItemListControls.itemList2)
            {
                hi.NumToMax();
            }
        }
        OnHiryoItemChanged();
    }
    /// <summary>
    /// 肥料選択(全て解除)押下
    /// </summary>
    public void OnFarm_HiryoReleaseAllButton_Clicked()
    {
        // Mirrors select-all: zeroes every SelNum and the visible rows, then recomputes, which
        // returns the preview to the stored level.
        this.PlaySE(CommonFunction.EffectNo.button, 1);
        // 選択済みリストをクリア
        if (objItemListControls.tListAll != null && objItemListControls.tListAll.Count > 0)
        {
            for (int i = 0; i < objItemListControls.tListAll.Count; i++)
            {
                objItemListControls.tListAll[i].SelNum = 0;
            }
        }
        if (objItemListControls.isUsing1)
        {
            foreach (HomeItem hi in objItemListControls.itemList1)
            {
                hi.NumToZero();
            }
        }
        else
        {
            foreach (HomeItem hi in objItemListControls.itemList2)
            {
                hi.NumToZero();
            }
        }
        OnHiryoItemChanged();
    }
    /// <summary>
    /// 肥料決定ボタン押下
    /// </summary>
    public void OnFarm_HiryoDecideButton_Clicked()
    {
        // Changes no data. It opens the Hiryo confirm mode when some SelNum is above 0, otherwise
        // an alert asking for a selection.
        this.PlaySE(CommonFunction.EffectNo.button, 1);
        // 選択があるかチェック
        bool hasSel = false;
        if (objItemListControls.tListAll != null && objItemListControls.tListAll.Count > 0)
        {
            List<TITEM> selAll = objItemListControls.tListAll.FindAll(val => val.SelNum > 0);
            if (selAll != null && selAll.Count > 0)
            {
                hasSel = true;
            }
        }
        if (hasSel)
        {
            // 確認モーダル
            this.ShowConfirmWindow(CommonFunction.ConfirmMode.Hiryo);
        }
        else
        {
            // アラートモーダル
            this.ShowConfirmWindow("アイテムを選択して下さい。");
        }
    }
    /// <summary>
    /// Commits the fertilizer selection. It deletes each selected item in its selected quantity one
    /// at a time, stores afterVal as the box level, then closes the windows and returns to Farm
    /// mode. It waits only on IsUpdatingData, not IsBusy, before taking both flags.
    /// </summary>
    private IEnumerator ToHiryoRoutine()
    {
        this.PlaySE(CommonFunction.EffectNo.button, 1);

        // 他機能動作中は待機
        while (CommonManager.IsUpdatingData)
        {
            yield return null;
        }
        CommonManager.IsBusy = true;
        CommonManager.IsUpdatingData = true;

        // 処理開始
        if (objItemListControls.tListAll != null && objItemListControls.tListAll.Count > 0)
        {
            // チュートリアル(肥料)を表示
            List<TITEM> selList = objItemListControls.tListAll.FindAll(val => val.SelNum > 0);
            if (selList == null)
            {
                selList = new List<TITEM>();
            }
            // The Serif7 tutorial is checked only if not yet viewed and some selected item has
            // ItemCd 1001.
            if (!myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif7)) {
                TITEM rec = selList.Find(val => val.recRITEM.ItemCd == 1001);
                if (rec != null)
                {
                    this.CheckTutorial(CommonFunction.TutorialCd.Serif7);
                }
            }

            // アイテム削除
            for (int i = 0; i < selList.Count; i++)
            {
                long addNum = selList[i].SelNum;
                RITEM rRec = selList[i].recRITEM;

                // 削除
                isProcessingDeleteDatas = true;
                // isProcessingDeleteDatas is set before each DeleteDatas start and polled every
                // frame, so the next deletion begins only after the flag is cleared.
                StartCoroutine(DeleteDatas(rRec.ItemCd, addNum, selList[i].recEITEM));

                while (isProcessingDeleteDatas)
                {
                    yield return null;
                }
            }
        }

        // ボックスに追加
        myCommonManager.myTStatus.recEHIRYO.Hiryo = afterVal;
        // afterVal is not recomputed here. It holds the result of the last OnHiryoItemChanged
        // call, so it must match the selection being deleted.
        myDBManager.UpdateRecord(myCommonManager.myTStatus.recEHIRYO);
        yield return null;

        // 処理終了
        InitializeConfirmControls();
        // The flags are released before the windows are hidden and the mode switches to Farm, with
        // the previous mode kept in PrevActionMode.
        CommonManager.IsUpdatingData = false;
        CommonManager.IsBusy = false;
        // サブウィンドウ非表示
        this.HideAllWindows();

        CommonManager.PrevActionMode = CommonManager.NowActionMode;
        CommonManager.NowActionMode = CommonFunction.ActionMode.Farm;

        this.SetButtonBarEnable(true);

        this.PlaySE(CommonFunction.EffectNo.put, 2);
    }


    /// <summary>
    /// 部屋着画面
    /// </summary>
    private IEnumerator ShowHomeWindow()
    {
        // Opens the room-wear window. It lays it out, shows current equipment and loads the
        // costume list, waiting on the same flag as the fertilizer window. It then moves the
        // character to tranChara while scaling it up over 0.5 s.
        yield return null;
        CommonFunction.CopySize(objSubWindowControls.objSubWindowPos_Home, objSubWindowControls.objSubWindow_Parent);

        CommonFunction.CopySize(objHomeControls.objSubWindowPos_ItemList, objSubWindowControls.objSubWindow_ItemList, objHomeControls.objSubWindow_Home.transform);
        objSubWindowControls.objSubWindow_ItemList.SetActive(true);

        ShowHomeStatus();

        isProcessing_SetAndDisplayItemListData = true;
        StartCoroutine(SetAndDisplayItemListData(ItemListShowMode.Costume, ItemListDisplayMode.All, ItemListOrderMode.GetDate, 8, false));
        while (isProcessing_SetAndDisplayItemListData)
        {
            yield return new WaitForSeconds(0.01f);
        }

        objHomeControls.objSubWindow_Home.SetActive(true);

        this.objSubWindowControls.txtSubWindowTitle.text = "自宅";

        this.myCommonManager.ShowTutorialWindow(CommonFunction.TutorialCd.MyHome, this.objCommonControls.tranLastCanvas, this);

        objItemListControls.objLoading.SetActive(false);
        CommonManager.IsReadyDisplay = true;

        // Sorting order 600 and scale 0.45 are applied first. ScaleTo then animates to 0.64
        // alongside the move.
        myChara.SetOrderAndScale(600, 0.45f);
        CommonFunction.DoMotion_Move(myChara.gameObject, objHomeControls.tranChara.position, 0.5f);
        iTween.ScaleTo(myChara.gameObject, new Vector3(0.64f, 0.64f, 0.64f), 0.5f);
    }

    /// <summary>
    /// 部屋着の現在装備セット
    /// </summary>
    private void ShowHomeStatus()
    {
        // The parameterless overload always clears all labels before refilling them.
        ShowHomeStatus(true);
    }
    /// <summary>
    /// 部屋着の現在装備セット
    /// </summary>
    /// <param name="withClear">contentclear含む</param>
    private void ShowHomeStatus(bool withClear)
    {
        // Clearing hides the equip dialog, blanks the stat labels, puts " -" in each slot label
        // and shrinks the status area. A slot label keeps " -" when the equipped record has no
        // name.
        if (withClear)
        {
            objHomeControls.objEquipConfirm.SetActive(false);

            objHomeControls.txtVoice.text = string.Empty;
            objHomeControls.txtVisual.text = string.Empty;
            objHomeControls.txtDance.text = string.Empty;
            objHomeControls.txtWig.text = " -";
            objHomeControls.txtEye.text = " -";
            objHomeControls.txtWear.text = " -";
            objHomeControls.txtBottoms.text = " -";
            objHomeControls.txtShoes.text = " -";
            // ステータスエリアの幅を戻す
            ShrinkStatusArea();
        }

        // Each stat shows the base value, then GetEquipAbility for kind 1, 2 or 3 (voice, visual,
        // dance) in blue rich text, for example "12<color=blue> + 3</color>".
        objHomeControls.txtVoice.text = myCommonManager.myStatus.VoiceAbility.ToString() + "<color=blue> + " + CommonFunction.GetEquipAbility(1, myCommonManager.myTStatus).ToString() + "</color>";
        objHomeControls.txtVisual.text = myCommonManager.myStatus.VisualAbility.ToString() + "<color=blue> + " + CommonFunction.GetEquipAbility(2, myCommonManager.myTStatus).ToString() + "</color>";
        objHomeControls.txtDance.text = myCommonManager.myStatus.DanceAbility.ToString() + "<color=blue> + " + CommonFunction.GetEquipAbility(3, myCommonManager.myTStatus).ToString() + "</color>";
        // recEquipR1 to recEquipR5 fill the wig, eye, wear, bottoms and shoes labels in that
        // order. Without clearing, a nameless record leaves the earlier text in place.
        if (!string.IsNullOrEmpty(myCommonManager.myTStatus.recEquipR1.ItemNm))
        {
            objHomeControls.txtWig.text = myCommonManager.myTStatus.recEquipR1.ItemNm;
        }
        if (!string.IsNullOrEmpty(myCommonManager.myTStatus.recEquipR2.ItemNm))
        {
            objHomeControls.txtEye.text = myCommonManager.myTStatus.recEquipR2.ItemNm;
        }
        if (!string.IsNullOrEmpty(myCommonManager.myTStatus.recEquipR3.ItemNm))
        {
            objHomeControls.txtWear.text = myCommonManager.myTStatus.recEquipR3.ItemNm;
        }
        if (!string.IsNullOrEmpty(myCommonManager.myTStatus.recEquipR4.ItemNm))
        {
            objHomeControls.txtBottoms.text = myCommonManager.myTStatus.recEquipR4.ItemNm;
        }
        if (!string.IsNullOrEmpty(myCommonManager.myTStatus.recEquipR5.ItemNm))
        {
            objHomeControls.txtShoes.text = myCommonManager.myTStatus.recEquipR5.ItemNm;
        }
    }

    /// <summary>
    /// アイテム種別切り替え時(衣装)
    /// </summary>
    public void OnHome_CostumeButton_Clicked()
    {
        // The four type buttons differ only in show and display mode. They pass true as the last
        // argument, where the window opening passes false, and they neither set nor wait on
        // isProcessing_SetAndDisplayItemListData.
        StartCoroutine(SetAndDisplayItemListData(ItemListShowMode.Costume, ItemListDisplayMode.All, ItemListOrderMode.GetDate, 8, true));
    }
    /// <summary>
    /// アイテム種別切り替え時(たね)
    /// </summary>
    public void OnHome_SeedButton_Clicked()
    {
        StartCoroutine(SetAndDisplayItemListData(ItemListShowMode.Seed, ItemListDisplayMode.Seed, ItemListOrderMode.GetDate, 8, true));
    }
    /// <summary>
    /// アイテム種別切り替え時(やおや)
    /// </summary>
    public void OnHome_YasaiButton_Clicked()
    {
        StartCoroutine(SetAndDisplayItemListData(ItemListShowMode.Yasai, ItemListDisplayMode.Yasai, ItemListOrderMode.GetDate, 8, true));
    }
    /// <summary>
    /// アイテム種別切り替え時(その他)
    /// </summary>
    public void OnHome_ItemButton_Clicked()
    {
        StartCoroutine(SetAndDisplayItemListData(ItemListShowMode.Item, ItemListDisplayMode.Item, ItemListOrderMode.GetDate, 8, true));
    }


    /// <summary>
    /// アイテム選択時(部屋着)
    /// </summary>
    /// <param name="item"></param>
    private void OnHome_HomeItemSelected(HomeItem item)
    {
        // Selections that arrive while the room-wear window is inactive are ignored.
        if (!objHomeControls.objSubWindow_Home.activeSelf) { return; }
        if (item == null || item.GetItem() == null || item.GetItem().recRITEM == null)
        {
            return;
        }
        RITEM rItem = item.GetItem().recRITEM;
        // Wearable kinds open the equip dialog. The Equip button starts enabled and is disabled
        // when the item's code matches one of the five equipped records.
        if (rItem.ItemKbn == (int)CommonFunction.ItemKbnEnum.Wig || rItem.ItemKbn == (int)CommonFunction.ItemKbnEnum.Eye || rItem.ItemKbn == (int)CommonFunction.ItemKbnEnum.Wear || rItem.ItemKbn == (int)CommonFunction.ItemKbnEnum.Bottoms || rItem.ItemKbn == (int)CommonFunction.ItemKbnEnum.Shoes)
        {
            objHomeControls.btnEquipConfirm_Equip.interactable = true;
            if (myCommonManager.myTStatus.recEquipR1 != null && rItem.ItemCd == myCommonManager.myTStatus.recEquipR1.ItemCd ||
                myCommonManager.myTStatus.recEquipR1 != null && rItem.ItemCd == myCommonManager.myTStatus.recEquipR2.ItemCd ||
                myCommonManager.myTStatus.recEquipR1 != null && rItem.ItemCd == myCommonManager.myTStatus.recEquipR3.ItemCd ||
                myCommonManager.myTStatus.recEquipR1 != null && rItem.ItemCd == myCommonManager.myTStatus.recEquipR4.ItemCd ||
                myCommonManager.myTStatus.recEquipR1 != null && rItem.ItemCd == myCommonManager.myTStatus.recEquipR5.ItemCd)
            {
                objHomeControls.btnEquipConfirm_Equip.interactable = false;
            }
            ShowEquipConfirmWindow();
        }
        else
        {
            // 有効期間を見るために、「たべた」処理に変更し、確認メッセージを出す
            // グロースプラス君・グロースアップ君・プライスアップ君
            if (rItem.ItemCd == (int)CommonFunction.ItemCdEnum.TapGrowPlus_Inst ||
                rItem.ItemCd == (int)CommonFunction.ItemCdEnum.GrowSpeedUp_Inst ||
                rItem.ItemCd == (int)CommonFunction.ItemCdEnum.PriceUp_Inst)
            {
                // For the three boost items, a note is appended when usingItem already has an
                // entry with that code and ItemCd above 0. Other non-wearable items do nothing
                // here.
                string strPreUsingMessage = string.Empty;
                // 連続使用確認メッセージ
                if (myCommonManager.myTStatus.usingItem != null && myCommonManager.myTStatus.usingItem.Count > 0)
                {
                    EUSING EUSING = myCommonManager.myTStatus.usingItem.Find(val => val.ItemCd == rItem.ItemCd);
                    if (EUSING != null && EUSING.ItemCd > 0)
                    {
                        strPreUsingMessage = "\r\n※前回使用時の効果時間が残っています。\r\n※効果時間はリセットされます。";
                    }
                }
                PlaySE(CommonFunction.EffectNo.button);
                if (rItem.ItemCd == (int)CommonFunction.ItemCdEnum.TapGrowPlus_Inst)
                {
                    ShowConfirmWindow(CommonFunction.ConfirmMode.GrowPlusItem, strPreUsingMessage);
                }
                else if (rItem.ItemCd == (int)CommonFunction.ItemCdEnum.GrowSpeedUp_Inst)
                {
                    ShowConfirmWindow(CommonFunction.ConfirmMode.GrowUpItem, strPreUsingMessage);
                }
                else if (rItem.ItemCd == (int)CommonFunction.ItemCdEnum.PriceUp_Inst)
                {
                    ShowConfirmWindow(CommonFunction.ConfirmMode.PriceUpItem, strPreUsingMessage);
                }
            }
        }
    }

    /// <summary>
    /// 装備変更時確認表示
    /// </summary>
    private void ShowEquipConfirmWindow()
    {
        // Reads dye stock in one query over three fixed codes, then picks the voice, visual and
        // dance dye records from the result. A dye with no record counts as 0.
        string strWhere = string.Format(" where ItemCd in ({0},{1},{2})", 10003.ToString(), 10004.ToString(), 10005.ToString());
        List<EITEM> recs = myDBManager.SelectEItemSimpleList(strWhere);
        if (recs == null)
        {
            recs = new List<EITEM>();
        }
        long seqVoice = 0;
        long seqVisual = 0;
        long seqDance = 0;
        EITEM eItemVoice = recs.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.VoiceSenryo);
        EITEM eItemVisual = recs.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.VisualSenryo);
        EITEM eItemDance = recs.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.DanceSenryo);
        if (eItemVoice != null)
        {
            seqVoice = eItemVoice.SeqNo;
        }
        if (eItemVisual != null)
        {
            seqVisual = eItemVisual.SeqNo;
        }
        if (eItemDance != null)
        {
            seqDance = eItemDance.SeqNo;
        }
        // SeqNo serves as the remaining count, so each dye button is usable only when it is above
        // 0.
        objHomeControls.btnEquipConfirm_Voice.interactable = seqVoice > 0;
        objHomeControls.btnEquipConfirm_Visual.interactable = seqVisual > 0;
        objHomeControls.btnEquipConfirm_Dance.interactable = seqDance > 0;

        objHomeControls.txtEquipConfirm_Voice.text = string.Format("歌唱力の染料を使う (残り{0}個)", seqVoice.ToString());
        objHomeControls.txtEquipConfirm_Visual.text = string.Format("ビジュアルの染料を使う (残り{0}個)", seqVisual.ToString());
        objHomeControls.txtEquipConfirm_Dance.text = string.Format("ダンスの染料を使う (残り{0}個)", seqDance.ToString());

        // Sound, bring-to-front and activation happen only when the dialog opens. When it is
        // already open, as after a dye is used, only the counts and buttons are refreshed.
        if (!objHomeControls.objEquipConfirm.activeSelf)
        {
            PlaySE(CommonFunction.EffectNo.button);
            objHomeControls.objEquipConfirm.transform.SetAsLastSibling();
            objHomeControls.objEquipConfirm.SetActive(true);
        }
    }
    /// <summary>
    /// 装備するを押下時
    /// </summary>
    public void OnEquipConfirm_EquipButton_Clicked()
    {
        // Requires a selected item with a master record; the work runs in the coroutine.
        if (selectionItem == null || selectionItem.GetItem() == null || selectionItem.GetItem().recRITEM == null)
        {
            return;
        }
        StartCoroutine(OnEquipConfirm_EquipButton_Clicked_Routine());
    }
    public IEnumerator OnEquipConfirm_EquipButton_Clicked_Routine()
    {
        // 他機能動作中は1フレーム待機
        if (CommonManager.IsUpdatingData || CommonManager.IsBusy)
        {
            yield return null;
        }
        CommonManager.IsBusy = true;
        CommonManager.IsUpdatingData = true;

        // 装備セット
        RITEM rItem = selectionItem.GetItem().recRITEM;
        // Toggles the slot for the item's kind. Choosing the code already in the slot sets it to
        // 0, and any other code replaces it; the value is stored as ushort. For example, ItemCd1
        // 1204 with item 1204 becomes 0, and with item 1300 becomes 1300.
        switch (rItem.ItemKbn)
        {
            case (int)CommonFunction.ItemKbnEnum.Wig:
                myCommonManager.myStatus.ItemCd1 = (ushort)((myCommonManager.myStatus.ItemCd1 == rItem.ItemCd) ? 0 : rItem.ItemCd);
                break;

            case (int)CommonFunction.ItemKbnEnum.Eye:
                myCommonManager.myStatus.ItemCd2 = (ushort)((myCommonManager.myStatus.ItemCd2 == rItem.ItemCd) ? 0 : rItem.ItemCd);
                break;

            case (int)CommonFunction.ItemKbnEnum.Wear:
                myCommonManager.myStatus.ItemCd3 = (ushort)((myCommonManager.myStatus.ItemCd3 == rItem.ItemCd) ? 0 : rItem.ItemCd);
                break;

            case (int)CommonFunction.ItemKbnEnum.Bottoms:
                myCommonManager.myStatus.ItemCd4 = (ushort)((myCommonManager.myStatus.ItemCd4 == rItem.ItemCd) ? 0 : rItem.ItemCd);
                break;

            case (int)CommonFunction.ItemKbnEnum.Shoes:
                myCommonManager.myStatus.ItemCd5 = (ushort)((myCommonManager.myStatus.ItemCd5 == rItem.ItemCd) ? 0 : rItem.ItemCd);
                break;

            default:
                // ここには来ないはず
                CommonManager.IsUpdatingData = false;
                CommonManager.IsBusy = false;
                yield break;
        }
        // The status record is saved before the display refresh and the sprite load below.
        myDBManager.UpdateRecord(myCommonManager.myStatus);
        yield return null;

        // 表示
        this.SetEquipItems();
        yield return null;
        // Loads the character part for the same kind; wear goes through LoadSpriteMesh instead of
        // a sprite loader.
        switch (rItem.ItemKbn)
        {
            case (int)CommonFunction.ItemKbnEnum.Wig:
                this.myChara.LoadSprite_Wig(rItem);
                break;
            case (int)CommonFunction.ItemKbnEnum.Eye:
                this.myChara.LoadSprite_Eye(rItem);
                break;
            case (int)CommonFunction.ItemKbnEnum.Wear:
                this.myChara.LoadSpriteMesh(rItem);
                break;
            case (int)CommonFunction.ItemKbnEnum.Bottoms:
                this.myChara.LoadSprite_Bottoms(rItem);
                break;
            case (int)CommonFunction.ItemKbnEnum.Shoes:
                this.myChara.LoadSprite_Shoes(rItem);
                break;
            default:
                yield break;
        }

        // Refreshes the status labels, the equip mark on each row of the list in use, and the
        // selection view for the same item.
        ShowHomeStatus();
        List<HomeItem> lst = objItemListControls.itemList1;
        if (!objItemListControls.isUsing1)
        {
            lst = objItemListControls.itemList2;
        }
        for (int i = 0; i < lst.Count; i++)
        {
            lst[i].SetEquipState();
        }
        OnHomeItem_Selection(selectionItem);

        // セット時の効果音
        PlaySE(CommonFunction.EffectNo.change);

        CommonManager.IsUpdatingData = false;
        CommonManager.IsBusy = false;
    }
    /// <summary>
    /// 染料使うを押下時
    /// </summary>
    /// <param name="seedKbn"></param>
    public void OnEquipConfirm_SeedButton_Clicked(int seedKbn)
    {
        // Only values 1, 2 and 3 open a confirm window (voice, visual, dance). Any other value
        // only plays the button sound.
        if (selectionItem == null || selectionItem.GetItem() == null || selectionItem.GetItem().recRITEM == null)
        {
            return;
        }
        this.PlaySE(CommonFunction.EffectNo.button);
        if (seedKbn == 1)
        {
            this.ShowConfirmWindow(CommonFunction.ConfirmMode.UseVoiceItem);
        }
        if (seedKbn == 2)
        {
            this.ShowConfirmWindow(CommonFunction.ConfirmMode.UseVisualItem);
        }
        if (seedKbn == 3)
        {
            this.ShowConfirmWindow(CommonFunction.ConfirmMode.UseDanceItem);
        }
    }

    /// <summary>
    /// 歌唱力,ビジュアル,ダンス 1～2up
    /// </summary>
    /// <param name="seedKbn"></param>
    private IEnumerator DoSeedStatusUp(int seedKbn)
    {
        // 他機能動作中は1フレーム待機
        if (CommonManager.IsUpdatingData || CommonManager.IsBusy)
        {
            yield return null;
        }
        CommonManager.IsBusy = true;
        CommonManager.IsUpdatingData = true;

        // Without a selected item, the confirm controls are reset and both flags released.
        if (selectionItem == null || selectionItem.GetItem() == null || selectionItem.GetItem().recRITEM == null)
        {
            InitializeConfirmControls();
            CommonManager.IsUpdatingData = false;
            CommonManager.IsBusy = false;
            yield break;
        }
        RITEM rRec = selectionItem.GetItem().recRITEM;
        // Reads every EITEM with the selected item's code, passing "SeqNo" as the order argument,
        // and raises the last record of that list.
        List<EITEM> recs = myDBManager.SelectEItemList(" where ItemCd = " + rRec.ItemCd.ToString() + " ", "SeqNo");
        if (recs != null && recs.Count > 0)
        {
            EITEM rec = recs.Last();
            long upVal = 1;
            // Range(1, 11) on ints returns 1 to 10, so 9 or 10 (a 20% chance) gives +2 and
            // anything else gives +1.
            int rnd = UnityEngine.Random.Range(1, 11);
            if (rnd > 8)
            {
                upVal = 2;
            }
            // seedKbn picks the stat. A value outside 1 to 3 raises nothing, but one dye of the
            // default voice kind is still spent below.
            if (seedKbn == 1)
            {
                rec.Voice += upVal;
            }
            if (seedKbn == 2)
            {
                rec.Visual += upVal;
            }
            if (seedKbn == 3)
            {
                rec.Dance += upVal;
            }
            myDBManager.UpdateRecordNaked(rec);
            // The in-memory selection takes the new values, so list and status views match the
            // database without a reload.
            selectionItem.GetItem().recEITEM.Voice = rec.Voice;
            selectionItem.GetItem().recEITEM.Visual = rec.Visual;
            selectionItem.GetItem().recEITEM.Dance = rec.Dance;
            yield return null;
            // ステータス画面更新
            SetEquipItems();

            // 歌唱力の染料を使用する(植物)
            int senryoCd = (int)CommonFunction.ItemCdEnum.VoiceSenryo;
            if (seedKbn == 2)
            {
                // ビジュアルの染料を使用する(植物)
                senryoCd = (int)CommonFunction.ItemCdEnum.VisualSenryo;
            }
            if (seedKbn == 3)
            {
                // ダンスの染料を使用する(植物)
                senryoCd = (int)CommonFunction.ItemCdEnum.DanceSenryo;
            }
            // 削除
            isProcessingDeleteDatas = true;
            // Spends one dye of the matching kind, waiting on isProcessingDeleteDatas as
            // ToHiryoRoutine does, before the dialog recounts its stock.
            StartCoroutine(DeleteDatas(senryoCd, 1));
            while (isProcessingDeleteDatas)
            {
                yield return null;
            }
            this.ShowEquipConfirmWindow();
            this.PlaySE(CommonFunction.EffectNo.shine);

            // 数値更新
            yield return null;
            // withClear false keeps the slot names and the status area width, rewriting only the
            // labels.
            ShowHomeStatus(false);
            OnHomeItem_Selection(selectionItem);

            InitializeConfirmControls();
            // アラートイベント
            GameObject objPrefab = Resources.Load<GameObject>("control/LiveCounterObjects");
            // Shows a "+1" or "+2" popup at tranEquipUpPos from the LiveCounterObjects prefab. A
            // clone without LiveCounter is destroyed.
            if (objPrefab != null)
            {
                GameObject obj = GameObject.Instantiate(objPrefab, objHomeControls.tranEquipUpPos.parent.transform);
                LiveCounter lc = obj.GetComponent<LiveCounter>();
                if (lc != null)
                {
                    lc.SetText("+" + upVal.ToString());
                    obj.transform.position = new Vector3(objHomeControls.tranEquipUpPos.position.x, objHomeControls.tranEquipUpPos.position.y, objHomeControls.tranEquipUpPos.position.z);
                    obj.SetActive(true);
                }
                else
                {
                    GameObject.Destroy(obj);
                }
            }
        }

        // Also reached when no EITEM with the code exists; in that case only the confirm controls
        // are reset and both flags released.
        InitializeConfirmControls();
        CommonManager.IsUpdatingData = false;
        CommonManager.IsBusy = false;
    }
}
