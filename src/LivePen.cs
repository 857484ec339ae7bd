/*
 * Shows whatever sprite it is handed on the assigned UI Image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LivePen : MonoBehaviour
{
	public Image img;

	public void SetSprite(Sprite spr)
	{
		img.sprite = spr;
	}
}
