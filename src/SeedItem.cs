/*
 * Shows one planted seed slot from a TSEED record and counts its remaining growth seconds down in
 * OddSec. ShowData clears the slot, loads the record's time, picks a growth stage from thirds of
 * the total and calls SetTimer to fill in the text or progress bar. AddOddSec, used by taps and
 * SkipGrowTime, writes the new time back into the record. At zero it swaps the seed icons for
 * harvest icons and notifies myHomeManager. A click or hover on a ready slot hands it to
 * myHomeManager for harvest, and a drop passes the dragged HomeItem's item in as a seed choice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SeedItem : MonoBehaviour,IDropHandler,IPointerEnterHandler,IPointerExitHandler
{
	private TSEED myData;
	/// <summary>
	/// A third of the full growth time in seconds, rounded; it marks the borders between stages 1,
	/// 2 and 3.
	/// </summary>
	private double splitSec;
	/// <summary>
	/// True shows the tap panel and progress bar; false shows the item name with a clock time.
	/// </summary>
	private bool isNormalMode;

	public bool  IsAvailable {get;set;}
	public int SeedLevel {get;set;}

	public bool CanGet {get;set;}
	private double OddSec {get;set;}
	
	public GameObject objParent;
    public RectTransform rectLevel1;
    public RectTransform rectLevel2;
    public RectTransform rectLevel3;
	public Image imgNae;
	public Image imgLabel;
	public Image imgSeed;
	public Image imgRarelity1;
	public Image imgRarelity2;
	public Image imgRarelity3;
	public Image imgRarelity4;
	public Image imgRarelity5;

	public Image imgResult;
	public Image imgResultRarelity1;
	public Image imgResultRarelity2;
	public Image imgResultRarelity3;
	public Image imgResultRarelity4;
	public Image imgResultRarelity5;

	public Text			txtTime;

	public Image 		imgBarBase;
    public Image 		imgBar;

    public Text			txtDropPoint;

    public GameObject	objTapPanel;
    private int tapCount;

	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
	}
	
	/// <summary>
	/// Hides every icon, label and the tap panel and zeroes the state; SeedLevel 0 matches no real
	/// stage, so the next SetSeedLevelSprite always redraws.
	/// </summary>
	public void Clear()
	{
		CanGet = false;
		OddSec = 0;
		SeedLevel =0;
		splitSec = 0;
		isNormalMode = true;

		txtDropPoint.gameObject.SetActive(false);
		
		imgNae.gameObject.SetActive(false);
		imgNae.sprite = null;
		imgNae.color = new Color(0,0,0,0);
		imgResult.gameObject.SetActive(false);

		imgResult.sprite = null;
		imgResult.color = new Color(0,0,0,0);
		imgResultRarelity1.gameObject.SetActive(false);
		imgResultRarelity1.sprite = null;
		imgResultRarelity2.gameObject.SetActive(false);
		imgResultRarelity2.sprite = null;
		imgResultRarelity3.gameObject.SetActive(false);
		imgResultRarelity3.sprite = null;
		imgResultRarelity4.gameObject.SetActive(false);
		imgResultRarelity4.sprite = null;
		imgResultRarelity5.gameObject.SetActive(false);
		imgResultRarelity5.sprite = null;

		imgLabel.gameObject.SetActive(false);
		imgSeed.gameObject.SetActive(false);
		imgSeed.sprite = null;
		imgSeed.color = new Color(0,0,0,0);
		imgRarelity1.gameObject.SetActive(false);
		imgRarelity2.gameObject.SetActive(false);
		imgRarelity3.gameObject.SetActive(false);
		imgRarelity4.gameObject.SetActive(false);
		imgRarelity5.gameObject.SetActive(false);
		
		txtTime.text = string.Empty;
		
		objTapPanel.SetActive(false);

		IsAvailable = false;
	}

	public void ShowData(TSEED dat)
	{
		// The record is stored before Clear, which leaves myData alone, and IsAvailable is set
		// after it because Clear forces it false.
		myData = dat;
		Clear();
		
		//現在日時が取得できていない場合は無効
		if(CommonFunction.GetNowDate().Year == DateTime.MinValue.Year)
		{
			IsAvailable = false;
		}else{
			IsAvailable = true;
		}

		//タネがありなら
		if(myData.recESEED != null && myData.recESEED.SeedItemCd != 0)
		{
			// The icon path is item/img_item plus recRITEM_Next.IconNo plus _x16, so that record
			// must be present whenever a seed is.
			imgSeed.sprite = Resources.Load<Sprite> ("item/img_item" + dat.recRITEM_Next.IconNo.ToString() + "_x16");
			imgSeed.color = new Color (1, 1, 1, 1);
			imgSeed.gameObject.SetActive(true);
			//レア度
			CommonFunction.SetRarelity(myData.recRITEM_Next.RareKbn,imgRarelity1,imgRarelity2,imgRarelity3,imgRarelity4,imgRarelity5);
	
			imgLabel.gameObject.SetActive(true);
			OddSec = myData.recESEED.OddSec;

			// An already finished seed goes straight to the harvest look; splitSec is still
			// computed afterwards, and OddSec at or below zero lands on stage 3.
			if(OddSec <= 0)
			{
				SetForCanGet();
			}
		
			//タイマーとか
			splitSec = Math.Round((myData.recESEED.Minute * 60d)/3d);

			SetSeedLevelSprite();
		}
		SetTimer(true);
	}

	//ステージの見た目
	private int GetSeedLevel()
	{
		// Minute 30 gives splitSec 600: OddSec 500 is stage 3, 900 is stage 2 and 1500 is stage 1,
		// so the last third of growth is stage 3.
		if(OddSec <= splitSec)
		{
			return 3;
		}else if(OddSec <= splitSec * 2){
			return 2;
		}else{
			return 1;
		}
	}

	private void SetSeedLevelSprite()
	{
		int tLevel = GetSeedLevel();
		
		// Skipping an unchanged stage keeps the sprite and size from being reloaded on every
		// AddOddSec.
		if(tLevel == SeedLevel)
		{
			return;
		}
		
		SeedLevel = tLevel;
		
		RectTransform rect = null;
		if(SeedLevel == 3)
		{
			rect = rectLevel3;
		}else if(SeedLevel == 2){
			rect = rectLevel2;
		}else{
			rect = rectLevel1;
		}
		
		Sprite sprite = myData.myHomeManager.GetSeedLevelSpite(SeedLevel);
		CommonFunction.CopySize(rect,imgNae.gameObject,null);
		imgNae.sprite = sprite;
		imgNae.gameObject.SetActive(true);
		
		imgNae.color = Color.white;
	}

	//収穫出来るよ状態に
	private void SetForCanGet()
	{
		CanGet = true;

		imgResult.sprite = imgSeed.sprite;
		imgResult.gameObject.SetActive(true);
		imgResult.color = Color.white;
        imgResult.preserveAspect = true;

		imgBarBase.gameObject.SetActive(false);


		imgResultRarelity1.sprite = imgRarelity1.sprite;
		imgResultRarelity1.color = imgRarelity1.color;
		imgResultRarelity1.gameObject.SetActive(imgRarelity1.gameObject.activeSelf);

		imgResultRarelity2.sprite = imgRarelity2.sprite;
		imgResultRarelity2.color = imgRarelity2.color;
		imgResultRarelity2.gameObject.SetActive(imgRarelity2.gameObject.activeSelf);
		
		imgResultRarelity3.sprite = imgRarelity3.sprite;
		imgResultRarelity3.color = imgRarelity3.color;
		imgResultRarelity3.gameObject.SetActive(imgRarelity3.gameObject.activeSelf);
		
		imgResultRarelity4.sprite = imgRarelity4.sprite;
		imgResultRarelity4.color = imgRarelity4.color;
		imgResultRarelity4.gameObject.SetActive(imgRarelity4.gameObject.activeSelf);
		
		imgResultRarelity5.sprite = imgRarelity5.sprite;
		imgResultRarelity5.color = imgRarelity5.color;
		imgResultRarelity5.gameObject.SetActive(imgRarelity5.gameObject.activeSelf);

		// Hiding comes only after the copies above, because the result stars take their visibility
		// from the seed stars' activeSelf.
		imgSeed.sprite = null;
		imgSeed.color = new Color(0,0,0,0);
		imgSeed.gameObject.SetActive(false);
		imgRarelity1.gameObject.SetActive(false);
		imgRarelity2.gameObject.SetActive(false);
		imgRarelity3.gameObject.SetActive(false);
		imgRarelity4.gameObject.SetActive(false);
		imgRarelity5.gameObject.SetActive(false);
		
		imgLabel.gameObject.SetActive(false);

	}
	
	/// <summary>
	/// Rebuilds the slot from the stored record; does nothing before the first ShowData.
	/// </summary>
	public void ReShowData()
	{
		if(myData == null)
			return;
		ShowData(myData);
	}
	
	/// <summary>
	/// In the alternate mode the text is the item name, plus a clock when OutDate and IsAvailable
	/// are valid; normal mode shows a status message or, for a growing seed, the progress bar.
	/// </summary>
	public void SetTimer(bool setMode)
	{
		isNormalMode = setMode;
		objTapPanel.SetActive(isNormalMode);
		// Blanked first so the progress-bar branch, which sets no text, leaves none behind.
		txtTime.text = string.Empty;
		//タネが空（非表示）
		if(myData.recESEED == null || myData.recESEED.SeedItemCd == 0)
		{
			imgBarBase.gameObject.SetActive(false);
			txtTime.text = "タネがありません";
		}else{
            if(isNormalMode == false && myData.recRITEM_Next != null)
            {
				imgBarBase.gameObject.SetActive(false);
				//データのOut日直が空、または無効の場合、時間を表示しない
				if(myData.myHomeManager.OutDate.Year == DateTime.MinValue.Year || IsAvailable == false)
				{
					txtTime.text = myData.recRITEM_Next.ItemNm;
				}else{
					if(CanGet == true)
					{
						//収穫出来るなら時間は０
						txtTime.text = "00:00:00" + "\r\n" + myData.recRITEM_Next.ItemNm;
					}else{
						float rate = myData.myHomeManager.GetHiryoRate();
						// Remaining seconds are divided by the fertilizer rate and by GrowRate:
						// OddSec 3600, rate 0.5 and GrowRate 2 give 3600 s, shown as 01:00:00.
						double wRoundSec = Math.Round(OddSec * (1 / rate),0) / myData.myCommonManager.myTStatus.GrowRate;
						// Whole hours are shown, so a time of a day or more keeps its days.
						TimeSpan tts = new TimeSpan(0, 0, (int)wRoundSec);
						txtTime.text =  ((int)tts.TotalHours).ToString("00")+":"+tts.Minutes.ToString("00")+":"+tts.Seconds.ToString("00") + "\r\n" + myData.recRITEM_Next.ItemNm;
					}
				}
            }else{
				if(myData.myHomeManager.OutDate.Year == DateTime.MinValue.Year)
				{
					imgBarBase.gameObject.SetActive(false);
						txtTime.text = "成長を確認中…";
				}else{
					if(IsAvailable == false)
					{
						imgBarBase.gameObject.SetActive(false);
						txtTime.text = "--:--:--";
					}else{
						//ノーマルだければ
						if(CanGet == true)
						{
							imgBarBase.gameObject.SetActive(false);
							txtTime.text = "収穫できます";
						}else{
							ShowTime();
						}
					}
				}
            }
        }
	}

    private void ShowTime()
    {
		if(myData.recESEED == null || myData.recESEED.SeedItemCd == 0)
		{
			return;
		}
		imgBarBase.gameObject.SetActive(true);
		// The bar fills as time runs out: Minute 30 and OddSec 450 give 1 - 450/1800 = 0.75.
		imgBar.fillAmount = 1 - ((float)OddSec / (myData.recESEED.Minute * 60));
    }

	public double GetOddSec()
	{
		return OddSec;
	}

	/// <summary>
	/// val is normally negative; a slot that is unavailable, already ready or has NextItemCd 0
	/// ignores it.
	/// </summary>
	public void AddOddSec(double val)
	{
		if(IsAvailable == false)
			return;
		
		if(CanGet == true){
			return;
		}
		if(myData == null || myData.recESEED == null || myData.recESEED.NextItemCd == 0){
			return;
		}
		
		OddSec += val;
		// Clamped at zero so an overshooting tap still ends exactly at harvestable.
		if(OddSec < 0)
		{
			OddSec = 0;
		}

		if(myData != null && myData.recESEED != null && myData.recESEED.SeedItemCd != 0)
		{	
			// Written back truncated to int into the record, so a later ReShowData starts from the
			// new value.
			myData.recESEED.OddSec = (int)OddSec;
		}

		if(isNormalMode == true)
		{
			ShowTime();
		}

		if(OddSec > 0)
		{
			SetSeedLevelSprite();
		}else{

			// On reaching zero the slot switches to the harvest look, calls CheckCanGetSeeds, then
			// plays the bell and zoom; outside normal mode the text waits for the next SetTimer.
			SetForCanGet();
			myData.myHomeManager.CheckCanGetSeeds();

			//収穫出来ますエフェクト
			myData.myEffectManager.Play(CommonFunction.EffectNo.bell, 1);
			CommonFunction.DoMotion_ZoomPunch(imgResult.gameObject,1.5f,0.5f);
			if(isNormalMode == true)
			{
    			txtTime.text = "収穫できます";
			}
		}
	}

	/// <summary>
	/// rate is a share of the full growth time: Minute 30 and rate 0.1 take 180 s off through
	/// AddOddSec.
	/// </summary>
	public void SkipGrowTime(float rate)
	{
		if(IsAvailable == false)
			return;
		
		if(OddSec <= 0)
			return;
		
		if(myData == null || myData.recESEED == null)
			return;

		double val = -1d * myData.recESEED.Minute * 60d * rate;
		AddOddSec(val);
	}

	public void OnMouse_Clicked()
	{
		if(myData == null || myData.myHomeManager == null)
			return;
		
		if(myData.recESEED == null || myData.recESEED.SeedItemCd == 0)
			return;

		if(IsAvailable == false)
			return;

		if(CanGet == true)
		{
			// IsAvailable goes false before GetYasai, so a repeat tap or hover on the same slot
			// hits the guard above instead of harvesting again.
			IsAvailable = false;
			myData.myHomeManager.GetYasai(this);
		}else{
			tapCount++;
			// Every tenth tap on an unready seed triggers the tutorial check.
			if(tapCount >= 10){
				tapCount = 0;
				myData.myHomeManager.CheckTutorial(CommonFunction.TutorialCd.Serif3);
			}

			//タップで成長させる処理
			float tHiryoRate = myData.myHomeManager.GetHiryoRate();//1なら肥料なし、0.2は必ず5個以上の倍率
			// With rate 1, GrowRate 1 and TapValue 5, each tap removes 5 seconds.
			double tNegativeRate = -1d * tHiryoRate *  myData.myCommonManager.myTStatus.GrowRate * myData.myCommonManager.myTStatus.TapValue;
			AddOddSec(tNegativeRate);//せっかくもらったから肥料倍率かける、収穫直前でタップ協力すれば1秒とかになるぞ

			myData.myEffectManager.Play(CommonFunction.EffectNo.card, 2);
		}
	}

	public void OnMouse_Entered()
	{
		if(myData == null || myData.myHomeManager == null)
			return;
		
		if(myData.recESEED == null || myData.recESEED.SeedItemCd == 0)
			return;
		
		if(IsAvailable == false)
			return;
		
		// Hovering over a ready slot harvests it just as a click does, with the same IsAvailable
		// lock.
		if(CanGet == true)
		{
			IsAvailable = false;
			myData.myHomeManager.GetYasai(this);
		}
	}


	public void HideDropPoint()
	{
		txtDropPoint.gameObject.SetActive(false);
	}

	public void OnPointerEnter(PointerEventData pointerEventData)
	{
		// The drop hint shows only while something is being dragged with a selected object.
		if(pointerEventData.pointerDrag == null)
			return;
		
		if(pointerEventData.selectedObject == null)
			return;
		
		txtDropPoint.gameObject.SetActive(true);
	}

	public void OnPointerExit(PointerEventData pointerEventData)
	{
		if(pointerEventData.pointerDrag == null)
			return;
		
		if(pointerEventData.selectedObject == null)
			return;
		
		txtDropPoint.gameObject.SetActive(false);
	}

    public void OnDrop(PointerEventData pointerEventData)
    {	
		// Hidden first so the hint goes away even when the drop is rejected below.
		txtDropPoint.gameObject.SetActive(false);
		
		if(pointerEventData.pointerDrag == null)
			return;

		if(pointerEventData.selectedObject == null)
			return;
		
		if(myData == null || myData.myHomeManager == null)
			return;
		
		// The item is read from selectedObject, not pointerDrag; a drop whose selection lacks a
		// HomeItem with a recRITEM is ignored.
		HomeItem tHomeItem = pointerEventData.selectedObject.GetComponent<HomeItem>();
		if(tHomeItem == null || tHomeItem.GetItem() == null || tHomeItem.GetItem().recRITEM == null)
			return;
		
		TITEM tItem = tHomeItem.GetItem();
		
		myData.myHomeManager.OnSeedSelected(this, tItem);

	}

	//サブwindowCloseboton押して
	public void OnDropArea_Clicked()
	{
		if(myData == null || myData.myHomeManager == null)
			return;

		myData.myHomeManager.OnSubWindow_CloseButton_Clicked();
	}

	public TSEED GetItem()
	{
		return myData;
    }
}
