using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public partial class HomeManager : ManagerBase 
{
	/// <summary>
	/// Closes the equip confirm panel without doing anything else.
	/// </summary>
	public void OnEquipConfirm_CancelButton_Clicked()
	{
		PlaySE (CommonFunction.EffectNo.cancel);
		objHomeControls.objEquipConfirm.SetActive (false);
	}

	/// <summary>
	/// Toggles the status area: a visible equip area means the status area is currently collapsed,
	/// so the click expands it, otherwise it collapses it; each direction plays its own sound.
	/// </summary>
	public void OnHome_StatusButton_Clicked()
	{
		if (objHomeControls.objEquipArea.activeSelf) {
			PlaySE (CommonFunction.EffectNo.button);
			ExpandStatusArea ();
		} else {
			PlaySE (CommonFunction.EffectNo.cancel);
			ShrinkStatusArea ();
		}
	}

	/// <summary>
	/// Expand and shrink are mirror images; each shows one of the equip area and the three
	/// Voice/Visual/Dance upgrade rows (with labels) and hides the other.
	/// </summary>
	private void ExpandStatusArea()
	{
		objHomeControls.objStatusArea.DoExpand ();

		objHomeControls.objEquipArea.SetActive (false);
		objHomeControls.objStatusUpArea_Voice.SetActive (true);
		objHomeControls.objStatusUpArea_Voice_lbl.SetActive (true);
		objHomeControls.objStatusUpArea_Visual.SetActive (true);
		objHomeControls.objStatusUpArea_Visual_lbl.SetActive (true);
		objHomeControls.objStatusUpArea_Dance.SetActive (true);
		objHomeControls.objStatusUpArea_Dance_lbl.SetActive (true);

		// The size copy and cost labels run 0.2 seconds later through Invoke, which finds the
		// method by its string name, so renaming ExpandStatusAreaInvoke silently stops this step.
		Invoke ("ExpandStatusAreaInvoke", 0.2f);
	}

	private void ExpandStatusAreaInvoke()
	{
		// Cost arguments are (ability 1 = Voice, 2 = Visual, 3 = Dance; currency 1 = Or money, 2 =
		// Seed); "##,##0" groups thousands, so 12345 shows as "12,345" and 0 as "0".
		CommonFunction.CopySize (objHomeControls.tranStatusExpand.gameObject, objHomeControls.objStatusArea.gameObject, null);
		objHomeControls.txtStatusArea_Voice_Or.text = CommonFunction.GetStatusUpCost (myCommonManager, 1, 1).ToString ("##,##0");
		objHomeControls.txtStatusArea_Voice_Seed.text = CommonFunction.GetStatusUpCost (myCommonManager, 1, 2).ToString ("##,##0");
		objHomeControls.txtStatusArea_Visual_Or.text = CommonFunction.GetStatusUpCost (myCommonManager, 2, 1).ToString ("##,##0");
		objHomeControls.txtStatusArea_Visual_Seed.text = CommonFunction.GetStatusUpCost (myCommonManager, 2, 2).ToString ("##,##0");
		objHomeControls.txtStatusArea_Dance_Or.text = CommonFunction.GetStatusUpCost (myCommonManager, 3, 1).ToString ("##,##0");
		objHomeControls.txtStatusArea_Dance_Seed.text = CommonFunction.GetStatusUpCost (myCommonManager, 3, 2).ToString ("##,##0");
	}

	/// <summary>
	/// Unlike expanding, collapsing clears the cost labels and applies the shrink size at once,
	/// with no delay.
	/// </summary>
	private void ShrinkStatusArea()
	{
		objHomeControls.objStatusArea.DoShrink ();

		objHomeControls.objEquipArea.SetActive (true);
		objHomeControls.objStatusUpArea_Voice.SetActive (false);
		objHomeControls.objStatusUpArea_Voice_lbl.SetActive (false);
		objHomeControls.objStatusUpArea_Visual.SetActive (false);
		objHomeControls.objStatusUpArea_Visual_lbl.SetActive (false);
		objHomeControls.objStatusUpArea_Dance.SetActive (false);
		objHomeControls.objStatusUpArea_Dance_lbl.SetActive (false);

		objHomeControls.txtStatusArea_Voice_Or.text = string.Empty;
		objHomeControls.txtStatusArea_Voice_Seed.text = string.Empty;
		objHomeControls.txtStatusArea_Visual_Or.text = string.Empty;
		objHomeControls.txtStatusArea_Visual_Seed.text = string.Empty;
		objHomeControls.txtStatusArea_Dance_Or.text = string.Empty;
		objHomeControls.txtStatusArea_Dance_Seed.text = string.Empty;

		CommonFunction.CopySize (objHomeControls.tranStatusShrink.gameObject, objHomeControls.objStatusArea.gameObject, null);
	}

	/// <summary>
	/// modeKbn 1 to 3 upgrade Voice, Visual or Dance with money, and 4 to 6 the same three with
	/// Seed. The value is stored in statusUpModeKbn so DoStatusUp can apply it after the confirm
	/// window.
	/// </summary>
	public void OnHome_StatusUpButton_Clicked(int modeKbn)
	{
		if (CommonManager.IsBusy)
			return;
	
		statusUpModeKbn = modeKbn;
		// Any modeKbn outside 1 to 6 keeps this price of 1 and, being below 4, is checked against
		// Money.
		long price = 1;
		if (modeKbn == 1)
			price = CommonFunction.GetStatusUpCost (myCommonManager, 1, 1);
		if (modeKbn == 2)
			price = CommonFunction.GetStatusUpCost (myCommonManager, 2, 1);
		if (modeKbn == 3)
			price = CommonFunction.GetStatusUpCost (myCommonManager, 3, 1);
		if (modeKbn == 4)
			price = CommonFunction.GetStatusUpCost (myCommonManager, 1, 2);
		if (modeKbn == 5)
			price = CommonFunction.GetStatusUpCost (myCommonManager, 2, 2);
		if (modeKbn == 6)
			price = CommonFunction.GetStatusUpCost (myCommonManager, 3, 2);

		// The balance is checked here, before confirming, so the confirm window only opens when
		// the player can pay at the current price.
		if (modeKbn < 4) {
			if (myCommonManager.myStatus.Money < price) {
				PlaySE (CommonFunction.EffectNo.button);
				ShowConfirmWindow ("オルが不足しています。");
				return;
			}
		} else {
			if (myCommonManager.myStatus.Seed < price) {
				PlaySE (CommonFunction.EffectNo.button);
				ShowConfirmWindow ("不思議なタネが不足しています。");
				return;
			}
		}
		string msg = string.Empty;
		
		if (modeKbn == 1 || modeKbn == 4)
			msg = "ボイストレーニングをしますか？";
		if (modeKbn == 2 || modeKbn == 5)
			msg = "エステサロンへ行きますか？";
		if (modeKbn == 3 || modeKbn == 6)
			msg = "ダンスレッスンを受けますか？";
		PlaySE (CommonFunction.EffectNo.button);

		// Seed costs are shown as a plain count, while money costs use thousands grouping.
		if (modeKbn >= 4)
			ShowConfirmWindow (CommonFunction.ConfirmMode.StatusUp, msg + "\r\n費用 : 不思議なタネ " + price.ToString() + " 個");
		else
			ShowConfirmWindow (CommonFunction.ConfirmMode.StatusUp, msg + "\r\n費用 : " + price.ToString("##,##0") + " オル");
	}

	/// <summary>
	/// Runs after the StatusUp confirm, using statusUpModeKbn saved by
	/// OnHome_StatusUpButton_Clicked. If either flag is set it yields a single frame and then
	/// carries on, since there is no loop.
	/// </summary>
	private IEnumerator DoStatusUp()
	{
		if (CommonManager.IsUpdatingData || CommonManager.IsBusy)
			yield return null;

		CommonManager.IsBusy = true;
		CommonManager.IsUpdatingData = true;

		// Random.Range with int arguments excludes the upper bound, so rnd is 1 to 10, and only 9
		// or 10 give +2: a 2-in-10 chance of a double gain.
		int upVal = 1;
		int rnd = UnityEngine.Random.Range (1, 11);
		if (rnd > 8)
			upVal = 2;

		// The cost is recomputed from the current status, not taken from the confirm message,
		// using the same mode-to-argument mapping as the click handler.
		long cost = 1;
		if (statusUpModeKbn == 1)
			cost = CommonFunction.GetStatusUpCost (myCommonManager, 1, 1);
		if (statusUpModeKbn == 2)
			cost = CommonFunction.GetStatusUpCost (myCommonManager, 2, 1);
		if (statusUpModeKbn == 3)
			cost = CommonFunction.GetStatusUpCost (myCommonManager, 3, 1);
		if (statusUpModeKbn == 4)
			cost = CommonFunction.GetStatusUpCost (myCommonManager, 1, 2);
		if (statusUpModeKbn == 5)
			cost = CommonFunction.GetStatusUpCost (myCommonManager, 2, 2);
		if (statusUpModeKbn == 6)
			cost = CommonFunction.GetStatusUpCost (myCommonManager, 3, 2);

		// Modes 4 and above pay in Seed and the rest in Money; the balance is not checked again
		// here.
		if (statusUpModeKbn >= 4)
			myCommonManager.myStatus.Seed -= cost;
		else
			myCommonManager.myStatus.Money -= cost;

		Transform tran = null;
		// Each branch raises the ability by upVal, counts one more upgrade in the matching *Cnt
		// field, and keeps that ability's text transform as the anchor for the floating "+N"
		// label.
		if (statusUpModeKbn == 1 || statusUpModeKbn == 4) {
			myCommonManager.myStatus.VoiceAbility += upVal;
			myCommonManager.myStatus.VoiceAbilityCnt += 1;
			tran = objHomeControls.txtVoice.gameObject.transform;
			CheckTutorial (CommonFunction.TutorialCd.Serif8);
		}
		if (statusUpModeKbn == 2 || statusUpModeKbn == 5) {
			myCommonManager.myStatus.VisualAbility += upVal;
			myCommonManager.myStatus.VisualAbilityCnt += 1;
			tran = objHomeControls.txtVisual.gameObject.transform;
		}
		if (statusUpModeKbn == 3 || statusUpModeKbn == 6) {
			myCommonManager.myStatus.DanceAbility += upVal;
			myCommonManager.myStatus.DanceAbilityCnt += 1;
			tran = objHomeControls.txtDance.gameObject.transform;
		}

		// Cost and gain are saved together in a single status record update.
		myDBManager.UpdateRecord (myCommonManager.myStatus);

		PlaySE (CommonFunction.EffectNo.shine);
	
		// The UI refresh happens one frame after the save.
		yield return null;

		ChangedMoney ();
		ShowHomeStatus (false);
		// These labels are recomputed from the updated status, so the expanded area shows the
		// price of the next upgrade.
		objHomeControls.txtStatusArea_Voice_Or.text = CommonFunction.GetStatusUpCost (myCommonManager, 1, 1).ToString ("##,##0");
		objHomeControls.txtStatusArea_Voice_Seed.text = CommonFunction.GetStatusUpCost (myCommonManager, 1, 2).ToString ("##,##0");
		objHomeControls.txtStatusArea_Visual_Or.text = CommonFunction.GetStatusUpCost (myCommonManager, 2, 1).ToString ("##,##0");
		objHomeControls.txtStatusArea_Visual_Seed.text = CommonFunction.GetStatusUpCost (myCommonManager, 2, 2).ToString ("##,##0");
		objHomeControls.txtStatusArea_Dance_Or.text = CommonFunction.GetStatusUpCost (myCommonManager, 3, 1).ToString ("##,##0");
		objHomeControls.txtStatusArea_Dance_Seed.text = CommonFunction.GetStatusUpCost (myCommonManager, 3, 2).ToString ("##,##0");

		// Spawns a floating "+1" or "+2" counter at the upgraded stat's label, keeping it in
		// stsUpObj. An instance without a LiveCounter component is destroyed right away.
		GameObject objPrefab = Resources.Load<GameObject> ("control/LiveCounterObjects");
		if (objPrefab != null) {
			GameObject obj = Instantiate<GameObject> (objPrefab, objHomeControls.objSubWindow_Home.transform);
			stsUpObj = obj.GetComponent <LiveCounter> ();
			if (stsUpObj != null) {
				stsUpObj.SetText ("+" + upVal.ToString ());
				obj.transform.position = new Vector3 (tran.position.x, tran.position.y, tran.position.z);
				obj.SetActive (true);
			}else
				Destroy (obj);
		}
		
		InitializeConfirmControls ();
		CommonManager.IsUpdatingData = false;
		CommonManager.IsBusy = false;
	}

	/// <summary>
	/// Uses one item: it starts or restarts the item's EUSING timer at 3600 (OddSec), removes one
	/// of that item from the inventory, then refreshes the using-item display and recalculates
	/// status.
	/// </summary>
	private IEnumerator DoUseItem(int itemCd)
	{
		if (CommonManager.IsUpdatingData || CommonManager.IsBusy)
			yield return null;
		CommonManager.IsBusy = true;
		CommonManager.IsUpdatingData = true;

		List<EUSING> eUsings = myCommonManager.myTStatus.usingItem;
		EUSING eUsing = null;
		// Find returns null when no entry has this ItemCd; an entry whose ItemCd is 0 is also
		// treated as absent and a new record is inserted.
		if (eUsings != null && eUsings.Count > 0)
			eUsing = eUsings.Find (delegate (EUSING val) {
				return val.ItemCd == itemCd;
			});

		if (eUsing == null || (eUsing != null && eUsing.ItemCd == 0)) {
			eUsing = new EUSING ();
			eUsing.ItemCd = itemCd;
			eUsing.OddSec = 3600;
			myCommonManager.myTStatus.usingItem.Add (eUsing);
			myDBManager.InsertRecord (eUsing);
		}else {
			eUsing.OddSec = 3600;
			myDBManager.ExexuteNonQuery (" update EUSING set OddSec = " + eUsing.OddSec.ToString () + " where ItemCd = " + itemCd.ToString () + " ");
		}

		// DeleteDatas is started as a separate coroutine and this one polls
		// isProcessingDeleteDatas every frame until it is false again.
		isProcessingDeleteDatas = true;
		StartCoroutine (DeleteDatas (itemCd, 1));
		while (isProcessingDeleteDatas)
			yield return null;

		OnItemList_UsedItem(itemCd);

		PlaySE (CommonFunction.EffectNo.put);
		SaveFarmStateCore ();
		SetUsingItem ();
		RecalcStatus ();
		InitializeConfirmControls ();

		CommonManager.IsUpdatingData = false;
		CommonManager.IsBusy = false;
	}

	/// <summary>
	/// Opens the sale window: it positions the sub-window and the item list inside the sale panel,
	/// then waits, polling every 0.01 seconds, until SetAndDisplayItemListData clears
	/// isProcessing_SetAndDisplayItemListData.
	/// </summary>
	private IEnumerator ShowSaleWindow()
	{
		yield return null;
		CommonFunction.CopySize (objSubWindowControls.objSubWindowPos_Sale, objSubWindowControls.objSubWindow_Parent, null);
		CommonFunction.CopySize (objSaleControls.objSubWindowPos_ItemList, objSubWindowControls.objSubWindow_ItemList, objSaleControls.objSubWindow_Sale.transform);

		objSubWindowControls.objSubWindow_ItemList.SetActive (true);
		isProcessing_SetAndDisplayItemListData = true;
		StartCoroutine (SetAndDisplayItemListData (ItemListShowMode.Sale, ItemListDisplayMode.All, ItemListOrderMode.GetDate, 6, false));
		while (isProcessing_SetAndDisplayItemListData)
			yield return new WaitForSeconds (0.01f);

		// The totals are reset only after the list has loaded, so the labels start at zero items
		// and 0 Or.
		ClearSaleWindow ();
		objSaleControls.objSubWindow_Sale.SetActive (true);
		objSubWindowControls.txtSubWindowTitle.text = "出荷をする";
		myCommonManager.ShowTutorialWindow (CommonFunction.TutorialCd.Sale, objCommonControls.tranLastCanvas, this);

		CommonManager.IsReadyDisplay = true;
	}

	/// <summary>
	/// Resets the displayed count and price and the salePrice field that ToSaleRoutine later adds
	/// to Money.
	/// </summary>
	private void ClearSaleWindow()
	{
		objSaleControls.txtSelNum.text = "0 個のアイテムを選択しています";
		objSaleControls.txtPrice.text = "0 オル";
		salePrice = 0;
	}

	/// <summary>
	/// Recomputes salePrice from every TITEM with SelNum &gt; 0. Coupon items add no price
	/// themselves; each one raises a bonus rate instead.
	/// </summary>
	private void OnSaleItemChanged()
	{
		long totalNum = 0;

		ClearSaleWindow ();

		if (objItemListControls.tListAll != null && objItemListControls.tListAll.Count > 0) {
			List<TITEM> objs = objItemListControls.tListAll.FindAll (delegate (TITEM val) {
				return val.SelNum > 0;
			});
			if (objs == null)
				objs = new List<TITEM> ();

			float nagareRate = 0f;
			float redRate = myCommonManager.myTStatus.ReduceRate;
			for (int i = 0; i < objs.Count; i++) {
				long SelNum = objs [i].SelNum;
				RITEM recRITEM = objs [i].recRITEM;

				// Example: two ordinary items priced at 500 each after GetPrice, plus one 10%
				// coupon and two 5% coupons, give salePrice 1000 and nagareRate 0.10 + 0.10 =
				// 0.20.
				switch (recRITEM.ItemCd) {
				case (int)CommonFunction.ItemCdEnum.PriceUpCoupon_5:
					nagareRate += 0.05f * SelNum;
					break;
				case (int)CommonFunction.ItemCdEnum.PriceUpCoupon_10:
					nagareRate += 0.10f * SelNum;
					break;
				case (int)CommonFunction.ItemCdEnum.PriceUpCoupon_15:
					nagareRate += 0.15f * SelNum;
					break;
				default:
					// The stored item price goes through GetPrice with the player's PriceRate and
					// is then multiplied by the selected quantity.
					salePrice += CommonFunction.GetPrice (recRITEM.Price, myCommonManager.myTStatus.PriceRate) * SelNum;
					break;
				}

				totalNum += SelNum;
			}

			// The coupon bonus is applied once to the summed price: 1000 * 0.20 = 200, so the
			// total is 1200. Math.Round defaults to rounding halves to the even neighbor.
			if (nagareRate >= 0)
				salePrice = salePrice + (long)Math.Round ((double)salePrice * nagareRate);
		}

		objSaleControls.txtSelNum.text = totalNum.ToString() + " 個のアイテムを選択しています";
		objSaleControls.txtPrice.text = salePrice.ToString("##,##0") + " オル";
	}

	/// <summary>
	/// Selects every listed item: each entry's SelNum is set to its recEITEM.SeqNo, and only the
	/// item list currently in use (itemList1 or itemList2) is told to show its maximum.
	/// </summary>
	public void OnSale_SelAllButton_Clicked()
	{
		PlaySE (CommonFunction.EffectNo.button, 1);

		if (objItemListControls.tListAll != null && objItemListControls.tListAll.Count > 0) {
			for (int i = 0; i < objItemListControls.tListAll.Count; i++) {
				objItemListControls.tListAll [i].SelNum = objItemListControls.tListAll [i].recEITEM.SeqNo;
			}
		}
		if (objItemListControls.isUsing1) {
			foreach (HomeItem val in objItemListControls.itemList1) {
				val.NumToMax ();
			}
		} else {
			foreach (HomeItem val in objItemListControls.itemList2) {
				val.NumToMax ();
			}
		}

		OnSaleItemChanged ();
	}

	/// <summary>
	/// Clears every selection in the data and in the list in use, then recalculates the totals back
	/// to zero.
	/// </summary>
	public void OnSale_ReleaseAllButton_Clicked()
	{
		PlaySE (CommonFunction.EffectNo.button, 1);

		if (objItemListControls.tListAll != null && objItemListControls.tListAll.Count > 0) {
			for (int i = 0; i < objItemListControls.tListAll.Count; i++) {
				objItemListControls.tListAll [i].SelNum = 0;
			}
		}
		if (objItemListControls.isUsing1) {
			foreach (HomeItem val in objItemListControls.itemList1) {
				val.NumToZero ();
			}
		} else {
			foreach (HomeItem val in objItemListControls.itemList2) {
				val.NumToZero ();
			}
		}

		OnSaleItemChanged ();
	}

	/// <summary>
	/// Only opens the Sale confirm when at least one item has SelNum &gt; 0; otherwise it asks the
	/// player to select items.
	/// </summary>
	public void OnSale_DecideButton_Clicked()
	{
		PlaySE (CommonFunction.EffectNo.button, 1);
		bool isExistSelItem = false;
		if (objItemListControls.tListAll != null && objItemListControls.tListAll.Count > 0) {
			List<TITEM> objs = objItemListControls.tListAll.FindAll (delegate (TITEM val) {
				return val.SelNum > 0;
			});
			if (objs != null && objs.Count > 0)
				isExistSelItem = true;
		}

		if (isExistSelItem)
			ShowConfirmWindow (CommonFunction.ConfirmMode.Sale);
		else
			ShowConfirmWindow ("アイテムを選択して下さい。");
	}

	/// <summary>
	/// Unlike the other coroutines here, this one loops every frame until IsUpdatingData is false
	/// before taking both flags.
	/// </summary>
	private IEnumerator ToSaleRoutine()
	{
		PlaySE (CommonFunction.EffectNo.button, 1);

		while (CommonManager.IsUpdatingData)
			yield return null;
		
		CommonManager.IsBusy = true;
		CommonManager.IsUpdatingData = true;

		if (objItemListControls.tListAll != null && objItemListControls.tListAll.Count > 0) {
			List<TITEM> selList = objItemListControls.tListAll.FindAll (delegate (TITEM val) {
				return val.SelNum > 0;
			});
			if (selList == null)
				selList = new List<TITEM> ();

			// Selected items are deleted one at a time; each DeleteDatas call must finish, shown
			// by isProcessingDeleteDatas turning false, before the next starts.
			for (int i = 0; i < selList.Count; i++) {
				long selNum = selList [i].SelNum;
				RITEM rRec = selList [i].recRITEM;
				isProcessingDeleteDatas = true;
				StartCoroutine (DeleteDatas (rRec.ItemCd, selNum, selList [i].recEITEM));
				while (isProcessingDeleteDatas)
					yield return null;
			}
		}

		CheckTutorial (CommonFunction.TutorialCd.Serif5);

		// Adds the total computed by the last OnSaleItemChanged call, not a fresh recomputation.
		myCommonManager.myStatus.Money += salePrice;
		myDBManager.UpdateRecord (myCommonManager.myStatus);
		ChangedMoney ();

		yield return null;

		InitializeConfirmControls ();

		CommonManager.IsUpdatingData = false;
		CommonManager.IsBusy = false;

		// After a sale, all windows close, the previous action mode is remembered, and the screen
		// returns to Farm mode with the button bar enabled.
		HideAllWindows ();

		CommonManager.PrevActionMode = CommonManager.NowActionMode;
		CommonManager.NowActionMode = CommonFunction.ActionMode.Farm;
		SetButtonBarEnable (true);

		PlaySE (CommonFunction.EffectNo.shop, 2);
	}

	/// <summary>
	/// Opens the live window. The cost title says the first live is free until the Serif9 tutorial
	/// has been viewed, which matches GetLiveCost returning 0 until then.
	/// </summary>
	private IEnumerator ShowLiveWindow()
	{
		yield return null;
		CommonFunction.CopySize (objSubWindowControls.objSubWindowPos_Live, objSubWindowControls.objSubWindow_Parent, null);
		objLiveControls.objSubWindow_Live.SetActive (true);

		objSubWindowControls.txtSubWindowTitle.text = "ライブをする";
		myCommonManager.ShowTutorialWindow (CommonFunction.TutorialCd.Live, objCommonControls.tranLastCanvas, this);

		ClearLiveWindow ();

		if (!myCommonManager.IsViewedTutorial (CommonFunction.TutorialCd.Serif9))
			objLiveControls.txtCostTitle.text = "ライブ費用 - 初回無料";
		else
			objLiveControls.txtCostTitle.text = "ライブ費用";

		// OnLiveWindow_ChangedValue plays its sound only once this flag is set, which happens
		// after ClearLiveWindow has reset the rehearsal toggle.
		CommonManager.IsReadyDisplay = true;
	}

	/// <summary>
	/// Starts at the player's StoryNo, or 1 when StoryNo is 1 or less, turns rehearsal off, and
	/// shows the cost and rank for that stage.
	/// </summary>
	private void ClearLiveWindow()
	{
		objLiveControls.StageNo = 1;
		if (myCommonManager.myStatus.StoryNo > 1)
			objLiveControls.StageNo = myCommonManager.myStatus.StoryNo;

		// The stage equal to C_LastStage_No2 is labelled "Special" instead of its level number;
		// the same rule is repeated in ChangeLiveStage and OnLiveWindow_ChangedValue.
		if (objLiveControls.StageNo == CommonFunction.C_LastStage_No2)
			objLiveControls.txtStageLevel.text = "Special";
		else
			objLiveControls.txtStageLevel.text = "レベル" + objLiveControls.StageNo.ToString ();
		objLiveControls.tglRehearsal.isOn = false;

		objLiveControls.txtCost.text = GetLiveCost (objLiveControls.StageNo).ToString ("##,##0") + " オル";
		objLiveControls.txtRank.text = CommonFunction.GetRankName (myCommonManager.myStatus.StoryNo);
	}

	/// <summary>
	/// Before the Serif9 tutorial is viewed, every stage costs 0; after that the cost depends on
	/// the stage and on whether rehearsal is on.
	/// </summary>
	private long GetLiveCost(int stageNo)
	{
		if (!myCommonManager.IsViewedTutorial (CommonFunction.TutorialCd.Serif9))
			return 0;

		return CommonFunction.GetLiveCost (stageNo, objLiveControls.tglRehearsal.isOn);
	}

	public void OnLiveWindow_LiveButton_Clicked()
	{
		PlaySE (CommonFunction.EffectNo.button);
		// During the tutorial, only rehearsal mode may be confirmed.
		if (!myCommonManager.IsViewedTutorial (CommonFunction.TutorialCd.Serif9) && (!objLiveControls.tglRehearsal.isOn)) {
			ShowConfirmWindow ("チュートリアル中のため、\r\nリハーサルモードを選んでください。");
			return;
		}

		ShowConfirmWindow (CommonFunction.ConfirmMode.Live);
	}

	public void OnLiveWindow_PrevButton_Clicked()
	{
		ChangeLiveStage (true);
	}

	public void OnLiveWindow_NextButton_Clicked()
	{
		ChangeLiveStage (false);
	}

	/// <summary>
	/// Cycles StageNo through 1..StoryNo with wrap-around. With StoryNo 3, Next from 3 goes to 1,
	/// and Prev from 1 goes to 0 and wraps to 3. Stage changes are locked until Serif9 has been
	/// viewed.
	/// </summary>
	private void ChangeLiveStage(bool isPrev)
	{
		if (!myCommonManager.IsViewedTutorial (CommonFunction.TutorialCd.Serif9))
			return;

		if (isPrev) {
			objLiveControls.StageNo -= 1;
			if (objLiveControls.StageNo <= 0)
				objLiveControls.StageNo = myCommonManager.myStatus.StoryNo;
		}
		if (!isPrev) {
			objLiveControls.StageNo += 1;
			if (myCommonManager.myStatus.StoryNo < objLiveControls.StageNo)
				objLiveControls.StageNo = 1;
		}

		PlaySE (CommonFunction.EffectNo.button);

		if (objLiveControls.StageNo == CommonFunction.C_LastStage_No2)
			objLiveControls.txtStageLevel.text = "Special";
		else
			objLiveControls.txtStageLevel.text = "レベル" + objLiveControls.StageNo.ToString ();
		objLiveControls.txtCost.text = GetLiveCost (objLiveControls.StageNo).ToString ("##,##0") + " オル";
	}

	/// <summary>
	/// Called when the rehearsal toggle changes; it re-renders the stage label and the cost,
	/// because the cost depends on the toggle.
	/// </summary>
	public void OnLiveWindow_ChangedValue(bool value)
	{
		if (CommonManager.IsReadyDisplay)
			PlaySE (CommonFunction.EffectNo.button);

		if (objLiveControls.StageNo == CommonFunction.C_LastStage_No2)
			objLiveControls.txtStageLevel.text = "Special";
		else
			objLiveControls.txtStageLevel.text = "レベル" + objLiveControls.StageNo.ToString ();
		objLiveControls.txtCost.text = GetLiveCost (objLiveControls.StageNo).ToString ("##,##0") + " オル";
	}

	/// <summary>
	/// Opens the item library, first on the Library_Wig category ordered by item number, waiting
	/// for the list to load before showing the panel.
	/// </summary>
	private IEnumerator ShowLibraryWindow()
	{
		yield return null;
		CommonFunction.CopySize (objSubWindowControls.objSubWindowPos_Library, objSubWindowControls.objSubWindow_Parent, null);
		CommonFunction.CopySize (objLibraryControls.objSubWindowPos_ItemList, objSubWindowControls.objSubWindow_ItemList, objLibraryControls.objSubWindow_Library.transform);

		objSubWindowControls.objSubWindow_ItemList.SetActive (true);
		isProcessing_SetAndDisplayItemListData = true;
		StartCoroutine (SetAndDisplayItemListData (ItemListShowMode.Library_Wig, ItemListDisplayMode.All, ItemListOrderMode.ItemNo, 8, false));
		while (isProcessing_SetAndDisplayItemListData)
			yield return new WaitForSeconds (0.01f);

		objLibraryControls.objSubWindow_Library.SetActive (true);
		objSubWindowControls.txtSubWindowTitle.text = "アイテム図鑑";

		CommonManager.IsReadyDisplay = true;
	}

	/// <summary>
	/// Each category button reloads the library list with its own ItemListShowMode and otherwise
	/// the same arguments. The coroutine is started but not awaited.
	/// </summary>
	public void OnLibrary_SeedButton_Clicked()
	{
		StartCoroutine(SetAndDisplayItemListData (ItemListShowMode.Library_Seed,  ItemListDisplayMode.All, ItemListOrderMode.ItemNo, 8, true));
	}

	public void OnLibrary_YasaiButton_Clicked()
	{
		StartCoroutine(SetAndDisplayItemListData (ItemListShowMode.Library_Yasai,  ItemListDisplayMode.All, ItemListOrderMode.ItemNo, 8, true));
	}

	public void OnLibrary_OtherButton_Clicked()
	{
		StartCoroutine(SetAndDisplayItemListData (ItemListShowMode.Library_Item,  ItemListDisplayMode.All, ItemListOrderMode.ItemNo, 8, true));
	}

	public void OnLibrary_WigButton_Clicked()
	{
		StartCoroutine(SetAndDisplayItemListData (ItemListShowMode.Library_Wig,  ItemListDisplayMode.All, ItemListOrderMode.ItemNo, 8, true));
	}

	public void OnLibrary_EyeButton_Clicked()
	{
		StartCoroutine(SetAndDisplayItemListData (ItemListShowMode.Library_Eye,  ItemListDisplayMode.All, ItemListOrderMode.ItemNo, 8, true));
	}

	public void OnLibrary_WearButton_Clicked()
	{
		StartCoroutine(SetAndDisplayItemListData (ItemListShowMode.Library_Wear,  ItemListDisplayMode.All, ItemListOrderMode.ItemNo, 8, true));
	}

	public void OnLibrary_BottomsButton_Clicked()
	{
		StartCoroutine(SetAndDisplayItemListData (ItemListShowMode.Library_Bottoms,  ItemListDisplayMode.All, ItemListOrderMode.ItemNo, 8, true));
	}

	public void OnLibrary_ShoesButton_Clicked()
	{
		StartCoroutine(SetAndDisplayItemListData (ItemListShowMode.Library_Shoes,  ItemListDisplayMode.All, ItemListOrderMode.ItemNo, 8, true));
	}

	/// <summary>
	/// Opens the grow window. Until the Serif4 tutorial is viewed, options 1 to 3 are disabled and
	/// option 4 is marked as free the first time.
	/// </summary>
	private IEnumerator ShowGrowWindow()
	{
		yield return null;
		CommonFunction.CopySize (objSubWindowControls.objSubWindowPos_Grow, objSubWindowControls.objSubWindow_Parent, null);

		objGrowControls.objSubWindow_Grow.SetActive (true);
		if (myCommonManager.IsViewedTutorial (CommonFunction.TutorialCd.Serif4)) {
			objGrowControls.btnGrow1.interactable = true;
			objGrowControls.btnGrow2.interactable = true;
			objGrowControls.btnGrow3.interactable = true;
			objGrowControls.txtGrow4.text = "残り時間 90％ 短縮";
		} else {
			objGrowControls.btnGrow1.interactable = false;
			objGrowControls.btnGrow2.interactable = false;
			objGrowControls.btnGrow3.interactable = false;
			objGrowControls.txtGrow4.text = "残り時間 90％ 短縮　<color=blue>初回無料！</color>";
		}
			
		objSubWindowControls.txtSubWindowTitle.text = "成長をうながす";

		CommonManager.IsReadyDisplay = true;
	}

	/// <summary>
	/// val 1 to 4 selects a grow option, and after the tutorial its Seed cost is val itself. The
	/// checks run in order: busy state, a readable current time, at least one growing seed, then
	/// the Seed balance.
	/// </summary>
	public void OnGrow_GrowButton_Clicked(int val)
	{
		if (CommonManager.IsBusy)
			return;
		
		PlaySE (CommonFunction.EffectNo.button);

		int year = CommonFunction.GetNowDate ().Year;
		// A year equal to DateTime.MinValue's is the sign that GetNowDate has no real time, so
		// growth cannot be checked.
		if (year == DateTime.MinValue.Year) {
			ShowConfirmWindow ("現在の時刻を取得できていないため、\r\n成長を確認できません。\r\n設定を確認し、アプリを再起動して下さい。");
			return;
		}

		bool isEnabled = false;
		if (objFarmControls.itemList != null && objFarmControls.itemList.Count > 0) {
			for (int i = 0; i < objFarmControls.itemList.Count; i++) {
				TSEED item = objFarmControls.itemList [i].GetItem ();
				// A farm slot counts only if it is available, not yet ready to harvest (CanGet
				// false), and holds a seed with an ESEED record.
				if (objFarmControls.itemList [i].IsAvailable && !objFarmControls.itemList [i].CanGet && item != null && item.recESEED != null) {
					isEnabled = true;
					break;
				}
			}
		}

		if (!isEnabled) {
			ShowConfirmWindow ("タネが植えられていません。");
			return;
		}

		// Before Serif4 has been viewed the Seed balance is not checked, matching the free first
		// use.
		if (myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif4) && myCommonManager.myStatus.Seed < val) {
			ShowConfirmWindow ("不思議なタネが足りません。");
			return;
		}

		if (val == 1)
			ShowConfirmWindow (CommonFunction.ConfirmMode.GrowSeed_1);
		if (val == 2)
			ShowConfirmWindow (CommonFunction.ConfirmMode.GrowSeed_2);
		if (val == 3)
			ShowConfirmWindow (CommonFunction.ConfirmMode.GrowSeed_3);
		if (val == 4)
			ShowConfirmWindow (CommonFunction.ConfirmMode.GrowSeed_4);
	}

	/// <summary>
	/// Runs after the GrowSeed confirm. skipRate is the fraction of remaining grow time removed (1:
	/// 15%, 2: 35%, 3: 60%, 4: 90%), and it is applied to every farm slot.
	/// </summary>
	private IEnumerator DoGrowSeed(int val)
	{
		if (CommonManager.IsUpdatingData || CommonManager.IsBusy)
			yield return null;

		CommonManager.IsBusy = true;
		CommonManager.IsUpdatingData = true;

		float skipRate = 0;
		if (val == 1)
			skipRate = 0.15f;
		if (val == 2)
			skipRate = 0.35f;
		if (val == 3)
			skipRate = 0.60f;
		if (val == 4)
			skipRate = 0.90f;

		for (int i = 0; i < objFarmControls.itemList.Count; i++) {
			objFarmControls.itemList [i].SkipGrowTime (skipRate);
		}

		// The current time is saved under C_SaveKey_OutDt and the farm state is saved only when
		// CommonManager.myRealTime holds a real date.
		if (CommonManager.myRealTime.Year != DateTime.MinValue.Year) {
			string nowDate = CommonFunction.GetNowDate().ToString ("yyyy-MM-dd-HH-mm-ss");
			PlayerPrefs.SetString (CommonFunction.C_SaveKey_OutDt, nowDate);
			PlayerPrefs.Save ();
			SaveFarmState ();
		}

		// The first use only marks the Serif4 tutorial and costs nothing; later uses deduct val
		// Seeds and save the status.
		if (!myCommonManager.IsViewedTutorial (CommonFunction.TutorialCd.Serif4))
			CheckTutorial (CommonFunction.TutorialCd.Serif4);
		else {
			myCommonManager.myStatus.Seed -= val;
			myDBManager.UpdateRecord (myCommonManager.myStatus);
		}

		PlaySE (CommonFunction.EffectNo.shine);
		ChangedMoney ();
		InitializeConfirmControls ();

		// Closes all windows and returns to Farm mode, the same as after a sale, then releases
		// both flags.
		HideAllWindows ();

		CommonManager.PrevActionMode = CommonManager.NowActionMode;
		CommonManager.NowActionMode = CommonFunction.ActionMode.Farm;
		SetButtonBarEnable (true);
	
		CommonManager.IsUpdatingData = false;
		CommonManager.IsBusy = false;
	}
}
