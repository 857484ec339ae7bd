/*
 * Drives one falling item. Once BeginDestroyCheckRoutine runs, it checks every half second whether
 * the item has sunk to DestroyY and removes it there. Pin hits are counted. Touching the success
 * border plays an effect chosen by ItemKbn, reports the catch and a bonus flag to myLiveManager,
 * then destroys the item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LiveThrowitem : MonoBehaviour
{
	private int teqCnt;

	public SpriteRenderer sprRenderer;
	public Rigidbody2D rigid;
	public Transform myTran;
	
	//発電量アップ、発電量ダウン、！マネー！、アイテム
	public CommonFunction.ThrowItemKbn ItemKbn {get;set;}

	public float DestroyY{get;set;}//到達点

	public LiveManager myLiveManager{get;set;}
	public EffectManager myEffectManager{get;set;}

	public void SetSprite(Sprite spr)
	{
		sprRenderer.sprite = spr;
	}

	public Rigidbody2D GetRigid()
	{
		return rigid;
	}

	public void BeginDestroyCheckRoutine()
	{
		StartCoroutine (DestroyCheckRoutine());
	}

	/// <summary>
	/// Each pass waits 0.5 s and then starts a fresh copy of itself instead of looping, so the
	/// check repeats until the object is destroyed, which also stops its coroutines.
	/// </summary>
	IEnumerator DestroyCheckRoutine()
	{
		if(myTran.position.y <= DestroyY)
			Destroy(this.gameObject);

		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine (DestroyCheckRoutine());
	}

	//衝突
	void OnCollisionEnter2D(Collision2D collision)
	{
		if(collision == null || collision.gameObject == null)
			return;
		
		switch(collision.gameObject.tag )
		{
		case CommonFunction.CustomTag_LiveSuccessBorder:
			switch(ItemKbn)
			{
			case CommonFunction.ThrowItemKbn.VoltageUp:
				myEffectManager.Play(CommonFunction.EffectNo.shine, 2);
				break;
			case CommonFunction.ThrowItemKbn.VoltageDown:
				myEffectManager.Play(CommonFunction.EffectNo.buby, 2);
				break;
			case CommonFunction.ThrowItemKbn.Money:
				myEffectManager.Play(CommonFunction.EffectNo.shop, 2);
				break;
			case CommonFunction.ThrowItemKbn.Item:
				myEffectManager.Play(CommonFunction.EffectNo.shine, 2);
				break;
			}

			// One pin hit or many before the catch both give 1; no pin hit gives 0.
			int tTeqCnt = 0;
			//ダブルチャンス
			if(teqCnt > 0)
			{
				tTeqCnt = 1;
			}

			myLiveManager.OnItemCatched(ItemKbn, myTran, tTeqCnt);
			
			Destroy(this.gameObject);
		break;
		case CommonFunction.CustomTag_LivePin:
			teqCnt++;
			myEffectManager.Play(CommonFunction.EffectNo.pin, 1);
		break;
		case CommonFunction.CustomTag_LiveThrowItem:
			myEffectManager.Play(CommonFunction.EffectNo.pin, 1);
		break;
		}
	}
}
