/*
 * Shop-name signboard: DoAction tints imgShopName to the given color, then runs CommonFunction's
 * zoom-punch motion on this whole object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップ名の看板
/// </summary>
public class ShopNameClass : MonoBehaviour
{
    public Image imgShopName;

    /// <summary>
    /// 看板を指定色に染めて、ズムっとさせる
    /// </summary>
    public void DoAction(Color setColor)
    {
        imgShopName.color = setColor;
        CommonFunction.DoMotion_ZoomPunch(gameObject, 0.2f, 0.5f);
    }
}
