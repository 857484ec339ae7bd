/*
 * Turns quick horizontal flicks over this UI rect into item list paging on the HomeManager. A
 * press counts only if it starts inside the rect, ends inside it, and is released within 0.5 s.
 * The press state is a static field shared by all instances, so Cancel or any OnEnable clears it
 * for every one. On a valid release GetDirection measures the movement in screen pixels: a
 * rightward flick calls the previous-page handler, a leftward one the next-page handler, and
 * vertical or short moves do nothing.
 */
using UnityEngine;

public class HomeItemListTapManager : MonoBehaviour
{
    private static bool isPressing = false;
    private enum DirectionEnum
    {
        None,
        Right,
        Left,
        Top,
        Bottom
    }

    /// <summary>
    /// Seconds since the press; once past 0.5 s the press is dropped, so slow drags never reach
    /// GetDirection.
    /// </summary>
    private float flickTimer;

    private Vector3 touchStartPos = Vector3.zero;
    private Vector3 touchEndPos = Vector3.zero;

    /// <summary>
    /// Minimum travel in screen pixels along the dominant axis for a move to count as a flick.
    /// </summary>
    private readonly float tapAllowDistance = 60f;

    private RectTransform myRect;

    public HomeManager myHomeManager;

    void OnEnable()
    {
        HomeItemListTapManager.isPressing = false;
    }

    public static void Cancel()
    {
        HomeItemListTapManager.isPressing = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            this.touchStartPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
            HomeItemListTapManager.isPressing = this.IsValidPosition(this.touchStartPos);
            this.flickTimer = 0;
        }

        if (HomeItemListTapManager.isPressing)
        {
            this.flickTimer += Time.deltaTime;

            if (this.flickTimer > 0.5f)
            {
                HomeItemListTapManager.isPressing = false;
                this.flickTimer = 0;
            }
        }

        if (Input.GetKeyUp(KeyCode.Mouse0) && HomeItemListTapManager.isPressing)
        {
            this.touchEndPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
            // The release must also be inside the rect; a release outside only clears the press.
            HomeItemListTapManager.isPressing = this.IsValidPosition(this.touchEndPos);
            if (HomeItemListTapManager.isPressing)
            {
                HomeItemListTapManager.isPressing = false;

                this.GetDirection();
            }
        }
    }

    private bool IsValidPosition(Vector3 v)
    {
        // The comparison is in world space: the mouse point goes through the main camera, while
        // the edges come from this object's world position.
        Vector3 v1 = Camera.main.ScreenToWorldPoint(v);

        if (this.myRect == null)
        {
            this.myRect = this.gameObject.GetComponent<RectTransform>();
        }

        Vector2 pivotPrev = new Vector2(this.myRect.pivot.x, this.myRect.pivot.y);

        // Reads the world position with the pivot at the lower-left and then the upper-right
        // corner as the rect's edges, then restores the original pivot.
        this.myRect.pivot = new Vector2(0.0f, 0.0f);
        float leftEnd = this.gameObject.transform.position.x;
        float bottomEnd = this.gameObject.transform.position.y;

        this.myRect.pivot = new Vector2(1.0f, 1.0f);
        float rightEnd = this.gameObject.transform.position.x;
        float topEnd = this.gameObject.transform.position.y;

        this.myRect.pivot = pivotPrev;

        return (v1.x >= leftEnd && v1.x <= rightEnd && v1.y >= bottomEnd && v1.y <= topEnd);
    }
    
    private void GetDirection()
    {
        float x = this.touchEndPos.x - this.touchStartPos.x;
        float y = this.touchEndPos.y - this.touchStartPos.y;

        HomeItemListTapManager.DirectionEnum direction = HomeItemListTapManager.DirectionEnum.None;
        // Example: start (100, 200), end (30, 210) gives x = -70, y = 10; |y| < |x| and -70 < -60,
        // so Left, which calls the next-page handler. When |x| equals |y| the result is None.
        if (Mathf.Abs(y) < Mathf.Abs(x))
        {
            if (this.tapAllowDistance < x)
            {
                direction = HomeItemListTapManager.DirectionEnum.Right;
            }
            else if (-1 * this.tapAllowDistance > x)
            {
                direction = HomeItemListTapManager.DirectionEnum.Left;
            }
        }
        else if (Mathf.Abs(x) < Mathf.Abs(y))
        {
            if (this.tapAllowDistance < y)
            {
                direction = HomeItemListTapManager.DirectionEnum.Top;
            }
            else if (-1 * this.tapAllowDistance > y)
            {
                direction = HomeItemListTapManager.DirectionEnum.Bottom;
            }
        }
        else
        {
            direction = HomeItemListTapManager.DirectionEnum.None;
        }

        switch (direction)
        {
            // Vertical flicks are detected but trigger nothing.
            case HomeItemListTapManager.DirectionEnum.Top:
                break;
            
            case HomeItemListTapManager.DirectionEnum.Bottom:
                break;

            case HomeItemListTapManager.DirectionEnum.Right:
                this.myHomeManager.OnItemList_PrevButton_Clicked();
                break;

            case HomeItemListTapManager.DirectionEnum.Left:
                this.myHomeManager.OnItemList_NextButton_Clicked();
                break;

            default:
                break;
        }
    }
}
