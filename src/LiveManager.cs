/*
 * Runs one timed stage performance scene. After a countdown, items are thrown across the screen
 * for LiveTime seconds while the player taps to place pins, and catches reported back through
 * OnItemCatched raise or lower voltage, combos and per-kind counters. Three self-restarting
 * coroutines (throwing, timer, voltage) share the isLiving flag and stop at their next check once
 * it turns false, which happens at time-up, on cancel, or while the first-play tutorial window
 * pauses time. When the timer runs out, EndLiveRoutine ranks the run on status, voltage and
 * technique, averages them, may advance the idol rank, grants money, items and possibly an ability
 * point, and saves the player status. The exit button then returns home or, after a rank up, plays
 * scenario lines before changing scene, while option and cancel windows freeze play through
 * Time.timeScale and store effect settings in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LiveManager : ManagerBase
{
    /// <summary>
    /// 強制クリアの有無
    /// </summary>
    const bool IsForceClear = false;
    /// <summary>
    /// Length of the live in seconds; it also sets the target frame rate in Awake, the split points
    /// for the two item throw times, and the VoltageUp/VoltageDown threshold in ThrowLiveItem, so
    /// changing it shifts all of these.
    /// </summary>
    const int LiveTime = 60;

    /// <summary>
    /// Lower values are better ranks, so comparisons such as rRank &gt; RankEnum.A mean worse than
    /// A, and GetAverageRank averages these integer values directly; none (16) is the result below
    /// D.
    /// </summary>
    enum RankEnum
    {
        SSS = 1,
        SS = 2,
        S = 3,
        AAA = 4,
        AA = 5,
        A = 6,
        BBB = 7,
        BB = 8,
        B = 9,
        CCC = 10,
        CC = 11,
        C = 12,
        DDD = 13,
        DD = 14,
        D = 15,
        none = 16
    }

    // 初期化が終わって演出を行うか
    bool isReadyToStart = false;
    // ライブ中か
    bool isLiving = false;
    // 演出設定
    bool isEffect_StageLight;
    /// <summary>
    /// These flags are filled by SetOptionState from saved options; FixedUpdate reads the stage and
    /// pen light ones each physics step, and the catcher one decides the catcher width.
    /// </summary>
    bool isEffect_PenLight;
    bool isEffect_Catcher;
    // ボルテージ
    float voltage = 0;
    // 残り時間(60秒)
    int oddTime;
    /// <summary>
    /// Passive voltage gain per VoltageRoutine tick, from CommonFunction.GetVoltageAmount; values
    /// below 0.5 are raised to 0.5 when applied.
    /// </summary>
    float voltageAmount; // 1秒当たりの増加値
    // コンボ数
    int comboCnt;
    /// <summary>
    /// maxComboCnt keeps the longest run reached and feeds the combo bonus in GetTechnicRank;
    /// comboCnt resets to zero only on a VoltageDown catch.
    /// </summary>
    int maxComboCnt;
    // 総数
    long score_total = 0;
    /// <summary>
    /// score_total counts thrown items of the good kinds (Item, VoltageUp, Money) and is the
    /// denominator in GetTechnicRank; score_up, score_down, score_money and score_item count
    /// catches by kind and are shown on the result window.
    /// </summary>
    long score_up = 0;
    long score_down = 0;
    long score_money = 0;
    long score_item = 0;
    int score_teq = 0;
    // アイテムが降ってくる時間帯
    List<int> itemThrowTime;

    /// <summary>
    /// 画面をタップしたときに発生するAngryPinListのインデックス
    /// </summary>
    int pinIndex = -1;
    /// <summary>
    /// AngryPinオブジェクト群
    /// </summary>
    List<GameObject> pinList;

    /// <summary>
    /// ペンライトのインスタンスリスト
    /// </summary>
    List<GameObject> penLightList = new List<GameObject>();

    /// <summary>
    /// 降ってくるアイテムのプレハブ
    /// </summary>
    GameObject objThrowItem_Prefab;
    /// <summary>
    /// Gravity scale and extra sideways impulse for thrown items; Initialize raises both with the
    /// stage number, e.g. stage 3 gives gravity 0.3 + 2 × 0.043 = 0.386 and force 2 × 0.0953 =
    /// 0.1906.
    /// </summary>
    float throwItem_gravity = 0.3f;
    float throwItem_force;

    /// <summary>
    /// アイテムがキャッチされた時のエフェクトのプレハブ
    /// </summary>
    GameObject objItemCatched_Prefab;

    /// <summary>
    /// クリアした場合のStageNo
    /// </summary>
    int onClearedStageNo;

    /// <summary>
    /// Position where Start places the character through ShowCharacter.
    /// </summary>
    public Transform tranChara;
    // EXITで次へ遷移するときの掛けるキャンバス
    public Transform tranLastCanvas;

    #region スタート時カウントダウン用

    /// <summary>
    /// One countdown visual; StartCountDown uses entries 0, 1 and 2 for the 3, 2, 1 steps, so
    /// objStartUps needs at least three entries.
    /// </summary>
    [System.Serializable]
    public class StartUpClass
    {
        /// <summary>
        /// オブジェクトそのもの
        /// </summary>
        public GameObject objMain;
        /// <summary>
        /// 上記のRect
        /// </summary>
        public RectTransform rect;
        /// <summary>
        /// 上記のAnimator
        /// </summary>
        public Animator objAnime;
    }
    public StartUpClass[] objStartUps;
    public GameObject objCountDownPos;

    #endregion

    #region Live画面

    /// <summary>
    /// リハーサルモード表示
    /// </summary>
    public Text txtRihearsalMode;

    /// <summary>
    /// ステージNo
    /// </summary>
    public Text txtStageNo;
    /// <summary>
    /// 楽曲名
    /// </summary>
    public Text txtSongName;

    /// <summary>
    /// スポットライト
    /// </summary>
    public GameObject objSpotLight1;
    /// <summary>
    /// もう一つのスポットライト
    /// </summary>
    public GameObject objSpotLight2;

    /// <summary>
    /// プラネタリウム
    /// </summary>
    public GameObject objMirrorBall;

    /// <summary>
    /// 小スポットライト１
    /// </summary>
    public RectTransform rectSmallLight1;
    /// <summary>
    /// 小スポットライト２
    /// </summary>
    public RectTransform rectSmallLight2;
    /// <summary>
    /// 小スポットライト３
    /// </summary>
    public RectTransform rectSmallLight3;

    /// <summary>
    /// 中止(×)ボタン
    /// </summary>
    public Button btnStop;
    /// <summary>
    /// オプションボタン
    /// </summary>
    public Button btnOption;

    /// <summary>
    /// キャッチャー
    /// </summary>
    public GameObject objCatcherBody;

    /// <summary>
    /// ペンライト行位置(4行分)
    /// </summary>
    public Transform tranPenLine1;
    public Transform tranPenLine2;
    public Transform tranPenLine3;
    public Transform tranPenLine4;
    public Sprite sprPen_Blue;
    public Sprite sprPen_Yellow;
    public Sprite sprPen_Green;
    public Sprite sprPen_Pink;

    /// <summary>
    /// 時間切れ表示
    /// </summary>
    public Text txtTimeUp;

    /// <summary>
    /// ボルテージ値
    /// </summary>
    public Image imgVoltage;
    public TextMeshProUGUI txtVoltage;

    /// <summary>
    /// 残り時間
    /// </summary>
    public TextMeshProUGUI txtTimer;

    /// <summary>
    /// コンボ数
    /// </summary>
    public Text txtCombo;

    /// <summary>
    /// コンボ数(デカ文字)
    /// </summary>
    public TextMeshProUGUI txtComboDisplay;

    /// <summary>
    /// 確認ウィンドウ
    /// </summary>
    public GameObject objConfirm;
    /// <summary>
    /// 確認メッセージ
    /// </summary>
    public GameObject objConfirm_Main;
    /// <summary>
    /// 確認メッセージのテキスト
    /// </summary>
    public Text txtConfirm;
    /// <summary>
    /// 選択肢用ボタン
    /// </summary>
    public Button btnYes;
    public Button btnNo;
    public Button btnOk;

    /// <summary>
    /// オプションウィンドウ
    /// </summary>
    public GameObject objOption;
    /// <summary>
    /// オプション上のキャッチャー
    /// </summary>
    public GameObject objCatcher;
    /// <summary>
    /// ステージライト演出ＯＮ／ＯＦＦ
    /// </summary>
    public Toggle tglStageLight;
    /// <summary>
    /// ペンライト演出ＯＮ／ＯＦＦ
    /// </summary>
    public Toggle tglPenLight;
    /// <summary>
    /// キャッチャーＵＶチェッカーＯＮ／ＯＦＦ
    /// </summary>
    public Toggle tglCatcher;

    /// <summary>
    /// アイテムが落ちてくるときの場所の定義用４点
    /// </summary>
    public Transform tranLeft_Top;
    public Transform tranLeft_Bottom;
    public Transform tranRight_Top;
    public Transform tranRight_Bottom;
    public Transform tranTop_Left;
    public Transform tranTop_Right;
    public Transform tranDestroy;

    /// <summary>
    /// 降ってくるアイテム用画像
    /// </summary>
    public Sprite sprThrow_VoltageUp;
    public Sprite sprThrow_VoltageDown;
    public Sprite sprThrow_Money;
    public Sprite sprThrow_Item;

    /// <summary>
    /// ライブ結果ウィンドウ
    /// </summary>
    public GameObject objResultWindow;
    /// <summary>
    /// ボルテージ増加数
    /// </summary>
    public Text txtResult_VoltageUp;
    /// <summary>
    /// 稼いだオルの個数
    /// </summary>
    public Text txtResult_Money;
    /// <summary>
    /// ゲットしたアイテム数
    /// </summary>
    public Text txtResult_Item;
    /// <summary>
    /// ミスキャッチ数
    /// </summary>
    public Text txtResult_VoltageDown;
    /// <summary>
    /// 総合ランク
    /// </summary>
    public Text txtResult_TotalRank;
    public Text txtResult_StatusRank_lbl;
    public Text txtResult_VoltageRank_lbl;
    public Text txtResult_TechnicRank_lbl;
    public Text txtResult_StatusRank;
    public Text txtResult_VoltageRank;
    public Text txtResult_TechnicRank;
    public Text txtResult_Judge;
    public Text txtResult_Other;
    public Button btnResult_Exit;
    public TextMeshProUGUI txtResult_Exit;

    #endregion

    #region シナリオパネル

    /// <summary>
    /// トーク用のパネル
    /// </summary>
    public GameObject objSerifPanel;
    /// <summary>
    /// 進行中のセリフを保持するGameObject
    /// </summary>
    public GameObject objSerif;
    /// <summary>
    /// セリフを表示するテキスト
    /// </summary>
    public HyphenationJpn txtSerif;

    /// <summary>
    /// ライブ結果シナリオ取得用
    /// </summary>
    private List<string> senarioList;
    /// <summary>
    /// トークをスキップさせるか
    /// </summary>
    bool isTalkSkip;
    /// <summary>
    /// 現在トーク中か
    /// </summary>
    bool isTalking;
    /// <summary>
    /// 文章を徐々に表示する演出中か
    /// </summary>
    bool isTalkStepping;
    #endregion

    /// <summary>
    /// Handle of the running result coroutine, kept so the exit button can stop it before leaving
    /// the scene.
    /// </summary>
    Coroutine crnEndLiveRoutine;
    /// <summary>
    /// Set only by IsRankUp; decides the result sound and whether the exit button tries to start
    /// the scenario.
    /// </summary>
    bool isRankUp;
    /// <summary>
    /// Count of Money items thrown, the denominator for the share of money caught in GetOhineri.
    /// </summary>
    long throwCnt_or;

    /// <summary>
    /// vSyncCount must be 0 for Application.targetFrameRate to take effect; the frame rate target
    /// comes from LiveTime, 60.
    /// </summary>
    private void Awake()
    {
        AwakeBase();
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = LiveTime;
    }

    /// <summary>
    /// Order matters: myCommonManager must be assigned before Initialize, which reads it for the
    /// voltage gain, and isReadyToStart is set last so the countdown begins on the next Update,
    /// after loading has ended.
    /// </summary>
    void Start()
    {
        StartBase();

        Resources.UnloadUnusedAssets();
        myCommonManager = CommonManager.GetInstance();

        // The stage's BGM is loaded now and only started, without looping, in StartLive.
        myBgmManager.LoadFile(CommonFunction.GetBgmNo(CommonManager.LiveStageNo));

        ShowCharacter(this.gameObject.transform, tranChara.position, 700, 0.335f);

        Initialize();

        // The confirm and option windows start hidden; SetOptionState then applies the saved
        // effect settings and the catcher width before play begins.
        objConfirm.SetActive(false);
        objConfirm_Main.SetActive(false);
        objOption.SetActive(false);
        SetOptionState();

        CommonManager.IsBusy = false;
        EndLoad(true);
        // スタートアップ演出＆ライブを始めるよ！
        isReadyToStart = true;
    }

    /// <summary>
    /// 各種初期化処理
    /// </summary>
    private void Initialize()
    {
        // Resets every counter and UI element for a fresh run, builds the pin and pen light pools,
        // picks the item throw times and scales throw physics by stage.
        for (int i = 0; i < objStartUps.Length; i++)
        {
            objStartUps[i].objMain.SetActive(false);
            // animatorの方向性を決めるため
            objStartUps[i].objMain.transform.rotation = Quaternion.Euler(0, 90, 0);
        }

        btnStop.gameObject.SetActive(false);
        btnOption.gameObject.SetActive(false);
        
        objSpotLight1.SetActive(false);
        objSpotLight2.SetActive(false);

        // 1秒当たりのボルテージ増加値
        voltageAmount = CommonFunction.GetVoltageAmount(myCommonManager);

        voltage = 0;
        SetVoltage();

        // The timer starts at LiveTime and SetTime shows it before the first tick.
        oddTime = LiveTime;
        SetTime();

        txtCombo.text = string.Empty;
        txtComboDisplay.text = string.Empty;
        comboCnt = 0;
        maxComboCnt = 0;

        // 数字を何回も拡大縮小するとおかしくなるので対策
        iTween.Init(txtCombo.gameObject);
        iTween.Init(txtComboDisplay.gameObject);

        score_total = 0;
        score_up = 0;
        score_down = 0;
        score_money = 0;
        score_item = 0;
        score_teq = 0;

        txtTimeUp.gameObject.SetActive(false);

        objResultWindow.SetActive(false);
        txtResult_VoltageUp.gameObject.SetActive(false);
        txtResult_Money.gameObject.SetActive(false);
        txtResult_Item.gameObject.SetActive(false);
        txtResult_VoltageDown.gameObject.SetActive(false);
        txtResult_TotalRank.gameObject.SetActive(false);
        txtResult_StatusRank_lbl.gameObject.SetActive(false);
        txtResult_VoltageRank_lbl.gameObject.SetActive(false);
        txtResult_TechnicRank_lbl.gameObject.SetActive(false);
        txtResult_StatusRank.gameObject.SetActive(false);
        txtResult_VoltageRank.gameObject.SetActive(false);
        txtResult_TechnicRank.gameObject.SetActive(false);
        txtResult_Judge.gameObject.SetActive(false);
        txtResult_Other.gameObject.SetActive(false);

        objSerifPanel.SetActive(false);
        objSerif.SetActive(false);
        txtSerif.SetText(string.Empty);

        txtStageNo.text = "Stage No." + CommonManager.LiveStageNo.ToString();
        txtSongName.text = CommonFunction.GetSongName(CommonManager.LiveStageNo);
        txtRihearsalMode.gameObject.SetActive(CommonManager.IsRihearsalMode);

        // Three pins are pooled and reused by SetPin; pinList stays null if the prefab fails to
        // load.
        pinIndex = -1;
        GameObject objLivePinPrefab = Resources.Load<GameObject>("control/LivePinObject");
        if(objLivePinPrefab != null)
        {
            for (int i = 0; i < 3; i++)
            {
                GameObject obj = Instantiate(objLivePinPrefab, this.gameObject.transform);
                
                obj.SetActive(false);
                if(pinList == null)
                {
                    pinList = new List<GameObject>();
                }
                pinList.Add(obj);
            }
        }

        // Two throw times in remaining-seconds units: one in 1..29 and one in 30..54, since
        // Random.Range on ints excludes the maximum; ThrowLiveItem turns the throw at a matching
        // oddTime into an Item.
        itemThrowTime = new List<int>();
        // 前半
        itemThrowTime.Add(Random.Range(1, LiveTime / 2));
        // 後半(終了5秒前まで)
        itemThrowTime.Add(Random.Range(LiveTime / 2, LiveTime - 5));

        GameObject objLivePenLightPrefab = Resources.Load<GameObject>("control/LivePenLightObject");
        // Rows get 8, 7, 8 and 6 pen lights, 29 in all when every instance has a LivePen.
        if( objLivePenLightPrefab!= null)
        {
            // 行手前から行う
            CreatePenLightObjects(tranPenLine1, objLivePenLightPrefab, 8);
            CreatePenLightObjects(tranPenLine2, objLivePenLightPrefab, 7);
            CreatePenLightObjects(tranPenLine3, objLivePenLightPrefab, 8);
            CreatePenLightObjects(tranPenLine4, objLivePenLightPrefab, 6);
        }

        objThrowItem_Prefab = Resources.Load<GameObject>("control/LiveThrowItem");
        // stepLv is zero on stage 1, so the first stage uses the base gravity 0.3 and no extra
        // impulse.
        float stepLv = CommonManager.LiveStageNo - 1;
        throwItem_gravity = 0.3f + (stepLv * 0.043f);
        throwItem_force = stepLv * 0.0953f;

        objItemCatched_Prefab = Resources.Load<GameObject>("control/LiveCatchedEffectObject");

        // The stage number is kept here for BeginSenario and EndTalk, which run after IsRankUp has
        // changed the player's StoryNo.
        onClearedStageNo = CommonManager.LiveStageNo;
    }

    /// <summary>
    /// ペンライトオブジェクト群を生成
    /// </summary>
    /// <param name="tranParent"></param>
    /// <param name="objPrefab"></param>
    /// <param name="cnt"></param>
    private void CreatePenLightObjects(Transform tranParent, GameObject objPrefab, int cnt)
    {
        // Random.Range(1, 5) on ints returns 1 to 4, so each pen gets one of the four colour
        // sprites with equal chance; instances without a LivePen stay in the row but are not added
        // to penLightList and so are never rotated.
        for(int i = 0; i < cnt; i++)
        {
            GameObject obj = Instantiate(objPrefab, tranParent);
            if( obj != null)
            {
                LivePen livePen = obj.GetComponent<LivePen>();
                if(livePen != null)
                {
                    int penType = Random.Range(1, 5);

                    if (penType == 1)
                    {
                        livePen.SetSprite(sprPen_Blue);
                    }
                    if (penType == 2)
                    {
                        livePen.SetSprite(sprPen_Yellow);
                    }
                    if (penType == 3)
                    {
                        livePen.SetSprite(sprPen_Green);
                    }
                    if (penType == 4)
                    {
                        livePen.SetSprite(sprPen_Pink);
                    }

                    penLightList.Add(obj);
                }
            }
        }
    }

    /// <summary>
    /// ライブ開始時にカウントダウンを開始する
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartCountDown()
    {
        #region チュートリアル

        // The first time this runs, the player gets one Seed, saved right away, and Serif9 is
        // marked seen before its message is shown, so the reward is given once.
        if (!myCommonManager.IsViewedTutorial(CommonFunction.TutorialCd.Serif9))
        {
            // 報酬
            myCommonManager.myStatus.Seed++;
            myDBManager.UpdateRecord(myCommonManager.myStatus);

            myCommonManager.ViewedTutorial(CommonFunction.TutorialCd.Serif9);
            myCommonManager.ShowInstantMessage(CommonFunction.TutorialCd.Serif9);
        }

        #endregion
        // Each step waits one second, so the 3, 2, 1, START sequence takes about five seconds
        // before StartLive; WaitForSeconds uses scaled time, so a timeScale of 0 stalls it.
        yield return new WaitForSeconds(1f);

        // ３・２・１・スタート
        objCountDownPos.SetActive(true);
        // Each step instantiates a new counter under objCountDownPos; a null counter only skips
        // its own activation and the countdown still proceeds.
        GameObject objCounterPrefab = Resources.Load<GameObject>("control/LiveCounterObjects");

        LiveCounter lCounter1 = GetLiveCounter(objCounterPrefab, "３");
        if (lCounter1 != null)
        {
            lCounter1.gameObject.SetActive(true);
        }
        objStartUps[0].objMain.gameObject.SetActive(true);
        objStartUps[0].objAnime.SetBool("IsAction", true);
        PlaySE(CommonFunction.EffectNo.count);

        yield return new WaitForSeconds(1f);

        LiveCounter lCounter2 = GetLiveCounter(objCounterPrefab, "２");
        if (lCounter2 != null)
        {
            lCounter2.gameObject.SetActive(true);
        }
        objStartUps[1].objMain.gameObject.SetActive(true);
        objStartUps[1].objAnime.SetBool("IsAction", true);
        PlaySE(CommonFunction.EffectNo.count);

        yield return new WaitForSeconds(1f);

        LiveCounter lCounter3 = GetLiveCounter(objCounterPrefab, "１");
        if (lCounter3 != null)
        {
            lCounter3.gameObject.SetActive(true);
        }
        objStartUps[2].objMain.gameObject.SetActive(true);
        objStartUps[2].objAnime.SetBool("IsAction", true);
        PlaySE(CommonFunction.EffectNo.count);

        yield return new WaitForSeconds(1f);

        LiveCounter lCounter4 = GetLiveCounter(objCounterPrefab, "START");
        if (lCounter4 != null)
        {
            lCounter4.gameObject.SetActive(true);
        }
        PlaySE(CommonFunction.EffectNo.kettei);

        yield return new WaitForSeconds(1f);
        // Hiding the parent hides all counter instances created above without destroying them.
        objCountDownPos.SetActive(false);

        StartLive();
    }

    /// <summary>
    /// カウンター用のプレハブをインスタンス化し、テキストをセット
    /// </summary>
    /// <param name="objPrefab"></param>
    /// <param name="setText"></param>
    /// <returns></returns>
    private LiveCounter GetLiveCounter(GameObject objPrefab, string setText)
    {
        // Returns null when the prefab is missing, instantiation fails or the instance has no
        // LiveCounter; otherwise the new instance is parented to objCountDownPos and shows
        // setText.
        if( objPrefab == null)
        {
            return null;
        }

        GameObject objInstance = Instantiate(objPrefab, objCountDownPos.transform);
        if(objInstance == null)
        {
            return null;
        }

        LiveCounter lCounter = objInstance.GetComponent<LiveCounter>();
        if(lCounter == null)
        {
            return null;
        }

        // テキスト設定
        lCounter.SetText(setText);
        return lCounter;
    }
    /// <summary>
    /// Liveを開始する
    /// </summary>
    private void StartLive()
    {
        objSpotLight1.SetActive(true);
        objSpotLight2.SetActive(true);

        btnStop.gameObject.SetActive(true);
        btnOption.gameObject.SetActive(true);

        // The music plays once, not looped, while TimerRoutine decides when the live ends.
        myBgmManager.PlayNoLoop(CommonFunction.GetBgmNo(CommonManager.LiveStageNo));
        isLiving = true;

        // Each StartCoroutine runs its body up to the first yield right away, so one item is
        // already thrown and the timer has already shown 60 and dropped to 59 before the tutorial
        // check below.
        StartCoroutine(ThrowLiveItem());
        StartCoroutine(TimerRoutine());
        StartCoroutine(VoltageRoutine());

        // 初めてライブをした時の説明
        if (myCommonManager.ShowTutorialWindow(CommonFunction.TutorialCd.OnStage, tranLastCanvas, this))
        {
            // With the tutorial window open, timeScale 0 freezes the WaitForSeconds in all three
            // chains and isLiving false blocks taps; CloseInstantWindow restores both so the
            // chains continue where they waited.
            isLiving = false;

            Time.timeScale = 0;

            myBgmManager.Pause();
        }
    }

    /// <summary>
    /// Called back with the tutorial window object; undoes the pause set in StartLive, destroys the
    /// window and lets the live continue.
    /// </summary>
    public void CloseInstantWindow(GameObject obj)
    {
        Time.timeScale = 1;
        myBgmManager.UnPause();

        PlaySE(CommonFunction.EffectNo.cancel);

        Destroy(obj);

        isLiving = true;
    }

    #region 時間を計測する(1秒ごとに実行)
    /// <summary>
    /// Seconds into the current spotlight turn; MotionSpotLight wraps it to 0 at spotLight_Speed,
    /// so one full turn takes 2 seconds.
    /// </summary>
    private float spotLight_Counter;
    private float spotLight_Speed = 2f;
    /// <summary>
    /// 1秒ごとに残り時間を減らしていく
    /// また時間内にライブを終わらせているか
    /// </summary>
    /// <returns></returns>
    private IEnumerator TimerRoutine()
    {
        // A cancelled live stops its timer, so it never reaches the result.
        if (isLiving == false)
        {
            yield break;
        }
        // The value is shown before it is decremented, so the screen counts 60 down to 0 and
        // EndLive runs on the tick after 0 is shown, when oddTime becomes -1; with a 0.99 s wait
        // that is about 61 ticks.
        SetTime();

        oddTime--;
        if (oddTime < 0)
        {
            // 終了
            EndLive();
            yield break;
        }

        // Each tick runs in a new coroutine instance that starts the next one, so there is no loop
        // inside a single coroutine.
        yield return new WaitForSeconds(0.99f);

        StartCoroutine(TimerRoutine());
    }

    /// <summary>
    /// ライブ終了
    /// </summary>
    private void EndLive()
    {
        // Clearing isLiving stops the throw and voltage chains at their next check and disables
        // taps and light motion, while items already falling can still be caught.
        isLiving = false;

        objSpotLight1.SetActive(false);
        objSpotLight2.SetActive(false);

        for (int i = 0; i < pinList.Count; i++)
        {
            pinList[i].SetActive(false);
        }

        btnStop.gameObject.SetActive(false);
        btnOption.gameObject.SetActive(false);

        PlaySE(CommonFunction.EffectNo.ko);

        txtTimeUp.gameObject.SetActive(true);
        CommonFunction.DoMotion_ZoomPunch(txtTimeUp.gameObject, 2f, 2f);

        // The handle is stored so OnLiveResult_ExitButton_Clicked can stop the result sequence.
        crnEndLiveRoutine = StartCoroutine(EndLiveRoutine());
    }

    private IEnumerator EndLiveRoutine()
    {
        // The time-up text stays for three seconds, then results appear one by one with 0.2 s
        // gaps; the exit button stays disabled until the whole sequence, including the database
        // writes, has finished.
        yield return new WaitForSeconds(3f);

        btnResult_Exit.interactable = false;

        txtTimeUp.gameObject.SetActive(false);

        PlaySE(CommonFunction.EffectNo.button);
        objResultWindow.gameObject.SetActive(true);

        yield return new WaitForSeconds(1f);

        // 結果用WINDOWを表示させ数値をアニメーションにて表示させる
        txtResult_VoltageUp.text = "x" + score_up.ToString();
        txtResult_VoltageUp.gameObject.SetActive(true);
        PlaySE(CommonFunction.EffectNo.count);

        yield return new WaitForSeconds(0.2f);

        txtResult_Money.text = "x" + score_money.ToString();
        txtResult_Money.gameObject.SetActive(true);
        PlaySE(CommonFunction.EffectNo.count);

        yield return new WaitForSeconds(0.2f);

        txtResult_Item.text = "x" + score_item.ToString();
        txtResult_Item.gameObject.SetActive(true);
        PlaySE(CommonFunction.EffectNo.count);

        yield return new WaitForSeconds(0.2f);

        txtResult_VoltageDown.text = "x" + score_down.ToString();
        txtResult_VoltageDown.gameObject.SetActive(true);
        PlaySE(CommonFunction.EffectNo.count);

        yield return new WaitForSeconds(0.2f);

        // The three partial ranks come from the player's parameter rates, the final voltage and
        // the catch counters, and are then averaged into the total rank.
        RankEnum rStatusRank = GetStatusRank();
        txtResult_StatusRank.text = GetRankString(rStatusRank);
        txtResult_StatusRank.gameObject.SetActive(true);
        txtResult_StatusRank_lbl.gameObject.SetActive(true);
        PlaySE(CommonFunction.EffectNo.count);

        yield return new WaitForSeconds(0.2f);

        RankEnum rVoltageRank = GetVoltageRank();
        txtResult_VoltageRank.text = GetRankString(rVoltageRank);
        txtResult_VoltageRank.gameObject.SetActive(true);
        txtResult_VoltageRank_lbl.gameObject.SetActive(true);
        PlaySE(CommonFunction.EffectNo.count);

        yield return new WaitForSeconds(0.2f);

        RankEnum rTechnicRank = GetTechnicRank();
        txtResult_TechnicRank.text = GetRankString(rTechnicRank);
        txtResult_TechnicRank.gameObject.SetActive(true);
        txtResult_TechnicRank_lbl.gameObject.SetActive(true);
        PlaySE(CommonFunction.EffectNo.count);

        yield return new WaitForSeconds(0.2f);

        RankEnum rTotalRank = GetAverageRank(rStatusRank, rVoltageRank, rTechnicRank);
        txtResult_TotalRank.text = GetRankString(rTotalRank);
        txtResult_TotalRank.gameObject.SetActive(true);
        PlaySE(CommonFunction.EffectNo.count);

        yield return new WaitForSeconds(0.2f);

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendLine("審査員からのコメント");

        // IsRankUp changes the player's StoryNo, IsCleared and SystemKbn as a side effect, so it
        // must be called once per result; the rank name below is read after the increment and
        // shows the new rank.
        if (IsRankUp(rTotalRank))
        {
            // アイドルランクがあがりました、次へ進めます
            txtResult_Judge.text = CommonFunction.GetRankName(myCommonManager.myStatus.StoryNo) + " になりました。";

            sb.AppendLine("・ランクアップおめでとう！");
        }
        else
        {
            txtResult_Judge.text = "アイドルランクは上がりませんでした。";
        }

        txtResult_Judge.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.2f);

        // isRankUp was just set by IsRankUp, so a rank up plays the dondon sound instead of the
        // count sound.
        if(isRankUp)
        {
            PlaySE(CommonFunction.EffectNo.dondon);
        }
        else
        {
            PlaySE(CommonFunction.EffectNo.count);
        }

        // 審査員との会話
        sb.AppendLine(GetJudgeComment());

        sb.AppendLine();
        // オルの獲得
        long ohineriValue = GetOhineri();
        if (ohineriValue > 0)
        {
            // Money is added to the in-memory status here and written by the UpdateRecord call
            // after the ability roll.
            myCommonManager.myStatus.Money += ohineriValue;
            sb.AppendLine(ohineriValue.ToString("##,##0") + " オル を入手しました。");
            sb.AppendLine();
        }
        // アイテムの獲得
        if(score_item > 0)
        {
            // Items for this stage's shop level are the fallback pool for GetRandomItemCd when its
            // fixed odds pick nothing.
            List<RITEM> rList = myDBManager.SelectRItemList(" where ShopKbn = 1" +
                                                                " and ItemKbn = 1" +
                                                                " and ShopLv = " + CommonManager.LiveStageNo.ToString() +" ",
                                                                "ItemCd");
            // itemList holds one record per item code and uses IconNo as the count; e.g. three
            // rolls of code 5 and one of -1 give two records, 5 with 3 and -1 with 1.
            List<RITEM> itemList = new List<RITEM>();
            for (int i = 0; i < score_item; i++)
            {
                int itemCd = GetRandomItemCd(rList);
                RITEM inRec = itemList.Find(val => val.ItemCd == itemCd);
                if(inRec == null)
                {
                    inRec = new RITEM();
                    inRec.ItemCd = itemCd;
                    itemList.Add(inRec);
                }
                inRec.IconNo++;
            }

            // Yielding a frame between the rolls and the database queries spreads the work across
            // frames.
            yield return null;
            // 取得したアイテムのリストの条件文を生成
            string sqlString = CommonFunction.CreateSql_Where(itemList);
            // 条件に該当する名称の一覧を取得
            List<RITEM> masterList = myDBManager.SelectRItemList(sqlString, "ItemCd");
            // A null lookup is replaced by an empty list so the Find calls below simply find
            // nothing.
            if(masterList == null)
            {
                masterList = new List<RITEM>();
            }

            for (int i = 0; i < itemList.Count; i++)
            {
                RITEM rec = itemList[i];
                // Code -1 means Seeds, already added to the status by GetRandomItemCd, so only the
                // message is written and no item rows are inserted.
                if(rec.ItemCd == -1)
                {
                    // 特殊処理
                    sb.AppendLine("不思議なタネを" + rec.IconNo.ToString() + "個、入手しました。");
                }
                else
                {
                    RITEM mRec = masterList.Find(val => val.ItemCd == rec.ItemCd);
                    if (mRec != null)
                    {
                        // 現在のレコードIDのMAX値から現在までを取得
                        long seqNo = CommonFunction.GetNewSeqNo(myDBManager, mRec.ItemCd);

                        // One EITEM row per unit is built from the master record, with consecutive
                        // SeqNo values starting at the number from GetNewSeqNo, then all are
                        // inserted in one InsertAll call.
                        List<EITEM> insertList = new List<EITEM>();
                        // 個数だけ生成
                        for (int n = 0; n < rec.IconNo; n++)
                        {
                            // マスタを参考に初期化
                            EITEM eRec = CommonFunction.CreateInitializedEITEM(mRec);
                            eRec.SeqNo = seqNo + n;
                            insertList.Add(eRec);
                        }
                        myDBManager.InsertAll<EITEM>(insertList);

                        // 履歴追加
                        EITEM_HISTORY range = new EITEM_HISTORY();
                        // A history record with only ItemCd set is written through UpdateRecord
                        // for each acquired item code.
                        range.ItemCd = rec.ItemCd;
                        myDBManager.UpdateRecord(range);

                        sb.AppendLine(mRec.ItemNm + "を" + rec.IconNo.ToString() + "個、入手しました。");
                        yield return null;
                    }
                }
            }
        }

        // ステータス上昇
        float r;
        // Ability gain chance is 0.3 minus 0.1 per stage that StoryNo is ahead of the live stage,
        // floored at 0.1; it is rolled only when LiveStageNo is at least StoryNo, compared after
        // any rank up. E.g. stage 6 with StoryNo 5 gives 0.3 + 0.1 = 0.4, a 40% chance; stage 5
        // with StoryNo 5 and a rank up moves StoryNo to 6, so no roll happens.
        float baseRate = 0.3f;
        baseRate -= ((float)myCommonManager.myStatus.StoryNo - CommonManager.LiveStageNo) * 0.1f;
        if(baseRate < 0.1f)
        {
            baseRate = 0.1f;
        }

        if (CommonManager.LiveStageNo >= myCommonManager.myStatus.StoryNo)
        {
            r = Random.Range(0f, 1f);
            if(r >= 0f && r <= baseRate)
            {
                // Random.Range(1, 4) on ints returns 1 to 3, picking voice, visual or dance with
                // equal chance.
                int statusType = Random.Range(1, 4);
                if (statusType == 1)
                {
                    myCommonManager.myStatus.VoiceAbility++;
                    sb.AppendLine("歌唱力が「1」上がりました。");
                }
                if (statusType == 2)
                {
                    myCommonManager.myStatus.VisualAbility++;
                    sb.AppendLine("ビジュアルが「1」上がりました。");
                }
                if (statusType == 3)
                {
                    myCommonManager.myStatus.DanceAbility++;
                    sb.AppendLine("ダンスが「1」上がりました。");
                }
            }
        }

        // This single write saves the money, seeds, rank changes and ability gain made above.
        myDBManager.UpdateRecord(myCommonManager.myStatus);

        // 報酬情報表示
        txtResult_Other.text = sb.ToString();
        txtResult_Other.gameObject.SetActive(true);
        PlaySE(CommonFunction.EffectNo.count);

        yield return new WaitForSeconds(0.2f);

        btnResult_Exit.interactable = true;
    }
    /// <summary>
    /// ライブの成果により手に入るアイテムの決定処理
    /// </summary>
    /// <returns></returns>
    private int GetRandomItemCd(List<RITEM> rList)
    {
        // r in 0..100 is checked against thresholds growing from the top: Seeds for r ≥ 97, the
        // three seed items for r ≥ 91, Hiryo_10 for r ≥ 81, PriceUpCoupon_5 for r ≥ 73,
        // PriceUpCoupon_10 for r ≥ 69, PriceUpCoupon_15 for r ≥ 67, otherwise the stage pool. E.g.
        // r = 85 fails 97 and 91 but passes 100 − 16 = 84, giving Hiryo_10.
        float r = Random.Range(0f, 100f);

        #region 不思議なタネの確率(3%)
        float rNum = 3;

        if (r >= 100 - rNum)
        {
            // Choosing Seeds adds to the status here, a side effect EndLiveRoutine relies on since
            // it only reports code -1.
            myCommonManager.myStatus.Seed += 1;
            return -1;
        }

        #endregion
        #region エンジェルAグミ・エンジェルBグミ・バリアAグミの確率(6%)
        // Each branch widens rNum, so a band's width is its increment: 6 points here, split evenly
        // over three items.
        rNum += 6;
        if (r >= 100 - rNum)
        {
            int rNum2 = UnityEngine.Random.Range(1, 4); // MaxがExclusive
            if (rNum2 == 1)
            {
                //　エンジェルAグミ
                return (int)CommonFunction.ItemCdEnum.VoiceSeeds;
            }
            else if (rNum2 == 2)
            {
                // エンジェルBグミ
                return (int)CommonFunction.ItemCdEnum.VisualSeeds;
            }
            else if (rNum2 == 3)
            {
                // バリアグミ
                return (int)CommonFunction.ItemCdEnum.DanceSeeds;
            }
        }

        #endregion
        #region 歌詞メモの確率(24%)
        rNum += 7;
        if (r >= 100 - rNum)
        {
            return (int)CommonFunction.ItemCdEnum.Hiryo_10;
        }
        
        rNum += 3;
        if (r >= 100 - rNum)
        {
            return (int)CommonFunction.ItemCdEnum.Hiryo_10;
        }

        rNum += 8;
        if (r >= 100 - rNum)
        {
            return (int)CommonFunction.ItemCdEnum.PriceUpCoupon_5;
        }

        rNum += 4;
        if (r >= 100 - rNum)
        {
            return (int)CommonFunction.ItemCdEnum.PriceUpCoupon_10;
        }

        rNum += 2;
        if (r >= 100 - rNum)
        {
            return (int)CommonFunction.ItemCdEnum.PriceUpCoupon_15;
        }
        #endregion

        // Below 67 the code is drawn evenly from the stage pool; with no pool rows it falls back
        // to a Seed.
        if (rList != null && rList.Count > 0)
        {
            // 範囲内に拾われなかった場合はリストキーからランダムで進呈
            int rnd = Random.Range(0, rList.Count);//マックスがExclusive
            return rList[rnd].ItemCd;
        }
        else
        {
            myCommonManager.myStatus.Seed += 1;
            return -1;
        }
    }

    /// <summary>
    /// ステータスランクを元にアイドルランクが次のものに移行できるか判定
    /// </summary>
    /// <param name="rRank"></param>
    /// <returns></returns>
    private bool IsRankUp(RankEnum rRank)
    {
        // リハーサル中はランクアップを行わない。
        if (CommonManager.IsRihearsalMode == true)
        {
            return false;
        }
        // A未満はランクアップを行わない。
        if (rRank > RankEnum.A)
        {
            return false;
        }
        // 現在アイドルランク以下はランクアップを行わない。
        if (CommonManager.LiveStageNo < myCommonManager.myStatus.StoryNo)
        {
            return false;
        }
        // Reaching this check means the live was not a rehearsal, the total rank was A or better
        // (value 6 or less) and the stage was at least the current StoryNo; a StoryNo above
        // C_LastStage_No2 also ends rank ups.
        if(myCommonManager.myStatus.StoryNo > CommonFunction.C_LastStage_No2)
        {
            return false;
        }
        // クリア判定用
        if (myCommonManager.myStatus.StoryNo == CommonFunction.C_LastStage_No)
        {
            // クリア
            myCommonManager.myStatus.IsCleared = 1;
        }
        else if (myCommonManager.myStatus.StoryNo == CommonFunction.C_LastStage_No2)
        {
            // エンディング見た
            myCommonManager.myStatus.IsCleared = 2;
        }

        // StoryNo 0 is first raised to 1, so the increment below takes such a player from 0
        // straight to 2.
        if (myCommonManager.myStatus.StoryNo == 0)
        {
            // チュートリアルを見ていない
            myCommonManager.myStatus.StoryNo = 1;
        }

        myCommonManager.myStatus.StoryNo++;
        txtResult_Exit.text = "次へ";

        // 0 ＝ 拠点画面、1＝ ストーリー紹介
        myCommonManager.myStatus.SystemKbn = (int)CommonFunction.SystemKbnEnum.StageClear;
        // Along with the StoryNo increment, the exit label becomes 次へ, SystemKbn is set to
        // StageClear, and isRankUp is set for the result sound and the exit path.
        isRankUp = true;
        return true;
    }

    /// <summary>
    /// 審査員からのコメントルールに従って作成
    /// </summary>
    /// <returns></returns>
    private string GetJudgeComment()
    {
        // 不足率
        float f1 = CommonFunction.GetNeedParameterRate(myCommonManager, 1);
        // Rates below 1 mark a shortfall in voice (1), visual (2) or dance (3); the comment
        // depends on how many fall short and names them when one or two do. E.g. rates 0.8, 1.2,
        // 0.9 give the two-name comment joining 歌唱力 and ダンス with と.
        float f2 = CommonFunction.GetNeedParameterRate(myCommonManager, 2);
        float f3 = CommonFunction.GetNeedParameterRate(myCommonManager, 3);

        int cnt = 0;
        List<string> rList = new List<string>();

        // 不足しているステータスを集計
        if (f1 < 1)
        {
            cnt++;
            rList.Add("歌唱力");
        }
        if (f2 < 1)
        {
            cnt++;
            rList.Add("ビジュアル");
        }
        if (f3 < 1)
        {
            cnt++;
            rList.Add("ダンス");
        }

        // 特になし
        if (cnt == 0)
        {
            return "・うん、トレーニングは十分なようだね！";
        }
        // ３種が不足
        if (cnt == 3)
        {
            return "・全体的にもっとトレーニングが必要だね！";
        }

        // ２種が不足
        if (cnt == 2)
        {
            return "・" + string.Join("と", rList.ToArray()) + "が足りないかもね～！";
        }
        if (rList.Count > 0)
        {
            // 不足した要素が１種
            return "・もう少し" + rList[0] + "がほしいな～！";
        }
        return "・全体的にもっとトレーニングが必要だね！";
    }

    #endregion

    /// <summary>
    /// State for MotionPenLight: penLight_val is the shared rotation angle, penLight_type the swing
    /// phase and penLight_Counter the steps taken in it.
    /// </summary>
    private int penLight_Counter;
    private int penLight_type;
    private float penLight_val;
    /// <summary>
    /// ステータスを元にランク決定
    /// </summary>
    /// <returns></returns>
    private RankEnum GetStatusRank()
    {
        // ステータス最大値を2.0とする
        float rVoiceAbility = CommonFunction.GetNeedParameterRate(myCommonManager, 1);
        float rVisualAbility = CommonFunction.GetNeedParameterRate(myCommonManager, 2);
        float rDanceAbility = CommonFunction.GetNeedParameterRate(myCommonManager, 3);

        // When any rate is below 1, rates of 1 or more are capped at 1 so a strong parameter
        // cannot hide a weak one; with all at 1 or above the uncapped average is used. E.g. 1.5,
        // 1.5, 0.6 become 1, 1, 0.6, average 0.867, rank BB; 1.3, 1.3, 1.3 average 1.3, rank AA.
        if (rVoiceAbility < 1f || rVisualAbility < 1f || rDanceAbility < 1f)
        {
            if (rVoiceAbility >= 1f)
            {
                rVoiceAbility = 1f;
            }

            if (rVisualAbility >= 1f)
            {
                rVisualAbility = 1f;
            }

            if (rDanceAbility >= 1f)
            {
                rDanceAbility = 1f;
            }
        }


        // Bands are 0.2 wide from A (1.0) up to SSS (2.0 or more) and 0.1 wide below 1; under 0.1
        // gives none.
        float rRate = (rVoiceAbility + rVisualAbility + rDanceAbility) / 3;
        if (rRate >= 2.0f)
        {
            return RankEnum.SSS;
        }
        else if (rRate >= 1.8f && rRate < 2.0f)
        {
            return RankEnum.SS;
        }
        else if (rRate >= 1.6f && rRate < 1.8f)
        {
            return RankEnum.S;
        }
        else if (rRate >= 1.4f && rRate < 1.6f)
        {
            return RankEnum.AAA;
        }
        else if (rRate >= 1.2f && rRate < 1.4f)
        {
            return RankEnum.AA;
        }
        else if (rRate >= 1f && rRate < 1.2f)
        {
            return RankEnum.A;
        }
        else if (rRate >= 0.9f && rRate < 1)
        {
            return RankEnum.BBB;
        }
        else if (rRate >= 0.8f && rRate < 0.9f)
        {
            return RankEnum.BB;
        }
        else if (rRate >= 0.7f && rRate < 0.8f)
        {
            return RankEnum.B;
        }
        else if (rRate >= 0.6f && rRate < 0.7f)
        {
            return RankEnum.CCC;
        }
        else if (rRate >= 0.5f && rRate < 0.6f)
        {
            return RankEnum.CC;
        }
        else if (rRate >= 0.4f && rRate < 0.5f)
        {
            return RankEnum.C;
        }
        else if (rRate >= 0.3f && rRate < 0.4f)
        {
            return RankEnum.DDD;
        }
        else if (rRate >= 0.2f && rRate < 0.3f)
        {
            return RankEnum.DD;
        }
        else if (rRate >= 0.1f && rRate < 0.2f)
        {
            return RankEnum.D;
        }
        else
        {
            return RankEnum.none;
        }
    }

    /// <summary>
    /// ボルテージを元にランク決定
    /// </summary>
    /// <returns></returns>
    private RankEnum GetVoltageRank()
    {
        // ボルテージ
        if (voltage >= 0 && voltage < 11)
        {
            // Voltage stays in 0..100 because every change clamps it; bands are 8 wide up to CCC,
            // 7 wide through BBB, then 5 wide for A and 3 wide above, so e.g. 82 gives A and 97 or
            // more gives SSS.
            return RankEnum.none;
        }
        else if (voltage >= 11 && voltage < 19)
        {
            return RankEnum.D;
        }
        else if (voltage >= 19 && voltage < 27)
        {
            return RankEnum.DD;
        }
        else if (voltage >= 27 && voltage < 35)
        {
            return RankEnum.DDD;
        }
        else if (voltage >= 35 && voltage < 43)
        {
            return RankEnum.C;
        }
        else if (voltage >= 43 && voltage < 51)
        {
            return RankEnum.CC;
        }
        else if (voltage >= 51 && voltage < 59)
        {
            return RankEnum.CCC;
        }
        else if (voltage >= 59 && voltage < 66)
        {
            return RankEnum.B;
        }
        else if (voltage >= 66 && voltage < 73)
        {
            return RankEnum.BB;
        }
        else if (voltage >= 73 && voltage < 80)
        {
            return RankEnum.BBB;
        }
        else if (voltage >= 80 && voltage < 85)
        {
            return RankEnum.A;
        }
        else if (voltage >= 85 && voltage < 88)
        {
            return RankEnum.AA;
        }
        else if (voltage >= 88 && voltage < 91)
        {
            return RankEnum.AAA;
        }
        else if (voltage >= 91 && voltage < 94)
        {
            return RankEnum.S;
        }
        else if (voltage >= 94 && voltage < 97)
        {
            return RankEnum.SS;
        }
        else
        {
            return RankEnum.SSS;
        }
    }
    
    /// <summary>
    /// 雑に取得アイテム総数と品物以外の総数から精度を計算
    /// </summary>
    /// <returns></returns>
    private RankEnum GetTechnicRank()
    {
        // Accuracy is caught good items (VoltageUp, Money, Item) over good items thrown, minus
        // 0.1875, plus a bonus by longest combo, ranked in 0.0625 steps. E.g. 30 of 40 caught
        // gives 0.75 − 0.1875 = 0.5625, and a max combo of 14 adds 0.125 for 0.6875, rank AA.
        long itemCnt = score_total;

        long resultReult = score_up + score_money + score_item;

        float result = (float)resultReult / (float)itemCnt;
        result = result - 0.1875f;

        // Bonuses: 5–11 adds 0.0625, 12–18 adds 0.125, 26–32 adds 0.1875, 33–39 adds 0.25, 47 or
        // more adds 0.3125; other lengths add nothing.
        if(maxComboCnt >= 5 && maxComboCnt < 12)
        {
            result = result + 0.0625f;
        }
        if (maxComboCnt >= 12 && maxComboCnt < 19)
        {
            result = result + 0.125f;
        }
        if (maxComboCnt >= 26 && maxComboCnt < 33)
        {
            result = result + 0.1875f;
        }
        if (maxComboCnt >= 33 && maxComboCnt < 40)
        {
            result = result + 0.25f;
        }
        if (maxComboCnt >= 47)
        {
            result = result + 0.3125f;
        }

        // A result below 0 also counts as none.
        if (result < 0.0625f)
        {
            return RankEnum.none;
        }
        else if (result >= 0.0625f && result < 0.125f)
        {
            return RankEnum.D;
        }
        else if (result >= 0.125f && result < 0.1875f)
        {
            return RankEnum.DD;
        }
        else if (result >= 0.1875f && result < 0.25f)
        {
            return RankEnum.DDD;
        }
        else if (result >= 0.25f && result < 0.3125f)
        {
            return RankEnum.C;
        }
        else if (result >= 0.3125f && result < 0.375f)
        {
            return RankEnum.CC;
        }
        else if (result >= 0.375f && result < 0.4375f)
        {
            return RankEnum.CCC;
        }
        else if (result >= 0.4375f && result < 0.5f)
        {
            return RankEnum.B;
        }
        else if (result >= 0.5f && result < 0.5625f)
        {
            return RankEnum.BB;
        }
        else if (result >= 0.5625f && result < 0.625f)
        {
            return RankEnum.BBB;
        }
        else if (result >= 0.625f && result < 0.6875f)
        {
            return RankEnum.A;
        }
        else if (result >= 0.6875f && result < 0.75f)
        {
            return RankEnum.AA;
        }
        else if (result >= 0.75f && result < 0.8125f)
        {
            return RankEnum.AAA;
        }
        else if (result >= 0.8125f && result < 0.875f)
        {
            return RankEnum.S;
        }
        else if (result >= 0.875f && result < 0.9375f)
        {
            return RankEnum.SS;
        }
        else
        {
            return RankEnum.SSS;
        }
    }

    /// <summary>
    /// 各３ランクの平均値を算出しランクを示す
    /// </summary>
    /// <returns></returns>
    private RankEnum GetAverageRank(RankEnum aRank, RankEnum bRank, RankEnum cRank)
    {
        // The three enum values are averaged and rounded; e.g. S (3), A (6) and B (9) sum to 18,
        // average 6, giving A, while SSS (1), A (6) and B (9) give 16 / 3 = 5.33, rounded to 5,
        // AA. A sum of three integers divided by 3 never ends in .5, so rounding never meets a
        // midpoint.
        int Rank = (int)aRank + (int)bRank + (int)cRank;
        float rRank = (float)Rank / 3f;

        int rnd = Mathf.RoundToInt(rRank);

        // 平均ランクと一致
        foreach (RankEnum r in System.Enum.GetValues(typeof(RankEnum)))
        {
            if ((int)r == rnd)
            {
                return r;
            }
        }

        // ランクを一つ下げる
        foreach (RankEnum r in System.Enum.GetValues(typeof(RankEnum)))
        {
            if ((int)r == rnd - 1)
            {
                return r;
            }
        }

        // ランクを一つ上げる
        foreach (RankEnum r in System.Enum.GetValues(typeof(RankEnum)))
        {
            if ((int)r == rnd + 1)
            {
                return r;
            }
        }

        // ステータスのランクを代わりに出力
        return aRank;
    }
    
    /// <summary>
    /// ランクを文章に変換
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    private string GetRankString(RankEnum rank)
    {
        // none and any value outside the enum map to 圏外.
        switch (rank)
        {
            case RankEnum.SSS:
                return "SSS";
            case RankEnum.SS:
                return "SS";
            case RankEnum.S:
                return "S";
            case RankEnum.AAA:
                return "AAA";
            case RankEnum.AA:
                return "AA";
            case RankEnum.A:
                return "A";
            case RankEnum.BBB:
                return "BBB";
            case RankEnum.BB:
                return "BB";
            case RankEnum.B:
                return "B";
            case RankEnum.CCC:
                return "CCC";
            case RankEnum.CC:
                return "CC";
            case RankEnum.C:
                return "C";
            case RankEnum.DDD:
                return "DDD";
            case RankEnum.DD:
                return "DD";
            case RankEnum.D:
                return "D";
            default:
                return "圏外";
        }
    }

    /// <summary>
    /// オヒネリの獲得量の取得
    /// </summary>
    /// <returns></returns>
    private long GetOhineri()
    {
        // No Money caught means no reward, which also keeps the division by throwCnt_or below from
        // running with nothing caught.
        if(score_money == 0)
        {
            return 0;
        }
        // The base is the live cost for this stage and mode; the reward is that base times the
        // share of thrown Money caught times OhineriRate, rounded by Math.Round's default
        // round-half-to-even. E.g. cost 1000, 6 of 8 caught and rate 1.5 give 1000 × 0.75 × 1.5 =
        // 1125.
        long defaultValue = CommonFunction.GetLiveCost(CommonManager.LiveStageNo, CommonManager.IsRihearsalMode);
        
        // 降ってきたオルを取れた割合だけ報酬がもらえる
        double rateCalId = (double)score_money / (double)throwCnt_or;
        double result = defaultValue * rateCalId;

        // ゴールドコース
        result *= myCommonManager.myTStatus.OhineriRate;

        return (long)System.Math.Round(result);
    }

    public void OnLiveResult_ExitButton_Clicked()
    {
        if(crnEndLiveRoutine != null)
        {
            StopCoroutine(crnEndLiveRoutine);
        }

        // Without a rank up, or with no scenario lines for the stage, the scene goes home;
        // otherwise BeginSenario hides the result and the end of the talk decides the next scene.
        if (isRankUp == false)
        {
            CommonManager.IsBusy = true;
            PlaySE(CommonFunction.EffectNo.kettei, 1);
            ChangeScene(CommonFunction.C_SceneName_Live, CommonFunction.C_SceneName_Home);
        }
        else
        if (BeginSenario() == false)
        {
            CommonManager.IsBusy = true;
            PlaySE(CommonFunction.EffectNo.kettei, 1);
            ChangeScene(CommonFunction.C_SceneName_Live, CommonFunction.C_SceneName_Home);
        }
    }
    

    #region ボルテージを上げる
    /// <summary>
    /// 定期的にボルテージを上げていく
    /// </summary>
    /// <returns></returns>
    private IEnumerator VoltageRoutine()
    {
        if (isLiving == false)
        {
            yield break;
        }

        // isLiving is checked again after the wait because the live can end or be cancelled during
        // that second.
        yield return new WaitForSeconds(1.0f);

        if (isLiving == false)
        {
            yield break;
        }

        // The gain per second is voltageAmount but at least 0.5; e.g. 0.3 gives 0.5, about 30 over
        // a 60-second live, and 1.2 gives about 72.
        if (voltageAmount < 0.5f)
        {
            voltage += 0.5f;
        }

        if (voltageAmount >= 0.5f)
        {
            voltage += voltageAmount;
        }

        if(voltage > 100f)
        {
            voltage = 100f;
        }

        SetVoltage();

        StartCoroutine(VoltageRoutine());
    }

    /// <summary>
    /// ボルテージの表示をセットする
    /// </summary>
    private void SetVoltage()
    {
        // Clamps again so any caller shows at most 100; e.g. 42.3 shows 42％ and fills the gauge to
        // 0.423.
        if(voltage > 100)
        {
            voltage = 100;
        }
        txtVoltage.text = voltage.ToString("0") + "％";

        imgVoltage.fillAmount = voltage / 100;
    }

    /// <summary>
    /// 残り時間の表示をセットする
    /// </summary>
    private void SetTime()
    {
        txtTimer.text = string.Format("残り時間 {0} 秒", oddTime.ToString("0"));
    }

    #endregion

    private void Update()
    {
        // キー操作
        if (isReadyToStart == true)
        {
            // The flag is cleared as the countdown starts so the countdown runs once; Start sets
            // it after loading.
            isReadyToStart = false;
            StartCoroutine(StartCountDown());
        }

        if (isLiving == true)
        {
            // Taps place pins only while the live runs and the option window is closed.
            if (objOption.activeSelf == false)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    SetPin();
                }
            }
        }
    }

    /// <summary>
    /// リアルタイムに動くUI関連の処理を行う
    /// </summary>
    private void FixedUpdate()
    {
        // Runs per physics step; MotionSmallLight and MotionPenLight move by fixed amounts per
        // step, so their speed follows the fixed timestep, while MotionSpotLight scales by
        // Time.deltaTime, which inside FixedUpdate is the fixed step.
        if (isLiving == true)
        {
            if (isEffect_StageLight == true)
            {
                MotionSpotLight();
                MotionSmallLight();
            }

            if (isEffect_PenLight == true)
            {
                MotionPenLight();
            }
        }
    }

    private void SetPin()
    {
        // Reuses the first hidden pin; if all are visible it cycles from the last used index, e.g.
        // with pins 0–2 shown and pinIndex 2 it takes pin 0 and moves it to the new tap.
        int selectIndex = -1;
        for (int i = 0; i < pinList.Count; i++)
        {
            if (pinList[i].activeSelf == false)
            {
                // まだ動いていない
                selectIndex = i;
                break;
            }
        }

        if (selectIndex >= 0)
        {
            pinIndex = selectIndex;
        }
        else if (pinIndex < 0)
        {
            // 初回
            pinIndex = 0;
        }
        else
        {
            pinIndex++;
            if (pinIndex >= pinList.Count)
            {
                pinIndex = 0;
            }
        }

        GameObject pin = pinList[pinIndex];

        // Adding the camera's forward vector times 10 to the screen position sets the depth; with
        // a camera looking along +z the pin lands 10 units in front of it.
        Vector3 vPos = Camera.main.ScreenToWorldPoint(Input.mousePosition + Camera.main.transform.forward * 10);

        pin.transform.position = vPos;
        pin.SetActive(true);
        PlaySE(CommonFunction.EffectNo.count);
    }

    /// <summary>
    /// LiveでItemを降らせる
    /// </summary>
    private IEnumerator ThrowLiveItem()
    {
        if (isLiving == false)
        {
            yield break;
        }

        Transform tMin = null;
        Transform tMax = null;

        Vector3 v;

        bool isRangeX = false;

        // Random.Range(1, 4) on ints gives 1 to 3: left edge, right edge or top edge, each with
        // equal chance.
        int direction = Random.Range(1, 4);
        switch (direction)
        {
            case 1:
                tMin = tranLeft_Bottom;
                tMax = tranLeft_Top;
                break;
            case 2:
                tMin = tranRight_Bottom;
                tMax = tranRight_Top;
                break;
            case 3:
                tMin = tranTop_Left;
                tMax = tranTop_Right;
                isRangeX = true;
                break;
        }

        float posX = 0;
        float posY = 0;

        // Top throws pick x between the two top markers at tranTop_Right's height; side throws use
        // the top marker's x and a y between the bottom and top markers.
        if(isRangeX)
        {
            posX = Random.Range(tMin.position.x, tMax.position.x);
            posY = tMax.position.y;
        }
        else
        {
            posX = tMax.position.x;
            posY = Random.Range(tMin.position.y, tMax.position.y);
        }

        v = new Vector3(posX, posY, 0);

        if (isLiving == false)
        {
            yield break;
        }

        GameObject obj = Instantiate(objThrowItem_Prefab, this.gameObject.transform);
        LiveThrowitem item = obj.GetComponent<LiveThrowitem>();
        if (item == null)
        {
            Destroy(obj);
            yield return new WaitForSeconds(1.0f);
        }

        // The item gets its destroy height, a reference back to this manager for catch reports,
        // the effect manager and the stage-scaled gravity.
        item.DestroyY = tranDestroy.position.y;
        item.myLiveManager = this;
        item.myEffectManager = myEffectManager;
        item.GetRigid().gravityScale = throwItem_gravity;


        // At most one Item per chosen time: the matched second is removed so later throws in that
        // second get a normal kind.
        if(itemThrowTime.Contains(oddTime))
        {
            // 一度降らせた時間帯は削除する
            itemThrowTime.Remove(oddTime);

            // アイテム
            item.ItemKbn = CommonFunction.ThrowItemKbn.Item;
            item.SetSprite(sprThrow_Item);

            score_total++;
        }
        else
        {
            // ボルテージが上がるアイテム
            int rnd = Random.Range(1, 101);

            // rnd is 1..100: 1–59 VoltageUp (59%), 60–79 VoltageDown (20%), 80–100 Money (21%);
            // the first boundary is LiveTime. VoltageDown is the only kind not added to
            // score_total.
            if (rnd >= 1 && rnd < LiveTime)
            {
                item.ItemKbn = CommonFunction.ThrowItemKbn.VoltageUp;
                item.SetSprite(sprThrow_VoltageUp);

                score_total++;
            }
            else if (rnd >= LiveTime && rnd < 80)
            {
                item.ItemKbn = CommonFunction.ThrowItemKbn.VoltageDown;
                item.SetSprite(sprThrow_VoltageDown);
            }
            else
            {
                item.ItemKbn = CommonFunction.ThrowItemKbn.Money;
                item.SetSprite(sprThrow_Money);

                score_total++;
                // Each thrown Money item is counted for the money share in GetOhineri.
                throwCnt_or++;
            }
        }

        obj.transform.position = v;
        obj.SetActive(true);

        Rigidbody2D rigid = item.GetRigid();

        // Side throws get an impulse of 2.5 plus the stage force toward the other side; top throws
        // get 1 plus the force toward the middle, rightward when x ≤ 0. E.g. stage 3 side throws
        // use 2.6906.
        switch (direction)
        {
            case 1:
                rigid.AddForce(new Vector3(Vector3.right.x * (2.5f + throwItem_force), 0f, 0f), ForceMode2D.Impulse);
                break;
            case 2:
                rigid.AddForce(new Vector3(Vector3.left.x * (2.5f + throwItem_force), 0f, 0f), ForceMode2D.Impulse);
                break;
            case 3:
                if (v.x <= 0)
                {
                    rigid.AddForce(new Vector3(Vector3.right.x * (1f + throwItem_force), 0f, 0f), ForceMode2D.Impulse);
                }
                else
                {
                    rigid.AddForce(new Vector3(Vector3.left.x * (1f + throwItem_force), 0f, 0f), ForceMode2D.Impulse);
                }
                break;
        }
        // 回収できない対策
        item.BeginDestroyCheckRoutine();

        if (isLiving == false)
        {
            yield break;
        }

        // 次のアイテムを降らせるまでの間隔
        yield return new WaitForSeconds(Random.Range(0.75f, 0.99f));

        // The next throw follows after 0.75 to 0.99 seconds, shorter than the timer's tick, unless
        // the live ended during the wait.
        if (isLiving == false)
        {
            yield break;
        }

        StartCoroutine(ThrowLiveItem());
    }

    /// <summary>
    /// ライブ中のアイテムがキャッチされた時の処理
    /// </summary>
    /// <param name="kbn">種類により加え方が違う</param>
    public void OnItemCatched(CommonFunction.ThrowItemKbn kbn, Transform tran, int teqCnt)
    {
        // Called by the thrown items; the catch effect appears at the item's position, then
        // counters change by kind.
        GameObject obj = Instantiate(objItemCatched_Prefab, this.gameObject.transform);
        if(obj != null)
        {
            LiveCatchedEffect eff = obj.GetComponent<LiveCatchedEffect>();
            if (eff != null)
            { 
                eff.SetMode(kbn);
                obj.transform.position = new Vector3(tran.position.x, tran.position.y, tran.position.z);
                obj.SetActive(true);
            }
        }

        switch (kbn)
        {
            case CommonFunction.ThrowItemKbn.VoltageUp:
                // A good catch adds 2 voltage, capped at 100, and extends the combo.
                voltage += 2f;
                if(voltage > 100f)
                {
                    voltage = 100f;
                }
                score_up++;
                comboCnt++;
                SetVoltage();
                break;
            case CommonFunction.ThrowItemKbn.VoltageDown:
                // ゲージが減りやすく
                if (isLiving == true)
                {
                    // Only VoltageDown checks isLiving, so a bad item caught after time-up costs
                    // nothing while good ones still count; a bad catch takes one from teqCnt,
                    // removes 2 voltage (floored at 0) and resets the combo.
                    teqCnt--;

                    voltage -= 2f;
                    if (voltage < 0f)
                    {
                        voltage = 0f;
                    }
                    score_down++;
                    comboCnt = 0;
                    SetVoltage();
                }
                break;
            case CommonFunction.ThrowItemKbn.Money:
                score_money++;
                comboCnt++;
                break;
            case CommonFunction.ThrowItemKbn.Item:
                score_item++;
                comboCnt++;
                break;
            default:
                break;
        }

        // teqCnt, as reported by the item and reduced for a bad catch, accumulates in score_teq.
        score_teq += teqCnt;

        if(maxComboCnt < comboCnt)
        {
            maxComboCnt = comboCnt;
        }

        // The small combo text shows from 1 and the large one from 5; a reset to 0 clears both.
        // E.g. a fifth straight good catch punches both texts.
        if(comboCnt != 0)
        {
            txtCombo.text = comboCnt.ToString() + " Combo!";
            CommonFunction.DoMotion_ZoomPunch(txtCombo.gameObject, 0.5f, 0.5f);

            if (comboCnt > 4)
            {
                txtComboDisplay.text = comboCnt.ToString() + " Combo!!";
                CommonFunction.DoMotion_ZoomPunch(txtComboDisplay.gameObject, 0.5f, 0.5f);
            }
        }
        else
        {
            txtCombo.text = string.Empty;
            txtComboDisplay.text = string.Empty;
        }
    }

    /// <summary>
    /// ライブ結果をもとに次のシナリオを開始する
    /// </summary>
    private bool BeginSenario()
    {
        // Lines are looked up by the stage captured in Initialize and the character name; with
        // none, false tells the exit handler to go home.
        senarioList = CommonFunction.GetSenarioList(onClearedStageNo, myCommonManager.myStatus.CharaName);
        if (senarioList != null && senarioList.Count > 0)
        {
            objResultWindow.SetActive(false);
            for (int i = 0; i < objStartUps.Length; i++)
            {
                objStartUps[i].objMain.SetActive(false);
            }
            btnStop.gameObject.SetActive(false);
            btnOption.gameObject.SetActive(false);

            // 演出
            txtComboDisplay.text = string.Empty;
            PlaySE(CommonFunction.EffectNo.button);
            PlayBGM(CommonFunction.BgmNo.liveStage);

            // Returns at once; the talk opens 1.5 s later in BeginSenarioRoutine.
            StartCoroutine(BeginSenarioRoutine());
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 少し待ってからシナリオを開始する
    /// </summary>
    /// <returns></returns>
    private IEnumerator BeginSenarioRoutine()
    {
        yield return new WaitForSeconds(1.5f);

        // isTalking lets OnTalking_Clicked respond; the first line starts typing right away.
        isTalking = true;
        objSerifPanel.SetActive(true);
        objSerif.SetActive(true);
        txtSerif.SetText(string.Empty);
        ShowSenarioData();
    }

    private void EndTalk()
    {
        isTalking = false;

        CommonManager.IsBusy = true;
        myBgmManager.Stop();

        PlaySE(CommonFunction.EffectNo.kettei, 1);

        // The two last stage numbers lead to the ending scene, all others to home.
        if (onClearedStageNo == CommonFunction.C_LastStage_No || onClearedStageNo == CommonFunction.C_LastStage_No2)
        {
            ChangeScene(CommonFunction.C_SceneName_Live, CommonFunction.C_SceneName_Ending);
        }
        else
        {
            ChangeScene(CommonFunction.C_SceneName_Live, CommonFunction.C_SceneName_Home);
        }
    }

    /// <summary>
    /// 現在までのシナリオを描画
    /// </summary>
    private bool ShowSenarioData()
    {
        if (senarioList == null || senarioList.Count == 0)
        {
            return false;
        }
        // Lines are consumed from the front, so each call shows the next one and false means the
        // list is used up.
        string naiyo = senarioList[0];
        senarioList.RemoveAt(0);

        isTalkSkip = false;
        isTalkStepping = true;
        txtSerif.SetText(string.Empty);

        // A typing coroutine still running is stopped so two never write to the same text.
        if (crnDelayDisplayString != null)
        {
            StopCoroutine(crnDelayDisplayString);
        }
        crnDelayDisplayString = StartCoroutine(DelayDisplayString(CommonFunction.C_TalkInterval, txtSerif, naiyo));
        return true;
    }

    /// <summary>
    /// 文章をゆっくり表示する演出
    /// </summary>
    /// <param name="delaytime"></param>
    /// <param name="txt"></param>
    /// <param name="naiyo"></param>
    /// <returns></returns>
    Coroutine crnDelayDisplayString;
    private IEnumerator DelayDisplayString(float delayTime, HyphenationJpn txt, string naiyo)
    {
        string tmpNaiyo = naiyo;

        // Shows one more character every delayTime; when isTalkSkip is set the full line appears
        // and the loop ends. isTalkStepping is cleared here on a normal finish and by
        // OnTalking_Clicked on a skip.
        for (int i = 0; i < tmpNaiyo.Length; i++)
        {
            if (isTalkSkip == true)
            {
                txt.SetText(tmpNaiyo);
                yield break;
            }
            txt.SetText(tmpNaiyo.Substring(0, i + 1));
            yield return new WaitForSeconds(delayTime);
        }

        isTalkStepping = false;
    }

    /// <summary>
    /// 会話中のパネルを押したか
    /// </summary>
    public void OnTalking_Clicked()
    {
        if (isTalking == true)
        {
            // A click while typing completes the line; a click after that plays a sound and moves
            // to the next line, ending the talk when none remain.
            if (isTalkStepping == true)
            {
                isTalkSkip = true;
                isTalkStepping = false;
            }
            else
            {
                PlaySE(CommonFunction.EffectNo.card, 1);
                if (ShowSenarioData() == false)
                {
                    // 会話終わり
                    EndTalk();
                }
            }
        }
    }

    public void OnSerifPanel__Clicked()
    {
    }

    #region 中止機能(オプション)について
    public void OnCancelButton_Clicked()
    {
        CommonManager.IsBusy = true;
        // timeScale 0 freezes the WaitForSeconds in the live coroutines while the confirm dialog
        // is open; the music is not paused here.
        Time.timeScale = 0;
        txtConfirm.text = "ライブを中止しますか？";
        objConfirm.SetActive(true);
        objConfirm_Main.SetActive(true);
        btnYes.gameObject.SetActive(true);
        btnNo.gameObject.SetActive(true);
        btnOk.gameObject.SetActive(false);
        PlaySE(CommonFunction.EffectNo.button, 1);
    }

    public void OnConfirm_YesButton_Clicked()
    {
        myBgmManager.Stop();
        PlaySE(CommonFunction.EffectNo.failed, 1);
        // timeScale returns to 1 so the waits in the live coroutines can finish; the dialog
        // switches to a single OK button for leaving.
        Time.timeScale = 1;
        // Stopping isLiving ends the throw, voltage and timer chains.
        isLiving = false;
        btnYes.gameObject.SetActive(false);
        btnNo.gameObject.SetActive(false);
        btnOk.gameObject.SetActive(true);
        txtConfirm.text = "中止しました。";
    }

    public void OnConfirm_NoButton_Clicked()
    {
        // Resumes the live as it was, since isLiving was never cleared.
        CommonManager.IsBusy = false;
        Time.timeScale = 1;
        objConfirm.SetActive(false);
        objConfirm_Main.SetActive(false);
        PlaySE(CommonFunction.EffectNo.cancel, 1);
    }

    public void OnConfirm_OkButton_Clicked()
    {
        myBgmManager.Stop();
        CommonManager.IsBusy = true;
        Time.timeScale = 1;
        PlaySE(CommonFunction.EffectNo.cancel, 1);
        // Leaves for home without running the result sequence.
        ChangeScene(CommonFunction.C_SceneName_Live, CommonFunction.C_SceneName_Home);
    }

    public void OnOptionButton_Clicked()
    {
        // Pauses music and time and marks the manager busy while the option window is open;
        // OnOptionCloseButton_Clicked undoes all three.
        myBgmManager.Pause();
        Time.timeScale = 0;
        CommonManager.IsBusy = true;
        ShowOptionWindow();
    }

    private void ShowOptionWindow()
    {
        PlaySE(CommonFunction.EffectNo.button);

        // 保存されているオプション設定を取得する。
        int efStage = GetSavedOptionValue(CommonFunction.C_SaveKey_Option_StageLight);
        if (efStage == 0)
        {
            efStage = 1;
        }
        tglStageLight.isOn = (efStage == 1); // 1 = ON, 2 = OFF

        int efPen = GetSavedOptionValue(CommonFunction.C_SaveKey_Option_PenLight);
        if (efPen == 0)
        {
            efPen = 2; // ペンライトは初期値OFF
        }
        tglPenLight.isOn = (efPen == 1);

        int efCatcher = GetSavedOptionValue(CommonFunction.C_SaveKey_Option_Catcher);

        // The catcher toggle shows off without a held WidthUp item, whatever was saved, and on by
        // default when the item is held.
        EITEM chkRec = myCommonManager.myTStatus.HoldItems.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.WidthUp);
        if(chkRec == null || chkRec.ItemCd == 0)
        {
            efCatcher = 2; // キャッチャーを持っていない場合は一旦オフに
        }
        else if(efCatcher == 0)
        {
            efCatcher = 1; // 持ってる状態かつ探知機が初期化されている場合はオンに
        }
        // キャッチャー持ち && 初期化 ==　ＯＮ
        // キャッチャー持ち && オフ ==　オフ
        tglCatcher.isOn = (efCatcher == 1); // 1 = ON, 2 = OFF

        // objConfirm is reused as the backdrop behind the option window.
        objConfirm.SetActive(true);
        objOption.SetActive(true);
    }

    private void SetOptionState()
    {
        // 保存されているオプション設定を取得する。
        int efStage = GetSavedOptionValue(CommonFunction.C_SaveKey_Option_StageLight);
        if (efStage == 0)
        {
            efStage = 1;
        }
        isEffect_StageLight = (efStage == 1); // 1 = ON, 2 = OFF

        int efPen = GetSavedOptionValue(CommonFunction.C_SaveKey_Option_PenLight);
        if(efPen == 0)
        {
            efPen = 2; // ペンライトは初期値OFF
        }
        isEffect_PenLight = (efPen == 1);

        int efCatcher = GetSavedOptionValue(CommonFunction.C_SaveKey_Option_Catcher);

        EITEM chkRec = myCommonManager.myTStatus.HoldItems.Find(val => val.ItemCd == (int)CommonFunction.ItemCdEnum.WidthUp);
        if(chkRec == null || chkRec.ItemCd == 0)
        {
            objCatcher.SetActive(false);
            efCatcher = 2; // キャッチャーを持っていない場合は一旦オフに
        }
        else
        {
            objCatcher.SetActive(true);
            
            if(efCatcher == 0)
            {
                efCatcher = 1; // 持ってる状態かつ探知機が初期化されている場合はオンに
            }
        }
        isEffect_Catcher = (efCatcher == 1); // 1 = ON, 2 = OFF

        // An active catcher is 1.5 times wider on x.
        if (isEffect_Catcher == true)
        {
            objCatcherBody.transform.localScale = new Vector3(1.5f, 1f, 1f);
        }
        else
        {
            objCatcherBody.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void OnOptionCloseButton_Clicked()
    {
        #region 設定値の更新
        // Each toggle is stored as 1 for on and 2 for off, so after the first close no key reads
        // as 0 again; SetOptionState then applies the new values at once.
        int efStage = 1;
        if (tglStageLight.isOn == false)
        {
            efStage = 2;
        }
        PlayerPrefs.SetInt(CommonFunction.C_SaveKey_Option_StageLight, efStage);

        int efPen = 1;
        if (tglPenLight.isOn == false)
        {
            efPen = 2;
        }
        PlayerPrefs.SetInt(CommonFunction.C_SaveKey_Option_PenLight, efPen);
        
        int efCatcher = 1;
        if(tglCatcher.isOn == false)
        {
            efCatcher = 2;
        }
        PlayerPrefs.SetInt(CommonFunction.C_SaveKey_Option_Catcher, efCatcher);

        // そのままゲームを終了したときのために強制的にセーブ
        PlayerPrefs.Save();
        SetOptionState();
        #endregion

        PlaySE(CommonFunction.EffectNo.cancel);
        objConfirm.SetActive(false);
        objOption.SetActive(false);

        myBgmManager.UnPause();

        CommonManager.IsBusy = false;
        // Time resumes last, after the window is hidden and the settings are applied.
        Time.timeScale = 1;
    }

    private int GetSavedOptionValue(string key)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, which callers treat as not set; if
        // reading throws, the key is reset to 0 and 0 is returned.
        int val = 0;
        try
        {
            val = PlayerPrefs.GetInt(key);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
            PlayerPrefs.SetInt(key, 0);
        }

        return val;
    }
    #endregion

    #region 演出

    /// <summary>
    /// スポットライトの演出
    /// Z軸で回転させる
    /// </summary>
    private void MotionSpotLight()
    {
        spotLight_Counter+= Time.deltaTime;

        if(spotLight_Counter >= spotLight_Speed)
        {
            spotLight_Counter = 0;
        }

        // rota is the elapsed fraction of the turn in degrees; e.g. 0.5 s into the 2 s cycle gives
        // 90°, and both spotlights share it.
        float rota = spotLight_Counter * 360 / spotLight_Speed;

        objSpotLight1.transform.rotation = Quaternion.Euler(0f, 0f, rota);
        objSpotLight2.transform.rotation = Quaternion.Euler(0f, 0f, rota);
    }

    /// <summary>
    /// 小型スポットライトの演出
    /// </summary>
    int smallLight_counter;
    /// <summary>
    /// smallLight_type selects shrink (0) or grow (1); smallLight_counter counts the steps taken in
    /// that phase.
    /// </summary>
    int smallLight_type;
    private void MotionSmallLight()
    {
        // Phase 0 shrinks each light's height by 0.5 per step and phase 1 grows it back, 20 steps
        // each, so heights swing by 10 units and return to where they started.
        if (smallLight_type == 0)
        {
            // ON
            rectSmallLight1.sizeDelta = new Vector2(rectSmallLight1.sizeDelta.x, rectSmallLight1.sizeDelta.y - 0.5f);
            rectSmallLight2.sizeDelta = new Vector2(rectSmallLight2.sizeDelta.x, rectSmallLight2.sizeDelta.y - 0.5f);
            rectSmallLight3.sizeDelta = new Vector2(rectSmallLight3.sizeDelta.x, rectSmallLight3.sizeDelta.y - 0.5f);

            smallLight_counter++;
            if (smallLight_counter == 20)
            {
                // OFF開始へ
                smallLight_type = 1;
                smallLight_counter = 0;
            }
        }
        else
        {
            rectSmallLight1.sizeDelta = new Vector2(rectSmallLight1.sizeDelta.x, rectSmallLight1.sizeDelta.y + 0.5f);
            rectSmallLight2.sizeDelta = new Vector2(rectSmallLight2.sizeDelta.x, rectSmallLight2.sizeDelta.y + 0.5f);
            rectSmallLight3.sizeDelta = new Vector2(rectSmallLight3.sizeDelta.x, rectSmallLight3.sizeDelta.y + 0.5f);

            // OFF
            smallLight_counter++;
            if (smallLight_counter == 20)
            {
                // ON開始へ
                smallLight_type = 0;
                smallLight_counter = 0;
            }
        }
    }

    /// <summary>
    /// ペンライトの光線のローテーション
    /// </summary>
    private void MotionPenLight()
    {
        // Phase 0 runs once from 0° to 24° (20 steps of 1.2); phases 1 and 2 then alternate 40
        // steps each between 24° and −24°, and every pen in penLightList gets the same angle.
        if (penLight_type == 0)
        {
            penLight_val += 1.2f;

            penLight_Counter += 1;
            if (penLight_Counter == 20)
            {
                penLight_type = 1;
                penLight_Counter = 0;
            }
        }
        else if (penLight_type == 1)
        {
            penLight_val -= 1.2f;

            penLight_Counter += 1;
            if (penLight_Counter == 40)
            {
                penLight_type = 2;
                penLight_Counter = 0;
            }
        }
        else
        {
            penLight_val += 1.2f;
            penLight_Counter += 1;
            if (penLight_Counter == 40)
            {
                penLight_type = 1;
                penLight_Counter = 0;
            }
        }

        for (int i = 0; i < penLightList.Count; i++)
        {
            penLightList[i].transform.rotation = Quaternion.Euler(0f, 0f, penLight_val);
        }
    }
    #endregion
}
