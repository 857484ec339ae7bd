/*
 * Static helpers and shared constants for a farming and idol-live game. It covers scene, save-key
 * and tag names, item-driven rate recalculation, ability and cost formulas, and per-stage tables
 * of requirements, live costs, rank names, scripts, songs and BGM. It also holds iTween motion
 * wrappers, coroutine-based scene and sprite loading, SQL where-clause builders and tolerant type
 * conversions. Most methods are plain lookups or arithmetic. GetVoltageAmount reads shared state
 * through CommonManager by calling GetNeedParameterRate, which combines the saved status,
 * GetNeedParameter's per-story requirement and GetEquipAbility's equipment sum. ReCalcsTStatus
 * must run again whenever held or in-use items change, because GetGrowTime reads the GrowRate it
 * writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 共通用の関数および情報及び引数名を保持したクラス
/// </summary>
public class CommonFunction
{
    #region シーン名称
    /// <summary>
    /// シーン名称 - 共通
    /// </summary>
    public const string C_SceneName_Common = "scnCommon";
    /// <summary>
    /// IsSceneLoaded compares these strings with Scene.name, and they can be passed to LoadScene,
    /// so each must exactly match a scene name in the build.
    /// </summary>
    public const string C_SceneName_Title = "scnTitle";
    public const string C_SceneName_Home = "scnHome";
    public const string C_SceneName_Opening = "scnOpening";
    public const string C_SceneName_Shop = "scnShop";
    public const string C_SceneName_Live = "scnLive";
    /// <summary>
    /// シーン名称 - エンディング
    /// </summary>
    public const string C_SceneName_Ending = "scnEnding";
    #endregion
    #region SaveKey
    /// <summary>
    /// SaveKey - ゲーム起動時に確認するキー
    /// </summary>
    public const string C_SaveKey_Init = "MayQueenGirl1_init";
    /// <summary>
    /// Every save key shares one prefix. Changing a value here means data already stored under the
    /// old key is no longer read through that key.
    /// </summary>
    public const string C_SaveKey_OutDt = "MayQueenGirl1_date";
    public const string C_SaveKey_SnsDt = "MayQueenGirl1_sns";
    public const string C_SaveKey_AdsDt = "MayQueenGirl1_date_ads";
    /// <summary>
    /// Option toggles each get their own key, so each one is stored and read independently of the
    /// others.
    /// </summary>
    public const string C_SaveKey_Option_StageLight = "MayQueenGirl1_option_stagelight";
    public const string C_SaveKey_Option_PenLight = "MayQueenGirl1_option_penlight";
    public const string C_SaveKey_Option_Catcher = "MayQueenGirl1_option_catcher";

    /// <summary>
    /// Tag strings kept as constants so every comparison uses one spelling; a typo here would
    /// silently stop matching.
    /// </summary>
    public const string CustomTag_LiveSuccessBorder = "LiveSuccessBorder";
    public const string CustomTag_LivePin = "LivePin";
    public const string CustomTag_LiveThrowItem = "LiveThrowItem";
    #endregion
    #region 広告Key
    public static string GameId = "YOUR_ADS_GAME_ID";
    /// <summary>
    /// These are static fields rather than consts, so they can be reassigned at runtime before they
    /// are read.
    /// </summary>
    public static string PlacementId = "rewardedVideo";
    #endregion
    #region 広告定数
    /// <summary> 広告タイマー */
    public const float C_Ads_CheckSecond = 1200;
    #endregion
    #region その他定数
    /// <summary> 会話文字送りインターバル */
    public const float C_TalkInterval = 0.08f;
    /// <summary> 広告再生時間 */
    public const float C_RunningTime = 2.010f;
    /// <summary> 最終ステージNO */
    public const int C_LastStage_No = 10;
    /// <summary> 最終ステージNO */
    public const int C_LastStage_No2 = 11;
    public const double C_HiryoLimit_65 = 4;
    public const double C_HiryoLimit_80 = 8;
    public const double C_HiryoLimit_100 = 12;
    #endregion

    /// <summary>
    /// ゲーム内容の再計算
    /// </summary>
    public static TSTATUS ReCalcsTStatus(ESTATUS myStatus, TSTATUS rec)
    {
        // A single counter is reused across sections and overwritten before each lookup, except in
        // the seed section, which deliberately keeps the costume section's value.
        int count = 0;
        StringBuilder msg = new StringBuilder();
        #region 着せ替え
        // Every rate is reset to its fixed base before modifiers apply, so repeated calls with the
        // same item lists always give the same result instead of compounding.
        rec.ChangeMinute_Costume = 360;
        msg.AppendLine("■ChangeMinute_Costume");
        msg.AppendLine("・bValue => " + rec.ChangeMinute_Costume);
        // Each held copy of ShopTimeCut counts separately, because GetItemHoldCount counts
        // matching entries rather than distinct codes.
        count = GetItemHoldCount(rec.HoldItems, (int)ItemCdEnum.ShopTimeCut);
        if (count > 0)
        {
            // Each copy removes 25% of the base, rounded by Math.Round (ties go to even). One
            // copy: 360 - 90 = 270; three copies: 360 - 270 = 90.
            rec.ChangeMinute_Costume -= (int)Math.Round(count * 0.25f * rec.ChangeMinute_Costume, 0);
        }
        msg.AppendLine("・aValue => " + rec.ChangeMinute_Costume);
        msg.AppendLine();
        #endregion
        #region 種生み
        // The seed reduction reuses the ShopTimeCut count from the costume section, since count is
        // not looked up again before the check below.
        rec.ChangeMinute_Seed = 300;
        msg.AppendLine("■ChangeMinute_Seed");
        msg.AppendLine("・bValue => " + rec.ChangeMinute_Seed);
        if (count > 0)
        {
            // One copy: 300 - round(75) = 225; three copies: 300 - 225 = 75.
            rec.ChangeMinute_Seed -= (int)Math.Round(count * 0.25f * rec.ChangeMinute_Seed, 0);
        }
        msg.AppendLine("・aValue => " + rec.ChangeMinute_Seed);
        msg.AppendLine();
        #endregion
        #region 太陽の光
        // Held GrowSpeedUp items add to the rate linearly, and an in-use instant item then doubles
        // the total, so the doubling applies after the additions.
        rec.GrowRate = 1f;
        msg.AppendLine("■GrowRate");
        msg.AppendLine("・bValue => " + rec.GrowRate);
        count = GetItemHoldCount(rec.HoldItems, (int)ItemCdEnum.GrowSpeedUp);
        if (count > 0)
        {
            // Two held copies give 1 + 0.5 = 1.5.
            rec.GrowRate += count * 0.25f;
        }
        count = GetItemHoldCount(rec.usingItem, (int)ItemCdEnum.GrowSpeedUp_Inst);
        if (count > 0)
        {
            // The instant item doubles once no matter how many matching entries are in use, e.g.
            // 1.5 becomes 3.0.
            rec.GrowRate *= 2f;
        }
        msg.AppendLine("・aValue => " + rec.GrowRate);
        msg.AppendLine();
        #endregion
        #region タップパワー
        // Held TapGrowPlus multiplies the base by 2 × count, so one copy doubles it and three give
        // ×6, not ×8.
        rec.TapValue = 2d;
        msg.AppendLine("■TapValue");
        msg.AppendLine("・bValue => " + rec.TapValue);
        count = GetItemHoldCount(rec.HoldItems, (int)ItemCdEnum.TapGrowPlus);
        if (count > 0)
        {
            // Example: three copies give 2 × 6 = 12, and an active TapGrowPlus_Inst then makes it
            // 24.
            rec.TapValue *= (count * 2d);
        }
        count = GetItemHoldCount(rec.usingItem, (int)ItemCdEnum.TapGrowPlus_Inst);
        if (count > 0)
        {
            // Like the other instant items, this is a flat ×2 whenever at least one entry exists.
            rec.TapValue *= 2d;
        }
        msg.AppendLine("・aValue => " + rec.TapValue);
        msg.AppendLine();
        #endregion
        #region タップ肥料
        // Base per-tap fertilizer value; CostCutUp copies lower it by a quarter of this base each.
        rec.HiryoValue = 0.0000771604938271605d;
        msg.AppendLine("■HiryoValue");
        msg.AppendLine("・bValue => " + rec.HiryoValue);
        count = GetItemHoldCount(rec.HoldItems, (int)ItemCdEnum.CostCutUp);
        if (count > 0)
        {
            // The subtraction scales with the base set just above: one copy leaves 75% of it and
            // three copies leave 25%.
            rec.HiryoValue -= (count * 0.25d * rec.HiryoValue);
        }
        msg.AppendLine("・aValue => " + rec.HiryoValue);
        msg.AppendLine();
        #endregion
        #region タップ収穫量
        // Storage capacity starts at 20 and is multiplied by 2 × count of BaketuUp, e.g. two
        // copies give 20 × 4 = 80.
        rec.StorageMax = 20f;
        msg.AppendLine("■StorageMax");
        msg.AppendLine("・bValue => " + rec.StorageMax);
        count = GetItemHoldCount(rec.HoldItems, (int)ItemCdEnum.BaketuUp);
        if (count > 0)
        {
            rec.StorageMax *= count * 2f;
        }
        msg.AppendLine("・aValue => " + rec.StorageMax);
        msg.AppendLine();
        #endregion
        #region 売却値
        // ReduceRate grows by 0.25 per held ReduceUp, e.g. two copies give 1.5.
        rec.ReduceRate = 1f;
        msg.AppendLine("■ReduceRate");
        msg.AppendLine("・bValue => " + rec.ReduceRate);
        count = GetItemHoldCount(rec.HoldItems, (int)ItemCdEnum.ReduceUp);
        if (count > 0)
        {
            rec.ReduceRate += (count * 0.25f);
        }
        msg.AppendLine("・aValue => " + rec.ReduceRate);
        msg.AppendLine();
        #endregion
        #region 購入値
        // PriceRate is multiplied by 2 × count of PriceUp and then doubled again by an active
        // PriceUp_Inst, e.g. three copies plus the instant item give 12.
        rec.PriceRate = 1f;
        msg.AppendLine("■PriceRate");
        msg.AppendLine("・bValue => " + rec.PriceRate);
        count = GetItemHoldCount(rec.HoldItems, (int)ItemCdEnum.PriceUp);
        if (count > 0)
        {
            rec.PriceRate *= (count * 2f);
        }
        count = GetItemHoldCount(rec.usingItem, (int)ItemCdEnum.PriceUp_Inst);
        if (count > 0)
        {
            rec.PriceRate *= 2f;
        }
        msg.AppendLine("・aValue => " + rec.PriceRate);
        msg.AppendLine();
        #endregion
        #region 大入荷値
        // OhineriRate adds 0.2 per GyaraUp, e.g. four copies give 1.8, accumulated in float.
        rec.OhineriRate = 1f;
        msg.AppendLine("■OhineriRate");
        msg.AppendLine("・bValue => " + rec.OhineriRate);
        count = GetItemHoldCount(rec.HoldItems, (int)ItemCdEnum.GyaraUp);
        if (count > 0)
        {
            rec.OhineriRate += (count * 0.2f);
        }
        msg.AppendLine("・aValue => " + rec.OhineriRate);
        msg.AppendLine();
        #endregion

        // The before/after log is only shown when a CommonManager instance exists, so the
        // recalculation itself does not depend on the debug text.
        CommonManager manager = CommonManager.GetInstance();
        if (manager != null)
        {
            manager.txtDebug.text = msg.ToString();
        }

        // The same TSTATUS instance passed in is mutated and returned, so callers may ignore the
        // return value or chain it.
        return rec;
    }


    #region ItemSystemの計算指数の取得
    /// <summary>
    /// アイテムを何個持っているかチェック
    /// </summary>
    private static int GetItemHoldCount(List<EITEM> itemList, int itemCd)
    {
        // A null or empty list counts as zero copies, which makes every modifier above fall back
        // to its base value.
        if (itemList == null || itemList.Count == 0)
        {
            return 0;
        }
        // Every entry with the matching code counts, so duplicates add up and feed the per-copy
        // multipliers in ReCalcsTStatus.
        List<EITEM> tmpList = itemList.FindAll(val => val.ItemCd == itemCd);
        if (tmpList == null || tmpList.Count == 0)
        {
            return 0;
        }
        return tmpList.Count;
    }
    /// <summary>
    /// Same counting as the EITEM overload but over in-use item entries, used for the instant
    /// (_Inst) modifiers.
    /// </summary>
    private static int GetItemHoldCount(List<EUSING> itemList, int itemCd)
    {
        if (itemList == null || itemList.Count == 0)
        {
            return 0;
        }
        List<EUSING> tmpList = itemList.FindAll(val => val.ItemCd == itemCd);
        if (tmpList == null || tmpList.Count == 0)
        {
            return 0;
        }
        return tmpList.Count;
    }
    #endregion

    #region 動作系
    /// <summary>
    /// 上下ジャンプ
    /// </summary>
    public static void DoMotion_Jump(GameObject gameObject)
    {
        // Fixed-size variant: a one-unit vertical punch over three seconds through iTween.
        iTween.PunchPosition(gameObject, iTween.Hash("y", 1, "time", 3f));
    }
    /// <summary>
    /// 上下ジャンプ
    /// </summary>
    public static void DoMotion_Jump(GameObject gameObject, float height, float actionTime)
    {
        // The caller chooses the punch height in world units and the duration in seconds.
        iTween.PunchPosition(gameObject, iTween.Hash("y", height, "time", actionTime));
    }
    /// <summary>
    /// 左右、拡縮演出
    /// </summary>
    public static void DoMotion_ShakeScale(GameObject gameObject, float height, float width, float actionTime)
    {
        // ShakeScale is given separate x and y amplitudes, so width and height can shake by
        // different amounts.
        iTween.ShakeScale(gameObject, iTween.Hash("y", height, "x", width, "time", actionTime));
    }
    /// <summary>
    /// ズムっとする演出
    /// </summary>
    public static void DoMotion_ZoomPunch(GameObject gameObject, float size, float actionTime)
    {
        // The same size is used on x and y, so the punch keeps the aspect ratio while it pulses.
        iTween.PunchScale(gameObject, iTween.Hash("x", size, "y", size, "time", actionTime));
    }
    /// <summary>
    /// ボタンが押されたときの演出
    /// </summary>
    public static void DoMotion_Clicked(GameObject gameObject)
    {
        // The current scale is read before any tween starts, so the second tween can return the
        // object to exactly this size.
        float x = gameObject.transform.localScale.x;
        float y = gameObject.transform.localScale.y;

        // Shrinks each axis to 80% of its current value, e.g. a scale of 1 becomes 0.8.
        float diffX = x - (x / 5);
        float diffY = y - (y / 5);
        // The shrink and the restore share C_TalkInterval as their duration, and the restore waits
        // that long first, so the whole press takes twice the interval.
        iTween.ScaleTo(gameObject, iTween.Hash("x", diffX, "y", diffY, "time", C_TalkInterval));
        // The delay lines the restore up to begin when the shrink ends; both tweens are queued at
        // once rather than chained by a callback.
        iTween.ScaleTo(gameObject, iTween.Hash("x", x, "y", y, "delay", C_TalkInterval, "time", C_TalkInterval));
    }

    public static void DoMotion_Move(GameObject gameObject, Vector3 toPosition, float actionTime)
    {
        // Linear easing gives a constant-speed move to the absolute position over actionTime
        // seconds.
        iTween.MoveTo(gameObject,
            iTween.Hash("time", actionTime,
                        "position", toPosition,
                        "easeType", iTween.EaseType.linear));
    }

    public static void DoMotion_MoveSpring(GameObject gameObject, Vector3 toPosition, float actionTime)
    {
        // Same move as DoMotion_Move but with spring easing, so the object overshoots and settles
        // at the target.
        iTween.MoveTo(gameObject,
            iTween.Hash("time", actionTime,
                        "position", toPosition,
                        "easeType", iTween.EaseType.spring));
    }
    /// <summary>
    /// 左右にShakePosition
    /// </summary>
    public static void DoMotion_ShakePosition(GameObject gameObject, float position, float actionTime)
    {
        // One amplitude is used for both axes, so the shake is as strong on x as on y.
        iTween.ShakePosition(gameObject, iTween.Hash("x", position, "y", position, "time", actionTime));
    }
    #endregion
    #region シーン制御
    public static IEnumerator LoadScene(string sceneName)
    {
        // Single mode replaces every open scene once activation is allowed.
        AsyncOperation ao = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        // With activation held back, Unity stops progress at 0.9 until it is allowed, which is why
        // the loop below waits for that value rather than 1.
        ao.allowSceneActivation = false;
        // Polls once per frame end until the load reaches the point where it waits for activation.
        while (ao.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }
        // Letting activation through here finishes the switch; the coroutine ends without waiting
        // for the scene to become active.
        ao.allowSceneActivation = true;
    }
    public static bool IsSceneLoaded(string sceneName)
    {
        // Scans every scene currently in the SceneManager list, returning true on the first name
        // match and false when none match.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == sceneName)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
    #region 画像制御
    /// <summary>
    /// 非同期で画像の差し替えを行う
    /// </summary>
    public static IEnumerator LoadSpriteToImageAsync(Image imgSprite, string imgPath, Text txtLoading = null)
    {
        // The path is relative to a Resources folder and has no file extension, as
        // Resources.LoadAsync requires.
        ResourceRequest resReq = Resources.LoadAsync<Sprite>(imgPath);
        while (!resReq.isDone)
        {
            // The image is hidden only when a loading label is supplied, so without one the old
            // sprite stays visible until the new one arrives.
            if (imgSprite.color.a != 0f && txtLoading != null)
            {
                imgSprite.color = new Color(1f, 1f, 1f, 0);
            }
            // The loading label is activated once and then left on until the request finishes.
            if (txtLoading != null && !txtLoading.gameObject.activeSelf)
            {
                txtLoading.gameObject.SetActive(true);
            }

            // Yields one frame per check of isDone.
            yield return 0;
        }

        // The label is turned off before the new sprite is shown, so the two never appear
        // together.
        if (txtLoading != null && txtLoading.gameObject.activeSelf)
        {
            txtLoading.gameObject.SetActive(false);
        }
        // The color is reset to opaque white, which also drops any tint the Image had before.
        if (imgSprite.color.a != 1f)
        {
            imgSprite.color = new Color(1f, 1f, 1f, 1f);
        }
        // If the path finds no sprite, the cast gives null and the Image is left without a sprite.
        imgSprite.sprite = resReq.asset as Sprite;
    }
    /// <summary>
    /// 非同期で画像の差し替えを行う - SpriteRendererバージョン
    /// </summary>
    public static IEnumerator LoadSpriteToImageAsync(SpriteRenderer srImage, string imgPath)
    {
        // SpriteRenderer variant: it always hides the renderer while loading and has no loading
        // label.
        ResourceRequest resReq = Resources.LoadAsync<Sprite>(imgPath);
        while (!resReq.isDone)
        {
            // Alpha is set to zero every frame the request is pending, but only if it is not
            // already zero.
            if (srImage.color.a != 0f)
            {
                srImage.color = new Color(1f, 1f, 1f, 0);
            }
            yield return 0;
        }
        // After loading, the renderer becomes opaque white whatever color it had before.
        if (srImage.color.a != 1f)
        {
            srImage.color = new Color(1f, 1f, 1f, 1f);
        }
        srImage.sprite = resReq.asset as Sprite;
    }
    #endregion
    #region 詳細メソッド
    /// <summary>
    /// RITEMからEITEMを作成し、所持状態にセットする
    /// </summary>
    public static EITEM CreateInitializedEITEM(RITEM rItem)
    {
        // A fresh held item copies its abilities from the master record; SeqNo 0 marks it as not
        // yet numbered, and GetCostumeAbility ignores equipped items whose SeqNo is not above 0.
        return new EITEM()
        {
            ItemCd = rItem.ItemCd,
            SeqNo = 0, //未初期化
            AbilityKbn = rItem.AbilityKbn,
            Ability = rItem.Ability,
            Voice = rItem.Voice,
            Visual = rItem.Visual,
            Dance = rItem.Dance,
            GetDateTime = ToLong(DateTime.Now.ToString("yyyyMMddHHmmss"))
        };
    }
    /// <summary>
    /// レアリティを文字列型で取得する
    /// </summary>
    public static string GetRarelityString(int rareKbn)
    {
        // Always emits five stars, with the first rareKbn of them inside a yellow color tag. For
        // rareKbn 3 this gives "<color=yellow>★★★</color>★★".
        StringBuilder hosi = new StringBuilder();
        for (int i = 0; i < 5; i++)
        {
            if (i == 0)
            {
                hosi.Append("<color=yellow>");
            }
            hosi.Append("★");
            // The closing tag goes right after the star whose position equals rareKbn.
            if (i + 1 == rareKbn)
            {
                hosi.Append("</color>");
            }
        }
        return hosi.ToString();
    }
    /// <summary>
    /// レアリティを星型画像で表示する
    /// </summary>
    public static void SetRarelity(int rareKbn, Image img1, Image img2, Image img3, Image img4, Image img5)
    {
        // Stars up to rareKbn are white and the rest a translucent black, so 0 or less shows all
        // five dimmed and 5 or more shows all five lit.
        Color whilte = Color.white;
        Color black = new Color(0f, 0f, 0f, 0.22352941f);
        img1.color = rareKbn >= 1 ? whilte : black;
        img2.color = rareKbn >= 2 ? whilte : black;
        img3.color = rareKbn >= 3 ? whilte : black;
        img4.color = rareKbn >= 4 ? whilte : black;
        img5.color = rareKbn >= 5 ? whilte : black;

        // All five images are activated whatever the rarity, so hidden stars are always shown
        // again.
        img1.gameObject.SetActive(true);
        img2.gameObject.SetActive(true);
        img3.gameObject.SetActive(true);
        img4.gameObject.SetActive(true);
        img5.gameObject.SetActive(true);
    }
    /// <summary>
    /// 総合的なボルテージ量を取得する
    /// </summary>
    public static float GetVoltageAmount(CommonManager myCommonManager)
    {
        // Each ratio is current ability plus equipment divided by the current story's requirement,
        // so 1.0 means the requirement is exactly met.
        float voice = GetNeedParameterRate(myCommonManager, 1);
        float visual = GetNeedParameterRate(myCommonManager, 2);
        float dance = GetNeedParameterRate(myCommonManager, 3);
        // If any ratio is short, surpluses in the others are clamped to 1, so one strong stat
        // cannot hide a weak one. Only when all three meet the requirement can values above 1
        // count.
        if (voice < 1f || visual < 1f || dance < 1f)
        {
            if (voice >= 1f)
            {
                voice = 1f;
            }
            if (visual >= 1f)
            {
                visual = 1f;
            }
            if (dance >= 1f)
            {
                dance = 1f;
            }
        }
        // Example with one stat short: ratios 1.2, 0.8 and 1.0 become 1, 0.8 and 1, giving an
        // average of about 0.933.
        float val = (voice + visual + dance) / 3;
        // The penalty grows with StoryNo by 0.01 per story, e.g. at story 3 the 0.933 above drops
        // to about 0.653.
        val -= (0.25f + (myCommonManager.myStatus.StoryNo / 100f));
        // Caps the result. Example with all ratios at 2.0 at story 3: 2 - 0.28 = 1.72 is capped to
        // 1.5.
        if (val > 1.5f)
        {
            val = 1.5f;
        }
        return val;
    }
    /// <summary>
    /// 必要能力値の充足率(*小数部分は不足分)
    /// </summary>
    public static float GetNeedParameterRate(CommonManager myCommonManager, int paramKbn)
    {
        // The requirement always comes from the status's current StoryNo, so the same abilities
        // give lower ratios as the story advances.
        TSTATUS myTStatus = myCommonManager.myTStatus;
        ESTATUS myStatus = myCommonManager.myStatus;
        ESTATUS needParam = GetNeedParameter(myStatus.StoryNo);

        if (paramKbn == 1)
        {
            // Equipment bonuses from every equip slot are added to the base ability before the
            // division.
            long nowVal = myStatus.VoiceAbility + GetEquipAbility(1, myTStatus);
            // Float division: at story 1, voice 30 plus 10 from equipment against the 40 required
            // gives 1.0.
            return nowVal / (float)needParam.VoiceAbility;
        }
        else if (paramKbn == 2)
        {
            long nowVal = myStatus.VisualAbility + GetEquipAbility(2, myTStatus);
            return nowVal / (float)needParam.VisualAbility;
        }
        else if (paramKbn == 3)
        {
            long nowVal = myStatus.DanceAbility + GetEquipAbility(3, myTStatus);
            return nowVal / (float)needParam.DanceAbility;
        }
        // Any paramKbn other than 1, 2 or 3 returns 0, which GetVoltageAmount would treat as a
        // fully unmet stat.
        return 0f;
    }
    /// <summary>
    /// ストーリーNoから、必要能力値を取得
    /// </summary>
    public static ESTATUS GetNeedParameter(int storyNo)
    {
        // StoryNo 0 is mapped to story 1 so the ending state still gets a valid requirement.
        int kbn = storyNo;
        //エンディング対策
        if (kbn == 0)
        {
            kbn = 1;
        }
        // A new ESTATUS is built on each call, so callers can change it without affecting later
        // lookups.
        ESTATUS rec = new ESTATUS();
        switch (kbn)
        {
            // One case per story from 1 to 11, each with separate voice, visual and dance
            // requirements.
            case 1:
                rec.VoiceAbility = 40;
                rec.VisualAbility = 35;
                rec.DanceAbility = 45;
                break;
            case 2:
                rec.VoiceAbility = 75;
                rec.VisualAbility = 72;
                rec.DanceAbility = 69;
                break;
            case 3:
                rec.VoiceAbility = 115;
                rec.VisualAbility = 135;
                rec.DanceAbility = 130;
                break;
            case 4:
                rec.VoiceAbility = 175;
                rec.VisualAbility = 165;
                rec.DanceAbility = 174;
                break;
            case 5:
                rec.VoiceAbility = 229;
                rec.VisualAbility = 223;
                rec.DanceAbility = 211;
                break;
            case 6:
                rec.VoiceAbility = 280;
                rec.VisualAbility = 284;
                rec.DanceAbility = 288;
                break;
            case 7:
                rec.VoiceAbility = 363;
                rec.VisualAbility = 343;
                rec.DanceAbility = 353;
                break;
            case 8:
                rec.VoiceAbility = 436;
                rec.VisualAbility = 419;
                rec.DanceAbility = 432;
                break;
            case 9:
                rec.VoiceAbility = 515;
                rec.VisualAbility = 512;
                rec.DanceAbility = 486;
                break;
            case 10:
                rec.VoiceAbility = 610;
                rec.VisualAbility = 630;
                rec.DanceAbility = 610;
                break;
            case 11:
                rec.VoiceAbility = 1100;
                rec.VisualAbility = 1210;
                rec.DanceAbility = 1305;
                break;
            // Story numbers above 11 or below 0 fall here and get a flat 800 for all three
            // abilities.
            default:
                rec.VoiceAbility = 800;
                rec.VisualAbility = 800;
                rec.DanceAbility = 800;
                break;
        }
        return rec;
    }
    /// <summary>
    /// 装備ポイントを取得
    /// </summary>
    public static long GetEquipAbility(int paramKbn, TSTATUS myTStatus)
    {
        // Totals are accumulated in long to match the ability fields added to them in
        // GetNeedParameterRate.
        long voice = 0;
        long visual = 0;
        long dance = 0;
        #region 合計装備値集計
        // Empty slots (null) are skipped, so a character with nothing equipped contributes 0 to
        // every ability.
        if (myTStatus.recEquipE1 != null)
        {
            voice += myTStatus.recEquipE1.Voice;
            visual += myTStatus.recEquipE1.Visual;
            dance += myTStatus.recEquipE1.Dance;
        }
        if (myTStatus.recEquipE2 != null)
        {
            voice += myTStatus.recEquipE2.Voice;
            visual += myTStatus.recEquipE2.Visual;
            dance += myTStatus.recEquipE2.Dance;
        }
        if (myTStatus.recEquipE3 != null)
        {
            voice += myTStatus.recEquipE3.Voice;
            visual += myTStatus.recEquipE3.Visual;
            dance += myTStatus.recEquipE3.Dance;
        }
        if (myTStatus.recEquipE4 != null)
        {
            voice += myTStatus.recEquipE4.Voice;
            visual += myTStatus.recEquipE4.Visual;
            dance += myTStatus.recEquipE4.Dance;
        }
        if (myTStatus.recEquipE5 != null)
        {
            voice += myTStatus.recEquipE5.Voice;
            visual += myTStatus.recEquipE5.Visual;
            dance += myTStatus.recEquipE5.Dance;
        }
        if (myTStatus.recEquipE6 != null)
        {
            voice += myTStatus.recEquipE6.Voice;
            visual += myTStatus.recEquipE6.Visual;
            dance += myTStatus.recEquipE6.Dance;
        }
        #endregion

        // All three totals are computed on every call, and only the one for paramKbn is returned.
        if (paramKbn == 1)
        {
            return voice;
        }
        else if (paramKbn == 2)
        {
            return visual;
        }
        else if (paramKbn == 3)
        {
            return dance;
        }
        // Unknown paramKbn values add nothing to the ability.
        return 0;
    }
    /// <summary>
    /// 衣装能力の取得を行う
    /// </summary>
    public static string GetCostumeAbility(int itemKbn, RITEM recItem, TSTATUS myTStatus)
    {
        // Builds a comparison string between a candidate item and what is equipped in the matching
        // slot. The held copy (EITEM) is preferred and the master record (RITEM) is the fallback.
        RITEM equipR = null;
        EITEM equipE = null;
        switch (itemKbn)
        {
            // Each costume kind maps to a fixed slot: Wig→1, Eye→2, Wear→3, Bottoms→4, Shoes→5.
            // Slot 6 is never compared here.
            case (int)ItemKbnEnum.Wig:
                // A held copy counts only when it is numbered (SeqNo above 0). Otherwise the
                // slot's master record is used.
                if (myTStatus.recEquipE1 != null && myTStatus.recEquipE1.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE1;
                }
                else
                {
                    equipR = myTStatus.recEquipR1;
                }
                break;
            case (int)ItemKbnEnum.Eye:
                if (myTStatus.recEquipE2 != null && myTStatus.recEquipE2.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE2;
                }
                else
                {
                    equipR = myTStatus.recEquipR2;
                }
                break;
            case (int)ItemKbnEnum.Wear:
                if (myTStatus.recEquipE3 != null && myTStatus.recEquipE3.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE3;
                }
                else
                {
                    equipR = myTStatus.recEquipR3;
                }
                break;
            case (int)ItemKbnEnum.Bottoms:
                if (myTStatus.recEquipE4 != null && myTStatus.recEquipE4.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE4;
                }
                else
                {
                    equipR = myTStatus.recEquipR4;
                }
                break;
            case (int)ItemKbnEnum.Shoes:
                if (myTStatus.recEquipE5 != null && myTStatus.recEquipE5.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE5;
                }
                else
                {
                    equipR = myTStatus.recEquipR5;
                }
                break;
            // Non-costume kinds produce an empty string, so callers can show nothing for seeds or
            // special items.
            default:
                return string.Empty;
        }

        // An empty slot is compared against a freshly constructed RITEM, so its default field
        // values act as the current abilities.
        if (equipR == null)
        {
            equipR = new RITEM();
        }

        // The candidate's values are always the figures displayed; the equipped values only decide
        // the sign and the colour.
        long newVoice = recItem.Voice;
        long newVisual = recItem.Visual;
        long newDance = recItem.Dance;

        // The three parts are joined with full-width spaces in the fixed order voice, visual,
        // dance.
        if (equipE != null)
        {
            return string.Format("{0}　{1}　{2}",
                     GetCostumeAbilitySub(newVoice, equipE.Voice, "歌唱力"),
                     GetCostumeAbilitySub(newVisual, equipE.Visual, "ビジュアル"),
                     GetCostumeAbilitySub(newDance, equipE.Dance, "ダンス"));
        }
        else
        {
            return string.Format("{0}　{1}　{2}",
                     GetCostumeAbilitySub(newVoice, equipR.Voice, "歌唱力"),
                     GetCostumeAbilitySub(newVisual, equipR.Visual, "ビジュアル"),
                     GetCostumeAbilitySub(newDance, equipR.Dance, "ダンス"));
        }
    }
    /// <summary>
    /// 衣装能力の取得を行う
    /// </summary>
    public static string GetCostumeAbility(int itemKbn, EITEM recItem, TSTATUS myTStatus)
    {
        // Same slot lookup and output as the RITEM overload, but for a held item as the candidate.
        RITEM equipR = null;
        EITEM equipE = null;
        switch (itemKbn)
        {
            case (int)ItemKbnEnum.Wig:
                if (myTStatus.recEquipE1 != null && myTStatus.recEquipE1.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE1;
                }
                else
                {
                    equipR = myTStatus.recEquipR1;
                }
                break;
            case (int)ItemKbnEnum.Eye:
                if (myTStatus.recEquipE2 != null && myTStatus.recEquipE2.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE2;
                }
                else
                {
                    equipR = myTStatus.recEquipR2;
                }
                break;
            case (int)ItemKbnEnum.Wear:
                if (myTStatus.recEquipE3 != null && myTStatus.recEquipE3.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE3;
                }
                else
                {
                    equipR = myTStatus.recEquipR3;
                }
                break;
            case (int)ItemKbnEnum.Bottoms:
                if (myTStatus.recEquipE4 != null && myTStatus.recEquipE4.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE4;
                }
                else
                {
                    equipR = myTStatus.recEquipR4;
                }
                break;
            case (int)ItemKbnEnum.Shoes:
                if (myTStatus.recEquipE5 != null && myTStatus.recEquipE5.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE5;
                }
                else
                {
                    equipR = myTStatus.recEquipR5;
                }
                break;
            default:
                return string.Empty;
        }

        if (equipR == null)
        {
            equipR = new RITEM();
        }

        long newVoice = recItem.Voice;
        long newVisual = recItem.Visual;
        long newDance = recItem.Dance;

        if (equipE != null)
        {
            return string.Format("{0}　{1}　{2}",
                     GetCostumeAbilitySub(newVoice, equipE.Voice, "歌唱力"),
                     GetCostumeAbilitySub(newVisual, equipE.Visual, "ビジュアル"),
                     GetCostumeAbilitySub(newDance, equipE.Dance, "ダンス"));
        }
        else
        {
            return string.Format("{0}　{1}　{2}",
                     GetCostumeAbilitySub(newVoice, equipR.Voice, "歌唱力"),
                     GetCostumeAbilitySub(newVisual, equipR.Visual, "ビジュアル"),
                     GetCostumeAbilitySub(newDance, equipR.Dance, "ダンス"));
        }
    }
    /// <summary>
    /// Formats one ability as label, new value and signed difference. Raising 40 to 50 gives
    /// "歌唱力50(&lt;color=blue&gt;+10↑&lt;/color&gt;)".
    /// </summary>
    private static string GetCostumeAbilitySub(long newVal, long nowVal, string label)
    {
        // The difference is new minus current, so a drop is already negative and the red branch
        // needs no minus sign of its own.
        long diff = newVal - nowVal;
        string text = string.Empty;
        if (newVal > nowVal)
        {
            text = label + "{0}(<color=blue>+{1}↑</color>)";
        }
        else if (newVal < nowVal)
        {
            // Lowering 50 to 40 gives "(<color=red>-10↓</color>)".
            text = label + "{0}(<color=red>{1}↓</color>)";
        }
        else
        {
            // Equal values show "±0→" with no colour.
            text = label + "{0}(±{1}→)";
        }
        // Both numbers are turned into strings before formatting, so the template's placeholders
        // receive plain text.
        return string.Format(text, newVal.ToString(), diff.ToString());
    }
    /// <summary>
    /// 衣装能力の取得を行う - サマリ用
    /// </summary>
    public static string GetCostumeAbilitySimple(int itemKbn, RITEM recItem, TSTATUS myTStatus)
    {
        // Summary variant: same slot lookup as GetCostumeAbility, but each part shows only the new
        // value, coloured by direction.
        RITEM equipR = null;
        EITEM equipE = null;
        switch (itemKbn)
        {
            case (int)ItemKbnEnum.Wig:
                if (myTStatus.recEquipE1 != null && myTStatus.recEquipE1.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE1;
                }
                else
                {
                    equipR = myTStatus.recEquipR1;
                }
                break;
            case (int)ItemKbnEnum.Eye:
                if (myTStatus.recEquipE2 != null && myTStatus.recEquipE2.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE2;
                }
                else
                {
                    equipR = myTStatus.recEquipR2;
                }
                break;
            case (int)ItemKbnEnum.Wear:
                if (myTStatus.recEquipE3 != null && myTStatus.recEquipE3.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE3;
                }
                else
                {
                    equipR = myTStatus.recEquipR3;
                }
                break;
            case (int)ItemKbnEnum.Bottoms:
                if (myTStatus.recEquipE4 != null && myTStatus.recEquipE4.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE4;
                }
                else
                {
                    equipR = myTStatus.recEquipR4;
                }
                break;
            case (int)ItemKbnEnum.Shoes:
                if (myTStatus.recEquipE5 != null && myTStatus.recEquipE5.SeqNo > 0)
                {
                    equipE = myTStatus.recEquipE5;
                }
                else
                {
                    equipR = myTStatus.recEquipR5;
                }
                break;
            default:
                return string.Empty;
        }

        if (equipR == null)
        {
            equipR = new RITEM();
        }

        long newVoice = recItem.Voice;
        long newVisual = recItem.Visual;
        long newDance = recItem.Dance;

        if (equipE != null)
        {
            return string.Format("{0}　{1}　{2}",
                GetCostumeAbilitySimpleSub(newVoice, equipE.Voice, "歌唱力"),
                GetCostumeAbilitySimpleSub(newVisual, equipE.Visual, "ビジュアル"),
                GetCostumeAbilitySimpleSub(newDance, equipE.Dance, "ダンス"));
        }
        else
        {
            return string.Format("{0}　{1}　{2}",
                GetCostumeAbilitySimpleSub(newVoice, equipR.Voice, "歌唱力"),
                GetCostumeAbilitySimpleSub(newVisual, equipR.Visual, "ビジュアル"),
                GetCostumeAbilitySimpleSub(newDance, equipR.Dance, "ダンス"));
        }
    }
    /// <summary>
    /// 衣装能力の取得を行う - サマリ用
    /// </summary>
    private static string GetCostumeAbilitySimpleSub(long newVal, long nowVal, string label)
    {
        // Blue marks a gain and red a loss against the equipped value; no difference is shown in
        // this form.
        string text = string.Empty;
        if (newVal > nowVal)
        {
            text = label + " <color=blue>{0}</color>";
        }
        else if (newVal < nowVal)
        {
            text = label + " <color=red>{0}</color>";
        }
        else
        {
            text = label + " {0}";
        }
        return string.Format(text, newVal.ToString());
    }
    /// <summary>
    /// 成長秒数を取得する
    /// </summary>
    public static string GetGrowTime(RITEM rec, TSTATUS myTStatus)
    {
        // Grow time shrinks as GrowRate rises and is floored to whole minutes, e.g. 150 minutes at
        // rate 1.25 gives 120.
        int fromMinute = Mathf.FloorToInt(rec.Minute / myTStatus.GrowRate);
        int h = fromMinute / 60;
        int m = fromMinute % 60;
        // Hours are omitted below 60 minutes, so 45 shows as "45分" and 120 as "2時間0分".
        if (h == 0)
        {
            return m.ToString() + "分";
        }
        return h.ToString() + "時間" + m.ToString() + "分";
    }
    /// <summary>
    /// ステータスボタン押下時のコストを取得する
    /// </summary>
    public static long GetStatusUpCost(CommonManager myCommonManager, int paramKbn, int costKbn)
    {
        // Each ability has its own growth factor in the cost formula below.
        double voiceRate = 1.0520000457763672d;
        double visualRate = 1.0529999732971191d;
        double danceRate = 1.0509999990463257d;
        // costKbn 1 gives a money cost; any other value gives a small integer that steps up every
        // 40 upgrades.
        if (costKbn == 1)
        {
            // cnt is the number of the next upgrade, one more than the ability's stored count.
            double cnt = 0;
            double paySubValue = 0;

            switch (paramKbn)
            {
                case 1:
                    cnt = myCommonManager.myStatus.VoiceAbilityCnt + 1d;
                    paySubValue = voiceRate;
                    break;
                case 2:
                    cnt = myCommonManager.myStatus.VisualAbilityCnt + 1d;
                    paySubValue = visualRate;
                    break;
                case 3:
                    cnt = myCommonManager.myStatus.DanceAbilityCnt + 1d;
                    paySubValue = danceRate;
                    break;
                default:
                    // Unknown ability kinds get a very large cost rather than an exception.
                    return 9999999;
            }
            // Quadratic cost: for voice with 9 upgrades done, cnt is 10 and 155 + 100 × 1.052 / 60
            // + 10 ≈ 166.75, rounded to 167.
            double tmpCost = 155 + ((cnt * paySubValue * cnt) / 60d) + cnt;
            return (long)Math.Round(tmpCost);
        }
        else
        {
            // The non-money branch grows by 1/40 per upgrade already done and is floored below.
            double expandVal = 0d;
            switch (paramKbn)
            {
                case 1:
                    // A count of 39 gives 1.975 and floors to 1; a count of 40 gives exactly 2.
                    expandVal = 1 * (1 + myCommonManager.myStatus.VoiceAbilityCnt / 40d);
                    break;
                case 2:
                    expandVal = 1 * (1 + myCommonManager.myStatus.VisualAbilityCnt / 40d);
                    break;
                case 3:
                    expandVal = 1 * (1 + myCommonManager.myStatus.DanceAbilityCnt / 40d);
                    break;
                default:
                    expandVal = 1;
                    break;
            }
            // Unknown ability kinds get an expansion of 1.
            return (long)Math.Floor(expandVal);
        }
    }
    #endregion

    /// <summary>
    /// 基準となる日付を取得する
    /// </summary>
    public static DateTime GetNowDate()
    {
        // A time whose year equals MinValue's year is treated as unset, and MinValue is returned
        // instead of a shifted time.
        if (CommonManager.myRealTime.Year == DateTime.MinValue.Year)
        {
            return DateTime.MinValue;
        }

        // The current time is the stored base time plus real seconds since startup, which keeps
        // counting while the game is paused.
        return CommonManager.myRealTime.AddSeconds(Time.realtimeSinceStartup);
    }
    /// <summary>
    /// 新規の管理ナンバーを取得する
    /// </summary>
    public static int GetNewSeqNo(DBManager myDBManager, int itemCd)
    {
        // Numbers are per item code: the first copy of a code gets 1, because ifnull turns the
        // empty max into 0.
        string query = " select ifnull(max(SeqNo), 0) + 1 from EITEM where ItemCd = " + itemCd.ToString() + "; ";
        // The code is an int, so the query text only ever contains digits for it.
        return myDBManager.SelectInt(query);
    }
    /// <summary>
    /// ライブで獲得できるお金を算出する
    /// </summary>
    public static long GetMoney(CommonManager myCommonManager)
    {
        // Live earnings are tied to the next money cost of all three abilities, so they rise as
        // the character is upgraded.
        long total = 0;
        total += CommonFunction.GetStatusUpCost(myCommonManager, 1, 1);
        total += CommonFunction.GetStatusUpCost(myCommonManager, 2, 1);
        total += CommonFunction.GetStatusUpCost(myCommonManager, 3, 1);
        // With no upgrades, each cost rounds to 156, so the payout is 468 × 7 = 3276.
        return total * 7;
    }
    /// <summary>
    /// ライブ費用を算出する
    /// </summary>
    public static long GetLiveCost(int stageNo, bool isRehearsalMode)
    {
        // Stages outside 1–11 cost 0.
        long total = 0;

        switch (stageNo)
        {
            case 1:
                total = 3000;
                break;
            case 2:
                total = 6000;
                break;
            case 3:
                total = 9500;
                break;
            case 4:
                total = 13000;
                break;
            case 5:
                total = 16500;
                break;
            case 6:
                total = 20000;
                break;
            case 7:
                total = 23500;
                break;
            case 8:
                total = 27000;
                break;
            case 9:
                total = 30500;
                break;
            case 10:
                total = 34000;
                break;
            case 11:
                total = 50000;
                break;
        }
        // A full live costs the table value; rehearsals cost a tenth of it.
        if (!isRehearsalMode)
        {
            return total;
        }
        // Integer division, e.g. 9500 becomes 950; every table value is a multiple of ten, so
        // nothing is lost.
        return total / 10;
    }
    /// <summary>
    /// ランク名を取得する
    /// </summary>
    public static string GetRankName(int storyNo)
    {
        // Story 0 shows the first rank, as in GetNeedParameter.
        int kbn = storyNo;
        //エンディング対策
        if (kbn == 0)
        {
            kbn = 1;
        }

        switch (kbn)
        {
            case 1:
                return "普通の女の子";
            case 2:
                return "ひよっ子アイドル";
            case 3:
                return "新人アイドル";
            case 4:
                return "注目のアイドル";
            case 5:
                return "噂のアイドル";
            case 6:
                return "一流アイドル";
            case 7:
                return "スーパーアイドル";
            case 8:
                return "ミラクルアイドル";
            case 9:
                return "憧れのアイドル";
            case 10:
                return "日本一のアイドル";
            case 11:
                return "伝説のアイドル";
            default:
                // Any story above 11 or below 0 gets this top rank name.
                return "クイーンアイドル";
        }
    }
    /// <summary>
    /// シナリオのテキストを取得する
    /// </summary>
    public static List<string> GetSenarioList(int stageNo, string charaName)
    {
        // Returns the lines of the after-live speech for a stage, or the ending sequence for codes
        // 90 and 91, with the character name filled in.
        List<string> list = new List<string>();

        // Stage 0 falls back to the stage 1 speech, as in the other per-story lookups.
        int kbn = stageNo;
        //エンディング対策
        if (kbn == 0)
        {
            kbn = 1;
        }

        switch (kbn)
        {
            case 1:
                list.Add("皆さん！改めまして、#NAMEです！");
                list.Add("本日は私のライブに来ていただき誠にありがとうございました！");
                list.Add("まだまだひよっ子な私ですが、応援よろしくお願いします！");
                list.Add("ここで、そんな私の事を知らなーいって人にちょっとだけ…");
                list.Add("#NAMEの事、お話したいと思います！");
                list.Add("私は農家をやっています！");
                list.Add("作物と奮闘の毎日です！");
                list.Add("奮闘の毎日だけど、やっているのには理由があります！");
                list.Add("私は農家が大好きです。");
                list.Add("愛情を与えた分だけ、ちゃんと実になって、花になって、");
                list.Add("野菜も愛情を返してくれるんです！");
                list.Add("……だから！");
                list.Add("私も皆さんにたっくさん愛情を注いでもらえるようになって、");
                list.Add("いつか、おっきな花を咲かせるアイドルになりたいと思っています！");
                list.Add("おっきな花が咲くその日まで、栄養…じゃなくって！");
                list.Add("応援の声、よろしくお願いします！");
                list.Add("それでそれで…、ね？");
                list.Add("ライブ中にずーっと、気になっていたことがあるんだけど……");
                list.Add("いくら私が農家さんだからって、");
                list.Add("ペンライトが無いからって！");
                list.Add("ゴボウに色を付けて応援するのは、やめてよねーっ！");
                list.Add("…");
                list.Add("……");
                list.Add("………");
                list.Add("後で洗ってちゃんと食べてくださいね！");
                break;
            case 2:
                list.Add("皆さん！ライブは楽しんで頂けましたでしょうか？");
                list.Add("#NAMEです！");
                list.Add("今日はここで、皆さんにご報告があります！");
                list.Add("それは何かと言うとー…？");
                list.Add("自分の部屋に、花のタネを植えました！");
                list.Add("えっ！？");
                list.Add("たいした報告じゃなくて、ガッカリした！？");
                list.Add("ま、まぁまぁ…そんなコト言わないで聞いて下さい！");
                list.Add("この前のライブで、私はアイドルとして、");
                list.Add("本当に小さな、小さな一歩を踏み出しました。");
                list.Add("それは本当に小さな一歩で、すっごく長い道の一歩かもしれません。");
                list.Add("でも私は、アイドルという夢に向かって、歩き出しました！");
                list.Add("だから、そんな私と一緒に育つ花を、育ててみようと思ったんです。");
                list.Add("育つまでには、とても時間がかかる花だけど、いつかおっきな花が咲く！");
                list.Add("そんな花のタネなんです。");
                list.Add("この小さい小さい種が、いつかおっきな花を咲かせた時、");
                list.Add("私もアイドルとして、おっきく咲いていたい！");
                list.Add("そういった思いで、植えてみました！");
                list.Add("…って、すごく堅い話になっちゃった！");
                list.Add("ではでは、いつでも皆さんの側で咲いていたい、#NAMEでした！");
                list.Add("これからも、応援よろしくねーっ！");
                break;
            case 3:
                list.Add("皆さーん！こんにちは～！");
                list.Add("#NAMEです！");
                list.Add("今回で3回目となったライブですが、");
                list.Add("前と比べて、私なりに上手くできたんじゃないかな～と、思っています！");
                list.Add("……えっ！？");
                list.Add("…踊りが間違っていた！？");
                list.Add("…えっ、歌詞も！？");
                list.Add("……");
                list.Add("…………");
                list.Add("あ、あはは～…これからも頑張りますっ…！");
                list.Add("それから、この前もお話したんだけど、");
                list.Add("私の部屋の花のタネがついに……");
                list.Add("ついにだよっ？");
                list.Add("ついに、芽が出ましたーっ！");
                list.Add("もうね、すっごく嬉しいの！");
                list.Add("なんだか私も、アイドルとして芽が出たような、そんな気がして！");
                list.Add("あっ、ちなみに、私の栄養分は、皆さんの声援です！");
                list.Add("いつかおっきな花を咲かせるぞー！");
                list.Add("これからも、応援よろしくーっ！");
                break;
            case 4:
                list.Add("皆さん、こんにちはっ、#NAMEです。");
                list.Add("……え？");
                list.Add("ライブ中に元気が無いように見えた、って？");
                list.Add("あ、あはは～…バレていましたか…");
                list.Add("せっかく来てくれた皆さんには、申し訳ないんだけど、");
                list.Add("確かに今日は、ちょっと元気が無かったかもしれません。");
                list.Add("アイドルとして、元気に笑顔でステージに立とう！って");
                list.Add("心に決めていたんだけど……");
                list.Add("実はね……");
                list.Add("花の新芽が、しおれてきちゃったの。");
                list.Add("この前のライブで言われた事が気になって、歌詞を間違っちゃったり、");
                list.Add("踊りを間違っちゃったり……");
                list.Add("完璧にしないと！って思えば思うほど、レッスンでもミスしちゃって……");
                list.Add("って！");
                list.Add("こんなこと、皆さんの前で話す事じゃないよねっ！");
                list.Add("ほんっとうに、ごめんなさいっ！");
                list.Add("私みたいな子が、アイドルとしてやっていけるのかなって不安になったり…");
                list.Add("でもね、落ち込んだ時は、皆さんの声を思い出すと、元気になるんです！");
                list.Add("あはは、本当は逆だよね。");
                list.Add("私が皆さんに元気を配らないとダメなのに、逆に元気をもらってる。");
                list.Add("アイドルとしても、人としてもまだまだ未熟な私だけど、");
                list.Add("これからも応援してもらえると嬉しいですっ。");
                list.Add("……");
                list.Add("ん～、もう、暗い話は終わり終わりー！");
                list.Add("せっかくの楽しいライブが、台無しになっちゃうでしょっ！");
                list.Add("え？#NAMEが話し始めたんだろうって？");
                list.Add("……");
                list.Add("………");
                list.Add("…………");
                list.Add("次のライブも頑張ります！");
                list.Add("皆さん、次も絶対来てよねーっ！");
                break;
            case 5:
                list.Add("皆さん、こんにちはっ、#NAMEです！");
                list.Add("ライブも無事に、5回目を迎える事が出来ました！");
                list.Add("これも皆さんの応援のおかげです！");
                list.Add("ほんっとうに、ありがとうございます！");
                list.Add("それと……");
                list.Add("この場を借りて、えっと……");
                list.Add("前回のライブは、申し訳ございませんでした！");
                list.Add("あれから色々考えて、自分なりに答えを出して、");
                list.Add("下を向くのはやめよう、って思いました！");
                list.Add("アイドルは私の夢だけど、");
                list.Add("皆さんに夢を与えて行きたい、っていうのも、私の夢です。");
                list.Add("なんだか言う事まとまって無いけど…");
                list.Add("結局、何が言いたいのかというと！");
                list.Add("心配かけてごめんなさい！");
                list.Add("これからはちゃんと、皆さんに楽しんで頂けるライブにして、");
                list.Add("言葉でもそうだけど、恩返ししていけたらな、って思っています！");
                list.Add("あ、それとね、私の部屋の新芽も、今は元気に育っています！");
                list.Add("なんだか、私の気持ちを映し出す鏡みたいな芽なんです。");
                list.Add("私に元気がないと新芽も元気が無くなって、");
                list.Add("花を咲かせてくれないような気がして。");
                list.Add("だから、元気に！笑顔で！");
                list.Add("皆さんと一緒に楽しいライブをしようって思います！");
                list.Add("長くなっちゃったけど、私の想い、伝わったかな…？");
                list.Add("も～今度から話をまとめてから喋ってよってね！");
                list.Add("次のライブに向けて、レッスンがんばりまーす！");
                list.Add("それじゃねっ！");
                break;
            case 6:
                list.Add("皆さん！今日も元気にー？");
                list.Add("こんにちはっ！#NAMEです！");
                list.Add("私の歌はどうでしたかー？");
                list.Add("あと、踊りもっ！");
                list.Add("えへへ～、こんな質問をするのには、ワケがあるのですっ！");
                list.Add("最近ね、レッスンをすっごく頑張っていて…");
                list.Add("っていっても、今まで頑張っていなかったって、コトじゃないよ！");
                list.Add("前よりも、もっともっと頑張ろうって、思っていて、");
                list.Add("それをどうしても、皆さんにお伝えしておきたくて！");
                list.Add("前のライブより、もっと成長した歌やダンスを見てもらいたい！");
                list.Add("次のライブも皆さん、期待してくださいね～～？");
                list.Add("……え？");
                list.Add("自分でそんなに、ハードルを上げていいのか、って？");
                list.Add("私は、自らハードルを上げていくスタイル！");
                list.Add("そんなハードルは、私は軽々越えていくつもりですっ！");
                list.Add("もっともっと進化する私を、これからも見逃すなー！");
                break;
            case 7:
                list.Add("こんにちは！#NAMEです！皆さんこんばんは！");
                list.Add("早いもので、今回でなんと！");
                list.Add("7回目のライブになりましたー！");
                list.Add("これって、凄いことだよね？");
                list.Add("アイドルとして7回もライブが出来るなんて、夢みたい！");
                list.Add("でも～？");
                list.Add("まだまだ私は止まらないよーっ！");
                list.Add("この先を目指して、もっともっと成長していきます！");
                list.Add("それと、私の部屋の新芽の話なんだけど。");
                list.Add("そうそう、皆さんには、お花のタネです、ってお話ししたタネです！");
                list.Add("なんていうか、その…");
                list.Add("皆には花だってお話したけど、あの…");
                list.Add("なんか花っぽくないな～っていうか…");
                list.Add("もしかしたら違うんじゃないのかな～…とか。");
                list.Add("……え？");
                list.Add("何のタネかもわからず、植えたのか、って？");
                list.Add("…");
                list.Add("……");
                list.Add("そ、そうなの！");
                list.Add("実は、なんのタネか、わからないの！");
                list.Add("でもこれには理由があって！");
                list.Add("前からね、１つだけ、家に残っていたタネがあったの。");
                list.Add("私の家って農家さんでしょ？");
                list.Add("だから、野菜のタネは畑に植えるはずだから……");
                list.Add("勘違いして、植えずに残ってるってことは花なのかな～って…");
                list.Add("とっ、とりあえず！");
                list.Add("しっかりと責任持って、育ててみたいと思いますっ！");
                list.Add("まだわからないからね！！");
                list.Add("…多分！");
                list.Add("私と新芽の成長を、これからも見守ってねーっ！");
                break;
            case 8:
                list.Add("#NAMEです、こんにちはっ！");
                list.Add("皆さん盛り上がってますかーっ！？");
                list.Add("今日のライブは、いつもより楽しむことが出来ましたー！");
                list.Add("それはどうしてかって？");
                list.Add("今日は、自分で納得のいく歌！そしてダンスが出来た！と、");
                list.Add("思っているんですが、皆さんはどうでしたか…？");
                list.Add("え！？");
                list.Add("ダンスも歌も良かったー？");
                list.Add("ありがとーっ！");
                list.Add("本当に嬉しいですっ！");
                list.Add("ありがとうございまーすっ！");
                list.Add("皆さんのその声が、私を育ててくれていますっ！");
                list.Add("感謝だけでは伝わらないと思うので、");
                list.Add("これからも、このライブという舞台で！");
                list.Add("皆さんに恩返ししていけたらな、って思っています！");
                list.Add("本日も来て頂き本当にありがとうございましたっ！");
                list.Add("これからもっともっと皆さんに楽しんでもらえるように、");
                list.Add("どんどん頑張っていくので、");
                list.Add("皆さん付いてきてねーっ！");
                break;
            case 9:
                list.Add("皆さん、こんにちはっ、#NAMEです！");
                list.Add("今日も盛り上がってくれて、ほんっとうにありがとうー！");
                list.Add("すっごく楽しかったです！");
                list.Add("皆さんの熱気がこのステージまで届いています！");
                list.Add("改めて振り返ってみると……");
                list.Add("初めてライブの舞台に立った時と比べて、");
                list.Add("今、ここから見ている景色は、とても違って見えています！");
                list.Add("最初の頃は、皆さんの一人一人の顔を見る余裕なんて無くて、");
                list.Add("自分の事で精一杯でした！");
                list.Add("でも、ライブを重ねていくうちに、皆さんの顔をしっかりと見れるようになってきて。");
                list.Add("今では、目と目で会話が出来ているような、気がします！");
                list.Add("あ、それと。");
                list.Add("私が植えた花のタネも、結局花のタネではありませんでしたっ！");
                list.Add("……え？なんでわかるのかって？");
                list.Add("まだわからないだろうって？");
                list.Add("あのね、植えた種の場所のね、土がね…");
                list.Add("もこもこっと盛り上がってきてたの！");
                list.Add("それで気になって、土の中を見てみたんです。");
                list.Add("そしたらねっ！実がなってるのー！");
                list.Add("花じゃなくて、野菜だったみたい！");
                list.Add("愛情を注いだらちゃんと実になるって、なんかすごいなぁって。");
                list.Add("アイドルももちろん楽しいけど、");
                list.Add("農家さんも楽しいなって、改めて思いました！");
                list.Add("よ、要するに、今は、どっちも楽しすぎるんです！");
                list.Add("アイドルも楽しい！でも農家さんの楽しさもちょっとだけわかった気がするよ！");
                list.Add("っていう事！");
                list.Add("皆さん今日は来て頂き、本当にありがとうございましたっ！");
                break;
            case 10:
                list.Add("皆さん、こんにちはっ、#NAMEです！");
                list.Add("今回のライブは、記念すべき10回目のライブとなりましたー！");
                list.Add("前回のライブでも、少しお話したと思うんだけど、");
                list.Add("そうそう、私の部屋のタネが、野菜だったっていうお話！");
                list.Add("あれから、ちゃんと見てみたの。");
                list.Add("そしたら……");
                list.Add("じゃがいもだったのー！");
                list.Add("最初は、私の勘違いから植えた種だけども、");
                list.Add("こうやってちゃんと愛情を注ぐと形になるんだなぁ～って。");
                list.Add("農家さんもアイドルと同じ…、とまでは言わないけど、");
                list.Add("同じように、愛情のやり取りが出来るんだなって、そう思いました！");
                list.Add("だから、しばらくの間……");
                list.Add("ううん！ちょっとの間だけ……");
                list.Add("農家さんの方に、全力を注いでみたい、って思っています。。");
                list.Add("急なお話で、皆さんを驚かせてしまって、本当に申し訳ごさいません。");
                list.Add("私が今まで、皆さんからもらった沢山の愛情を、今度は私が…");
                list.Add("野菜たちに注いでみたい、そう思ったんです。");
                list.Add("だからいつか、いつの日か、ここに戻って来れる事を信じて、");
                list.Add("……いや、戻ってくる事を、お約束して！");
                list.Add("今は、お別れを言いません！");
                list.Add("また逢える日を楽しみにして、");
                list.Add("帰ってきた時には、もっともっと成長した私を応援してもらえるような。");
                list.Add("そんなアイドルになって、帰ってきます！");
                list.Add("だから、その時まで…");
                list.Add("……行ってきます！");
                list.Add("……");
                list.Add("あ、そうそう！言い忘れていたけど…");
                list.Add("さっきお話した、じゃがいもみたいな形の実ってね…");
                list.Add("メークイン、だよー！");
                break;
            case 11:
                list.Add("皆さん！#NAMEです！");
                list.Add("私は、戻ってきましたー！");
                list.Add("皆さんが応援してくれたから、戻ってこれました！");
                list.Add("皆さんほんっとうに、ありがとうー！");
                list.Add("こんなに沢山の声援が届くなんて……");
                list.Add("私自身、思ってもいませんでした！");
                list.Add("皆さんが送ってくれたファンレターを読んでいたら……");
                list.Add("すっごく感動しちゃって、すっごく嬉しくて、嬉しくて……");
                list.Add("勝手な事を言って、皆さんを困らせちゃった私だけど、");
                list.Add("こんなにも……こんなにも！");
                list.Add("待ってくれている人が、いるんだなって…");
                list.Add("……");
                list.Add("やっぱり私、アイドルが大好き！");
                list.Add("でも、農家さんも大好き！");
                list.Add("あっちいったり、こっちいったり、");
                list.Add("皆さんを振り回してばっかりだけど……");
                list.Add("……え？");
                list.Add("どっちを応援したらいいんだ、って？");
                list.Add("そんなの……");
                list.Add("……");
                list.Add("………");
                list.Add("どっちもやめられないっ！！");
                list.Add("アイドルは、アイドルの楽しさがあるし！");
                list.Add("農家さんは、農家さんの楽しみもある！");
                list.Add("そんな両方の楽しさを知ってる私って、");
                list.Add("もしかしたら、贅沢なのかな…？");
                list.Add("アイドルであり、農家さんでもある！");
                list.Add("そんな両方の私を、これからも！");
                list.Add("これからも、応援してくださいっ！");
                break;
            // Ending sequence for code 90, reached only when the caller passes 90, since the story
            // tables stop at 11. Several entries contain CRLF line breaks and are meant to be
            // shown as one multi-line card each.
            case 90:
                list.Add("アイドルに夢を見た彼女。" + "\r\n" + "ついに、その夢を叶える事が出来ました。");
                list.Add("何事もひたむきに頑張っていれば" + "\r\n" + "いつか夢が叶う！");
                list.Add("それを彼女自身が" + "\r\n" + "証明してくれたんだと思います。");
                list.Add("夢に向かって一直線に向かう姿" + "\r\n" + "素敵ではありませんか？");
                list.Add("努力は必ず報われる時が来る。" + "\r\n" + "綺麗事なのかもしれませんが……");
                list.Add("その努力によって得るものは" + "\r\n" + "何物にも代え難いのかもしれません。");
                list.Add("彼女は今、農家さんの仕事で大忙し。");
                list.Add("アイドルとはまた違った忙しさと" + "\r\n" + "楽しさに、日々追われています。");
                list.Add("愛情を注げば、ちゃんと" + "\r\n" + "実となって答えてくれる。");
                list.Add("そんな野菜たちの事を" + "\r\n" + "彼女は大好きなんです。");
                list.Add("そんな彼女がポストを覗いて見ると…？");
                list.Add("ほら、ファンレターがどっさり。");
                list.Add("「もう一度ステージで見たいよ～！」");
                list.Add("「またライブしてください！" + "\r\n" + "ずっと待ってます！」");
                list.Add("なんだか彼女も" + "\r\n" + "そわそわしてきたみたいですよ？");
                list.Add("押し入れから" + "\r\n" + "アイドルの衣装を引っ張り出して……");
                list.Add("なんだか嬉しそうな顔。");
                list.Add("あらあら……" + "\r\n" + "鏡に向かってダンスの確認まで？");
                list.Add("彼女は今から" + "\r\n" + "どこに向かうのでしょうか？");
                list.Add("【メークインガール】");
                list.Add("- 開発・楽曲・シナリオ・イラスト -" + "\r\n" + "lanvaro - torbemex");
                list.Add("♪テーマ曲" + "\r\n" + "「Brand New Theater」" + "\r\n" + "\r\n" + "♪ホーム曲" + "\r\n" + "「そよ風にのせて」");
                list.Add("♪ステージ1曲" + "\r\n" + "「Cute Voice」" + "\r\n" + "\r\n" + "♪ステージ2曲" + "\r\n" + "「Dance of the newcomer」" + "\r\n" + "\r\n" + "♪ステージ3曲" + "\r\n" + "「アテンションプリーズ」" + "\r\n" + "\r\n" + "♪ステージ4曲" + "\r\n" + "「噂に抱いた行進曲」");
                list.Add("♪ステージ5曲" + "\r\n" + "「一流に潜む光と影」" + "\r\n" + "\r\n" + "♪ステージ6曲" + "\r\n" + "「星が流れる夜に」" + "\r\n" + "\r\n" + "♪ステージ7曲" + "\r\n" + "「ミラクル☆スター」" + "\r\n" + "\r\n" + "♪ステージ8曲" + "\r\n" + "「longing eyes」");
                list.Add("♪ステージ9曲" + "\r\n" + "「爆裂扇子桜」" + "\r\n" + "\r\n" + "♪ステージ10曲" + "\r\n" + "「LEGENDIZE」");
                list.Add("- Special Thanks -" + "\r\n" + "【フォント】" + "\r\n" + "みかちゃん様" + "\r\n" + "M + FONTS様");
                list.Add("- Special Thanks -" + "\r\n" + "【グラフィックス】" + "\r\n" + "イラストカット.com様");
                list.Add("...and You！");
                list.Add("to be Continued...");
                list.Add("-スペシャルステージが解放されました-");
                break;
            // Ending sequence for code 91, with the same card layout as 90 but adding the stage 11
            // song.
            case 91:
                list.Add("ファンの期待に応えるため" + "\r\n" + "もう１度ステージに上がった彼女。");
                list.Add("今回のライブは初めて、自分からではなく" + "\r\n" + "求められて立ったステージ。");
                list.Add("誰かから、求められている。" + "\r\n" + "大事に、している。" + "\r\n" + "大事に、されている。");
                list.Add("そんな感情を抱きながら" + "\r\n" + "彼女はステージに立ちました。");
                list.Add("人は、一人では生きていけません。");
                list.Add("いつも誰かが誰かを想い" + "\r\n" + "支えあっています。");
                list.Add("野菜たちだって" + "\r\n" + "例外ではありません。");
                list.Add("一人では育つ事の出来ない野菜たちも" + "\r\n" + "彼女が愛情を注いだ事により" + "\r\n" + "初めて立派な実をつけることが出来ました。");
                list.Add("応援してくれている人がいるから" + "\r\n" + "頑張れる。");
                list.Add("育ててくれる人がいるから" + "\r\n" + "実をつける事ができる。");
                list.Add("どこかで必ず誰かが" + "\r\n" + "誰かの支えになっています。");
                list.Add("彼女は今回、そういった事を" + "\r\n" + "学んだのではないでしょうか。");
                list.Add("アイドルとしても" + "\r\n\r\n" + "農家さんとしても。");
                list.Add("そして、人として" + "\r\n" + "一回りも二回りも大きくなった彼女。");
                list.Add("これから先" + "\r\n" + "いったいどのような人生を" + "\r\n" + "歩んで行くのでしょうか。");
                list.Add("それはまた、別のお話で");
                list.Add("【メークインガール】" + "\r\n" + "- トゥルーエンド -");
                list.Add("- 開発・楽曲・シナリオ・イラスト -" + "\r\n" + "lanvaro - torbemex");
                list.Add("♪テーマ曲" + "\r\n" + "「Brand New Theater」" + "\r\n" + "\r\n" + "♪ホーム曲" + "\r\n" + "「そよ風にのせて」");
                list.Add("♪ステージ1曲" + "\r\n" + "「Cute Voice」" + "\r\n" + "\r\n" + "♪ステージ2曲" + "\r\n" + "「Dance of the newcomer」" + "\r\n" + "\r\n" + "♪ステージ3曲" + "\r\n" + "「アテンションプリーズ」" + "\r\n" + "\r\n" + "♪ステージ4曲" + "\r\n" + "「噂に抱いた行進曲」");
                list.Add("♪ステージ5曲" + "\r\n" + "「一流に潜む光と影」" + "\r\n" + "\r\n" + "♪ステージ6曲" + "\r\n" + "「星が流れる夜に」" + "\r\n" + "\r\n" + "♪ステージ7曲" + "\r\n" + "「ミラクル☆スター」" + "\r\n" + "\r\n" + "♪ステージ8曲" + "\r\n" + "「longing eyes」");
                list.Add("♪ステージ9曲" + "\r\n" + "「爆裂扇子桜」" + "\r\n" + "\r\n" + "♪ステージ10曲" + "\r\n" + "「LEGENDIZE」" + "\r\n" + "\r\n" + "♪ステージ11曲" + "\r\n" + "「Mediocre girl」");
                list.Add("- Special Thanks -" + "\r\n" + "【フォント】" + "\r\n" + "みかちゃん様" + "\r\n" + "M + FONTS様");
                list.Add("- Special Thanks -" + "\r\n" + "【グラフィックス】" + "\r\n" + "イラストカット.com様");
                list.Add("...and You！");
                list.Add("fin");
                list.Add("最後までプレイして頂き、" + "\r\n" + "誠に有難う御座いました！" + "\r\n" + "\r\n" + "- lanvaro 一同 - ");
                break;
            // Unknown codes yield one blank line, so the returned list is never empty.
            default:
                list.Add(" ");
                break;
        }
        // Every occurrence of the #NAME marker in each line is replaced with charaName, after the
        // list is built.
        for (int i = 0; i < list.Count; i++)
        {
            list[i] = list[i].Replace("#NAME", charaName);
        }

        return list;
    }
    /// <summary>
    /// 曲名を取得する
    /// </summary>
    public static string GetSongName(int stageNo)
    {
        // Song titles match the stage music credited in the ending sequences; stage 0 or any
        // unknown stage gets the game's title.
        switch (stageNo)
        {
            case 1:
                return "Cute Voice";
            case 2:
                return "Dance of the newcomer";
            case 3:
                return "アテンションプリーズ";
            case 4:
                return "噂に抱いた行進曲";
            case 5:
                return "一流に潜む光と影";
            case 6:
                return "星が流れる夜に";
            case 7:
                return "ミラクル☆スター";
            case 8:
                return "longing eyes";
            case 9:
                return "爆裂扇子桜";
            case 10:
                return "LEGENDIZE";
            case 11:
                return "Mediocre girl";
            // Unlike the other stage lookups, stage 0 is not remapped here and falls to this
            // default.
            default:
                return "メークインガール";
        }
    }
    /// <summary>
    /// BGM番号を取得する
    /// </summary>
    public static BgmNo GetBgmNo(int stageNo)
    {
        // Stages 1–11 map to Stage1–Stage11; everything else, including 0, plays the title BGM.
        switch (stageNo)
        {
            case 1:
                return BgmNo.Stage1;
            case 2:
                return BgmNo.Stage2;
            case 3:
                return BgmNo.Stage3;
            case 4:
                return BgmNo.Stage4;
            case 5:
                return BgmNo.Stage5;
            case 6:
                return BgmNo.Stage6;
            case 7:
                return BgmNo.Stage7;
            case 8:
                return BgmNo.Stage8;
            case 9:
                return BgmNo.Stage9;
            case 10:
                return BgmNo.Stage10;
            case 11:
                return BgmNo.Stage11;
            default:
                return BgmNo.title;
        }
    }
    /// <summary>
    /// 購入値
    /// </summary>
    public static long GetPrice(long price, float priceRate)
    {
        // Multiplies in double and rounds to even on ties, e.g. 100 × 1.25 = 125, while 101 × 0.5
        // = 50.5 rounds to 50.
        return (long)Math.Round((double)price * priceRate);
    }
    /// <summary>
    /// 種大入荷時の売却数を取得する
    /// </summary>
    public static int GetSeedNum(int itemCd)
    {
        // Each bulk seed item gives a fixed count, rising above the nominal size for the larger
        // packs; codes that are not bulk seeds give 0.
        switch (itemCd)
        {
            case (int)ItemCdEnum.Seed100:
                return 100;
            case (int)ItemCdEnum.Seed500:
                return 510;
            case (int)ItemCdEnum.Seed1000:
                return 1040;
            case (int)ItemCdEnum.Seed2000:
                return 2100;
            case (int)ItemCdEnum.Seed4000:
                return 4300;
            default:
                return 0;
        }
    }
    #region SQL作成
    /// <summary>
    /// EITEMからSQLを作成
    /// </summary>
    public static string CreateSql_Where(List<EITEM> itemList)
    {
        // A null or empty list gives an empty string, so callers can append the result to a query
        // unchanged.
        if (itemList == null || itemList.Count == 0)
        {
            return string.Empty;
        }
        // Codes are collected in first-seen order without duplicates before being turned into OR
        // conditions.
        List<int> resultList = new List<int>();
        for (int i = 0; i < itemList.Count; i++)
        {
            int itemCd = itemList[i].ItemCd;
            // Code 0 is skipped, as are repeats of a code already collected.
            if (itemCd == 0 || resultList.Contains(itemCd))
            {
                continue;
            }
            resultList.Add(itemCd);
        }
        // Delegates to the int overload that writes "ItemCd = n" conditions.
        return CreateSql_Where(resultList, "ItemCd");
    }
    /// <summary>
    /// ESHOPからSQLを作成
    /// </summary>
    public static string CreateSql_Where(List<ESHOP> itemList)
    {
        if (itemList == null || itemList.Count == 0)
        {
            return string.Empty;
        }
        List<int> resultList = new List<int>();
        for (int i = 0; i < itemList.Count; i++)
        {
            int itemCd = itemList[i].ItemCd;
            if (itemCd == 0 || resultList.Contains(itemCd))
            {
                continue;
            }
            resultList.Add(itemCd);
        }
        return CreateSql_Where(resultList, "ItemCd");
    }
    /// <summary>
    /// EITEMからSQLを作成
    /// </summary>
    public static string CreateSql_WhereSeqNo(List<EITEM> itemList)
    {
        // Filters on the held-item number rather than the item code, skipping unnumbered (SeqNo 0)
        // entries and duplicates.
        if (itemList == null || itemList.Count == 0)
        {
            return string.Empty;
        }
        List<long> resultList = new List<long>();
        for (int i = 0; i < itemList.Count; i++)
        {
            long seqNo = itemList[i].SeqNo;
            if (seqNo == 0 || resultList.Contains(seqNo))
            {
                continue;
            }
            resultList.Add(seqNo);
        }
        return CreateSql_Where(resultList, "SeqNo");
    }
    /// <summary>
    /// RITEMからSQLを作成
    /// </summary>
    public static string CreateSql_Where(List<RITEM> itemList)
    {
        if (itemList == null || itemList.Count == 0)
        {
            return string.Empty;
        }
        List<int> resultList = new List<int>();
        for (int i = 0; i < itemList.Count; i++)
        {
            int itemCd = itemList[i].ItemCd;
            if (itemCd == 0 || resultList.Contains(itemCd))
            {
                continue;
            }
            resultList.Add(itemCd);
        }
        return CreateSql_Where(resultList, "ItemCd");
    }
    /// <summary>
    /// Joins equality tests with OR. For [3, 5] and "ItemCd" the result is " where  ItemCd = 3  or
    /// ItemCd = 5 ".
    /// </summary>
    public static string CreateSql_Where(List<int> itemCdList, string keyName)
    {
        StringBuilder tmpSql = new StringBuilder();
        for (int i = 0; i < itemCdList.Count; i++)
        {
            if (i != 0)
            {
                tmpSql.Append(" or ");
            }
            tmpSql.Append(" " + keyName + " = " + itemCdList[i].ToString() + " ");
        }
        // The leading and trailing spaces let the clause be appended straight after a table name.
        return " where " + tmpSql.ToString();
    }
    /// <summary>
    /// Long overload with the same output format, used for SeqNo values.
    /// </summary>
    public static string CreateSql_Where(List<long> itemCdList, string keyName)
    {
        StringBuilder tmpSql = new StringBuilder();
        for (int i = 0; i < itemCdList.Count; i++)
        {
            if (i != 0)
            {
                tmpSql.Append(" or ");
            }
            tmpSql.Append(" " + keyName + " = " + itemCdList[i].ToString() + " ");
        }
        return " where " + tmpSql.ToString();
    }
    #endregion
    /// <summary>
    /// ItemKbnから所持可能量を確認する
    /// </summary>
    public static int GetHavableCount(RITEM rec)
    {
        // Returns how many copies of an item may be held, decided first by item kind and then, for
        // special items, by item code.
        switch (rec.ItemKbn)
        {
            case (int)ItemKbnEnum.Wig:
            case (int)ItemKbnEnum.Eye:
            case (int)ItemKbnEnum.Wear:
            case (int)ItemKbnEnum.Bottoms:
            case (int)ItemKbnEnum.Shoes:
                return 1;
            // Seeds stack to 20 and vegetables to 99.
            case (int)ItemKbnEnum.Seed:
                return 20;
            case (int)ItemKbnEnum.Yasai:
                return 99;
            // Special items have per-code limits; CostCutUp and ShopTimeCut stop at 3 and GyaraUp
            // at 4, while most others allow 99.
            case (int)ItemKbnEnum.SpecialItem:
                switch (rec.ItemCd)
                {
                    case (int)ItemCdEnum.TapGrowPlus:
                        return 99;
                    case (int)ItemCdEnum.GrowSpeedUp:
                        return 99;
                    case (int)ItemCdEnum.PriceUp:
                        return 99;
                    case (int)ItemCdEnum.ExpCostCut:
                        return 99;
                    case (int)ItemCdEnum.ReduceUp:
                        return 99;
                    case (int)ItemCdEnum.CostCutUp:
                        return 3;
                    case (int)ItemCdEnum.BaketuUp:
                        return 99;
                    case (int)ItemCdEnum.ShopTimeCut:
                        return 3;
                    case (int)ItemCdEnum.GyaraUp:
                        return 4;
                    case (int)ItemCdEnum.TapGrowPlus_Inst:
                        return 99;
                    case (int)ItemCdEnum.GrowSpeedUp_Inst:
                        return 99;
                    case (int)ItemCdEnum.PriceUp_Inst:
                        return 99;
                    case (int)ItemCdEnum.HiryoFull:
                        return 99;
                }
                // Special item codes not listed fall through to the default of 1.
                break;
        }
        // Kinds not listed above, such as Other, may be held once.
        return 1;
    }
    /// <summary>
    /// 一つまでしか所持できないアイテムか
    /// </summary>
    public static bool IsOneTimeItem(RITEM rec)
    {
        // Costume kinds are always single-copy; other kinds are single-copy only for the codes
        // listed below.
        switch (rec.ItemKbn)
        {
            case (int)ItemKbnEnum.Wig:
            case (int)ItemKbnEnum.Eye:
            case (int)ItemKbnEnum.Wear:
            case (int)ItemKbnEnum.Bottoms:
            case (int)ItemKbnEnum.Shoes:
                return true;
        }

        // These codes are single-copy whatever their item kind.
        switch (rec.ItemCd)
        {
            case (int)ItemCdEnum.DeleteAd:
            case (int)ItemCdEnum.UnePlus:
            case (int)ItemCdEnum.TanaPlus:
            case (int)ItemCdEnum.WidthUp:
                return true;
        }
        return false;
    }
    /// <summary>
    /// サイズや位置をあわせる
    /// </summary>
    public static void CopySize(GameObject toObj, GameObject fromObj, Transform setParent = null)
    {
        // Resolves both RectTransforms and defers to the RectTransform overload; the argument
        // order stays the same.
        RectTransform toRect = toObj.GetComponent<RectTransform>();
        RectTransform fromRect = fromObj.GetComponent<RectTransform>();
        CopySize(toRect, fromRect, setParent);
    }
    /// <summary>
    /// サイズや位置をあわせる
    /// </summary>
    public static void CopySize(RectTransform toRect, GameObject fromObj, Transform setParent = null)
    {
        RectTransform fromRect = fromObj.GetComponent<RectTransform>();
        CopySize(toRect, fromRect, setParent);
    }
    /// <summary>
    /// サイズや位置をあわせる
    /// </summary>
    public static void CopySize(RectTransform toRect, RectTransform fromRect, Transform setParent = null)
    {
        // The second argument is the one that gets re-parented and resized; the first only
        // supplies values.
        if (setParent != null)
        {
            // worldPositionStays false keeps the local values, so the copied localPosition below
            // is measured in the new parent's space.
            fromRect.SetParent(setParent, false);
        }
        // Copies sizeDelta, localPosition and localScale from toRect onto fromRect, in that order,
        // after any re-parenting.
        fromRect.sizeDelta = new Vector2(toRect.sizeDelta.x, toRect.sizeDelta.y);
        fromRect.localPosition = new Vector3(toRect.localPosition.x, toRect.localPosition.y, toRect.localPosition.z);
        fromRect.localScale = new Vector3(toRect.localScale.x, toRect.localScale.y, toRect.localScale.z);
    }
    /// <summary>
    /// TextのSizeを再計算する
    /// </summary>
    public static void SetTextSize(Text txt, bool withHeight)
    {
        // With withHeight both dimensions follow the text's preferred size; otherwise the width is
        // kept and only the height grows or shrinks to fit.
        if (withHeight)
        {
            txt.rectTransform.sizeDelta = new Vector2(txt.preferredWidth, txt.preferredHeight);
        }
        else
        {
            txt.rectTransform.sizeDelta = new Vector2(txt.rectTransform.sizeDelta.x, txt.preferredHeight);
        }
    }
    #region キャスト
    /// <summary>
    /// int型にキャストする
    /// </summary>
    public static int ToInt(object val)
    {
        // Null, empty strings and anything that fails to convert all give 0, so callers cannot
        // tell a real 0 from bad input.
        if (val == null)
        {
            return 0;
        }
        // Only empty strings return early; a string of spaces reaches Convert and fails there,
        // which also gives 0.
        if (val is string && string.IsNullOrEmpty(val as string))
        {
            return 0;
        }
        int result = 0;
        try
        {
            if (val is string)
            {
                // Commas are removed before parsing, so "1,234" becomes 1234.
                string tmpStr = val.ToString().Replace(",", string.Empty);
                result = Convert.ToInt32(tmpStr);
            }
            else
            {
                // Non-string values go straight to Convert, which rounds floating values to the
                // nearest integer with ties to even, e.g. 2.5 becomes 2.
                result = Convert.ToInt32(val);
            }
        }
        catch (Exception ex)
        {
            // Failures are only logged, and the result falls back to 0.
            Debug.Log(ex.Message);
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// long型にキャストする
    /// </summary>
    public static long ToLong(object val)
    {
        // Same rules as ToInt but with a 64-bit range, so 14-digit values such as the
        // yyyyMMddHHmmss stamps fit.
        if (val == null)
        {
            return 0L;
        }
        if (val is string && string.IsNullOrEmpty(val as string))
        {
            return 0L;
        }
        long result = 0L;
        try
        {
            if (val is string)
            {
                string tmpStr = val.ToString().Replace(",", string.Empty);
                result = Convert.ToInt64(tmpStr);
            }
            else
            {
                result = Convert.ToInt64(val);
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            result = 0L;
        }
        return result;
    }

    /// <summary>
    /// float型にキャストする
    /// </summary>
    public static float ToFloat(object val)
    {
        // Same rules as ToInt; because commas are removed, "1,234.5" parses as 1234.5.
        if (val == null)
        {
            return 0f;
        }
        if (val is string && string.IsNullOrEmpty(val as string))
        {
            return 0f;
        }
        float result = 0;
        try
        {
            if (val is string)
            {
                string tmpStr = val.ToString().Replace(",", string.Empty);
                result = Convert.ToSingle(tmpStr);
            }
            else
            {
                result = Convert.ToSingle(val);
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
            result = 0f;
        }
        return result;
    }

    /// <summary>
    /// string型にキャストする
    /// </summary>
    public static string ToStr(object val)
    {
        // Null and empty strings both give string.Empty, and so does a ToString that throws.
        if (val == null)
        {
            return string.Empty;
        }
        if (val is string && string.IsNullOrEmpty(val as string))
        {
            return string.Empty;
        }
        try
        {
            return val.ToString();
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
        return string.Empty;
    }
    /// <summary>
    /// System.DateTimeにキャストする
    /// </summary>
    public static DateTime ToDateTime(string strSDate)
    {
        // Expects six hyphen-separated fields in year, month, day, hour, minute, second order. Any
        // other count gives MinValue.
        string[] data = strSDate.Split('-');
        // Split never returns null, so only the length check can reject the input here.
        if (data == null || data.Length != 6)
        {
            return DateTime.MinValue;
        }

        DateTime result = DateTime.MinValue;
        // Each field goes through ToInt, so an unparsable field becomes 0. Zero months or days
        // make the constructor throw, which is caught below.
        try
        {
            //year,		month,day
            //hours,	minute,second
            result = new DateTime(ToInt(data[0]), ToInt(data[1]), ToInt(data[2]), ToInt(data[3]), ToInt(data[4]), ToInt(data[5]));
        }
        catch (Exception ex)
        {
            Debug.Log("日付キャスト例外#" + ex.Message);
            return DateTime.MinValue;
        }
        // A year-1 result counts as unset and is normalised to exactly MinValue, so callers need
        // only one sentinel check.
        if (result.Year == DateTime.MinValue.Year)
        {
            return DateTime.MinValue;
        }
        return result;
    }
    #endregion
    #region ENUM
    /// <summary>
    /// High-level screen or action states; ApplicationQuit is negative and Ending uses 50, away
    /// from the regular screens.
    /// </summary>
    public enum ActionMode
    {
        ApplicationQuit = -1,
        None = 0,
        Title = 1,
        Farm = 2,
        Home = 3,
        Option = 4,
        Sale = 5,
        Shop = 6,
        Live = 7,
        Library = 8,
        Seed = 9,
        Hiryo = 10,
        Grow = 11,
        Help = 12,
        Ending = 50,
    }
    /// <summary>
    /// Character action kinds grouped by value range: 0–4 basic, 10–11 movement, 20 and above
    /// action poses.
    /// </summary>
    public enum ActionKbn
    {
        Wait = 0,
        Left = 1,
        Back = 2,
        Right = 3,
        Hide = 4,
        Jump = 10,
        Open = 11,
        Run = 20,
        Skill = 21,
        Stab = 22,
        Swing = 23,
        Win = 24,
    }
    /// <summary>
    /// Button identifiers for the main menu screens; the values do not line up with ActionMode for
    /// the same screen.
    /// </summary>
    public enum ButtnoKbn
    {
        None = 0,
        Farm = 1,
        Home = 2,
        Sale = 3,
        Shop = 4,
        Live = 5,
        Option = 6,
        Seed = 7,
        Hiryo = 8,
        Library = 9,
        Grow = 10,
        Help = 11,
    }
    /// <summary>
    /// Confirmation dialog kinds; MessageOnly uses 99, away from the dialogs that need a decision.
    /// </summary>
    public enum ConfirmMode
    {
        None = 0,
        AppilicationQuit = 1,
        NameInput = 2,
        Live = 3,
        Change_Costume = 4,
        Change_Seed = 5,
        AlreadySeed = 6,
        Hiryo = 7,
        Sale = 8,
        UseVoiceItem = 9,
        UseVisualItem = 10,
        UseDanceItem = 11,
        StatusUp = 12,
        GrowPlusItem = 13,
        GrowUpItem = 14,
        PriceUpItem = 15,
        SnsShare = 16,
        GrowSeed_1 = 17,
        GrowSeed_2 = 18,
        GrowSeed_3 = 19,
        GrowSeed_4 = 20,
        RankUp = 21,
        ReviewQuestion = 22,
        DoReview = 23,
        DoReport = 24,
        MovieAd = 25,
        ShowAds_Failed = 26,
        MessageOnly = 99,
    }
    public enum SystemKbnEnum
    {
        None = 0,
        StageClear = 1,
    }
    /// <summary>
    /// Item kinds; GetHavableCount, IsOneTimeItem and the GetCostumeAbility overloads switch on
    /// these values, and 8 is unused.
    /// </summary>
    public enum ItemKbnEnum
    {
        Seed = 1,
        Yasai = 2,
        Wig = 3,
        Eye = 4,
        Wear = 5,
        Bottoms = 6,
        Shoes = 7,
        SpecialItem = 9,
        Other = 10,
    }
    /// <summary>
    /// Sound effect numbers; none is -1 so a valid effect always has a non-negative index.
    /// </summary>
    public enum EffectNo
    {
        none = -1,
        kettei = 0,
        button = 1,
        cancel = 2,
        shine = 3,
        cursor = 4,
        card = 5,
        failed = 6,
        shop = 7,
        put = 8,
        bell = 9,
        dodon = 10,
        count = 11,
        pin = 12,
        buby = 13,
        ko = 14,
        dondon = 15,
        change = 16,
    }
    /// <summary>
    /// 売却画面の表示区分
    /// </summary>
    public enum DisplayKbnEnum
    {
        All = 0,
        Material = 1,
        Syohi = 2,
        Kaseki = 3,
        Other = 4,
    }
    public enum SortKbnEnum
    {
        None = 0,
        GetDateTime = 1,
        No = 2,
    }
    /// <summary>
    /// Item codes grouped by range: 900s buy seeds, 10000s consumables, 20000s bulk seeds, 30000s
    /// permanent or timed special items that ReCalcsTStatus and GetHavableCount look up.
    /// </summary>
    public enum ItemCdEnum
    {
        VoiceSeeds = 900,//歌唱力の種を購入
        VisualSeeds = 901,//ビジュアルの種を購入
        DanceSeeds = 902,//ダンスの種を購入

        /*
            消耗品
        */
        PriceUpCoupon_5 = 10000,//売却割増券(小)
        PriceUpCoupon_10 = 10001,//売却割増券(中)
        PriceUpCoupon_15 = 10002,//売却割増券(大)
        VoiceSenryo = 10003,//歌唱力の肥料(小)
        VisualSenryo = 10004,//ビジュアルの肥料(小)
        DanceSenryo = 10005,//ダンスの肥料(小)
        Hiryo_10 = 10006,//たっぷり肥料袋
        Hiryo_20 = 10007,//大量の肥料袋

        /*
            種
        */
        Seed100 = 20000,
        /// <summary>
        /// GetSeedNum maps each of these bulk seed codes to a fixed seed count.
        /// </summary>
        Seed500 = 20001,
        Seed1000 = 20002,
        Seed2000 = 20003,
        Seed4000 = 20004,

        /*
            貴重品
        */
        ChangeOr = 30000,
        DeleteAd = 30001,
        UnePlus = 30002,//永久パス
        TapGrowPlus = 30003,//１回　たっぷり栄養
        TanaPlus = 30004,//栽培棚、拡張券
        GrowSpeedUp = 30005,//日光系
        PriceUp = 30006,//大野菜まつり系
        ExpCostCut = 30007,//1回　日光浴土
        ReduceUp = 30008,//１回　ベテランの拳骨系
        CostCutUp = 30009,//エコリットル系
        BaketuUp = 30010,//パメラ系
        ShopTimeCut = 30011,//一週間系
        WidthUp = 30012,//ハコビキャリー
        GyaraUp = 30013,//口コミ系
        TapGrowPlus_Inst = 30014,//１回　大量の栄養
        GrowSpeedUp_Inst = 30015,//１回　極上の日向い
        PriceUp_Inst = 30016,//１回　特上の大市
        HiryoFull = 30017,//満タン肥料
    }
    public enum SenarioKbn
    {
        Bunsyo = 2,
        Serif = 3,
        Jimaku = 4,
    }
    public enum ThrowItemKbn
    {
        VoltageUp = 1,
        VoltageDown = 2,
        Money = 3,
        Item = 4,
    }
    /// <summary>
    /// Every value is a distinct power of two, so completed tutorials can be OR-ed into one integer
    /// and tested with a bitwise AND.
    /// </summary>
    public enum TutorialCd
    {
        FirstBoot = 1,
        Seed = 2,
        Hiryo = 4,
        MyHome = 8,
        Sale = 16,
        Live = 32,
        Shop = 64,
        OnStage = 128,
        Serif1 = 256,
        Serif2 = 512,
        Serif3 = 1024,
        Serif4 = 2048,
        Serif5 = 4096,
        Serif6 = 8192,
        Serif7 = 16384,
        Serif8 = 32768,
        Serif9 = 65536,
        Serif10 = 131072,
        Serif11 = 262144,
        Serif12 = 524288,
        Serif13 = 1048576,
    }
    /// <summary>
    /// 効果音の再生チャンネル（EffectManagerのチャンネル番号）
    /// </summary>
    public static class EffectCh
    {
        /// <summary>
        /// Fixed channel indices, so effects on the same channel share a slot while those on
        /// different channels can overlap.
        /// </summary>
        public const int Confirm = 0;
        public const int Button = 1;
        public const int CloseJingle = 2;
    }
    /// <summary>
    /// none is -1, so a real BGM index starts at 0, and Stage1–Stage11 are what GetBgmNo returns
    /// for stages 1–11.
    /// </summary>
    public enum BgmNo
    {
        none = -1,
        /// <summary> タイトル画面 */
        title = 0,
        /// <summary> 畑 */
        home = 1,
        /// <summary> ライブステージ選択 */
        liveStage = 2,
        /// <summary>
        /// Stage tracks follow the three screen tracks, so StageN has the value N + 2.
        /// </summary>
        Stage1 = 3,
        Stage2 = 4,
        Stage3 = 5,
        Stage4 = 6,
        Stage5 = 7,
        Stage6 = 8,
        Stage7 = 9,
        Stage8 = 10,
        Stage9 = 11,
        Stage10 = 12,
        Stage11 = 13,
    }
    /// <summary>
    /// ヘルプ区分の判定定数
    /// </summary>
    public enum HelpKbn
    {
        /// <summary>
        /// Powers of two like TutorialCd, so several help sections can be combined in one flag
        /// value.
        /// </summary>
        Menu = 1,
        Hajimeni = 2,
        Home = 4,
        MyHome = 8,
        Quest = 16,
        Shop = 32,
        Roten = 64,
        Library = 128,
        Other = 256,
    }
    public enum HelpEnum
    {
        /// <summary>
        /// Plain sequential help page numbers, not flags, unlike HelpKbn above.
        /// </summary>
        First = 1,
        Kihon = 2,
        Farm = 3,
        MyHome = 4,
        Sale = 5,
        Shop = 6,
        Live = 7,
        Option = 8,
    }
    #endregion
}
