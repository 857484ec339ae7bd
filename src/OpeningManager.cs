/*
 * Runs the opening scene as a chain of stages. Once Start has loaded the status record and the
 * question list, Update starts a spotlight flicker, then a monologue that advances one line per
 * tap and pauses once for name entry, then a questionnaire whose answers add points to the voice,
 * visual and dance abilities of the shared status record. Each stage hands off to the next through
 * a coroutine or an iTween callback rather than a stage variable, so the boolean fields decide
 * which taps are honored at each moment. The status record is written to the database after the
 * name is entered and again on the final tap, which changes to the Home scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class OpeningManager : ManagerBase
{
    /// <summary>
    /// One line of the monologue. When NameInputFlg is true, the entry's text is not shown;
    /// ShowSenarioData opens the name input box for it and waits.
    /// </summary>
    class SerifClass
    {
        public SerifClass(string msg, bool isInputName)
        {
            Naiyo = msg;
            NameInputFlg = isInputName;
        }

        public string Naiyo { get; set; }

        public bool NameInputFlg { get; set; }
    }

    // Main
    private static OpeningManager main = null;

    // 演出開始準備完了フラグ
    private bool isReadyToStart = false;
    // セリフのリスト
    private List<SerifClass> serifList;
    // 会話中フラグ
    private bool isTalking;
    // 会話スキップフラグ
    private bool isTalkSkip;
    // 会話遷移中フラグ ターン№の遷移中はクリック判定しない
    private bool isTalkStepping = false;
    // データベース更新用ステータス
    ESTATUS myStatus = null;
    // 質問のリスト
    List<RQUESTION> questionList = null;
    // 質問終了フラグ
    private bool isEndOpening = false;

    #region Unity components

    // スポットライトの親オブジェクト
    public GameObject objSpotLightParent;
    // スポットライトオブジェクト
    public GameObject objSpotLight;
    // キャラクター群の親
    public Transform tranCharacter;
    // セリフオブジェクト
    public GameObject objSerif;
    // セリフテキスト
    public Text txtSerif;
    // ロード中用オブジェクト
    public GameObject objLoading;
    // InputBox
    public GameObject objInputBox;
    // InputPlaceHolder
    public UnityEngine.UI.Text txtPlaceHolder;
    // InputFiled
    public InputField txtInputBox;
    // 入力時Move座標
    public GameObject objMovePos;
    // 質問系統括オブジェクト
    public GameObject objQuestions;
    // Questionのタイトル
    public TextMeshProUGUI txtTitle;
    // Questionのサブタイトル
    public Text txtSubTitle;
    // 質問テキスト
    public Text txtQuestion1;
    // 質問オブジェクトタップで遷移
    public GameObject objQuestionTapPanel;
    // 質問の選択肢全体オブジェクト
    public GameObject objSelections;
    // 質問の内容
    public Text txtQuestionNaiyo;
    // 選択肢1オブジェクト
    public Image imgSelection1;
    // 選択肢2オブジェクト
    public Image imgSelection2;
    // 選択肢3オブジェクト
    public Image imgSelection3;
    // 選択肢4オブジェクト
    public Image imgSelection4;
    // 選択肢5オブジェクト
    public Image imgSelection5;
    // 選択肢の内容1
    public Text txtSelection1;
    // 選択肢の内容2
    public Text txtSelection2;
    // 選択肢の内容3
    public Text txtSelection3;
    // 選択肢の内容4
    public Text txtSelection4;
    // 選択肢の内容5
    public Text txtSelection5;

    #endregion // Unity components

    // 文字列を更新するのに少し間隔を開ける
    private Coroutine crnDelayDisplayString;

    /// <summary>
    /// Number of the highlighted choice, 1 to 5, or 0 while ShowOneQuestion is resetting. A tap on
    /// the choice with this number confirms it, and a tap on any other choice only moves the
    /// highlight.
    /// </summary>
    private int activeSelectionNo;
    /// <summary>
    /// The image that SetValue tints and that confirmation shakes. It still points at the previous
    /// choice until ShowOneQuestion resets it to choice 1.
    /// </summary>
    private Image activeSelectionImage;

    private void Awake()
    {
        AwakeBase();
    }

    // Use this for initialization
    private void Start()
    {
        StartBase();

        // GetInstance returns null until this assignment has run.
        main = this;

        myCommonManager = CommonManager.GetInstance();
        Resources.UnloadUnusedAssets();

        ShowCharacter(gameObject.transform, tranCharacter.position, 150, 0.64f);
        objSpotLightParent.SetActive(true);
        objSpotLight.SetActive(false);
        
        // The character starts dimmed to 70/255 per channel. SetSpotState switches between this
        // dim color and full white while the spotlight flickers.
        myChara.SetColor(new Color(70f / 255f, 70f / 255f, 70f / 255f, 255f / 255f));

        objSerif.SetActive(false);
        objLoading.SetActive(false);
        objInputBox.SetActive(false);

        objQuestions.SetActive(false);
        txtTitle.gameObject.SetActive(false);
        txtSubTitle.gameObject.SetActive(false);
        txtQuestion1.gameObject.SetActive(false);
        objQuestionTapPanel.SetActive(false);

        objSelections.SetActive(false);

        // iTween init
        iTween.Init(txtTitle.gameObject);
        iTween.Init(txtSubTitle.gameObject);
        iTween.Init(myChara.gameObject);
        iTween.Init(imgSelection1.gameObject);
        iTween.Init(imgSelection2.gameObject);
        iTween.Init(imgSelection3.gameObject);
        iTween.Init(imgSelection4.gameObject);
        iTween.Init(imgSelection5.gameObject);

        // ステータスをDBから読み込む
        myStatus = myDBManager.SelectEStatus();

        // セリフリスト生成
        CreateSerifList();

        // 質問リスト取得
        questionList = myDBManager.SelectRQuestionList(string.Empty);

        // Clearing IsBusy and then raising isReadyToStart lets the next Update begin the spotlight
        // sequence. Update returns early while IsBusy is set.
        myCommonManager.EndLoad(true);

        CommonManager.IsBusy = false;
        isReadyToStart = true;
    }

    /// <summary>
    /// Lines are shown in list order and removed as they are shown, so the name-input entry comes
    /// right after the line that introduces the name.
    /// </summary>
    private void CreateSerifList()
    {
        serifList = new List<SerifClass>();

        serifList.Add(new SerifClass("こんにちは！", false));
        serifList.Add(new SerifClass("私の名前は…", false));
        serifList.Add(new SerifClass(string.Empty, true));
        serifList.Add(new SerifClass("私は今、アイドルを\r\n目指しているの！", false));
        serifList.Add(new SerifClass("立派なアイドルに\r\nなるのが夢なんだ～", false));
        serifList.Add(new SerifClass("あとね、私のおうちは農家さん。", false));
        serifList.Add(new SerifClass("野菜をたっくさん\r\n作っているの！", false));
        serifList.Add(new SerifClass("それもすごく楽しいんだよね～♪", false));
        serifList.Add(new SerifClass("だから、農家さんに\r\nなるのも夢！", false));
        serifList.Add(new SerifClass("そして結局、どっち\r\nつかずなんだ～", false));
        serifList.Add(new SerifClass("あー…、\r\nどうしようっ！", false));
        serifList.Add(new SerifClass("って！こんな事してる場合じゃなかった！", false));
        serifList.Add(new SerifClass("そろそろ野菜のお世話に戻らないとっ！", false));
        serifList.Add(new SerifClass("う～…、\r\nいそがしいっ！", false));
    }

    /// <summary>
    /// インスタンス取得
    /// </summary>
    /// <returns>OpeningManager型objectのインスタンス</returns>
    public static OpeningManager GetInstance()
    {
        return main;
    }

    // Update is called once per frame
    private void Update()
    {
        UpdateBase();

        if (CommonManager.IsBusy)
        {
            return;
        }

        // The flag is cleared immediately, so the spotlight coroutine starts once even though
        // Update keeps running every frame.
        if (isReadyToStart == true)
        {
            isReadyToStart = false;

            StartCoroutine(DoMotionSpotLight());
        }
    }

    /// <summary>
    /// Flashes the spotlight three times in short pulses and then leaves it on. The waits add up to
    /// 5.8 seconds before the BGM starts and the first line appears.
    /// </summary>
    private IEnumerator DoMotionSpotLight()
    {
        yield return new WaitForSeconds(1f);
        SetSpotState(true);
        yield return new WaitForSeconds(0.2f);
        SetSpotState(false);

        yield return new WaitForSeconds(1f);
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

        BeginTalking();
    }

    /// <summary>
    /// On turns the spotlight on, restores full color and plays a sound. Off hides the spotlight
    /// and dims the character back to 70/255.
    /// </summary>
    private void SetSpotState(bool isOn)
    {
        if (isOn == true)
        {
            objSpotLight.SetActive(true);
            myChara.SetColor(new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f));
            PlaySE(CommonFunction.EffectNo.cursor, 1);
        }
        else
        {
            objSpotLight.SetActive(false);
            myChara.SetColor(new Color(70f / 255f, 70f / 255f, 70f / 255f, 255f / 255f));
        }
    }

    #region Talking


    /// <summary>
    /// isTalking gates OnTalking_Clicked, so taps before this point and after EndTalk do nothing.
    /// </summary>
    private void BeginTalking()
    {
        isTalking = true;
        objLoading.SetActive(true);
        ShowSenarioData();
    }

    private void EndTalk()
    {
        isTalking = false;

        // 会話終了時の処理
        BeginQuestion();
    }

    /// <summary>
    /// Pops the first line and shows it. It returns false only when no lines remain, which is how
    /// OnTalking_Clicked knows to call EndTalk. For the name-input entry it shows the input box and
    /// returns without starting any text, so isTalkStepping stays true until
    /// OnInputOkButton_Clicked shows the next line.
    /// </summary>
    private bool ShowSenarioData()
    {
        if (serifList == null || serifList.Count == 0)
        {
            return false;
        }

        SerifClass serif = serifList[0];
        serifList.RemoveAt(0);

        // メッセージボックスのオープンアニメーションを終えたら、次のメッセージテキストを表示する
        isTalkSkip = false;
        // Set before the reveal starts, so a tap during the reveal counts as a skip rather than an
        // advance.
        isTalkStepping = true;

        // The text box and objLoading are hidden only for the name-input entry.
        objSerif.SetActive(!serif.NameInputFlg);
        objLoading.SetActive(!serif.NameInputFlg);
        if (serif.NameInputFlg == true)
        {
            objInputBox.SetActive(true);
            return true;
        }

        txtSerif.text = string.Empty;

        // 文字列を1文字ずつ遅延表示するのを途中でやめて全部表示するために、もし実行中なら止めておく
        if (crnDelayDisplayString != null)
        {
            // Stopping a reveal that is still running keeps two coroutines from writing to
            // txtSerif at the same time.
            StopCoroutine(crnDelayDisplayString);
        }

        // 少しずつ文字列を更新する
        crnDelayDisplayString = StartCoroutine(DelayDisplayString(CommonFunction.C_TalkInterval, txtSerif, serif.Naiyo));

        return true;
    }

    /// <summary>
    /// Reveals the text one more character per delayTime after replacing #NAME with the stored
    /// name, so a 10-character line takes ten intervals. On a skip it shows the whole text and
    /// exits. When the reveal finishes normally it clears isTalkStepping, so the next tap advances.
    /// </summary>
    private IEnumerator DelayDisplayString(float delayTime, Text txt, string naiyo)
    {
        if (!string.IsNullOrEmpty(naiyo))
        {
            string tmpNaiyo = naiyo;
            tmpNaiyo = tmpNaiyo.Replace("#NAME", myStatus.CharaName);
            for (int i = 0; i < tmpNaiyo.Length; ++i)
            {
                // もしキャンセルしていたら
                if (isTalkSkip)
                {
                    // フラグをもとに戻しておく
                    isTalkSkip = false;

                    txt.text = tmpNaiyo;
                    yield break;
                }

                // isTalkSkip is checked once per character, so a skip tap takes effect at the next
                // step rather than instantly.
                txt.text = tmpNaiyo.Substring(0, i + 1);
                yield return new WaitForSeconds(delayTime);
            }
        }

        // 遷移終了
        isTalkStepping = false;
        // スキップフラグオフ
        isTalkSkip = false;
    }

    // TapPanelクリック
    public void OnTalking_Clicked()
    {
        // 会話中じゃなかったら何もしない
        if (isTalking == false)
        {
            return;
        }

        // InputBoxがある最中だったら何もしない
        if (objInputBox.activeSelf)
        {
            return;
        }

        // The first tap during a reveal asks the coroutine to show the full text. isTalkStepping
        // is cleared here because the coroutine's skip path exits without clearing it.
        if (isTalkStepping)
        {
            // 表示スキップ実行中にまた押下されたらスキップする
            isTalkSkip = true;
            isTalkStepping = false;
        }
        else
        {
            // Still true only while the reveal coroutine has not yet consumed the skip. Advancing
            // now would start the next line before the current one is fully shown.
            if (isTalkSkip)
            {
                return;
            }
            PlaySE(CommonFunction.EffectNo.card, 1);

            // 話し続ける
            if (ShowSenarioData() == false)
            {
                // 会話終了時の処理
                EndTalk();
            }
        }
    }
    #endregion // Talking

    // 名前入力画面OKクリック
    public void OnInputOkButton_Clicked()
    {
        // 入力された名前を取得する
        string charaName = this.txtInputBox.text;
        // On rejection the field is emptied, which makes the placeholder visible. CanUseName has
        // just set the placeholder to the reason.
        if (CanUseName(charaName) == false)
        {
            PlaySE(CommonFunction.EffectNo.cancel);
            // 入力内容をクリアしてプレースホルダーのメッセージを表示する
            txtInputBox.text = string.Empty;
            Debug.Log(txtInputBox.text);
            return;
        }

        PlaySE(CommonFunction.EffectNo.button, 1);

        // 名前をDBに保存する
        myStatus.CharaName = charaName;
        // DB更新
        myDBManager.UpdateRecord(myStatus);
        objInputBox.SetActive(false);

        // 次のセリフに進む
        ShowSenarioData();
    }

    // 使用できる文字列かどうかのチェック
    private bool CanUseName(string val)
    {
        // Accepts 1 to 8 characters that contain none of the listed substrings. The check is
        // case-sensitive, so "Dori" is rejected because it contains "or" while "DORI" passes. Each
        // rejection writes its reason into the placeholder.
        if (string.IsNullOrEmpty(val) == true)
        {
            this.txtPlaceHolder.text = "主人公の名前を入力してください";
            return false;
        }

        // A 9-character name is rejected and an 8-character one passes this check.
        if (val.Length > 8)
        {
            this.txtPlaceHolder.text = "８文字以内で入力してください";
            return false;
        }

        if (val.Contains("%") ||
            val.Contains("and") || val.Contains("or") ||
            val.Contains("where") || val.Contains("select") ||
            val.Contains("_") || val.Contains("\""))
        {
            this.txtPlaceHolder.text = "使用できない文字があります";
            return false;
        }

        return true;
    }

    #region Question

    /// <summary>
    /// Zeroes the three abilities so the totals come from the answers alone, then slides the
    /// character to objMovePos. iTween calls ReadyToQuestion by name when the move completes, so
    /// renaming that method would break this hand-off.
    /// </summary>
    private void BeginQuestion()
    {
        // メッセージ系オブジェクトOFF
        objLoading.SetActive(false);

        objSerif.SetActive(false);

        objSpotLightParent.SetActive(false);
        myStatus.VoiceAbility = 0;
        myStatus.VisualAbility = 0;
        myStatus.DanceAbility = 0;

        // 移動位置へ移動
        iTween.MoveTo(myChara.gameObject,
                      iTween.Hash("position", objMovePos.transform.position,
                                  "time", 1.0f,
                                  "oncomplete", "ReadyToQuestion",
                                  "oncompletetarget", gameObject,
                                  "easetype", iTween.EaseType.spring));
    }

    private void ReadyToQuestion()
    {
        objQuestions.SetActive(true);
        txtTitle.gameObject.SetActive(true);
        CommonFunction.DoMotion_ZoomPunch(txtTitle.gameObject, 2f, 2f);

        // Titles appear in stages: the title first, the subtitle after waitTime, then the question
        // prompt 1.5 seconds later.
        StartCoroutine(ShowQuestionTitles(1f));
    }

    private IEnumerator ShowQuestionTitles(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        txtSubTitle.gameObject.SetActive(true);
        CommonFunction.DoMotion_Jump(txtSubTitle.gameObject, 0.7f, 2f);

        yield return new WaitForSeconds(1.5f);
        txtQuestion1.gameObject.SetActive(true);

        objLoading.SetActive(true);
        // While the tap panel is active, choice taps are ignored, and a tap on the panel opens the
        // choices.
        objQuestionTapPanel.SetActive(true);
    }

    /// <summary>
    /// A panel tap has two meanings. After ToOpeningEnd has set isEndOpening, it saves the status
    /// and moves to Home. Before that, it opens the choices, and the objSelections check keeps that
    /// from happening twice.
    /// </summary>
    public void OnQuestionPanel_Clicked()
    {
        if (isEndOpening == true)
        {
            // 質問回答状態をDBへ保存
            myDBManager.UpdateRecord(myStatus);
            // IsBusy is set so this manager's Update returns early during the scene change.
            CommonManager.IsBusy = true;
            myBgmManager.Stop();
            PlaySE(CommonFunction.EffectNo.kettei, 1);
            ChangeScene(CommonFunction.C_SceneName_Opening, CommonFunction.C_SceneName_Home);
            return;
        }
        if (objSelections.activeSelf == false)
        {
            objQuestionTapPanel.SetActive(false);
            PlaySE(CommonFunction.EffectNo.button, 1);
            txtQuestion1.gameObject.SetActive(false);
            objLoading.SetActive(false);
            ShowQuestions();
        }
    }

    private void ShowQuestions()
    {
        objSelections.SetActive(true);

        ShowOneQuestion();
    }

    /// <summary>
    /// Shows the question at the front of the list without removing it; QuestionSelection_Clicked
    /// removes it only after an answer is confirmed. Choices beyond SelectionCnt are hidden: with
    /// SelectionCnt 3, choices 1 to 3 show and choices 4 and 5 do not. Choice 1 starts highlighted.
    /// An empty or null list ends the questionnaire.
    /// </summary>
    private void ShowOneQuestion()
    {
        activeSelectionNo = 0;
        UnSelect(imgSelection1);
        UnSelect(imgSelection2);
        UnSelect(imgSelection3);
        UnSelect(imgSelection4);
        UnSelect(imgSelection5);

        if (questionList == null || questionList.Count == 0)
        {
            EndQuestion();
            return;
        }

        RQUESTION q = questionList[0];
        txtQuestionNaiyo.text = q.Naiyo;
        imgSelection1.gameObject.SetActive(q.SelectionCnt >= 1 ? true : false);
        imgSelection2.gameObject.SetActive(q.SelectionCnt >= 2 ? true : false);
        imgSelection3.gameObject.SetActive(q.SelectionCnt >= 3 ? true : false);
        imgSelection4.gameObject.SetActive(q.SelectionCnt >= 4 ? true : false);
        imgSelection5.gameObject.SetActive(q.SelectionCnt >= 5 ? true : false);
        txtSelection1.text = q.Selection1;
        txtSelection2.text = q.Selection2;
        txtSelection3.text = q.Selection3;
        txtSelection4.text = q.Selection4;
        txtSelection5.text = q.Selection5;

        activeSelectionImage = imgSelection1;
        activeSelectionNo = 1;
        Select();

        // Hiding the tap panel unlocks choice taps, which QuestionSelection_Clicked refuses while
        // the panel is active.
        objQuestionTapPanel.SetActive(false);
    }

    /// <summary>
    /// Hides the choices and the panel so no tap does anything until ToOpeningEnd finishes its
    /// text.
    /// </summary>
    private void EndQuestion()
    {
        objSelections.SetActive(false);
        objQuestionTapPanel.SetActive(false);

        // 次へ
        StartCoroutine(ToOpeningEnd());
    }

    /// <summary>
    /// Builds the closing text in one StringBuilder and redraws it after each addition, so earlier
    /// sentences stay on screen. The verdict follows the largest ability, with ties going to voice
    /// first and then visual. For example, voice 4, visual 4, dance 2 gives the voice sentence, and
    /// voice 3, visual 5, dance 5 gives the visual one.
    /// </summary>
    private IEnumerator ToOpeningEnd()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        
        // 質問エリアのテキスト表示
        txtQuestion1.gameObject.SetActive(true);
        sb.AppendLine("以上で質問は終わりです、お疲れ様でした。");
        txtQuestion1.text = sb.ToString();
        yield return new WaitForSeconds(2f);


        sb.AppendLine();
        sb.AppendLine("どうやら、あなたは…");
        txtQuestion1.text = sb.ToString();
        yield return new WaitForSeconds(3f);

        if (myStatus.VoiceAbility >= myStatus.VisualAbility &&
            myStatus.VoiceAbility >= myStatus.DanceAbility)
        {
            sb.AppendLine("歌がお得意のようですね。");
        }
        else if (myStatus.VisualAbility >= myStatus.VoiceAbility &&
            myStatus.VisualAbility >= myStatus.DanceAbility)
        {
            sb.AppendLine("ファッションに興味をお持ちのようですね。");
        }
        else
        {
            sb.AppendLine("リズム感にあふれているようですね。");
        }
        txtQuestion1.text = sb.ToString();
        yield return new WaitForSeconds(2f);

        sb.AppendLine();
        sb.AppendLine("この物語の主人公と、よく似ています。");
        txtQuestion1.text = sb.ToString();
        yield return new WaitForSeconds(2f);

        sb.AppendLine();
        sb.AppendLine("では、お待たせいたしました！");
        txtQuestion1.text = sb.ToString();
        yield return new WaitForSeconds(2f);

        sb.AppendLine("メークインガールの世界へ、いってらっしゃいませ！！");
        txtQuestion1.text = sb.ToString();
        yield return new WaitForSeconds(2f);

        // オープニング終了
        isEndOpening = true;
        // isEndOpening is set before the panel is shown, so the first tap on the panel goes to
        // Home instead of reopening the choices.
        objLoading.SetActive(true);

        objQuestionTapPanel.SetActive(true);
    }

    /// <summary>
    /// The five choice handlers differ only in the number they pass on.
    /// </summary>
    public void OnQuestionSelection1_Clicked()
    {
        StartCoroutine(QuestionSelection_Clicked(1));
    }

    public void OnQuestionSelection2_Clicked()
    {
        StartCoroutine(QuestionSelection_Clicked(2));
    }

    public void OnQuestionSelection3_Clicked()
    {
        StartCoroutine(QuestionSelection_Clicked(3));
    }

    public void OnQuestionSelection4_Clicked()
    {
        StartCoroutine(QuestionSelection_Clicked(4));
    }

    public void OnQuestionSelection5_Clicked()
    {
        StartCoroutine(QuestionSelection_Clicked(5));
    }

    /// <summary>
    /// An answer takes two taps: a tap on a different choice only moves the highlight, and a tap on
    /// the highlighted choice records it. The tap panel doubles as a lock from confirmation until
    /// ShowOneQuestion hides it, so taps during the one-second shake are dropped.
    /// </summary>
    private IEnumerator QuestionSelection_Clicked(int selNo)
    {
        if (objQuestionTapPanel.activeSelf == true)
        {
            yield break;
        }

        if (selNo == activeSelectionNo)
        {
            objQuestionTapPanel.SetActive(true);

            iTween.Stop(activeSelectionImage.gameObject);
            yield return null;
            activeSelectionImage.gameObject.transform.localScale =
                new Vector3(1f, 1f, 1f);

            PlaySE(CommonFunction.EffectNo.shine, 1);
            if (activeSelectionImage != null)
            {
                CommonFunction.DoMotion_ShakeScale(activeSelectionImage.gameObject,
                                            .5f, .5f, .5f);
                yield return new WaitForSeconds(1f);
            }

            // 回答内容を保存し、次の質問へ移る
            if (questionList != null && questionList.Count > 0)
            {
                // The question is removed here, so the ShowOneQuestion call below shows the next
                // one. Example: choosing 2 on a question whose AbilityKbn2 is 3 and Ability2 is 5
                // adds 5 to DanceAbility.
                RQUESTION q = questionList[0];
                questionList.RemoveAt(0);

                // A choice number outside 1 to 5 leaves the kind at 0. The kind then picks the
                // ability: 1 is voice, 2 is visual, 3 is dance, and any other kind adds nothing.
                int selectedAbilityKbn = 0;
                int selectedAbility = 0;
                switch (selNo)
                {
                    case 1:
                        {
                            selectedAbilityKbn = q.AbilityKbn1;
                            selectedAbility = q.Ability1;
                        }
                        break;

                    case 2:
                        {
                            selectedAbilityKbn = q.AbilityKbn2;
                            selectedAbility = q.Ability2;
                        }
                        break;

                    case 3:
                        {
                            selectedAbilityKbn = q.AbilityKbn3;
                            selectedAbility = q.Ability3;
                        }
                        break;

                    case 4:
                        {
                            selectedAbilityKbn = q.AbilityKbn4;
                            selectedAbility = q.Ability4;
                        }
                        break;

                    case 5:
                        {
                            selectedAbilityKbn = q.AbilityKbn5;
                            selectedAbility = q.Ability5;
                        }
                        break;
                }

                // 区分を見てステータスに加算
                switch (selectedAbilityKbn)
                {
                    case 1:
                        {
                            myStatus.VoiceAbility += selectedAbility;
                        }
                        break;

                    case 2:
                        {
                            myStatus.VisualAbility += selectedAbility;
                        }
                        break;

                    case 3:
                        {
                            myStatus.DanceAbility += selectedAbility;
                        }
                        break;
                }

            }

            ShowOneQuestion();
            yield break;
        }

        PlaySE(CommonFunction.EffectNo.button, 1);

        // Every choice is reset to white at unit scale before the new one is highlighted.
        UnSelect(imgSelection1);
        UnSelect(imgSelection2);
        UnSelect(imgSelection3);
        UnSelect(imgSelection4);
        UnSelect(imgSelection5);

        switch (selNo)
        {
            case 1:
                activeSelectionImage = imgSelection1;
                break;

            case 2:
                activeSelectionImage = imgSelection2;
                break;

            case 3:
                activeSelectionImage = imgSelection3;
                break;

            case 4:
                activeSelectionImage = imgSelection4;
                break;

            case 5:
                activeSelectionImage = imgSelection5;
                break;
        }

        // Storing the number makes the next tap on this same choice a confirmation.
        activeSelectionNo = selNo;
        CommonFunction.DoMotion_ShakeScale(activeSelectionImage.gameObject,
                                    .2f, .2f, .2f);
        Select();
    }

    /// <summary>
    /// Select(Image) uses its argument only for the null check. The glow itself runs on this
    /// manager's object through ToWhite and SetValue, and SetValue paints activeSelectionImage.
    /// </summary>
    public void Select()
    {
        Select(activeSelectionImage);
    }

    public void Select(Image img)
    {
        if (img == null)
        {
            return;
        }

        ToWhite();
    }

    public void UnSelect()
    {
        UnSelect(activeSelectionImage);
    }

    /// <summary>
    /// Resets the image to unit scale and white. Stopping tweens on this manager's object halts the
    /// ToWhite and ToYellow color cycle.
    /// </summary>
    public void UnSelect(Image img)
    {
        if (img == null)
        {
            return;
        }

        img.gameObject.transform.localScale =
                new Vector3(1f, 1f, 1f);

        iTween.Stop(gameObject);
        img.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// ToWhite and ToYellow start each other on completion. The tinted value therefore moves from
    /// 255 down to 130 and back every 1.2 seconds until UnSelect stops it.
    /// </summary>
    private void ToYellow()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 130f, "to", 255f,
            "time", 0.6f,
            "onupdate", "SetValue",
            "oncomplete", "ToWhite",
            "oncompletetarget", gameObject));
            
    }

    private void ToWhite()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 255f, "to", 130f,
            "time", 0.6f,
            "onupdate", "SetValue",
            "oncomplete", "ToYellow",
            "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Called by name from iTween's onupdate. Only the blue channel changes, so the color moves
    /// between white at 255 and pale yellow at 130, which is about 0.51 blue.
    /// </summary>
    private void SetValue(float val)
    {
        if (activeSelectionImage == null)
        {
            return;
        }

        activeSelectionImage.color = new Color(1f, 1f, (val / 255f), 1f);
    }

    #endregion // Question

}
