/*
 * Turns a short horizontal swipe that starts and ends inside this object's rectangle into a page
 * change on the shop item list. A rightward swipe calls OnShopItemList_ToPrev and a leftward one
 * calls OnShopItemList_ToNext. Update records where the press starts, drops the press after half a
 * second, and checks the release position before GetDirection classifies the movement. The
 * pressing flag is static, so every instance shares it, and Cancel or OnEnable clears it for all
 * of them.
 */
using UnityEngine;

#region ScrollView用マネージャ

public class ShopItemListTapManager : MonoBehaviour
{
    // 押下中フラグ
    static bool isPressing = false;
    // 押下経過時間
    float flickTimer = 0f;
    Vector3 touchStartPos = Vector3.zero;
    Vector3 touchEndPos = Vector3.zero;
    // スワイプと判定する距離
    readonly float tapAllowDistance = 60.0f;

    enum DirectionEnum
    {
        None,
        Right,
        Left,
        Top,
        Bottom,
    }

    RectTransform myRect;

    public ShopManager myShopManager;

    void OnEnable()
    {
        isPressing = false;
    }

    public static void Cancel()
    {
        isPressing = false;
    }

    void Update()
    {
        // 押し始めた時にそのスクリーン位置を保存
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            touchStartPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
            // A press that starts outside the rectangle is never tracked.
            isPressing = IsValidPosition(touchStartPos);
            flickTimer = 0f;
        }

        // 0.5秒経過しても離されないならタップ終了
        if (isPressing == true)
        {
            flickTimer += Time.deltaTime;
            // A release after more than 0.5 seconds is ignored, because the flag has already been
            // cleared.
            if (flickTimer > 0.5f)
            {
                isPressing = false;
                flickTimer = 0f;
            }
        }

        // 離した時にもそのスクリーン位置を保存して、元の位置と比較
        // 一定距離以上離れていたらスワイプ判定とする
        if (Input.GetKeyUp(KeyCode.Mouse0) && isPressing == true)
        {
            touchEndPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
            // The release must also land inside the rectangle, otherwise no direction is taken.
            isPressing = IsValidPosition(touchEndPos);
            if (isPressing == true)
            {
                isPressing = false;

                GetDirection();
            }
        }
    }

    // スクリーン座標をワールド座標に変換して、オブジェクトの幅と高さ内にあるか
    private bool IsValidPosition(Vector3 v)
    {
        // スクリーン座標をワールド座標に変換
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(v);

        if (myRect == null)
        {
            myRect = gameObject.GetComponent<RectTransform>();
        }

        // The bounds are read as the position with the pivot at (0,0) for the lower-left corner
        // and at (1,1) for the upper-right corner. The original pivot is then restored. The touch
        // point is converted to world space with Camera.main before the comparison.
        Vector2 originalPivot = new Vector2(myRect.pivot.x, myRect.pivot.y);

        myRect.pivot = new Vector2(0, 0);
        float left = gameObject.transform.position.x;
        float bottom = gameObject.transform.position.y;

        myRect.pivot = new Vector2(1, 1);
        float right = gameObject.transform.position.x;
        float top = gameObject.transform.position.y;

        myRect.pivot = originalPivot;

        return worldPos.x >= left && worldPos.x <= right &&
               worldPos.y >= bottom && worldPos.y <= top;
    }

    /// <summary>
    /// Distances are in screen pixels. The larger axis wins and must exceed 60. Example: dx 80 with
    /// dy 20 gives Right and the previous page, and dx -70 with dy 10 gives Left and the next page.
    /// dx 50, or equal axes, give None. Vertical swipes are classified but do nothing.
    /// </summary>
    void GetDirection()
    {
        // 離した時のスクリーン座標の差からスワイプ方向を取る
        // 差の大きい軸の方向を優先する
        float differenceX = touchEndPos.x - touchStartPos.x;
        float differenceY = touchEndPos.y - touchStartPos.y;

        DirectionEnum judgement = DirectionEnum.None;

        if (Mathf.Abs(differenceY) < Mathf.Abs(differenceX))
        {
            if (tapAllowDistance < differenceX)
            {
                judgement = DirectionEnum.Right;
            }
            else if ((tapAllowDistance * -1) > differenceX)
            {
                judgement = DirectionEnum.Left;
            }
        }
        else if (Mathf.Abs(differenceX) < Mathf.Abs(differenceY))
        {
            if (tapAllowDistance < differenceY)
            {
                judgement = DirectionEnum.Top;
            }
            else if ((tapAllowDistance * -1) > differenceY)
            {
                judgement = DirectionEnum.Bottom;
            }
        }
        else
        {
            judgement = DirectionEnum.None;
        }


        switch (judgement)
        {
            case DirectionEnum.Top:
                break;

            case DirectionEnum.Bottom:
                break;

            case DirectionEnum.Right:
                myShopManager.OnShopItemList_ToPrev();
                break;

            case DirectionEnum.Left:
                myShopManager.OnShopItemList_ToNext();
                break;

            default:
                // 不正な入力だったので動かさない
                break;
        }
    }

}
#endregion // ScrollView用マネージャ
