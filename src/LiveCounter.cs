/*
 * Shows a text value and destroys its own GameObject when EndMotion runs.
 */
using UnityEngine;

public class LiveCounter : MonoBehaviour
{
    public UnityEngine.UI.Text txt;
    public void SetText(string val)
    {
        txt.text = val;
    }

    public void EndMotion()
    {
        Destroy(gameObject);
    }
}
