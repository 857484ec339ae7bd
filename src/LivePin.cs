/*
 * Spins its object one full turn every rotateSpeed seconds and deactivates it on the second hit by
 * a thrown item, resetting that hit count on enable.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LivePin : MonoBehaviour
{
	public Transform tran;
	private float rotateCounter;
	private float rotateSpeed = 2f;//回転速度

	private int cCount;

	private void Update()
	{
		rotateCounter += Time.deltaTime;
		if(rotateCounter >= rotateSpeed)
		{
			rotateCounter = 0;
		}
		
		// The counter wraps at rotateSpeed, which keeps the angle under 360; 0.5 s of 2 s gives 90
		// degrees.
		float tmpAngle = (rotateCounter * 360) / rotateSpeed;
		
		transform.rotation = Quaternion.Euler(0,0,tmpAngle);
	}

	void OnEnable()
	{
		if(gameObject.activeSelf)
		{
			cCount=0;
		}
	}


	//衝突
	void OnCollisionEnter2D(Collision2D collision)
	{
		if(collision == null || collision.gameObject == null)
			return;

		//落下物とぶつかったら
		if(collision.gameObject.tag.Equals(CommonFunction.CustomTag_LiveThrowItem))
		{
			cCount++;
			if(cCount >= 2)
			{
				gameObject.SetActive(false);
				cCount=0;
			}
		}
	}
}
