/*
 * Draws one shop card from a ShopItemClass and, when tapped, sends a DetailClass snapshot of what
 * the card shows to myShopManager.ShowDetailWindow. ShowData picks the icon layout, price text,
 * seed count and rarity stars from the item record, then SetSoldOutState may overwrite the price
 * with the sold-out label. The snapshot's isSoldOut is read back from that label, so the price
 * text must be written before the sold-out check runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopItem : MonoBehaviour
{
	//ShopManagerから呼ばれるお借り版
	public class ShopItemClass
	{
		public ShopManager myShopManager;
		public EffectManager myEffectManager;
		public RITEM recRITEM;
		public RITEM recRITEM_Next;
		public ESHOP recESHOP;
		public EITEM recEITEM;

		public Sprite sprPrice;
	}

	//ShopManagerから呼ばれるお借り版
	public class DetailClass
	{
		public ShopItem objMain;
		public RITEM recRITEM;
		public RITEM recRITEM_Next;

		public Sprite sprIcon;
		public Sprite sprIcon2;
		public Color colorIcon = Color.white;
		public Color colorIcon2 = Color.white;
		public int holdCount;
		public bool isSoldOut;

		public Sprite sprPrice;

		public bool enabledRarelity1;
		public bool enabledRarelity2;
		public bool enabledRarelity3;
		public bool enabledRarelity4;
		public bool enabledRarelity5;
		public Color colorRarelity1 = Color.white;
		public Color colorRarelity2 = Color.white;
		public Color colorRarelity3 = Color.white;
		public Color colorRarelity4 = Color.white;
		public Color colorRarelity5 = Color.white;
	}
	
	private ShopItemClass myData;
	
	public GameObject objIcons;
	public Image imgIcon;
	public Image imgIcon2;
	public Image imgShadow;

	public GameObject objPrice;
	public Text txtPrice;
	public Image imgRarelity1;
	public Image imgRarelity2;
	public Image imgRarelity3;
	public Image imgRarelity4;
	public Image imgRarelity5;
	public Image imgPrice;

	public GameObject objSeed;
	public Text txtSeed;

	void Awake()
	{
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	/// <summary>
	/// Hides icons, price, stars and seed count; with objPrice off, clicks are ignored until
	/// ShowData runs.
	/// </summary>
	public void Clear()
	{
		objIcons.SetActive(false);
		imgIcon.color = new Color(1,1,1,0);
		imgIcon.sprite = null;
		imgIcon2.color = new Color(1,1,1,0);
		imgIcon2.sprite = null;
		imgIcon2.gameObject.SetActive(false);

		imgShadow.gameObject.SetActive(false);

		objPrice.SetActive(false);
		txtPrice.text = string.Empty;
		imgRarelity1.gameObject.SetActive(false);
		imgRarelity2.gameObject.SetActive(false);
		imgRarelity3.gameObject.SetActive(false);
		imgRarelity4.gameObject.SetActive(false);
		imgRarelity5.gameObject.SetActive(false);

		objSeed.SetActive(false);
		txtSeed.text = string.Empty;
	}

	public void ShowData(ShopItemClass dat)
	{
		myData = dat;
		
		RITEM tRITEM = dat.recRITEM;
		// A null item record leaves the card as it was, though myData already points at the new
		// bundle.
		if(tRITEM == null)
			return;

		bool isS = false;

		//種
		if(tRITEM.ItemKbn == (int)CommonFunction.ItemKbnEnum.Seed)
		{
			isS = true;
		}
		//トマト，とうがらし，スイカ（人参）
		if(tRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.VoiceSeeds || tRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.VisualSeeds || tRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.DanceSeeds)
		{
			isS = true;
		}
		


		imgIcon2.gameObject.SetActive(false);
		if(isS == true)
		{
			// Two icons: the next item faded to alpha 100/255 and the item itself at full alpha;
			// without recRITEM_Next the main icon is left unchanged.
			if(dat.recRITEM_Next != null)
			{
				imgIcon.sprite = Resources.Load<Sprite> ("item/img_item" + dat.recRITEM_Next.IconNo.ToString() + "_x16");
				imgIcon.color = new Color (1, 1, 1, 100f/255f);
				
				imgIcon2.sprite = Resources.Load<Sprite> ("item/img_item" + dat.recRITEM.IconNo.ToString() + "_x16");
				imgIcon2.color = new Color (1, 1, 1, 1);
				imgIcon2.gameObject.SetActive(true);
			}
		}else{
			//ニンジンパック（と思われる２倍へいは無し
			if(dat.recRITEM.IconNo == 30010 || dat.recRITEM.ItemKbn == (int)CommonFunction.ItemKbnEnum.Eye)
			{
				imgIcon.sprite = Resources.Load<Sprite> ("item/img_item" + dat.recRITEM.IconNo.ToString() + "_x32");
			}else{
				imgIcon.sprite = Resources.Load<Sprite> ("item/img_item" + dat.recRITEM.IconNo.ToString() + "_x16");
			}
			imgIcon.color = new Color (1, 1, 1, 1);
		}
		objIcons.SetActive(true);
		imgShadow.gameObject.SetActive(true);

		
		objPrice.SetActive(true);
		imgPrice.sprite = myData.sprPrice;
		// ShopLv -1 shows a fixed label instead of a number.
		if(dat.recRITEM.ShopLv == -1)//op
		{
			txtPrice.text = "無料提供";
		}else{
			// The format ##,##0 turns 12345 into 12,345 with the current culture's group
			// separator, and 0 into 0.
			txtPrice.text = dat.recRITEM.Price.ToString("##,##0");
		}

		//種の時
		int SeedNum = CommonFunction.GetSeedNum(myData.recRITEM.ItemCd);
		objSeed.SetActive(SeedNum != 0);
		if(SeedNum != 0)
		{
			txtSeed.text = string.Format("{0}個",SeedNum);
		}

		// Stars are hidden first, so a reused card shows none for the SpecialItem and Other kinds.
		imgRarelity1.gameObject.SetActive(false);
		imgRarelity2.gameObject.SetActive(false);
		imgRarelity3.gameObject.SetActive(false);
		imgRarelity4.gameObject.SetActive(false);
		imgRarelity5.gameObject.SetActive(false);
		//インスタ枠いらない
		if(tRITEM.ItemKbn != (int)CommonFunction.ItemKbnEnum.SpecialItem && tRITEM.ItemKbn != (int)CommonFunction.ItemKbnEnum.Other)
		{
			CommonFunction.SetRarelity(tRITEM.RareKbn,imgRarelity1,imgRarelity2,imgRarelity3,imgRarelity4,imgRarelity5);
		}


		//売り切れてる
		SetSoldOutState();
	}

	//ショップで買える、作る明細をもらう為
	public ShopItemClass GetItemClass()
	{
		return myData;
	}

	//売り切れ状態
	public void SetSoldOutState()
	{
		bool soldOut = false;

		//何人もで使うアイテムタネの売り切れ表示
		if(CommonFunction.IsOneTimeItem(myData.recRITEM))
		{
			//エンティティがあってSeqが-1(買ってない)じゃないきょう来てない||EITEM.SeqNo==2も受け取り済みだから売り切れ判定させる
			if(myData.recEITEM != null && myData.recEITEM.SeqNo >= 1)
			{
				soldOut = true;
			}
		}
		if(myData.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.CostCutUp || myData.recRITEM.ItemCd == (int)CommonFunction.ItemCdEnum.ShopTimeCut)
		{
			//WEDDING SET（クリスマスはまだない）は1回しか買えない
			if (myData.recEITEM != null && myData.recEITEM.SeqNo == 3) {
				soldOut = true;
			}
		}

		if(soldOut == true)
		{
			txtPrice.text = "<color=red>うりきれ</color>";
		}
	}

	//ShopItem触ると呼ばれる
	public void OnShopItem_Clicked()
	{
		// An inactive price, as after Clear, means there is no data to show, so the tap does
		// nothing.
		if(objPrice.activeSelf == false)
			return;
		
		DetailClass dat = new DetailClass();
		dat.objMain = this;
		dat.recRITEM = myData.recRITEM;
		dat.recRITEM_Next = myData.recRITEM_Next;
		// Star colors, visibility and icon sprites are copied from the images as displayed, so the
		// detail window matches the card.
		dat.colorRarelity1 = imgRarelity1.color;
		dat.colorRarelity2 = imgRarelity2.color;
		dat.colorRarelity3 = imgRarelity3.color;
		dat.colorRarelity4 = imgRarelity4.color;
		dat.colorRarelity5 = imgRarelity5.color;
		dat.enabledRarelity1 = imgRarelity1.gameObject.activeSelf;
		dat.enabledRarelity2 = imgRarelity2.gameObject.activeSelf;
		dat.enabledRarelity3 = imgRarelity3.gameObject.activeSelf;
		dat.enabledRarelity4 = imgRarelity4.gameObject.activeSelf;
		dat.enabledRarelity5 = imgRarelity5.gameObject.activeSelf;
		dat.sprIcon = imgIcon.sprite;
		dat.sprIcon2 = imgIcon2.sprite;
		dat.colorIcon = imgIcon.color;
		dat.colorIcon2 = imgIcon2.color;
		dat.sprPrice = imgPrice.sprite;
		// Sold-out state is read back from the price label text that SetSoldOutState wrote.
		dat.isSoldOut = txtPrice.text.Contains("うりきれ");

        myData.myEffectManager.Play(CommonFunction.EffectNo.button, 1);
        
		myData.myShopManager.ShowDetailWindow(dat);
	}
}
