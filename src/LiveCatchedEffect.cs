/*
 * Tints a sprite to show which kind of thrown item was caught, and can destroy its own GameObject
 * when called.
 */
using UnityEngine;

public class LiveCatchedEffect : MonoBehaviour
{
    public SpriteRenderer sprRenderer;

    public void SetMode(CommonFunction.ThrowItemKbn kbn)
    {
        switch (kbn)
        {
            case CommonFunction.ThrowItemKbn.VoltageUp:
                sprRenderer.color = new Color(1f, 0.7294118f, 0.9803922f, 1f);

                break;
            case CommonFunction.ThrowItemKbn.VoltageDown:
                sprRenderer.color = new Color(0.6509804f, 0.6039216f, 1f, 1f);
                break;
            case CommonFunction.ThrowItemKbn.Money:
                sprRenderer.color = new Color(0.9921569f, 1f, 0.4431373f, 1f);
                break;
            case CommonFunction.ThrowItemKbn.Item:
                sprRenderer.color = new Color(0.5529412f, 1f, 0.4431373f, 1f);
                break;
            // Any other kind returns without changing the color, so the renderer keeps whatever
            // color it already had.
            default:
                return;
        }
    }

    public void DestroyThis()
    {
        Destroy(gameObject);
    }
}
