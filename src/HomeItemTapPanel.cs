/*
 * Receives drag events on a cell's tap panel, which ShowData shows only for non-selectable items,
 * and passes each one unchanged to the owning HomeItem.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class HomeItemTapPanel : MonoBehaviour , IBeginDragHandler, IDragHandler, IEndDragHandler
{
    // 親
    public HomeItem myItem;

    public void OnBeginDrag(PointerEventData pointerEventData)
    {
        myItem.OnBeginDrag(pointerEventData);
    }

    public void OnDrag(PointerEventData pointerEventData)
    {
        myItem.OnDrag(pointerEventData);
    }

    public void OnEndDrag(PointerEventData pointerEventData)
    {
        myItem.OnEndDrag(pointerEventData);
    }
}
