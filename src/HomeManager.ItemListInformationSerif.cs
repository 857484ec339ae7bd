/*
 * Drives the home screen's item list controls, the three information indicators (fertilizer,
 * harvest, bonus), the seed purchase and video-ad bonus flows, the per-frame update and the
 * character's speech loop. The item list handlers pick the visible list by isUsing1 and redraw
 * through ShowItemListData_OnePage, always from page one. Indicators share SetInformationState,
 * which stores an enable flag that the click handlers and GetRandomSerif read back.
 * CommonManager.IsBusy and IsUpdatingData are shared flags that are claimed around purchases and
 * bonus grants and checked by click handlers and Update. Coroutine handles in crtnAds, crtnAutoSum
 * and crnSerif let routines be stopped or waited on, and the ad check and speech loop keep
 * rescheduling themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using TMPro;
using UnityEngine.Advertisements;

public partial class HomeManager : ManagerBase
{
#region ItemList(Library + NowStatus Item)

	/// <summary>
	/// アイテムリストのボタン操作ON/OFF
	/// </summary>
	private void SetItemListWindowsButtonEnable(bool setBool)
	{
		// Switches the list's paging, display and order buttons together with the home and library
		// tab buttons, so no tab can be changed while the list is moving;
		// OnFinishedItemListWindowMove turns them all back on through this method.
		this.objItemListControls.btnNext.interactable = setBool;
		this.objItemListControls.btnPrev.interactable = setBool;
		this.objItemListControls.btnDisplay.interactable = setBool;
		this.objItemListControls.btnOrder.interactable = setBool;

		this.objHomeControls.btnCostume.interactable = setBool;
		this.objHomeControls.btnItem.interactable = setBool;
		this.objHomeControls.btnSeed.interactable = setBool;
		this.objHomeControls.btnYasai.interactable = setBool;

		this.objLibraryControls.btnWig.interactable = setBool;
		this.objLibraryControls.btnEye.interactable = setBool;
		this.objLibraryControls.btnWear.interactable = setBool;
		this.objLibraryControls.btnBottoms.interactable = setBool;
		this.objLibraryControls.btnShoes.interactable = setBool;
		this.objLibraryControls.btnSeed.interactable = setBool;
		this.objLibraryControls.btnYasai.interactable = setBool;
		this.objLibraryControls.btnOther.interactable = setBool;
	}

	/// <summary>
	/// アイテムリストウィンドウの移動完了
	/// </summary>
	private void OnFinishedItemListWindowMove()
	{
		// isUsing1 says which of the two frames holds the current page; only that frame stays
		// visible once the move finishes.
		if (this.objItemListControls.isUsing1) {
			this.objItemListControls.objItemListFrame1.SetActive(true);
			this.objItemListControls.objItemListFrame2.SetActive(false);

		} else {
			this.objItemListControls.objItemListFrame1.SetActive(false);
			this.objItemListControls.objItemListFrame2.SetActive(true);

		}
		this.SetItemListWindowsButtonEnable(true);
		// After everything is re-enabled, the order and display buttons are turned off again when
		// their mode lists hold one entry or none, since cycling would have nowhere to go.
		this.objItemListControls.btnOrder.interactable = 
			this.objItemListControls.orderModeList.Count > 1;
		this.objItemListControls.btnDisplay.interactable = 
			this.objItemListControls.displayModeList.Count > 1;
	}

	/// <summary>
	/// アイテムリスト:「表示切替」ボタンクリック
	/// </summary>
	public void OnItemList_DisplayButton_Clicked()
	{
		// Ignored while CommonManager.IsBusy is set, before any sound plays.
		if (CommonManager.IsBusy) {
			return;
		}
		this.PlaySE(CommonFunction.EffectNo.button, CommonFunction.EffectCh.Button);

		// FindIndex returns -1 when the current mode is not in the list, so the increment lands on
		// 0 and the first mode is chosen. Example: with All, Wig, Eye and Eye current, index 2
		// becomes 3, which wraps to 0 and selects All.
		int nowIndex = this.objItemListControls.displayModeList.FindIndex(
			val => val == this.objItemListControls.displayMode);
		nowIndex++;
		if (nowIndex >= this.objItemListControls.displayModeList.Count) {
			nowIndex = 0;
		}

		List<HomeItem> nowUsingList = this.objItemListControls.itemList1;
		if (!this.objItemListControls.isUsing1) {
			nowUsingList = this.objItemListControls.itemList2;
		}

		// The page is reset to 1 because a new filter can leave fewer pages than the current page
		// number; the current order mode is kept.
		this.objItemListControls.nowPage = 1; 
		ShowItemListData_OnePage(
			ctrCount: this.objItemListControls.ctrlCount,
			targetObjs: nowUsingList,
			dispMode: this.objItemListControls.displayModeList[nowIndex],
			orderMode: this.objItemListControls.orderMode);
	}

	/// <summary>
	/// アイテムリスト:「並び替え」ボタンクリック
	/// </summary>
	public void OnItemList_OrderButton_Clicked()
	{
		if (CommonManager.IsBusy) {
			return;
		}
		this.PlaySE(CommonFunction.EffectNo.button, CommonFunction.EffectCh.Button);
		
		// Same cycling as the display button: a missing current mode restarts at the first order
		// mode, and the last one wraps to the first. The display mode is passed through unchanged.
		int nowIndex = this.objItemListControls.orderModeList.FindIndex(
			val => val == this.objItemListControls.orderMode);
		nowIndex++;
		if (nowIndex >= this.objItemListControls.orderModeList.Count) {
			nowIndex = 0;
		}

		List<HomeItem> nowUsingList = this.objItemListControls.itemList1;
		if (!this.objItemListControls.isUsing1) {
			nowUsingList = this.objItemListControls.itemList2;
		}

		this.objItemListControls.nowPage = 1; 
		ShowItemListData_OnePage(
			ctrCount: this.objItemListControls.ctrlCount,
			targetObjs: nowUsingList,
			dispMode: this.objItemListControls.displayMode,
			orderMode: this.objItemListControls.orderModeList[nowIndex]
		);
	}

	/// <summary>
	/// アイテムリスト:表示モードの文字列を返す
	/// </summary>
	private string GetDisplayModeName()
	{
		// Maps the current display mode to its label; a mode not listed returns an empty string.
		switch (this.objItemListControls.displayMode) {
		case ItemListDisplayMode.All: return "全て表示";
		case ItemListDisplayMode.Wig: return "ウィッグ";
		case ItemListDisplayMode.Eye: return "目";
		case ItemListDisplayMode.Wear: return "ウェア";
		case ItemListDisplayMode.Bottoms: return "ボトムス";
		case ItemListDisplayMode.Shoes: return "ソックス/靴";
		case ItemListDisplayMode.Seed: return "タネ";
		case ItemListDisplayMode.Yasai: return "収穫物";
		case ItemListDisplayMode.Item: return "その他アイテム";
		}
		return string.Empty;
	}
	
	/// <summary>
	/// アイテムリスト:並び順の文字列を返す
	/// </summary>
	private string GetOrderModeName()
	{
		// Label for the current sort order; any other value returns an empty string.
		switch (this.objItemListControls.orderMode) {
		case ItemListOrderMode.GetDate: return "入手順";
		case ItemListOrderMode.ItemNo: return "アイテムNO順";
		case ItemListOrderMode.Rarelity: return "レア度順";
		}
		return string.Empty;
	}

	/// <summary>
	/// アイテムリスト:アイテムを選択
	/// </summary>
	public void OnHomeItem_Selection(HomeItem obj)
	{
		// Every control in both lists gets UnSelect with the chosen item's code, then the name and
		// description are filled from its RITEM record.
		RITEM searchTarget = obj.GetItem().recRITEM;
		for (int i = 0; i < this.objItemListControls.itemList1.Count; i++) {
			this.objItemListControls.itemList1[i].UnSelect(searchTarget.ItemCd);
		}
		for (int i = 0; i < this.objItemListControls.itemList2.Count; i++) {
			this.objItemListControls.itemList2[i].UnSelect(searchTarget.ItemCd);
		}

		this.objItemListControls.txtDesc_Name.text = searchTarget.ItemNm;
		switch (this.objItemListControls.showMode) {
		case ItemListShowMode.Costume:
			// In costume mode a recEITEM with SeqNo above 0 is passed to GetCostumeAbility;
			// otherwise the RITEM record is used, so the panel still shows text when no such
			// record exists.
			if (obj.GetItem().recEITEM != null && obj.GetItem().recEITEM.SeqNo > 0) {
				this.objItemListControls.txtDesc_Decription.text =
					CommonFunction.GetCostumeAbility(
					searchTarget.ItemKbn, obj.GetItem().recEITEM, this.myCommonManager.myTStatus);
			} else {
				this.objItemListControls.txtDesc_Decription.text =
					CommonFunction.GetCostumeAbility(
					searchTarget.ItemKbn, searchTarget, this.myCommonManager.myTStatus);
			}
			break;
		case ItemListShowMode.Seed:
		case ItemListShowMode.Field:
		case ItemListShowMode.Library_Seed:
			// For seeds with IconNo above 0 the text names the crop from recRITEM_Next when
			// present, falls back to the description when absent, and in both cases the grow time
			// from GetGrowTime is appended.
			if (obj.GetItem().recRITEM.IconNo > 0) {
				// このタネで作られる収穫物の説明
				if (obj.GetItem().recRITEM_Next != null) {
					this.objItemListControls.txtDesc_Decription.text = 
						"「" + obj.GetItem().recRITEM_Next.ItemNm + "」が生るタネ";
				}
				if (obj.GetItem().recRITEM_Next == null) {
					this.objItemListControls.txtDesc_Decription.text = searchTarget.Description;
				}
				// 成長時間
				this.objItemListControls.txtDesc_Decription.text += 
					" (所要時間:" + CommonFunction.GetGrowTime(searchTarget, this.myCommonManager.myTStatus) + ")";
			} else {
				this.objItemListControls.txtDesc_Decription.text = searchTarget.Description;
			}
			break;
		default:
			// Every other show mode displays the plain description.
			this.objItemListControls.txtDesc_Decription.text = searchTarget.Description;
			break;
		}
	}

	/// <summary>
	/// アイテム数量変更時
	/// </summary>
	public void OnHomeItem_NumChanged()
	{
		// Quantity changes are only handled in fertilizer and sale action modes; in any other mode
		// they are ignored here.
		switch (CommonManager.NowActionMode) {
		case CommonFunction.ActionMode.Hiryo:
			this.OnHiryoItemChanged();
			break;
		case CommonFunction.ActionMode.Sale:
			this.OnSaleItemChanged();
			break;
		}
	}

	/// <summary>
	/// アイテムダブルクリック時の処理
	/// </summary>
	public void OnHomeItem_DoubleClicked(HomeItem item)
	{
		// selectionItem is stored in every mode, but only Home mode acts on the double click.
		this.selectionItem = item;
		switch (CommonManager.NowActionMode) {
		case CommonFunction.ActionMode.Home:
			this.OnHome_HomeItemSelected(item);
			break;
		}
	}

	/// <summary>
	/// アイテムリスト:アイテム使用
	/// </summary>
	private void OnItemList_UsedItem(int itemCd)
	{
		// Lowers the count of the used item in the visible list, or drops it from the list when
		// its last unit is used.
		List<HomeItem> nowUsingList = this.objItemListControls.itemList1;
		if (!this.objItemListControls.isUsing1) {
			nowUsingList = this.objItemListControls.itemList2;
		}
		int selectNo = -1;
		HomeItem findObj = null;
		// Only entries with both records are checked. The first match ends the search, and its
		// position is kept for reselection only if its control is active.
		for (int i = 0; i < nowUsingList.Count; i++) {

			TITEM searchTitem = nowUsingList[i].GetItem();
			if (searchTitem != null && searchTitem.recRITEM != null && searchTitem.recEITEM != null) {
				if (searchTitem.recRITEM.ItemCd == itemCd) {
					findObj = nowUsingList[i];
					if (findObj.IsActive()) {
						selectNo = i;
					}
					break;
				}
			}
		}
		if (findObj == null) {
			return;
		}

		// Example: SeqNo 3 becomes 2 and only the count label is refreshed. A SeqNo of 1 or lower
		// goes on to removal.
		EITEM recEITEM = findObj.GetItem().recEITEM;
		if (recEITEM.SeqNo > 1) {
			recEITEM.SeqNo--;
			findObj.SetUnderText();
			return;
		}

		// 全体リストから削除
		this.objItemListControls.tListAll.RemoveAll(val => val.recRITEM.ItemCd == itemCd);
		this.ShowItemListData_OnePage();

		// The index was taken before the list was redrawn, so the control at that position now
		// shows the item that moved into the removed slot.
		if (selectNo >= 0 && selectNo < nowUsingList.Count) {
			// The control is reselected only when that slot still holds an item with a RITEM
			// record, so an emptied trailing slot is not selected.
			if (nowUsingList[selectNo].GetItem() != null && nowUsingList[selectNo].GetItem().recRITEM != null) {
				nowUsingList[selectNo].Select();
			}
		}
	}

#endregion

#region Common

	/// <summary>
	/// システム情報の初期化
	/// </summary>
	private void InitializeInformation()
	{
		// All three indicators start dimmed and disabled; CheckCanGetSeeds, CheckHiryoState and
		// SetAdsStatus light them later.
		this.SetInformationState(Information_Hiryo, false);
		this.SetInformationState(Information_Yasai, false);
		this.SetInformationState(Information_Bonus, false);
	}

	/// <summary>
	/// システム情報の表示状態設定
	/// </summary>
	private void SetInformationState(int infoType, bool state)
	{
		// infoType must be one of the three Information_ constants, because only those assign the
		// image and text recoloured below. The enable flag is stored here so click handlers and
		// GetRandomSerif can read it.
		Image objToSet = null;
		TextMeshProUGUI textToSet = null;
		if (infoType == Information_Hiryo) {
			objToSet = this.objCommonControls.imgInfo_Hiryo;
			textToSet = this.objCommonControls.txtInfo_Hiryo;
			this.objCommonControls.enableInfo_Hiryo = state;
		}
		if (infoType == Information_Yasai) {
			objToSet = this.objCommonControls.imgInfo_Yasai;
			textToSet = this.objCommonControls.txtInfo_Yasai;
			this.objCommonControls.enableInfo_Yasai = state;
		}
		if (infoType == Information_Bonus) {
			objToSet = this.objCommonControls.imgInfo_Bonus;
			textToSet = this.objCommonControls.txtInfo_Bonus;
			this.objCommonControls.enableInfo_Bonus = state;
		}
		// Only alpha changes: enabled is fully opaque, disabled is 70/255, about 0.27, and the RGB
		// values are kept.
		if (state) {
			objToSet.color = new Color(objToSet.color.r, objToSet.color.g, objToSet.color.b, 1f);
			textToSet.color = new Color(textToSet.color.r, textToSet.color.g, textToSet.color.b, 1f);
		} else {
			objToSet.color = new Color(objToSet.color.r, objToSet.color.g, objToSet.color.b, 70f / 255f);
			textToSet.color = new Color(textToSet.color.r, textToSet.color.g, textToSet.color.b, 70f / 255f);
		}
	}


#region Yasai(Harvest) Information
	/// <summary>
	/// 収穫物有の表示タップ
	/// </summary>
	public void OnInformation_CanGetSeed_Clicked()
	{
		// Does nothing unless the harvest indicator is lit and there are plots; otherwise it calls
		// OnMouse_Entered on every plot.
		if (this.objCommonControls.enableInfo_Yasai == false) {
			return;
		}
		if (this.objFarmControls.itemList == null || this.objFarmControls.itemList.Count == 0) {
			return;
		}
		for (int i = 0; i < this.objFarmControls.itemList.Count; i++) {
			this.objFarmControls.itemList[i].OnMouse_Entered();
		}
	}

	/// <summary>
	/// 収穫物有のシステム情報生成
	/// </summary>
	public void CheckCanGetSeeds()
	{
		// A missing or empty plot list turns the indicator off. Otherwise the first plot with a
		// seed record whose CanGet is true turns it on and ends the scan; if none qualifies, it is
		// turned off.
		if (this.objFarmControls.itemList == null || this.objFarmControls.itemList.Count == 0) {
			SetInformationState(Information_Yasai, false);
			return;
		}
		for (int i = 0; i < this.objFarmControls.itemList.Count; i++) {
			TSEED tmpTSEED = this.objFarmControls.itemList[i].GetItem();
			if (tmpTSEED != null && tmpTSEED.recESEED != null) {
				// 収穫可能な物があれば表示
				bool canGet = this.objFarmControls.itemList[i].CanGet;
				if (canGet) {
					SetInformationState(Information_Yasai, true);
					return;
				}
			}
		}
		SetInformationState(Information_Yasai, false);
	}
#endregion

#region Hiryo(Fertilizer) Information
	/// <summary>
	/// 肥料なしの表示タップ
	/// </summary>
	public void OnInformation_NoneHiryo_Clicked()
	{
		// Acts only while the fertilizer indicator is lit, then goes through the same path as the
		// button bar's fertilizer button.
		if (this.objCommonControls.enableInfo_Hiryo == false) {
			return;
		}
		this.OnButtonBar_Clicked((int)CommonFunction.ButtnoKbn.Hiryo);
	}

	/// <summary>
	/// 肥料有無のシステム情報生成
	/// </summary>
	private void CheckHiryoState()
	{
		// HiryoStatus remembers the last band (4 for zero, down to 0 at or above
		// C_HiryoLimit_100), so the text and indicator are rewritten only when the band changes.
		// Without a fertilizer record nothing changes.
		if (this.myCommonManager.myTStatus.recEHIRYO == null) {
			return;
		}
		float setHiryo = this.myCommonManager.myTStatus.recEHIRYO.Hiryo;
		// Example: Hiryo 0 sets band 4 and lights the indicator; a second call with 0 finds band 4
		// already set and does nothing.
		if (setHiryo == 0) {// 肥料0
			if (this.objCommonControls.HiryoStatus != 4) {
				this.objCommonControls.HiryoStatus = 4;
				this.objCommonControls.txtInfo_Hiryo.text = "バケツに肥料がありません";
				this.SetInformationState(Information_Hiryo, true);
			}
		} else if (setHiryo < CommonFunction.C_HiryoLimit_65) { // 肥料1~3
			if (this.objCommonControls.HiryoStatus != 3) {
				this.objCommonControls.HiryoStatus = 3;
				this.objCommonControls.txtInfo_Hiryo.text = "バケツの肥料があとわずかです";
				this.SetInformationState(Information_Hiryo, true);
			}
		} else if (setHiryo < CommonFunction.C_HiryoLimit_80) { // 肥料4~7
			if (this.objCommonControls.HiryoStatus != 2) {
				this.objCommonControls.HiryoStatus = 2;
				this.objCommonControls.txtInfo_Hiryo.text = "バケツの肥料が少なくなっています";
				this.SetInformationState(Information_Hiryo, true);
			}
		} else if (setHiryo < CommonFunction.C_HiryoLimit_100) { // 肥料8~11
			if (this.objCommonControls.HiryoStatus != 1) {
				this.objCommonControls.HiryoStatus = 1;
				this.objCommonControls.txtInfo_Hiryo.text = "バケツの肥料が減っています";
				this.SetInformationState(Information_Hiryo, true);
			}
		} else if (setHiryo >= CommonFunction.C_HiryoLimit_100) { // 肥料12~
			if (this.objCommonControls.HiryoStatus != 0) {
				this.objCommonControls.HiryoStatus = 0;
				this.objCommonControls.txtInfo_Hiryo.text = "バケツに肥料がありません";
				this.SetInformationState(Information_Hiryo, false);
			}
		}
	}

	/// <summary>
	/// 肥料変動の倍率取得
	/// </summary>
	public float GetHiryoRate()
	{
		// Uses the same bands as CheckHiryoState. No record, zero, or below C_HiryoLimit_65 gives
		// 0.5; below C_HiryoLimit_80 gives 0.65; below C_HiryoLimit_100 gives 0.8; anything higher
		// gives 1.0.
		if (this.myCommonManager.myTStatus.recEHIRYO == null) {
			return 0.5f;
		}
		float setHiryo = this.myCommonManager.myTStatus.recEHIRYO.Hiryo;
		if (setHiryo == 0) { // 肥料0
			return 0.5f;
		}
		if (setHiryo < CommonFunction.C_HiryoLimit_65) { // 肥料1~3
			return 0.5f;
		}
		if (setHiryo < CommonFunction.C_HiryoLimit_80) { //肥料4~7
			return 0.65f;
		}
		if (setHiryo < CommonFunction.C_HiryoLimit_100) { //肥料8~11
			return 0.8f;
		}
		return 1.0f;
	}
#endregion

#region Buy Seed

	/// <summary>
	/// 不思議なタネの購入
	/// </summary>
	public void BuySeedItem(int itemCd)
	{
		// The confirm dialog is reset and shown with a waiting message before the purchase
		// coroutine starts.
		this.InitializeConfirmControls();
		this.objConfirmControls.objSubWindow_Confirm.SetActive(true);
		this.objConfirmControls.objMessageWindow.SetActive(true);
		this.objConfirmControls.objSubWindow_ConfirmSub.SetActive(true);
		this.objConfirmControls.objSubWindow_Confirm.SetActive(true);
		this.objConfirmControls.txtMessage.text = "購入処理の準備中です…";
		this.StartCoroutine(this.BuySeedItemRoutine(itemCd));
	}

	/// <summary>
	/// 不思議なタネの購入処理
	/// </summary>
	private IEnumerator BuySeedItemRoutine(int itemCd)
	{
		// If either flag is already set, this waits one frame and then claims both flags in any
		// case.
		if (CommonManager.IsUpdatingData || CommonManager.IsBusy) {
			yield return null;
		}
		CommonManager.IsBusy = true;
		CommonManager.IsUpdatingData = true;

		// Without a purchaser instance both flags are released before the error dialog, so the
		// screen is not left busy.
		HomePurchaserManager pManager = HomePurchaserManager.GetInstance();
		if (pManager == null) {
			CommonManager.IsUpdatingData = false;
			CommonManager.IsBusy = false;
			this.ShowConfirmWindow("購入準備が整っていません。\r\n再度時間置いてお試し下さい。");
			yield break;
		}

		// Each of the five item codes calls its own purchase method; any other code buys nothing,
		// and the flags are still released after the switch.
		switch (itemCd) {
		case 20000:
			pManager.BuyItem_Seed100();
			break;
		case 20001:
			pManager.BuyItem_Seed510();
			break;
		case 20002:
			pManager.BuyItem_Seed1040();
			break;
		case 20003:
			pManager.BuyItem_Seed2100();
			break;
		case 20004:
			pManager.BuyItem_Seed4300();
			break;
		}
		CommonManager.IsUpdatingData = false;
		CommonManager.IsBusy = false;
	}

#endregion

#region Seed(Bonus) Information

	/// <summary>
	/// 不思議なタネボーナス取得
	/// </summary>
	public void OnInformation_CanGetBonus_Clicked()
	{
		// Three guards: the bonus indicator must be lit, and neither CommonManager flag may be
		// set.
		if (this.objCommonControls.enableInfo_Bonus == false) {
			return;
		}
		if (CommonManager.IsBusy) {
			return;
		}
		if (CommonManager.IsUpdatingData) {
			return;
		}
		// A nonzero IsSkipAd grants the bonus at once with isSpecialMode true; otherwise the
		// confirm window opens in MovieAd mode.
		if (this.myCommonManager.myStatus.IsSkipAd != 0) {
			// スキップ可の場合、動画なしボーナス
			this.StartCoroutine(this.GetAdsBonus(true));
		} else {
			// 通常モード
			// 動画再生開始
			this.PlaySE(CommonFunction.EffectNo.button, CommonFunction.EffectCh.Confirm);
			this.ShowConfirmWindow(CommonFunction.ConfirmMode.MovieAd);
		}
	}

	/// <summary>
	/// Plays the ad for CommonFunction.PlacementId through Unity Ads and routes the outcome to
	/// HandleShowResult.
	/// </summary>
	private void ShowAds()
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		Advertisement.Show(CommonFunction.PlacementId, options);
	}
	private void HandleShowResult(ShowResult result)
	{
		// Both flags are released before branching, whatever the result. Only a finished ad grants
		// the bonus; skipped and failed ads show a message instead.
		this.InitializeConfirmControls();
		CommonManager.IsUpdatingData = false;
		CommonManager.IsBusy = false;

		if (result == ShowResult.Finished) {
			this.StartCoroutine(this.GetAdsBonus(false));
		} else if (result == ShowResult.Skipped) {
			this.ShowConfirmWindow("動画広告はスキップされました。");
		} else if (result == ShowResult.Failed) {
			this.ShowConfirmWindow("動画広告の再生に失敗しました。\r\nお使いの端末が非対応か、\r\nネットワークが切断されました。");
		}
		// The periodic ad check restarts for every result, and its handle is kept in crtnAds.
		this.crtnAds = this.StartCoroutine(this.SetAdsStatusRoutine());
	}

	private IEnumerator GetAdsBonus(bool isSpecialMode)
	{
		// Waits frame by frame for any other data update to finish before claiming IsUpdatingData.
		while (CommonManager.IsUpdatingData) {
			yield return null;
		}
		CommonManager.IsUpdatingData = true;

		// ボーナス処理
		this.myCommonManager.myStatus.Seed++;
		this.myDBManager.UpdateRecord(this.myCommonManager.myStatus);
		this.ChangedMoney();
		// SetAdsStatus later reads this timestamp back through GetSavedDate to measure the time
		// since the last bonus.
		string strNowTime = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
		PlayerPrefs.SetString(CommonFunction.C_SaveKey_AdsDt, strNowTime);
		PlayerPrefs.Save();

		this.InitializeConfirmControls();
		CommonManager.IsUpdatingData = false;
		CommonManager.IsBusy = false;
		this.PlaySE(CommonFunction.EffectNo.shop);
		this.ShowConfirmWindow("不思議なタネを1個、入手しました。");
		// The bonus indicator stays dimmed until SetAdsStatus finds that enough time has passed.
		this.SetInformationState(Information_Bonus, false);
		// The no-video paths have no ad result to restart the 60-second check, so it starts here.
		if (isSpecialMode) {
			this.crtnAds = this.StartCoroutine(this.SetAdsStatusRoutine());
		}
	}

	/// <summary>
	/// 動画再生
	/// </summary>
	private void PlayMovieAd()
	{
		// Hands video playback to the common manager.
		this.myCommonManager.PlayMovieAd();
	}

#endregion
#endregion

#region FixedUpdate, Update
	private void FixedUpdate()
	{
	}

	/// <summary>
	/// フレーム動作
	/// </summary>
	private void Update()
	{
		// 物理キーのReturn処理
		this.UpdateBase();
		
		// レターボックス表示中はメインリソースへのアクセス禁止
		if (CommonManager.IsBusy) {
			return;
		}

		// 自動加算処理
		if (CommonManager.IsBeginAutoSum) {
			// IsBeginAutoSum is a one-shot request, so it is cleared before the coroutines start.
			// crtnAutoSum is assigned on the next line, before ShowLastStateUnlockedMessage
			// starts, because that routine waits on it.
			CommonManager.IsBeginAutoSum = false;
			crtnAutoSum = this.StartCoroutine(this.OnApplicationBegin());
			StartCoroutine(ShowLastStateUnlockedMessage());
		}

		// Escape opens the quit confirmation and ends this frame, so a pending ad reward is
		// handled on a later frame.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// 終了確認メッセージ
			this.ShowConfirmWindow(CommonFunction.ConfirmMode.AppilicationQuit);
			return;
		}

		if (CommonManager.IsMovieAdsPlayed) {
			// IsMovieAdsPlayed is a one-shot flag that is cleared first, so the reward message
			// shows once. The running ad check is stopped before a new one starts, so crtnAds
			// holds a single check.
			CommonManager.IsMovieAdsPlayed = false;

			this.InitializeConfirmControls();
			this.PlaySE(CommonFunction.EffectNo.shop);
			this.ChangedMoney();
			// Same key and format as GetAdsBonus, which restarts the bonus interval from now.
			string strNowTime = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
			PlayerPrefs.SetString(CommonFunction.C_SaveKey_AdsDt, strNowTime);
			PlayerPrefs.Save();
			if (this.crtnAds != null) {
				this.StopCoroutine(this.crtnAds);
				this.crtnAds = null;
			}
			this.crtnAds = this.StartCoroutine(this.SetAdsStatusRoutine());
			this.SetInformationState(Information_Bonus, false);
			this.ShowConfirmWindow("不思議なタネを1個、入手しました。");
		}
	}

	/// <summary>
	/// ワールドポイントの自動加算完了後、解放メッセージを表示
	/// </summary>
	private IEnumerator ShowLastStateUnlockedMessage()
	{
		// ワールドポイント加算完了まで待つ
		while (crtnAutoSum != null) {
			// Relies on crtnAutoSum being set back to null when the auto-sum finishes, polling
			// twice a second.
			yield return new WaitForSeconds(0.5f);
		}
		// 確認画面を閉じるまで待つ
		while (this.objConfirmControls.objSubWindow_Confirm.activeSelf) {
			yield return new WaitForSeconds(0.5f);
		}

		// After the confirm window closes, a StageClear SystemKbn shows one unlock message.
		// SystemKbn is reset to None and saved before the dialog, so the message does not repeat.
		// IsCleared 0 shows rank-up, 1 shows the special stage message, and other values leave
		// SystemKbn unchanged.
		int Kbn = this.myCommonManager.myStatus.SystemKbn;
		switch (Kbn) {
		case (int)CommonFunction.SystemKbnEnum.StageClear:
			// 新ランク解放
			if (this.myCommonManager.myStatus.IsCleared == 0) {
				// 全ステージ解放の確認
				PlaySE(CommonFunction.EffectNo.dondon, CommonFunction.EffectCh.CloseJingle);
				this.myCommonManager.myStatus.SystemKbn = (int)CommonFunction.SystemKbnEnum.None;
				UpdateData(this.myCommonManager.myStatus);
				ShowConfirmWindow(CommonFunction.ConfirmMode.RankUp);

			} else if (this.myCommonManager.myStatus.IsCleared == 1) {
				// スペシャルステージ解放の確認
				PlaySE(CommonFunction.EffectNo.dondon, CommonFunction.EffectCh.CloseJingle);
				this.myCommonManager.myStatus.SystemKbn = (int)CommonFunction.SystemKbnEnum.None;
				UpdateData(this.myCommonManager.myStatus);
				ShowConfirmWindow("スペシャルステージが\r\n解放されました！");
			}
			break;
		}
	}

	/// <summary>
	/// セリフ表示処理
	/// </summary>
	private IEnumerator BeginSerif()
	{
		// A message held from the previous run is cleared and the bubble hidden for 6 seconds,
		// leaving a gap between random lines. Tutorial runs clear serifMsg themselves, so they
		// skip this gap.
		if (!string.IsNullOrEmpty(this.serifMsg)) {
			this.serifMsg = string.Empty;
			this.objCommonControls.objSerif.SetActive(false);
			yield return new WaitForSeconds(6.0f); // 6秒空ける
		}

		// The first unviewed tutorial from 1 to 10 wins; a random line plays only when all ten are
		// viewed.
		bool isTutorial = false;
		if (!this.myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif1)) {
			this.serifMsg = "■チュートリアル１\r\n下のボタンからショップに行って、お試しメークインのタネを買おう！";
			isTutorial = true;
		} else if (!this.myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif2)) {
			this.serifMsg = "■チュートリアル２\r\n左のクワをタップして、お試しメークインのタネを植えてみよう！";
			isTutorial = true;
		} else if (!this.myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif3)) {
			this.serifMsg = "■チュートリアル３\r\n植えた所をタップすると、2秒分成長するんだよ！\r\n10回くらいやってみて！";
			isTutorial = true;
		} else if (!this.myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif4)) {
			this.serifMsg = "■チュートリアル４\r\n私をタップして開く画面から、植えたタネの成長時間を一気に早めてみよう！";
			isTutorial = true;
		} else if (!this.myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif5)) {
			this.serifMsg = "■チュートリアル５\r\n実が生ったら、スワイプで収穫して、下の出荷ボタンから出荷してみよう！";
			isTutorial = true;
		} else if (!this.myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif6)) {
			this.serifMsg = "■チュートリアル６\r\nもう１回、お試しメークインのタネを植えて、収穫してみよう！";
			isTutorial = true;
		} else if (!this.myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif7)) {
			this.serifMsg = "■チュートリアル７\r\n右のバケツをタップして、収穫したお試しクイーンで肥料を作ろう！";
			isTutorial = true;
		} else if (!this.myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif8)) {
			this.serifMsg = "■チュートリアル８\r\n下のボタンから自宅に行って、歌唱力のトレーニングをしてみよう！";
			isTutorial = true;
		} else if (!this.myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif9)) {
			this.serifMsg = "■チュートリアル９\r\n下のボタンからライブ画面を開いて、リハーサルモードでライブをしよう！";
			isTutorial = true;
		} else if (!this.myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif10)) {
			this.serifMsg = "■チュートリアル１０\r\n最後に、下のボタンから設定画面を開いて、ヘルプの場所を確認しよう！";
			isTutorial = true;
		} else {
			this.serifMsg = GetRandomSerif();
			// An empty random line hides the bubble for 3 seconds. A non-empty one clears the old
			// bubble text, so the comparison below cannot match it.
			if (string.IsNullOrEmpty(this.serifMsg)) {
				this.serifMsg = string.Empty;
				this.objCommonControls.objSerif.SetActive(false);
				yield return new WaitForSeconds(3.0f);
			} else {
				this.objCommonControls.txtSerif.text = string.Empty;
			}
		}
		// Trace: tutorial 1 is typed out, serifMsg is cleared, there is a 9-second wait, and the
		// loop restarts. The next run picks the same text, which now equals the finished bubble
		// text, so it waits again without retyping until the tutorial is viewed.
		if (!string.IsNullOrEmpty(this.serifMsg) && 
			this.objCommonControls.txtSerif.text.Equals(this.serifMsg)) {
			// 今と同じ場合はチュートリアルの表示なので、次のセリフ処理呼び出しまでにワンテンポ空ける
			yield return new WaitForSeconds(9.0f);
			if (isTutorial) {
				this.serifMsg = string.Empty;
			}
			// メインループの呼び出し
			this.crnSerif = this.StartCoroutine(this.BeginSerif());
		} else {
			// Typing runs in its own coroutine while the 9-second wait here covers it. After that
			// the loop restarts itself and stores the new routine in crnSerif.
			this.objCommonControls.txtSerif.text = string.Empty;
			this.objCommonControls.objSerif.SetActive(true);
			this.StartCoroutine(this.DelayDisplaySerif(CommonFunction.C_TalkInterval, this.objCommonControls.txtSerif, this.serifMsg));
			if (isTutorial) {
				this.serifMsg = string.Empty;
			}
			yield return new WaitForSeconds(9.0f);
			this.crnSerif = this.StartCoroutine(this.BeginSerif());
		}
	}

	/// <summary>
	/// チュートリアル参照済みの判定と、初回のみの処理
	/// </summary>
	public bool CheckTutorial(CommonFunction.TutorialCd cd)
	{
		// Rewards a tutorial once. The first call for an unviewed code adds one seed, saves, marks
		// the code viewed, shows its message and returns true; later calls return false and change
		// nothing.
		if (!this.myCommonManager.IsViewedTutorial(cd)) {
			this.myCommonManager.myStatus.Seed += 1;
			this.UpdateData(this.myCommonManager.myStatus);
			this.myCommonManager.ViewedTutorial(cd);
			this.myCommonManager.ShowInstantMessage(cd);
			ChangedMoney();
			return true;
		}
		return false;
	}

	/// <summary>
	/// セリフの強制切り替え
	/// </summary>
	public void ForceChangeSerif()
	{
		// Null means the speech loop never started. Clearing serifMsg makes the restarted
		// BeginSerif skip its 6-second gap and pick a line at once.
		if (this.crnSerif == null) {
			return; // not begin
		}
		this.StopCoroutine(this.crnSerif);
		this.serifMsg = string.Empty;
		this.crnSerif = this.StartCoroutine(this.BeginSerif());
	}

	/// <summary>
	/// 一文字ずつ順番に表示
	/// </summary>
	private IEnumerator DelayDisplaySerif(float delayTime, Text txt, string naiyo)
	{
		// Shows growing prefixes: "abc" gives "a", "ab", "abc", each held for delayTime seconds,
		// so the full text takes length times delayTime. An empty string leaves the text as it
		// was.
		for (int i = 0; i < naiyo.Length; i++) {
			txt.text = naiyo.Substring(0, i + 1);
			yield return new WaitForSeconds(delayTime);
		}
	}

	/// <summary>
	/// ランダムなセリフを返す
	/// </summary>
	private string GetRandomSerif()
	{
		// Integer Random.Range excludes its upper bound, so this picks topic 1 to 3. Topic 1 needs
		// the harvest indicator lit (5 lines), topic 2 needs plots where none has SeedItemCd above
		// 0 (4 lines), and topic 3 needs the fertilizer indicator lit (4 lines).
		int rnd = UnityEngine.Random.Range(1, 4);
		string picked = string.Empty;
		switch (rnd) {
		case 1:
			if (this.objCommonControls.enableInfo_Yasai) {
				rnd = UnityEngine.Random.Range(1, 6);
				switch (rnd) {
				case 1:
					picked = "あっ、しっかりと成長したみたい！\r\n美味しくなったかなぁ？";
					break;
				case 2:
					picked = "うんうん、元気に育ってる！\r\nたっぷりと愛情をかけたおかげだね！";
					break;
				case 3:
					picked = "おっ…？\r\nあそこに植えたタネ、もう収穫できるかなぁ？";
					break;
				case 4:
					picked = "立派に育ってる！\r\n私の歌のおかげ…？\r\n…って、なんちゃって！";
					break;
				case 5:
					picked = "良い形に育ってる！\r\nすっごく美味しそう…";
					break;
				}
			}
			break;
		case 2:
			if (this.objFarmControls.itemList != null && this.objFarmControls.itemList.Count > 0) {
				SeedItem sitem = this.objFarmControls.itemList.Find(val =>
						val.GetItem() != null &&
						val.GetItem().recESEED != null &&
						val.GetItem().recESEED.SeedItemCd > 0);
				if (sitem == null) {
					rnd = UnityEngine.Random.Range(1, 5);
					switch (rnd) {
					case 1:
						picked = "次はどのタネを育ててみようかな。\r\nあれもいいし、これもいいし…";
						break;
					case 2:
						picked = "うん、この天気なら、どのタネを植えても元気に育ちそう！"; 
						break;
					case 3:
						picked = "昨日はこれを植えたから、今日は…どうしよう？";
						break;
					case 4:
						picked = "すぐ育つタネと、ゆっくり育つタネがあるから、いつも迷っちゃうんだよね…";
						break;
					}
				}
			}
			break;
		case 3:
			if (this.objCommonControls.enableInfo_Hiryo) {
				rnd = UnityEngine.Random.Range(1, 5);
				switch (rnd) {
				case 1:
					picked = "そろそろ、肥料が減ってきてるかも…？"; 
					break;
				case 2:
					picked = "肥料は大丈夫かなぁ。\r\nこまめにチェックしないとねっ！"; 
					break;
				case 3:
					picked = "ん～…、土に栄養が足りていないように見える…\r\n肥料が少なくなっているのかな。"; 
					break;
				case 4:
					picked = "あっ、最近、肥料ボックスの中をチェックしていなかったかも！"; 
					break;
				}
			}
			break;
		}

		// When a topic's condition fails, picked stays empty and one of 20 general lines is
		// chosen; every value from 1 to 20 has a line, so this step always yields text.
		if (string.IsNullOrEmpty(picked)) {
			rnd = UnityEngine.Random.Range(1, 21);
			switch (rnd) {
			case 1:
				picked = "うん、いい天気！\r\nこれなら、どのタネを植えても、元気に育ちそう！"; break;
			case 2:
				picked = "もっともっと、歌が上手になりたいなぁ～"; break;
			case 3:
				picked = "ビブラート、って、\r\nどうすれば上手になるんだろう…"; break;
			case 4:
				picked = "緊張した時に声が裏返っちゃうの、どうにかならないかなぁ～…"; break;
			case 5:
				picked = "やっぱりライブ前にはしっかり寝ておかないと、ワンステージもたないよね～…"; break;
			case 6:
				picked = "不思議なタネ、って、どうしてタネって名前が付いているのに、植えられないんだろう？"; break;
			case 7:
				picked = "なんか、踊りたくなってきたなー！\r\nダンスレッスンにでも、行こうかな？"; break;
			case 8:
				picked = "…あっ、間違った。\r\nこの曲でのステップは、こうじゃなくって！"; break;
			case 9:
				picked = "ちょっとお肌が荒れてるかも？\r\nやっぱり夜更かしはダメだね～…"; break;
			case 10:
				picked = "あれ、エステって何時に予約したんだったかな…"; break;
			case 11:
				picked = "畑を見守りながら、ボイストレーニング！\r\n子守歌にもなるし、一石二鳥かも！"; break;
			case 12:
				picked = "ぽかぽかだ～\r\n今日は暖かいなぁ～\r\n…ウトウト…"; break;
			case 13:
				picked = "そろそろ、ウィンドウショッピングにでも、行こうかなー！"; break;
			case 14:
				picked = "新しいタネ、入荷していないかなぁ～？"; break;
			case 15:
				picked = "可愛いお洋服、入荷していないかなぁ～？"; break;
			case 16:
				picked = "うーん、いい風っ！\r\n私の声よ空まで届け～！\r\n…なんちゃって！"; break;
			case 17:
				picked = "アイドルってやっぱり、決めゼリフとか考えておいた方がいいのかな～"; break;
			case 18:
				picked = "この間、私の前にライブやってた子、すっごく可愛かったな～！"; break;
			case 19:
				picked = "トレーニングとかウィンドウショッピングもいいけど、ステージを借りるお金も貯めないとなぁ～"; break;
			case 20:
				picked = "そういえば、ライブでたまーに、不思議なタネをくれる人がいるって聞いたなぁ～"; break;
			}
		}
		return picked;
	}

	/// <summary>
	/// 動画再生ボタンの表示状態を動画再生インターバルから判定する
	/// </summary>
	private void SetAdsStatus()
	{
		// An empty stored timestamp lights the indicator at once, and no check is scheduled.
		string strSavedDate = PlayerPrefs.GetString(CommonFunction.C_SaveKey_AdsDt);
		if (string.IsNullOrEmpty(strSavedDate)) {
			// 再生記録がないため、表示
			this.SetInformationState(Information_Bonus, true);
			return;
		}

		System.DateTime recDate = this.GetSavedDate(strSavedDate);
		// A date in DateTime.MinValue's year is replaced with the current time and saved, so the
		// interval restarts from now and polling continues.
		if (recDate.Year == System.DateTime.MinValue.Year) {
			string nowDate = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
			PlayerPrefs.SetString(CommonFunction.C_SaveKey_AdsDt, nowDate);
			PlayerPrefs.Save();

			this.crtnAds = this.StartCoroutine(this.SetAdsStatusRoutine());
			return;
		}
		System.TimeSpan dateDif = System.DateTime.Now - recDate;
		// Elapsed seconds since the stored time. At or past C_Ads_CheckSecond the indicator lights
		// and polling stops, since no routine is scheduled on that path; below it, another check
		// is scheduled. Example: a stamp 300 seconds old and below the threshold is checked again
		// 60 seconds later.
		float dif = CommonFunction.ToFloat(dateDif.TotalSeconds);

		if (dif >= CommonFunction.C_Ads_CheckSecond) { // 20min
			// 20分おきに表示
			this.SetInformationState(Information_Bonus, true);
			return;
		}

		// 再生してから20分おきの判定
		this.crtnAds = this.StartCoroutine(this.SetAdsStatusRoutine());
	}
	private IEnumerator SetAdsStatusRoutine()
	{
		// 待機のみ
		yield return new WaitForSeconds(60f);
		// A single delayed re-check. SetAdsStatus decides whether to schedule the next one, and
		// callers keep this routine's handle in crtnAds so Update can stop it.
		this.SetAdsStatus();
	}


#endregion

}
