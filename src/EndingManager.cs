/*
 * Runs the ending scene. After setup in Start, Update launches a spotlight flicker on the dimmed
 * character, then fades in a dark backdrop and scrolls staff roll lines upward on two alternating
 * Text objects. Lines come from a scenario list chosen by whether the last stage was reached, and
 * each Text takes the next line from that same list whenever it finishes a pass. Update polls
 * flags set by the coroutines and iTween callbacks, so the scene only advances while
 * CommonManager.IsBusy is false. When both texts run out of lines the final object appears, and
 * its confirm dialog can set the quit mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndingManager : ManagerBase
{
    /// <summary>
    /// Set at the end of Start and consumed once by Update to launch the spotlight coroutine on the
    /// first non-busy frame.
    /// </summary>
    private bool isReadyToStart = false;
    private bool isEndOpening = false;
    /// <summary>
    /// Raised at the end of the spotlight coroutine; Update clears it and starts the roll, so roll
    /// startup always happens inside Update.
    /// </summary>
    private bool isBeginRoll = false;
    /// <summary>
    /// Each flag is set when its Text finds no next line; Update shows objFinal only once both are
    /// true, then clears them.
    /// </summary>
    private bool rollEndFlg1 = false;
    private bool rollEndFlg2 = false;

    public GameObject objSpotLightParent;
    public GameObject objSpotLight;
    public Transform tranCharacter;
    public Image imgRollBack;
    public Text txtRoll1;
    public Text txtRoll2;
    public GameObject objRollStaPos;
    public GameObject objRollEndPos;
    public GameObject objFinal;
    public GameObject objConfirm;

    /// <summary>
    /// Shared queue of roll lines; both Text chains remove from its front, so lines are handed out
    /// in the order the passes finish.
    /// </summary>
    List<string> senarioList;

    Vector3 posRollSta = Vector3.zero;
    Vector3 posRollEnd = Vector3.zero;
    /// <summary>
    /// Seconds one Text takes to travel from start to end; the second Text starts half this (8.5 s)
    /// later so the two stay evenly spaced.
    /// </summary>
    readonly float RollTime = 17.0f;

    void Awake()
    {
        AwakeBase();
    }
    void Start()
    {
        StartBase();

        myCommonManager = CommonManager.GetInstance();

        CommonManager.PrevActionMode = CommonFunction.ActionMode.Ending;
        CommonManager.NowActionMode = CommonFunction.ActionMode.Ending;

        // 使っていないリソースをメモリから削除
        Resources.UnloadUnusedAssets();

        ShowCharacter(this.gameObject.transform, tranCharacter.position, 150, 0.64f);

        objSpotLightParent.SetActive(true);
        objSpotLight.SetActive(false);

        // Dims the character to a grey of 70/255 (about 27%) so the spotlight flashes in
        // SetSpotState can brighten it to full white.
        myChara.SetColor(new Color(70.0f / 255.0f, 70.0f / 255.0f, 70.0f / 255.0f, 1));

        imgRollBack.gameObject.SetActive(false);
        // The backdrop starts fully transparent; ShowRollBack raises its alpha during the fade.
        imgRollBack.color = new Color(0, 0, 0, 0);

        objFinal.SetActive(false);
        objConfirm.SetActive(false);

        // Positions must be cached before any roll starts, because ResetPosition and the MoveTo
        // targets read posRollSta and posRollEnd.
        InitializePosition();
        myCommonManager.EndLoad(true);

        CommonManager.IsBusy = false;

        this.isReadyToStart = true;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateBase();

        // While the shared busy flag is set, none of the checks below run; pending flags stay set
        // and are handled on a later non-busy frame.
        if (CommonManager.IsBusy)
        {
            return;
        }

        if (this.isReadyToStart)
        {
            this.isReadyToStart = false;

            StartCoroutine(this.DoMotionSpotLight());
        }

        if (this.isBeginRoll)
        {
            this.isBeginRoll = false;

            this.BeginStafffRoll();
        }

        if (this.rollEndFlg1 && this.rollEndFlg2)
        {
            this.rollEndFlg1 = false;
            this.rollEndFlg2 = false;

            this.objFinal.SetActive(true);
        }
    }

    /// <summary>
    /// Timing: 1 s dark, one 0.2 s flash, 1 s dark, two 0.2 s flashes 0.2 s apart, 1.5 s dark, then
    /// steady light; 5.8 s in total before the BGM starts and the backdrop fade begins.
    /// </summary>
    IEnumerator DoMotionSpotLight()
    {
        yield return new WaitForSeconds(1.0f);

        SetSpotState(true);
        yield return new WaitForSeconds(0.2f);
        SetSpotState(false);
        yield return new WaitForSeconds(1.0f);

        SetSpotState(true);
        yield return new WaitForSeconds(0.2f);
        SetSpotState(false);
        yield return new WaitForSeconds(0.2f);
        SetSpotState(true);
        yield return new WaitForSeconds(0.2f);
        SetSpotState(false);
        yield return new WaitForSeconds(1.5f);

        SetSpotState(true);
        yield return new WaitForSeconds(1.5f);

        PlayBGM(CommonFunction.BgmNo.home);

        this.imgRollBack.gameObject.SetActive(true);
        // Tweens a value from 0 to 180 over 2 s, calling ShowRollBack by name each step; the roll
        // is flagged to start at once rather than after the fade ends.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 180f, "time", 2f, "onupdate", "ShowRollBack", "oncompletetarget", this.gameObject));

        this.isBeginRoll = true;
    }

    private void StartRoll()
    {
        this.isBeginRoll = true;
    }

    /// <summary>
    /// On shows the spotlight, restores the character to white and plays a sound; off hides the
    /// light and returns the 70/255 grey.
    /// </summary>
    private void SetSpotState(bool isOn)
    {
        if (isOn)
        {
            this.objSpotLight.SetActive(true);
            this.myChara.SetColor(new Color(1, 1, 1, 1));
            this.PlaySE(CommonFunction.EffectNo.cursor);
        }
        else
        {
            this.objSpotLight.SetActive(false);
            myChara.SetColor(new Color(70.0f / 255.0f, 70.0f / 255.0f, 70.0f / 255.0f, 1));
        }
    }

    /// <summary>
    /// Maps the 0 to 180 tween value to alpha, so the backdrop stops at 180/255, about 71% opaque;
    /// halfway, 90 gives about 0.35.
    /// </summary>
    private void ShowRollBack(float value)
    {
        this.imgRollBack.color = new Color(0, 0, 0, value / 255.0f);
    }

    private void InitializePosition()
    {
        // The marker positions are copied once, so moving the marker objects later does not change
        // the roll path.
        this.posRollSta = new Vector3(objRollStaPos.transform.position.x, objRollStaPos.transform.position.y, objRollStaPos.transform.position.z);
        this.posRollEnd = new Vector3(objRollEndPos.transform.position.x, objRollEndPos.transform.position.y, objRollEndPos.transform.position.z);

        iTween.Init(this.txtRoll1.gameObject);
        iTween.Init(this.txtRoll2.gameObject);

        this.ResetPosition(this.txtRoll1);
        this.ResetPosition(this.txtRoll2);
    }

    private void ResetPosition(Text txt)
    {
        txt.gameObject.transform.position = new Vector3(this.posRollSta.x, this.posRollSta.y, this.posRollSta.z);
    }

    private void BeginStafffRoll()
    {
        // Loads line list 90 when LiveStageNo equals the last stage number and list 91 otherwise,
        // both for the current character name.
        if (CommonManager.LiveStageNo == CommonFunction.C_LastStage_No)
        {
            this.senarioList = CommonFunction.GetSenarioList(90, this.myCommonManager.myStatus.CharaName);
        }
        else
        {
            this.senarioList = CommonFunction.GetSenarioList(91, this.myCommonManager.myStatus.CharaName);
        }

        string senario;

        // Text 1 starts at once and text 2 after RollTime / 2, each with its own first line from
        // the queue.
        senario = this.GetNextSenario();
        if (string.IsNullOrEmpty(senario))
        {
            return;
        }
        StartCoroutine(this.MoveText1(0f, senario));

        senario = this.GetNextSenario();
        if (string.IsNullOrEmpty(senario))
        {
            return;
        }
        StartCoroutine(this.MoveText2(this.RollTime / 2, senario));
    }

    /// <summary>
    /// Removes and returns the front line, or an empty string when the list is null or empty;
    /// callers treat an empty entry in the list the same as the end.
    /// </summary>
    private string GetNextSenario()
    {
        if (senarioList == null || senarioList.Count == 0)
        {
            return string.Empty;
        }

        string senario = this.senarioList[0];
        this.senarioList.RemoveAt(0);

        return senario;
    }

    /// <summary>
    /// A zero wait skips the yield, so a chained pass starts in the same frame its predecessor
    /// finished.
    /// </summary>
    IEnumerator MoveText1(float waitTime, string senario)
    {
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        this.SetText(this.txtRoll1, senario);
        // The oncomplete callback is named by string, so renaming Roll1Finidhed breaks the chain;
        // the linear ease keeps the scroll speed constant.
        iTween.MoveTo(this.txtRoll1.gameObject, iTween.Hash("position", this.posRollEnd, "time", this.RollTime, "easetype", iTween.EaseType.linear, "oncomplete", "Roll1Finidhed", "oncompletetarget", this.gameObject));
    }

    /// <summary>
    /// Sends text 1 back to the start and pulls the next line; when none remains it marks text 1
    /// done instead of starting another pass.
    /// </summary>
    private void Roll1Finidhed()
    {
        this.ResetPosition(this.txtRoll1);

        string senario = this.GetNextSenario();
        if (string.IsNullOrEmpty(senario))
        {
            this.rollEndFlg1 = true;

            return;
        }

        StartCoroutine(this.MoveText1(0, senario));
    }

    IEnumerator MoveText2(float waitTime, string senario)
    {
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
        }

        this.SetText(this.txtRoll2, senario);
        iTween.MoveTo(this.txtRoll2.gameObject, iTween.Hash("position", this.posRollEnd, "time", this.RollTime, "easetype", iTween.EaseType.linear, "oncomplete", "Roll2Finidhed", "oncompletetarget", this.gameObject));
    }

    /// <summary>
    /// Same as Roll1Finidhed for text 2, setting rollEndFlg2 when the lines run out.
    /// </summary>
    private void Roll2Finidhed()
    {
        this.ResetPosition(this.txtRoll2);

        string senario = this.GetNextSenario();
        if (string.IsNullOrEmpty(senario))
        {
            this.rollEndFlg2 = true;

            return;
        }

        StartCoroutine(this.MoveText2(0, senario));
    }

    private void SetText(Text txt, string senario)
    {
        txt.text = senario;
    }

    public void ShowConfirmWindow()
    {
        this.PlaySE(CommonFunction.EffectNo.button);
        objConfirm.SetActive(true);
    }

    /// <summary>
    /// Only sets the shared action mode to ApplicationQuit; no quit call and no sound happen here,
    /// unlike the other dialog buttons.
    /// </summary>
    public void OnConfirm_OkButton_Clicked()
    {
        // 「ゲームを終了してよろしいですか？」で「はい」を押してゲームを終了する
        CommonManager.NowActionMode = CommonFunction.ActionMode.ApplicationQuit;
    }

    public void OnConfirm_CancelButton_Clicked()
    {
        this.PlaySE(CommonFunction.EffectNo.cancel);
        objConfirm.SetActive(false);
    }
}
