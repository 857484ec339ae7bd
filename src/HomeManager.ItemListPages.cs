/*
 * Builds, pages and animates the home screen's item list window. SetItemListDatas is a coroutine
 * that loads rows for one show mode: owned items through GetEITEMList, or every master item of one
 * category for the library modes. It wraps the rows into TITEM objects through an ExtractToTITEM
 * overload and stores the display and order modes the window offers. ShowItemListData_OnePage then
 * filters objItemListControls.tListAll by display mode, sorts it, cuts out the page given by
 * nowPage and fills one of two sets of HomeItem slots. Paging fills the hidden set, flips isUsing1
 * and slides the two frames with iTween, while ClearItemListWindow returns everything to frame 1
 * with page 0.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class HomeManager : ManagerBase
{
	// 全ItemリストをControlの個数に合わせてページング化
	private void ShowItemListData_OnePage()
	{
		// Two slot sets exist, one per frame, so the parameterless overload redraws whichever set
		// is currently shown and keeps the stored control count and modes.
		if (objItemListControls.isUsing1)
		{
			ShowItemListData_OnePage(objItemListControls.ctrlCount, objItemListControls.itemList1, objItemListControls.displayMode, objItemListControls.orderMode);
		}
		else
		{
			ShowItemListData_OnePage(objItemListControls.ctrlCount, objItemListControls.itemList2, objItemListControls.displayMode, objItemListControls.orderMode);
		}
	}
	/// <summary>
	/// Reads nowPage but never changes it, so the caller sets it first. With nowPage 0, as
	/// ClearItemListWindow leaves it, startIndex is negative and endIndex is -1, so no item is
	/// picked and the method returns with every slot empty and the page text "0/0".
	/// </summary>
	private void ShowItemListData_OnePage(int ctrCount, List<HomeItem> targetObjs, ItemListDisplayMode dispMode, ItemListOrderMode orderMode)
	{
		//全アイテムの表示を削除
		for (int i = 0; i < targetObjs.Count; i++)
		{
			// Clearing every slot before filling means that slots past the last item of a short
			// page stay empty.
			targetObjs[i].Clear();
		}

		//ページ数表示を削除
		this.objItemListControls.txtPage.text = "0/0";
		// The order and display buttons are clickable only when there is more than one mode to
		// switch between, so the single-entry lists built by SetItemListDatas disable them.
		this.objItemListControls.btnOrder.interactable = this.objItemListControls.orderModeList.Count > 1;
		this.objItemListControls.btnDisplay.interactable = this.objItemListControls.displayModeList.Count > 1;

		//Itemリストの表示形態を求める
		this.objItemListControls.ctrlCount = ctrCount;
		this.objItemListControls.displayMode = dispMode;
		this.objItemListControls.orderMode = orderMode;
		this.objItemListControls.txtDisplay.text = this.GetDisplayModeName();
		this.objItemListControls.txtOrder.text = this.GetOrderModeName();

		//説明文表示を削除
		this.objItemListControls.txtDesc_Name.text = string.Empty;
		this.objItemListControls.txtDesc_Decription.text = string.Empty;

		//Itemリスト表示用データの絞り込み
		this.objItemListControls.tListFiltered = new List<TITEM>();
		// All and the default case reuse the tListAll reference itself, while every category case
		// builds a new list with FindAll that holds only rows whose master ItemKbn equals that
		// enum value.
		switch (dispMode)
		{
			case ItemListDisplayMode.All:
				this.objItemListControls.tListFiltered = this.objItemListControls.tListAll;
				break;
			case ItemListDisplayMode.Wig:
				this.objItemListControls.tListFiltered = this.objItemListControls.tListAll.FindAll(val => val.recRITEM.ItemKbn == (int)CommonFunction.ItemKbnEnum.Wig);
				break;
			case ItemListDisplayMode.Eye:
				this.objItemListControls.tListFiltered = this.objItemListControls.tListAll.FindAll(val => val.recRITEM.ItemKbn == (int)CommonFunction.ItemKbnEnum.Eye);
				break;
			case ItemListDisplayMode.Wear:
				this.objItemListControls.tListFiltered = this.objItemListControls.tListAll.FindAll(val => val.recRITEM.ItemKbn == (int)CommonFunction.ItemKbnEnum.Wear);
				break;
			case ItemListDisplayMode.Bottoms:
				this.objItemListControls.tListFiltered = this.objItemListControls.tListAll.FindAll(val => val.recRITEM.ItemKbn == (int)CommonFunction.ItemKbnEnum.Bottoms);
				break;
			case ItemListDisplayMode.Shoes:
				this.objItemListControls.tListFiltered = this.objItemListControls.tListAll.FindAll(val => val.recRITEM.ItemKbn == (int)CommonFunction.ItemKbnEnum.Shoes);
				break;
			case ItemListDisplayMode.Seed:
				this.objItemListControls.tListFiltered = this.objItemListControls.tListAll.FindAll(val => val.recRITEM.ItemKbn == (int)CommonFunction.ItemKbnEnum.Seed);
				break;
			case ItemListDisplayMode.Yasai:
				this.objItemListControls.tListFiltered = this.objItemListControls.tListAll.FindAll(val => val.recRITEM.ItemKbn == (int)CommonFunction.ItemKbnEnum.Yasai);
				break;
			case ItemListDisplayMode.Item:
				// The Item display mode matches the SpecialItem kind, not a kind named Item.
				this.objItemListControls.tListFiltered = this.objItemListControls.tListAll.FindAll(val => val.recRITEM.ItemKbn == (int)CommonFunction.ItemKbnEnum.SpecialItem);
				break;
			default:
				this.objItemListControls.tListFiltered = this.objItemListControls.tListAll;
				break;
		}
		// On an empty result maxPage keeps whatever value it had before, because it is only
		// recalculated further down.
		if (this.objItemListControls.tListFiltered == null || this.objItemListControls.tListFiltered.Count == 0)
		{
			return;
		}

		//Itemリスト表示用データの表示順を並べ替え
		List<TITEM> temp = new List<TITEM>();
		switch (orderMode)
		{
			case ItemListOrderMode.GetDate:
				// Newest acquisition time first. OrderBy in LINQ is stable, and ThenBy breaks ties
				// by ascending ItemNo, so equal times always list in the same order.
				temp.AddRange(this.objItemListControls.tListFiltered.OrderByDescending(val => val.recEITEM.GetDateTime).ThenBy(val => val.recRITEM.ItemNo));
				break;
			case ItemListOrderMode.ItemNo:
				temp.AddRange(this.objItemListControls.tListFiltered.OrderBy(val => val.recRITEM.ItemNo));
				break;
			case ItemListOrderMode.Rarelity:
				// Highest RareKbn first, with ties in ascending ItemNo.
				temp.AddRange(this.objItemListControls.tListFiltered.OrderByDescending(val => val.recRITEM.RareKbn).ThenBy(val => val.recRITEM.ItemNo));
				break;
			default:
				// An unlisted order mode keeps the filtered list as it is, in the same list
				// instance.
				temp = this.objItemListControls.tListFiltered;
				break;
		}
		this.objItemListControls.tListFiltered = temp;
		// Only in the library modes, each item's master Price is overwritten with its 1-based
		// position in the sorted list. For example, the third row after sorting gets 3. The master
		// record objects are shared with tListAll, so the value stays on them.
		if (this.objItemListControls.showMode == ItemListShowMode.Library_Seed ||
			this.objItemListControls.showMode == ItemListShowMode.Library_Yasai ||
			this.objItemListControls.showMode == ItemListShowMode.Library_Item ||
			this.objItemListControls.showMode == ItemListShowMode.Library_Wig ||
			this.objItemListControls.showMode == ItemListShowMode.Library_Eye ||
			this.objItemListControls.showMode == ItemListShowMode.Library_Wear ||
			this.objItemListControls.showMode == ItemListShowMode.Library_Bottoms ||
			this.objItemListControls.showMode == ItemListShowMode.Library_Shoes)
		{
			for (int i = 0; i < this.objItemListControls.tListFiltered.Count; i++)
			{
				TITEM val = this.objItemListControls.tListFiltered[i];
				if (val.recRITEM != null)
				{
					val.recRITEM.Price = i + 1;
				}
			}
		}
		//Itemリスト表示用データを指定ページ位置で絞り込み
		int startIndex = (this.objItemListControls.nowPage - 1) * ctrCount;
		// With nowPage 2 and 12 controls, startIndex is 12 and endIndex 23, so the page covers the
		// thirteenth to the twenty-fourth item.
		int endIndex = startIndex + ctrCount - 1;
		List<TITEM> wrkItems = new List<TITEM>();
		for (int i = startIndex; i <= endIndex; i++)
		{
			// Indexes outside the list are skipped, so a last page can be partial. With 30 items
			// and 12 controls, page 3 takes indexes 24 to 29, which is six items.
			if (0 <= i && i < this.objItemListControls.tListFiltered.Count)
			{
				wrkItems.Add(this.objItemListControls.tListFiltered[i]);
			}
		}
		// wrkItems is never null. It is empty when nowPage lies past the last page, or when
		// ctrCount is 0 because endIndex then falls below startIndex. That return also keeps the
		// division below from running with a zero count.
		if (wrkItems == null || wrkItems.Count == 0)
		{
			return;
		}

		//最大ページを求める
		float calcMaxPage = (float)this.objItemListControls.tListFiltered.Count / (float)ctrCount;
		int calcMaxPageInt = Mathf.FloorToInt(calcMaxPage);
		if (calcMaxPageInt < calcMaxPage)
		{
			calcMaxPageInt++;
		}
		this.objItemListControls.maxPage = calcMaxPageInt;

		//ページ数を表示
		this.objItemListControls.txtPage.text = this.objItemListControls.nowPage.ToString() + "/" + calcMaxPageInt.ToString();

		//Itemリスト表示
		for (int i = 0; i < wrkItems.Count; i++)
		{
			// Items beyond the number of slots in the target set are not shown, so ctrlCount is
			// expected to match the slot count.
			if (0 <= i && i < targetObjs.Count)
			{
				// ShowData fills the slot from the TITEM, and SetEquipState is called right after
				// it for every filled slot.
				targetObjs[i].ShowData(wrkItems[i]);
				targetObjs[i].SetEquipState();

				if (i == 0)
				{
					// The first filled slot of a page is selected on every redraw, including page
					// turns.
					targetObjs[i].Select();
				}
			}
		}
	}
	//Itemリストに表示するItemデータを取得する
	private IEnumerator SetItemListDatas(ItemListShowMode mode)
	{
		// Each branch yields one frame before touching the database and one after it, which
		// spreads the work over several frames. No branch returns early, so the flag at the end is
		// always cleared, and an unlisted mode leaves tListAll and both mode lists as they were.
		yield return null;
		List<EITEM> eItems = null;																//獲得Item
		List<RITEM> rItems = null;																//全Item
		// The home and shop modes load the player's owned rows as EITEM. The library modes load
		// master RITEM rows, including items never obtained.
		switch (mode) 
		{
			case ItemListShowMode.Costume:														//着替え(ホームより)用
				eItems = this.GetEITEMList(ItemListShowMode.Costume);							//着替え中(ニット帽、ボーダー、デニム、スニーカー、・・・)
				yield return null;
				// This passes a List<EITEM>, so the owned-item overload of ExtractToTITEM is used.
				this.objItemListControls.tListAll = ExtractToTITEM(eItems);
				//優先表示の順番設定
				this.objItemListControls.displayModeList = new List<ItemListDisplayMode>();
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.All);
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.Wig);
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.Eye);
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.Wear);
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.Bottoms);
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.Shoes);
				//並び順の順番設定
				this.objItemListControls.orderModeList = new List<ItemListOrderMode>();
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.GetDate);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.Rarelity);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.ItemNo);
				break;
			case ItemListShowMode.Seed:															//種(ホームより)用
				eItems = this.GetEITEMList(ItemListShowMode.Seed);								//種
				yield return null;
				this.objItemListControls.tListAll = ExtractToTITEM(eItems);
				//優先表示の順番設定
				this.objItemListControls.displayModeList = new List<ItemListDisplayMode>();
				// A single display entry leaves the display button disabled, because the check
				// requires more than one mode.
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.Seed);
				//並び順の順番設定
				this.objItemListControls.orderModeList = new List<ItemListOrderMode>();
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.GetDate);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.Rarelity);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.ItemNo);
				break;
			case ItemListShowMode.Yasai:														//野菜(ホームより)用
				eItems = this.GetEITEMList(ItemListShowMode.Yasai);								//野菜
				yield return null;
				this.objItemListControls.tListAll = ExtractToTITEM(eItems);
				//優先表示の順番設定
				this.objItemListControls.displayModeList = new List<ItemListDisplayMode>();
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.Yasai);
				//並び順の順番設定
				this.objItemListControls.orderModeList = new List<ItemListOrderMode>();
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.GetDate);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.Rarelity);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.ItemNo);
				break;
			case ItemListShowMode.Item:															//アイテム(ホームより)用
				eItems = this.GetEITEMList(ItemListShowMode.Item);								//アイテム
				yield return null;
				this.objItemListControls.tListAll = ExtractToTITEM(eItems);
				//優先表示の順番設定
				this.objItemListControls.displayModeList = new List<ItemListDisplayMode>();
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.Item);
				//並び順の順番設定
				this.objItemListControls.orderModeList = new List<ItemListOrderMode>();
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.GetDate);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.Rarelity);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.ItemNo);
				break;
			case ItemListShowMode.Field:														//フィールド(収穫より)用
				eItems = this.GetEITEMList(ItemListShowMode.Field);								//種
				yield return null;
				this.objItemListControls.tListAll = ExtractToTITEM(eItems);
				if (this.objItemListControls.tListAll != null && 0 < this.objItemListControls.tListAll.Count)
				{
					// The Field mode marks every wrapped item as draggable, and no other mode sets
					// CanDrag here.
					foreach (TITEM temp in this.objItemListControls.tListAll)
					{
						temp.CanDrag = true;
					}
				}
				//優先表示の順番設定
				this.objItemListControls.displayModeList = new List<ItemListDisplayMode>();
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.Seed);
				//並び順の順番設定
				this.objItemListControls.orderModeList = new List<ItemListOrderMode>();
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.GetDate);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.Rarelity);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.ItemNo);
				break;
			case ItemListShowMode.Hiryo:														//肥料(アイテムショップより)用
				eItems = this.GetEITEMList(ItemListShowMode.Hiryo);								//野菜,アイテム
				yield return null;
				this.objItemListControls.tListAll = ExtractToTITEM(eItems);
				if (this.objItemListControls.tListAll != null && 0 < this.objItemListControls.tListAll.Count)
				{
					foreach (TITEM temp in this.objItemListControls.tListAll)
					{
						// The Hiryo and Sale modes mark every wrapped item as selectable instead
						// of draggable.
						temp.CanSelect = true;
					}
				}
				//優先表示の順番設定
				this.objItemListControls.displayModeList = new List<ItemListDisplayMode>();
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.All);
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.Yasai);
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.Item);
				//並び順の順番設定
				this.objItemListControls.orderModeList = new List<ItemListOrderMode>();
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.GetDate);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.Rarelity);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.ItemNo);
				break;
			case ItemListShowMode.Sale:															//ふるいに掛けて(出品仕分け)用
				eItems = this.GetEITEMList(ItemListShowMode.Sale);								//野菜,リストの3つ
				yield return null;
				this.objItemListControls.tListAll = ExtractToTITEM(eItems);
				if (this.objItemListControls.tListAll != null && 0 < this.objItemListControls.tListAll.Count)
				{
					foreach (TITEM temp in this.objItemListControls.tListAll)
					{
						temp.CanSelect = true;
					}
				}
				//優先表示の順番設定
				this.objItemListControls.displayModeList = new List<ItemListDisplayMode>();
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.All);
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.Yasai);
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.Item);
				//並び順の順番設定
				this.objItemListControls.orderModeList = new List<ItemListOrderMode>();
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.GetDate);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.Rarelity);
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.ItemNo);
				break;

			case ItemListShowMode.Library_Seed:													//図鑑-種用
			case ItemListShowMode.Library_Yasai:                                                //図鑑-野菜用
			case ItemListShowMode.Library_Item:                                                 //図鑑-アイテム用
			case ItemListShowMode.Library_Wig:                                                  //図鑑-着替え(ニットキャップ)用
			case ItemListShowMode.Library_Eye:                                                  //図鑑-着替え(とまと)用
			case ItemListShowMode.Library_Wear:                                                 //図鑑-着替え(ボーダー)用
			case ItemListShowMode.Library_Bottoms:                                              //図鑑-着替え(デニム)用
			case ItemListShowMode.Library_Shoes:                                                //図鑑-着替え(スニーカーなど)用
				// Exactly one of these checks matches the mode. Each one queries the master rows
				// of a single ItemKbn, with "ItemNo" passed as the second argument.
				if (mode == ItemListShowMode.Library_Seed)
				{
					rItems = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.Seed + " ", "ItemNo");
				}
				if (mode == ItemListShowMode.Library_Yasai)
				{
					rItems = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.Yasai + " ", "ItemNo");
				}
				if (mode == ItemListShowMode.Library_Item)
				{
					rItems = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.SpecialItem + " ", "ItemNo");
				}
				if (mode == ItemListShowMode.Library_Wig)
				{
					rItems = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.Wig + " ", "ItemNo");
				}
				if (mode == ItemListShowMode.Library_Eye)
				{
					rItems = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.Eye + " ", "ItemNo");
				}
				if (mode == ItemListShowMode.Library_Wear)
				{
					rItems = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.Wear + " ", "ItemNo");
				}
				if (mode == ItemListShowMode.Library_Bottoms)
				{
					rItems = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.Bottoms + " ", "ItemNo");
				}
				if (mode == ItemListShowMode.Library_Shoes)
				{
					rItems = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.Shoes + " ", "ItemNo");
				}
				yield return null;
				// rItems is a List<RITEM>, so the master-row overload runs. SetTItemsForUnknown
				// then masks or removes the items the player has no history for, changing tListAll
				// in place.
				this.objItemListControls.tListAll = ExtractToTITEM(rItems);
				this.SetTItemsForUnknown(this.objItemListControls.tListAll);
				//優先表示の順番設定
				this.objItemListControls.displayModeList = new List<ItemListDisplayMode>();
				// Library lists offer only All and ItemNo, so both the display button and the
				// order button stay disabled.
				this.objItemListControls.displayModeList.Add(ItemListDisplayMode.All);
				//並び順の順番設定
				this.objItemListControls.orderModeList = new List<ItemListOrderMode>();
				this.objItemListControls.orderModeList.Add(ItemListOrderMode.ItemNo);
				break;
		}
		// This is cleared only after a branch has filled tListAll and the mode lists, so it can be
		// polled to know when the data is ready.
		this.isProcessing_SetItemListDatas = false;
	}

	/// <summary>
	/// Looks up acquisition history for all given items in one query. An item with a history row is
	/// left untouched. An item without one is removed from the list when its ItemCd is 20000 or
	/// more, and is otherwise kept with IconNo -1 and a masked name and description. Both the list
	/// and the shared master records are changed in place.
	/// </summary>
	private void SetTItemsForUnknown(List<TITEM> tItems)
	{
		List<RITEM> recRs = new List<RITEM>();
		for (int i = 0; i < tItems.Count; i++)
		{
			recRs.Add(tItems[i].recRITEM);
		}
		List<EITEM_HISTORY> recEHs = this.myDBManager.SelectEItemHistoryList(CommonFunction.CreateSql_Where(recRs));
		if (recEHs == null || recEHs.Count == 0)
		{
			// A null or empty result becomes an empty list, so every item is then treated as
			// having no history.
			recEHs = new List<EITEM_HISTORY>();
		}
		// Walking from the end means that RemoveAt(i) only shifts items that were already checked.
		for (int i = tItems.Count - 1; 0 <= i; i--)
		{
			TITEM tItem = tItems[i];
			if (tItem.recRITEM == null)
			{
				// Items with no master record are neither masked nor removed.
				continue;
			}
			RITEM recR = tItem.recRITEM;
			// Find does a linear search per item, and only ItemCd decides the match.
			EITEM_HISTORY recEH = recEHs.Find(val => val.ItemCd == recR.ItemCd);
			if (recEH == null)
			{
				if (recR.ItemCd >= 20000)
				{
					tItems.RemoveAt(i);
					continue;
				}
				recR.IconNo = -1;
				recR.ItemNm = "？？？？？";
				recR.Description = "詳細不明";
			}
		}
	}

	/// <summary>
	/// Works in two queries: first the master rows of the mode's kinds or codes, then the owned
	/// rows whose codes appear among those master rows. The result is never null. An unlisted mode
	/// runs no query and returns an empty list.
	/// </summary>
	private List<EITEM> GetEITEMList(ItemListShowMode mode)
	{
		List<EITEM> recEs = new List<EITEM>();                                                  //獲得Item
		List<RITEM> recRs = new List<RITEM>();                                                  //全Item
		List<int> ItemKbns = new List<int>();                                                   //種類
		string sqlWhereCond = string.Empty;                                                     //検索条件用Sql文
		switch (mode)
		{
			case ItemListShowMode.Costume:                                                      //着替え(ホームより)用
				ItemKbns.Add((int)CommonFunction.ItemKbnEnum.Wig);                                          //着替え
				ItemKbns.Add((int)CommonFunction.ItemKbnEnum.Eye);                                          //着替え
				ItemKbns.Add((int)CommonFunction.ItemKbnEnum.Wear);                                         //着替え
				ItemKbns.Add((int)CommonFunction.ItemKbnEnum.Bottoms);                                      //着替え
				ItemKbns.Add((int)CommonFunction.ItemKbnEnum.Shoes);                                        //着替え
				// Costume mode builds one where clause from all five clothing kinds together.
				sqlWhereCond = CommonFunction.CreateSql_Where(ItemKbns, "ItemKbn");
				recRs = this.myDBManager.SelectRItemList(sqlWhereCond);							//全アイテムのうちItemKbnで絞り込む
				recEs = this.myDBManager.SelectEItemSimpleList(CommonFunction.CreateSql_Where(recRs));	//持ってるアイテムの内，全アイテムの絞込条件にマッチしたもののみ
				break;
			case ItemListShowMode.Seed:                                                         //種(ホームより)用
				recRs = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.Seed + " ");			//全アイテムのうち種のみ
				recEs = this.myDBManager.SelectEItemSimpleList(CommonFunction.CreateSql_Where(recRs));   //持ってるアイテムの内，全アイテムの絞込条件にマッチしたもののみ
				break;
			case ItemListShowMode.Yasai:                                                        //野菜(ホームより)用
				recRs = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.Yasai + " ");		//全アイテムのうち野菜のみ
				recEs = this.myDBManager.SelectEItemSimpleList(CommonFunction.CreateSql_Where(recRs));   //持ってるアイテムの内，全アイテムの絞込条件にマッチしたもののみ
				break;
			case ItemListShowMode.Item:                                                         //アイテム(ホームより)用
				recRs = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.SpecialItem + " ");		//全アイテムのうちアイテムのみ
				recEs = this.myDBManager.SelectEItemSimpleList(CommonFunction.CreateSql_Where(recRs));   //持ってるアイテムの内，全アイテムの絞込条件にマッチしたもののみ
				break;
			case ItemListShowMode.Field:                                                        //フィールド(収穫より)用
				recRs = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.Seed + " ");			//全アイテムのうち種のみ
				recEs = this.myDBManager.SelectEItemSimpleList(CommonFunction.CreateSql_Where(recRs));   //持ってるアイテムの内，全アイテムの絞込条件にマッチしたもののみ
				break;
			case ItemListShowMode.Hiryo:                                                        //肥料(アイテムショップより)用
				// The where clause takes every Yasai row plus three fixed item codes.
				recRs = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.Yasai + " or ItemCd = " + 10006 + " or ItemCd = " + 10007 + " or ItemCd = " + 30017 + " ");      //全アイテムのうち野菜とアイテムのうち肥料
				recEs = this.myDBManager.SelectEItemSimpleList(CommonFunction.CreateSql_Where(recRs));   //持ってるアイテムの内，全アイテムの絞込条件にマッチしたもののみ
				break;
			case ItemListShowMode.Sale:                                                         //ふるいに掛けて(出品仕分け)用
				// The where clause takes every Yasai row plus a different set of three fixed item
				// codes.
				recRs = this.myDBManager.SelectRItemList(" where ItemKbn = " + (int)CommonFunction.ItemKbnEnum.Yasai + " or ItemCd = " + 10000 + " or ItemCd = " + 10001 + " or ItemCd = " + 10002 + " ");      //全アイテムのうち野菜とリストの3つ
				recEs = this.myDBManager.SelectEItemSimpleList(CommonFunction.CreateSql_Where(recRs));   //持ってるアイテムの内，全アイテムの絞込条件にマッチしたもののみ
				break;
			default:
				break;
		}
		// A null database result is turned into an empty list, so callers can read Count without
		// checking.
		if (recEs == null)
		{
			recEs = new List<EITEM>();
		}
		return recEs;
	}

	/// <summary>
	/// Wraps owned rows. It loads the master rows for their codes, gathers the distinct non-zero
	/// NextItemCd values, loads those next rows in one extra query and links each TITEM to its
	/// master and next record. The output follows the order of eItems. An owned row whose master
	/// row is not found gets a null recRITEM, and recRITEM_Next is left unset.
	/// </summary>
	private List<TITEM> ExtractToTITEM(List<EITEM> eItems)
	{
		List<TITEM> tItems = new List<TITEM>();
		if (eItems == null || eItems.Count == 0)
		{
			return tItems;
		}

		//持ってるアイテムに対する，全アイテム(が初めて見つかるもの)を求める
		List<RITEM> recRs = this.myDBManager.SelectRItemList(CommonFunction.CreateSql_Where(eItems));
		List<int> itemCdNexts = new List<int>();
		for (int i = 0; i < recRs.Count; i++)
		{
			int itemCdNext = recRs[i].NextItemCd;
			// A NextItemCd of 0 means no next item, and the Contains check makes a code shared by
			// several rows be queried only once.
			if (itemCdNext != 0 && !itemCdNexts.Contains(itemCdNext))
			{
				itemCdNexts.Add(itemCdNext);
			}
		}
		List<RITEM> recR_Nexts = new List<RITEM>();
		// With no next codes the second query is skipped, and recR_Nexts stays an empty list.
		if (0 < itemCdNexts.Count)
		{
			recR_Nexts = this.myDBManager.SelectRItemList(CommonFunction.CreateSql_Where(itemCdNexts, "ItemCd"), "ItemCd");
		}
		if (recR_Nexts == null)
		{
			recR_Nexts = new List<RITEM>();
		}

		//TITEMリスト作り始ーーー
		for (int i = 0; i < eItems.Count; i++)
		{
			TITEM rec = new TITEM();
			rec.myCommonManager = this.myCommonManager;
			rec.myHomeManager = this;
			rec.myEffectManager = this.myEffectManager;
			rec.recRITEM = recRs.Find(val => val.ItemCd == eItems[i].ItemCd);
			// A next record is looked up only when the master row exists and has a positive
			// ItemCd.
			if (rec.recRITEM != null && 0 < rec.recRITEM.ItemCd)
			{
				rec.recRITEM_Next = recR_Nexts.Find(val => val.ItemCd == rec.recRITEM.NextItemCd);
			}
			rec.recEITEM = eItems[i];
			// Every TITEM gets the same canvas references and the same manager references.
			rec.tranCanvas = this.objSubWindowControls.tranCanvas;
			rec.rectTranUnderCanvas = this.objSubWindowControls.rectTranUnderCanvasItem;
			tItems.Add(rec);
		}
		//TITEMリスト作り終わりーーー
		return tItems;
	}

	/// <summary>
	/// Does the same as the owned-item overload but for master rows. Each TITEM's recRITEM is the
	/// row itself, or the first row with the same ItemCd if there are duplicates. Because there is
	/// no owned row, each TITEM gets a new EITEM with SeqNo -1.
	/// </summary>
	private List<TITEM> ExtractToTITEM(List<RITEM> rItems)
	{
		List<TITEM> tItems = new List<TITEM>();
		if (rItems == null || rItems.Count == 0)
		{
			return tItems;
		}

		//持ってるアイテムに対する，全アイテム(が初めて見つかるもの)を求める
		List<int> itemCdNexts = new List<int>();
		for (int i = 0; i < rItems.Count; i++)
		{
			int itemCdNext = rItems[i].NextItemCd;
			if (itemCdNext != 0 && !itemCdNexts.Contains(itemCdNext))
			{
				itemCdNexts.Add(itemCdNext);
			}
		}
		List<RITEM> recR_Nexts = new List<RITEM>();
		if (0 < itemCdNexts.Count)
		{
			recR_Nexts = this.myDBManager.SelectRItemList(CommonFunction.CreateSql_Where(itemCdNexts, "ItemCd"), "ItemCd");
		}
		if (recR_Nexts == null)
		{
			recR_Nexts = new List<RITEM>();
		}

		//TITEMリスト作り始ーーー
		for (int i = 0; i < rItems.Count; i++)
		{
			TITEM rec = new TITEM();
			rec.myCommonManager = this.myCommonManager;
			rec.myHomeManager = this;
			rec.myEffectManager = this.myEffectManager;
			rec.recRITEM = rItems.Find(val => val.ItemCd == rItems[i].ItemCd);
			if (rec.recRITEM != null && 0 < rec.recRITEM.ItemCd)
			{
				rec.recRITEM_Next = recR_Nexts.Find(val => val.ItemCd == rec.recRITEM.NextItemCd);
			}
			// The new EITEM has no acquisition time of its own, so GetDate sorting does not apply
			// to the library modes, which offer only ItemNo order.
			rec.recEITEM = new EITEM();
			rec.recEITEM.SeqNo = -1;
			rec.tranCanvas = this.objSubWindowControls.tranCanvas;
			rec.rectTranUnderCanvas = this.objSubWindowControls.rectTranUnderCanvasItem;
			tItems.Add(rec);
		}
		//TITEMリスト作り終わりーーー
		return tItems;
	}

	//Itemリストを最初の状態に戻す
	private void ClearItemListWindow()
	{
		// Stopping the tweens first keeps a slide that is still running from moving the frames
		// after they are reset below.
		iTween.Stop(this.objItemListControls.objItemListFrame1);
		iTween.Stop(this.objItemListControls.objItemListFrame2);
		// These are the same marker-to-frame calls that PageChangeButtonClicked uses, here putting
		// frame 1 on the middle marker and frame 2 on the left.
		CommonFunction.CopySize(this.objItemListControls.objPosMiddle, this.objItemListControls.objItemListFrame1, null);
		CommonFunction.CopySize(this.objItemListControls.objPosLeft, this.objItemListControls.objItemListFrame2, null);
		// InitializeItemListWindow is called after the frames are repositioned and before the
		// slots are cleared.
		this.InitializeItemListWindow();
		for (int i = 0; i < this.objItemListControls.itemList1.Count; i++)
		{
			this.objItemListControls.itemList1[i].Clear();
		}
		for (int i = 0; i < this.objItemListControls.itemList2.Count; i++)
		{
			this.objItemListControls.itemList2[i].Clear();
		}
		for (int i = 0; i < this.objItemListControls.objItemLines1.Length; i++)
		{
			this.objItemListControls.objItemLines1[i].SetActive(false);
		}
		for (int i = 0; i < this.objItemListControls.objItemLines2.Length; i++)
		{
			this.objItemListControls.objItemLines2[i].SetActive(false);
		}
		// After the reset, frame 1 and itemList1 are the visible set, which matches isUsing1 being
		// true.
		this.objItemListControls.isUsing1 = true;
		this.objItemListControls.objItemListFrame1.SetActive(true);
		this.objItemListControls.objItemListFrame2.SetActive(false);
		// The window buttons are re-enabled here, because a page slide that was cut short by the
		// stopped tween would have left them disabled.
		this.SetItemListWindowsButtonEnable(true);

		this.objItemListControls.displayModeList = null;
		this.objItemListControls.orderModeList = null;
		// With nowPage at 0, a redraw shows nothing until nowPage is set to 1 or more, and maxPage
		// 0 blocks page turns.
		this.objItemListControls.nowPage = 0;
		this.objItemListControls.maxPage = 0;
		this.objItemListControls.txtDesc_Name.text = string.Empty;
		this.objItemListControls.txtDesc_Decription.text = string.Empty;
	}

	//【ページ送りボタン押下時】
	public void OnItemList_NextButton_Clicked()
	{
		this.PageChangeButtonClicked(true);
	}
	public void OnItemList_PrevButton_Clicked()
	{
		this.PageChangeButtonClicked(false);
	}
	//ページ送り
	private void PageChangeButtonClicked(bool isNext)
	{
		// While CommonManager is busy, the click is ignored without a sound.
		if (CommonManager.IsBusy)
		{
			return;
		}
		// The sound plays before the single-page check, so a click on a one-page list still sounds
		// but does nothing else.
		this.PlaySE(CommonFunction.EffectNo.button, 1);

		//１ページだけなら処理終了
		if (this.objItemListControls.maxPage <= 1)
		{
			return;
		}

		//class objItemListControlsが持っているページ数を増減させる
		if (isNext)
		{
			this.objItemListControls.nowPage++;
		}
		else
		{
			this.objItemListControls.nowPage--;
		}
		// Paging wraps around. With maxPage 3, next from page 3 gives 4, which becomes 1, and
		// previous from page 1 gives 0, which becomes 3.
		if (this.objItemListControls.nowPage > this.objItemListControls.maxPage)
		{
			this.objItemListControls.nowPage = 1;
		}
		if (this.objItemListControls.nowPage <= 0)
		{
			this.objItemListControls.nowPage = this.objItemListControls.maxPage;
		}

		//どっちのリストを使っているかのフラグを逆にしつつ，使っていないリストを取得
		List<HomeItem> targetObjs = this.objItemListControls.itemList1;
		this.objItemListControls.isUsing1 = !this.objItemListControls.isUsing1;
		if (!this.objItemListControls.isUsing1)
		{
			targetObjs = this.objItemListControls.itemList2;
		}

		//アイテム表示
		ShowItemListData_OnePage(this.objItemListControls.ctrlCount, targetObjs, this.objItemListControls.displayMode, this.objItemListControls.orderMode);
		// The window buttons stay disabled during the slide. Only the incoming frame's tween names
		// OnFinishedItemListWindowMove as its completion message on this GameObject.
		this.SetItemListWindowsButtonEnable(false);

		//アニメーション開始
		this.objItemListControls.objItemListFrame1.SetActive(true);
		this.objItemListControls.objItemListFrame2.SetActive(true);
		// Both tweens use the same 0.3 second time and linear easing, so the two frames move in
		// step.
		float moveTime = 0.3f;
		// On next, the incoming frame starts at the right marker and the outgoing frame moves to
		// the left marker. On previous, the incoming frame starts at the left marker and the
		// outgoing frame moves to the right marker.
		if (this.objItemListControls.isUsing1)
		{
			if (isNext)
			{
				CommonFunction.CopySize(this.objItemListControls.objPosRight, this.objItemListControls.objItemListFrame1, null);
				// Only the tween that brings the new page to the middle carries oncomplete, so the
				// completion message is sent once per page turn.
				iTween.MoveTo(this.objItemListControls.objItemListFrame1, iTween.Hash("time", moveTime, "position", this.objItemListControls.objPosMiddle.transform.position, "easeType", iTween.EaseType.linear, "oncomplete", "OnFinishedItemListWindowMove", "oncompletetarget", this.gameObject));
				iTween.MoveTo(this.objItemListControls.objItemListFrame2, iTween.Hash("time", moveTime, "position", this.objItemListControls.objPosLeft.transform.position, "easeType", iTween.EaseType.linear));
			}
			else
			{
				CommonFunction.CopySize(this.objItemListControls.objPosLeft, this.objItemListControls.objItemListFrame1, null);
				iTween.MoveTo(this.objItemListControls.objItemListFrame1, iTween.Hash("time", moveTime, "position", this.objItemListControls.objPosMiddle.transform.position, "easeType", iTween.EaseType.linear, "oncomplete", "OnFinishedItemListWindowMove", "oncompletetarget", this.gameObject));
				iTween.MoveTo(this.objItemListControls.objItemListFrame2, iTween.Hash("time", moveTime, "position", this.objItemListControls.objPosRight.transform.position, "easeType", iTween.EaseType.linear));
			}
		}
		else
		{
			if (isNext)
			{
				CommonFunction.CopySize(this.objItemListControls.objPosRight, this.objItemListControls.objItemListFrame2, null);
				iTween.MoveTo(this.objItemListControls.objItemListFrame2, iTween.Hash("time", moveTime, "position", this.objItemListControls.objPosMiddle.transform.position, "easeType", iTween.EaseType.linear, "oncomplete", "OnFinishedItemListWindowMove", "oncompletetarget", this.gameObject));
				iTween.MoveTo(this.objItemListControls.objItemListFrame1, iTween.Hash("time", moveTime, "position", this.objItemListControls.objPosLeft.transform.position, "easeType", iTween.EaseType.linear));
			}
			else
			{
				CommonFunction.CopySize(this.objItemListControls.objPosLeft, this.objItemListControls.objItemListFrame2, null);
				iTween.MoveTo(this.objItemListControls.objItemListFrame2, iTween.Hash("time", moveTime, "position", this.objItemListControls.objPosMiddle.transform.position, "easeType", iTween.EaseType.linear, "oncomplete", "OnFinishedItemListWindowMove", "oncompletetarget", this.gameObject));
				iTween.MoveTo(this.objItemListControls.objItemListFrame1, iTween.Hash("time", moveTime, "position", this.objItemListControls.objPosRight.transform.position, "easeType", iTween.EaseType.linear));
			}
		}
	}

}
