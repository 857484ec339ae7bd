/*
 * Moves a sprite toward a home object with iTween, then shakes that object, plays an effect and
 * destroys itself. objHome and myEffectManager must be set before BeginMove; Start initialises
 * iTween only if objHome is already set.
 */
using UnityEngine;

public class HomeYasaiMotion : MonoBehaviour
{
    public UnityEngine.UI.Image imgMain;

    /** 管理プロパティ **/
    public EffectManager myEffectManager { get; set; }
    public GameObject objHome { get; set; }


    /** 内部管理 **/
    private bool isMoving = false;


    //　初期化
    protected void Start()
    {
        if (objHome != null)
        {
            iTween.Init(objHome);       //iTweenを初期化
        }
    }

    /// <summary>
    /// アクション開始
    /// </summary>
    public void StartAction()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 画像変更
    /// </summary>
    /// <param name="spr"></param>
    public void SetSprite(Sprite spr)
    {
        imgMain.sprite = spr;

        imgMain.preserveAspect = true;      //比率を指定
    }

    /// <summary>
    /// 移動開始
    /// </summary>
    public void BeginMove()
    {
        // Stops a second tween from starting during a move; the object is destroyed afterwards, so
        // the flag is never reset.
        if (isMoving == true) { return; }
        isMoving = true;

        //　移動
        iTween.MoveTo(gameObject,
            iTween.Hash("time", 1.0f,
                        "position", objHome.transform.position,
                        "easeType", iTween.EaseType.linear,
                        "oncomplete", "OnFinishedYasaiMove",
                        "oncompletetarget", gameObject)
            );


    }

    /// <summary>
    /// 移動終わり
    /// Sling Shot があるので、それにより振動させる
    /// </summary>
    private void OnFinishedYasaiMove()
    {
        // iTween calls this by name after the one-second move, so it must match the oncomplete
        // string.
        CommonFunction.DoMotion_ShakePosition(objHome, 0.3f, 0.5f);
        myEffectManager.Play(CommonFunction.EffectNo.dodon, 1);       //演出： Sling Shot

        Destroy(gameObject);
    }
}
