/*
 * Base behaviour for scene managers that a scene's Awake and Start are expected to call into
 * through AwakeBase and StartBase. AwakeBase loads the common scene if it is missing, and the
 * manager references are filled lazily from their GetInstance singletons. The loading overlay
 * owned by CommonManager is shown, hidden or swept with a 0.5 second radial fill tween, and a
 * scene change waits for that sweep before switching. Database writes go through coroutines that
 * take turns on the static CommonManager.IsUpdatingData flag. CreateCharacter builds a character
 * from a Resources prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ManagerBase : MonoBehaviour
{
    /// <summary>
    /// Cached singleton references. StartBase fills the BGM, effect and DB ones, and several
    /// methods fetch again when a reference is still null and return early if GetInstance also
    /// gives null.
    /// </summary>
    protected CommonManager myCommonManager;
    protected BgmManager myBgmManager;
    protected EffectManager myEffectManager;
    protected DBManager myDBManager;
    /// <summary>
    /// Last character made by ShowCharacter, replaced on every call, even by null.
    /// </summary>
    protected CharaClass myChara;

    /// <summary>
    /// The load starts as a coroutine on this component, so it finishes in later frames, after
    /// AwakeBase has returned.
    /// </summary>
    protected void AwakeBase()
    {
        //呼び出し元のシーンがscnCommonではない場合はここで強制的にscnCommonをロードする
        if (CommonFunction.IsSceneLoaded(CommonFunction.C_SceneName_Common) != true)
        {
            //ロードを開始する
            StartCoroutine(CommonFunction.LoadScene(CommonFunction.C_SceneName_Common));
            return;
        }
    }

    protected void StartBase()
    {
        myBgmManager = BgmManager.GetInstance();
        myEffectManager = EffectManager.GetInstance();
        myDBManager = DBManager.GetInstance();

        // Clears the shared write lock, so a flag left set does not keep the update routines
        // waiting forever.
        CommonManager.IsUpdatingData = false;
    }

    public void BeginLoad()
    {
        if (myCommonManager == null)
        {
            myCommonManager = CommonManager.GetInstance();
        }
        if (myCommonManager == null)
        {
            return;
        }

        // Activates only when inactive, so repeated BeginLoad calls change nothing.
        if (myCommonManager.loadingObjects != null && !myCommonManager.loadingObjects.activeSelf)
        {
            myCommonManager.loadingObjects.SetActive(true);
        }
    }

    public void EndLoad(bool isAnimation)
    {
        if (myCommonManager == null)
        {
            myCommonManager = CommonManager.GetInstance();
        }
        if (myCommonManager == null)
        {
            return;
        }

        if (myCommonManager.loadingObjects != null && myCommonManager.loadingObjects.activeSelf)
        {
            // The fill starts full and DoFeedin tweens it from 1 to 0 over 0.5 s; EndLoadRoutine
            // hides the overlay after the same 0.5 s, so the two durations must match.
            if (isAnimation == true)
            {
                myCommonManager.imgLoading.fillAmount = 1;
                myCommonManager.imgLoading.fillClockwise = true;
                myCommonManager.loadingObjects.SetActive(true);
                myCommonManager.imgLoading.gameObject.SetActive(true);
                iTween.ValueTo(gameObject, iTween.Hash(
                    "from", 1,
                    "to", 0,
                    "time", 0.5f,
                    "onupdate", nameof(DoFeedin)
                ));

                StartCoroutine(EndLoadRoutine());
            }
            else
            {
                // Without animation the overlay is hidden at once.
                myCommonManager.loadingObjects.SetActive(false);
            }
        }
    }
    private void DoFeedin(float value)
    {
        myCommonManager.imgLoading.fillAmount = value;
    }
    private IEnumerator EndLoadRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        myCommonManager.loadingObjects.SetActive(false);
    }

    protected void PlayBGM(CommonFunction.BgmNo bgmNo)
    {
        if (myBgmManager == null)
        {
            myBgmManager = BgmManager.GetInstance();
        }
        if (myBgmManager == null)
        {
            return;
        }

        myBgmManager.Play(bgmNo);
    }

    protected void PlaySE(CommonFunction.EffectNo seNo)
    {
        if (myEffectManager == null)
        {
            myEffectManager = EffectManager.GetInstance();
        }
        if (myEffectManager == null)
        {
            return;
        }

        myEffectManager.Play(seNo, -1);
    }

    protected void PlaySE(CommonFunction.EffectNo seNo, int channelNo)
    {
        if (myEffectManager == null)
        {
            myEffectManager = EffectManager.GetInstance();
        }
        if (myEffectManager == null)
        {
            return;
        }

        myEffectManager.Play(seNo, channelNo);
    }

    protected void ChangeScene(string nowSceneName, string nextSceneName)
    {
        if (myCommonManager == null)
        {
            myCommonManager = CommonManager.GetInstance();
        }
        if (myCommonManager == null)
        {
            return;
        }

        // Opposite sweep to EndLoad: counter-clockwise from 0 to 1, so the screen is covered when
        // ChangeSceneRoutine switches scenes after the same 0.5 s.
        myCommonManager.imgLoading.fillAmount = 0;
        myCommonManager.imgLoading.fillClockwise = false;
        myCommonManager.loadingObjects.SetActive(true);
        myCommonManager.imgLoading.gameObject.SetActive(true);
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", 1,
            "time", 0.5f,
            "onupdate", nameof(DoFeedout)
        ));

        StartCoroutine(ChangeSceneRoutine(0.5f, nowSceneName, nextSceneName));
    }
    private void DoFeedout(float value)
    {
        myCommonManager.imgLoading.fillAmount = value;
    }
    private IEnumerator ChangeSceneRoutine(float waitTime, string nowSceneName, string nextSceneName)
    {
        yield return new WaitForSeconds(waitTime);
        myCommonManager.ChangeSceneMain(nowSceneName, nextSceneName);
        // Forces the fill to 1 so the overlay stays full while the new scene loads, matching the
        // value EndLoad(true) starts its sweep from.
        myCommonManager.imgLoading.fillAmount = 1;
    }

    protected void UpdateBase()
    {
    }

    protected void UpdateData(object updData)
    {
        StartCoroutine(UpdateDataRoutine(updData));
    }
    IEnumerator UpdateDataRoutine(object updData)
    {
        //処理が重なって失敗することがあるのでロックによる同期化処理を行う
        yield return null;
        // A plain static bool is enough because coroutines all run on the main thread, and no
        // yield separates this check from setting the flag below.
        while (CommonManager.IsUpdatingData == true)
        {
            yield return null;
        }

        //ロック実施
        CommonManager.IsUpdatingData = true;

        if (myDBManager == null)
        {
            myDBManager = DBManager.GetInstance();
        }

        //更新処理
        myDBManager.UpdateRecord(updData);

        //ロック解除
        CommonManager.IsUpdatingData = false;
    }

    protected void UpdateData_EITEM(EITEM updData)
    {
        UpdateData_EITEM(updData, 1);
    }
    protected void UpdateData_EITEM(EITEM updData, int recCnt)
    {
        StartCoroutine(UpdateDataRoutine_EITEM(updData, recCnt));
    }
    /// <summary>
    /// Same lock rules as UpdateDataRoutine, with a 0.01 s delay before the first check instead of
    /// a single frame.
    /// </summary>
    IEnumerator UpdateDataRoutine_EITEM(EITEM updData, int recCnt)
    {
        //処理が重なって失敗することがあるのでロックによる同期化処理を行う
        yield return new WaitForSeconds(0.01f);
        while (CommonManager.IsUpdatingData == true)
        {
            yield return null;
        }

        //ロック実施
        CommonManager.IsUpdatingData = true;

        if (myDBManager == null)
        {
            myDBManager = DBManager.GetInstance();
        }

        //更新処理
        if ((updData).SeqNo <= 0)
        {
            //連番の取得
            int seqNo = CommonFunction.GetNewSeqNo(myDBManager, updData.ItemCd);
            // Yields while holding the lock; other routines keep waiting because the flag stays
            // true.
            yield return null;

            //一括更新処理
            List<EITEM> updList = new List<EITEM>();
            for (int no = 0; no < recCnt; no++)
            {
                EITEM wkItem = new EITEM();
                wkItem.ItemCd = updData.ItemCd;
                wkItem.SeqNo = seqNo + no;
                wkItem.AbilityKbn = updData.AbilityKbn;
                wkItem.Ability = updData.Ability;
                // Each row formats the current local time as yyyyMMddHHmmss digits and converts
                // them to a long.
                wkItem.GetDateTime = CommonFunction.ToLong(System.DateTime.Now.ToString("yyyyMMddHHmmss"));
                updList.Add(wkItem);
            }
            myDBManager.InsertAll(updList);

            //取得済みフラグを立てる
            EITEM_HISTORY wkData = new EITEM_HISTORY();
            wkData.ItemCd = updData.ItemCd;
            myDBManager.UpdateRecord(wkData);
        }
        else
        {
            //通常の更新処理
            myDBManager.UpdateRecord(updData);
        }

        //ロック解除
        CommonManager.IsUpdatingData = false;
    }

    public void ShowCharacter(Transform tranParent, Vector3 position, int order, float scale)
    {
        // When CreateCharacter fails, myChara becomes null and Show is skipped.
        myChara = CreateCharacter(tranParent, position);
        if (myChara == null)
        {
            return;
        }
        myChara.Show(order, scale);
    }
    public CharaClass CreateCharacter(Transform tranParent, Vector3 position)
    {
        // Each call loads the prefab from Resources and instantiates a new copy under tranParent.
        // The given position is then set as a world position.
        var prefabs = Resources.Load<GameObject>("control/CharaObjects");
        if (prefabs == null)
        {
            return null;
        }

        var wkCharObjects = Instantiate(prefabs, tranParent);
        if (wkCharObjects == null)
        {
            return null;
        }

        wkCharObjects.transform.position = position;

        var wkChara = wkCharObjects.GetComponent<CharaClass>();
        if (wkChara == null)
        {
            return null;
        }

        if (myCommonManager == null)
        {
            myCommonManager = CommonManager.GetInstance();
        }
        if (myDBManager == null)
        {
            myDBManager = DBManager.GetInstance();
        }

        // The managers are passed on as they stand and may still be null if GetInstance returned
        // null.
        wkChara.Initialize(myCommonManager, myDBManager);
        return wkChara;
    }
}
