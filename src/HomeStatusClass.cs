/*
 * Swaps an expand/collapse button between plus and minus sprites and drives one Animator through
 * its "IsAction" bool; expanding restarts the flag, while shrinking or a finished animation clears
 * it.
 */
using UnityEngine;

public class HomeStatusClass : MonoBehaviour
{
    public UnityEngine.UI.Image imgButton;
    public Sprite sprPlus;
    public Sprite sprMinus;

    public Animator anm;

    //　ボタン押下ハンドラ：（タップレート）
    public void DoExpand()
    {
        // The sprite changes before the checks, so the icon stays in step even when no animation
        // can play.
        imgButton.sprite = sprMinus;
        if(gameObject.activeSelf == false) { return; }
        if (anm.isInitialized == false) { return; }

        // Clearing the flag before setting it restarts the transition even when it was left true.
        anm.SetBool("IsAction", false);     //アニメーション初期化
        anm.SetBool("IsAction", true);
    }

    //　ボタン押下ハンドラ：（タップレート）
    public void DoShrink()
    {
        imgButton.sprite = sprPlus;
        if (gameObject.activeSelf == false) { return; }
        if (anm.isInitialized == false) { return; }
        anm.SetBool("IsAction", false);
    }

    //　ボタン押下ハンドラ： 進む戻るのアニメーション完了時ハンドラ
    public void OnAnimationFinished()
    {
        anm.SetBool("IsAction", false);
    }
}
