/*
 * Dresses and animates a 2D character built with Anima2D. Initialize stores the two managers and
 * captures each joint's rest pose. Show then hides the object, resets the pose, loads the equipped
 * items from the database into six costume slots, applies sorting order and scale, recaptures the
 * rest pose and restarts the idle motion. While isReadyToAnimation is set, FixedUpdate sways the
 * body's x position and swings the z rotation of the neck, shoulders, arms and hands back and
 * forth. FixCostume later reloads only the slots whose equipped item code changed.
 */
using System.Collections.Generic;
using UnityEngine;
using Anima2D;

public class CharaClass : MonoBehaviour
{
    CommonManager myCommonManager;
    DBManager myDBManager;

    /// <summary>
    /// One equipped costume slot: the spawned prefab object, the item record it came from, and its
    /// renderer. sprMesh and insMesh are only filled for the wear slot, which binds a rigged mesh
    /// instead of spawning a prefab.
    /// </summary>
    class CostumeClass
    {
        public GameObject objMain;
        public RITEM rec;
        public SpriteRenderer sprRenderer;
        public SpriteMesh sprMesh;
        public SpriteMeshInstance insMesh;
    }

    /// <summary>
    /// Both wig pieces are filled from the same item record, the front from WigCd1 and the back
    /// from WigCd2. They are drawn at different depths so the back piece sits behind the body.
    /// </summary>
    CostumeClass clsWigFront = new CostumeClass();
    CostumeClass clsWigBack = new CostumeClass();
    CostumeClass clsEye = new CostumeClass();
    CostumeClass clsWear = new CostumeClass();
    CostumeClass clsBottoms = new CostumeClass();
    CostumeClass clsShoes = new CostumeClass();

    /// <summary>
    /// Oscillator state for one animated transform: Mode is the phase of the swing, Value the
    /// current offset from Base, Amount the change per fixed step, and Base the rest value captured
    /// from the transform.
    /// </summary>
    class AnimeClass
    {
        public int Mode { get; set; }
        public float Value { get; set; }
        public float Amount { get; set; }
        public float Base { get; set; }
        public Transform Tran { get; set; }
    }

    AnimeClass clsBody = new AnimeClass();
    AnimeClass clsNeck = new AnimeClass();
    AnimeClass clsLeftShoulder = new AnimeClass();
    AnimeClass clsLeftArm = new AnimeClass();
    AnimeClass clsLeftHand = new AnimeClass();
    AnimeClass clsRightShoulder = new AnimeClass();
    AnimeClass clsRightArm = new AnimeClass();
    AnimeClass clsRightHand = new AnimeClass();

    /// <summary>
    /// Gates all motion in FixedUpdate. It stays false until Show or StartAnimation sets it, and
    /// StopAnimation clears it.
    /// </summary>
    bool isReadyToAnimation;

    /// <summary>
    /// Base sorting order. Every piece is drawn at this value plus a fixed offset, as listed in
    /// SetLayer.
    /// </summary>
    int myLayer;
    float myScale;

    /// <summary>
    /// Body meshes that always exist, sorted at myLayer+7 and myLayer+4 so costume pieces can sit
    /// between them.
    /// </summary>
    public SpriteMeshInstance insTop;
    public SpriteMeshInstance insBottom;

    /// <summary>
    /// InitializeAnimeClasses reads its rest values from these transforms, so they must be assigned
    /// before Initialize runs.
    /// </summary>
    public Transform tranBody;
    public Transform tranNeck;
    public Transform tranLeftShoulder;
    public Transform tranLeftArm;
    public Transform tranLeftHand;
    public Transform tranRightShoulder;
    public Transform tranRightArm;
    public Transform tranRightHand;

    /// <summary>
    /// Two prebuilt rigged objects for the wear slot. LoadSpriteMesh turns on at most one of them,
    /// chosen by the item's BoneType.
    /// </summary>
    public GameObject objWearMesh_Full;
    public GameObject objWearMesh_Arm;

    private void Awake()
    {
    }

    void Start()
    {
    }

    /// <summary>
    /// Must run before Show. LoadSprites reads both managers, and StopAnimation restores poses from
    /// the Base values captured here.
    /// </summary>
    public void Initialize(CommonManager setCommonManager, DBManager setDBManager)
    {
        myCommonManager = setCommonManager;
        myDBManager = setDBManager;

        InitializeAnimeClasses();
    }

    /// <summary>
    /// Resets every oscillator to phase 0 with zero offset and records the current pose as Base.
    /// The body stores its local x position. The joints store their world z angle, which
    /// MotionCommon feeds back as a world rotation. Amount is the step per FixedUpdate, for example
    /// 0.06 degrees for the neck.
    /// </summary>
    void InitializeAnimeClasses()
    {
        // 上下のアニメクラス
        clsBody.Mode = 0;
        clsBody.Value = 0.0f;
        clsBody.Base = tranBody.localPosition.x;
        clsBody.Amount = 0.0007f;
        clsBody.Tran = tranBody;

        // 左右揺れのアニメクラス
        // 波動
        clsNeck.Mode = 0;
        clsNeck.Value = 0.0f;
        clsNeck.Base = tranNeck.eulerAngles.z;
        clsNeck.Amount = 0.06f;
        clsNeck.Tran = tranNeck;
        // 左肩
        clsLeftShoulder.Mode = 0;
        clsLeftShoulder.Value = 0.0f;
        clsLeftShoulder.Base = tranLeftShoulder.eulerAngles.z;
        clsLeftShoulder.Amount = 0.02f;
        clsLeftShoulder.Tran = tranLeftShoulder;
        // 左腕
        clsLeftArm.Mode = 0;
        clsLeftArm.Value = 0.0f;
        clsLeftArm.Base = tranLeftArm.eulerAngles.z;
        clsLeftArm.Amount = 0.08f;
        clsLeftArm.Tran = tranLeftArm;
        // 左手
        clsLeftHand.Mode = 0;
        clsLeftHand.Value = 0.0f;
        clsLeftHand.Base = tranLeftHand.eulerAngles.z;
        clsLeftHand.Amount = 0.13f;
        clsLeftHand.Tran = tranLeftHand;
        // 右肩
        clsRightShoulder.Mode = 0;
        clsRightShoulder.Value = 0.0f;
        clsRightShoulder.Base = tranRightShoulder.eulerAngles.z;
        clsRightShoulder.Amount = 0.02f;
        clsRightShoulder.Tran = tranRightShoulder;
        // 右腕
        clsRightArm.Mode = 0;
        clsRightArm.Value = 0.0f;
        clsRightArm.Base = tranRightArm.eulerAngles.z;
        clsRightArm.Amount = 0.08f;
        clsRightArm.Tran = tranRightArm;
        // 右手
        clsRightHand.Mode = 0;
        clsRightHand.Value = 0.0f;
        clsRightHand.Base = tranRightHand.eulerAngles.z;
        clsRightHand.Amount = 0.13f;
        clsRightHand.Tran = tranRightHand;
    }

    // 固定
    void FixedUpdate()
    {
        // Runs at the physics timestep, so swing speed follows the fixed step rather than the
        // frame rate. The limits are in degrees: neck ±5, shoulders ±2, arms ±10, hands ±15. Left
        // joints pass isPlus false and right joints true, so the two sides start swinging in
        // opposite directions.
        MotionBody();
        MotionCommon(clsNeck, true, 5.0f);
        MotionCommon(clsLeftShoulder, false, 2.0f);
        MotionCommon(clsLeftArm, false, 10.0f);
        MotionCommon(clsLeftHand, false, 15.0f);
        MotionCommon(clsRightShoulder, true, 2.0f);
        MotionCommon(clsRightArm, true, 10.0f);
        MotionCommon(clsRightHand, true, 15.0f);
    }

    /// <summary>
    /// Moves the body right by Amount each step until the offset passes 0.04, then back until it
    /// reaches 0 or below. With Amount 0.0007 each leg takes about 58 steps, so x swings between
    /// Base and roughly Base+0.04. The z position is forced to 0 on every step.
    /// </summary>
    void MotionBody()
    {
        if (!isReadyToAnimation)
        {
            return;
        }

        if (clsBody.Mode == 0)
        {
            clsBody.Value += clsBody.Amount;
            tranBody.localPosition = new Vector3(clsBody.Base + clsBody.Value, tranBody.localPosition.y, 0.0f);
            if (clsBody.Value > 0.04f)
            {
                clsBody.Mode = 1;
            }
        }
        else if (clsBody.Mode == 1)
        {
            clsBody.Value -= clsBody.Amount;
            tranBody.localPosition = new Vector3(clsBody.Base + clsBody.Value, tranBody.localPosition.y, 0.0f);
            if (clsBody.Value <= 0.0f)
            {
                clsBody.Mode = 0;
            }
        }
    }

    /// <summary>
    /// Swings a z rotation in three phases. Phase 0 runs once from Base toward the isPlus side
    /// until Value passes the limit on that side. Phase 1 then moves to the opposite limit, and
    /// phase 2 moves back, and the two alternate from then on. Neck example with Amount 0.06 and
    /// limit 5: about 84 steps up to just over 5, then about 168 steps down to just under -5, then
    /// back. The angle is rebuilt from Base on every step, so no error accumulates in the
    /// transform.
    /// </summary>
    void MotionCommon(AnimeClass cls, bool isPlus, float limitVal)
    {
        if (!isReadyToAnimation)
        {
            return;
        }

        if (cls.Mode == 0)
        {
            if (isPlus)
            {
                cls.Value += cls.Amount;
                if (cls.Value > limitVal)
                {
                    cls.Mode = 1;
                }
            }
            else
            {
                cls.Value -= cls.Amount;
                if (cls.Value < -1.0f * limitVal)
                {
                    cls.Mode = 1;
                }
            }
            // Sets the world rotation rather than the local one, so the result stays in the same
            // frame as Base, which was read from eulerAngles.
            cls.Tran.rotation = Quaternion.Euler(0.0f, 0.0f, cls.Base + cls.Value);
        }
        else if (cls.Mode == 1)
        {
            if (isPlus)
            {
                cls.Value -= cls.Amount;
                if (cls.Value < -1.0f * limitVal)
                {
                    cls.Mode = 2;
                }
            }
            else
            {
                cls.Value += cls.Amount;
                if (cls.Value > limitVal)
                {
                    cls.Mode = 2;
                }
            }
            cls.Tran.rotation = Quaternion.Euler(0.0f, 0.0f, cls.Base + cls.Value);
        }
        else if (cls.Mode == 2)
        {
            if (isPlus)
            {
                cls.Value += cls.Amount;
                if (cls.Value > limitVal)
                {
                    cls.Mode = 1;
                }
            }
            else
            {
                cls.Value -= cls.Amount;
                if (cls.Value < -1.0f * limitVal)
                {
                    cls.Mode = 1;
                }
            }
            cls.Tran.rotation = Quaternion.Euler(0.0f, 0.0f, cls.Base + cls.Value);
        }
    }

    /// <summary>
    /// Clears the flag first so FixedUpdate stops moving the joints, then snaps every joint back to
    /// its stored Base.
    /// </summary>
    void StopAnimation()
    {
        isReadyToAnimation = false;
        tranBody.localPosition = new Vector3(clsBody.Base, tranBody.localPosition.y, 0.0f);
        tranNeck.rotation = Quaternion.Euler(0.0f, 0.0f, clsNeck.Base);
        tranLeftShoulder.rotation = Quaternion.Euler(0.0f, 0.0f, clsLeftShoulder.Base);
        tranLeftArm.rotation = Quaternion.Euler(0.0f, 0.0f, clsLeftArm.Base);
        tranLeftHand.rotation = Quaternion.Euler(0.0f, 0.0f, clsLeftHand.Base);
        tranRightShoulder.rotation = Quaternion.Euler(0.0f, 0.0f, clsRightShoulder.Base);
        tranRightArm.rotation = Quaternion.Euler(0.0f, 0.0f, clsRightArm.Base);
        tranRightHand.rotation = Quaternion.Euler(0.0f, 0.0f, clsRightHand.Base);
    }

    /// <summary>
    /// Recaptures Base from the current pose before enabling motion. If the pose is mid-swing at
    /// that moment, that offset becomes the new rest pose.
    /// </summary>
    void StartAnimation()
    {
        InitializeAnimeClasses();
        isReadyToAnimation = true;
    }

    /// <summary>
    /// Rebuilds the character while its object is inactive, which also pauses FixedUpdate.
    /// StopAnimation restores the rest pose before InitializeAnimeClasses reads it again, so the
    /// new Base values are not taken mid-swing.
    /// </summary>
    public void Show(int setOrder, float scale)
    {
        gameObject.SetActive(false);

        StopAnimation();

        LoadSprites();

        // Runs after LoadSprites because the loaders sort with the previous myLayer. SetLayer then
        // reapplies every offset using the new order.
        SetOrderAndScale(setOrder, scale);

        InitializeAnimeClasses();

        isReadyToAnimation = true;
        gameObject.SetActive(true);
    }

    public void SetOrderAndScale(int setOrder, float scale)
    {
        myLayer = setOrder;
        SetLayer();

        myScale = scale;
        gameObject.transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Collects the nonzero item codes of slots 1 to 5 and fetches their records in one query. If
    /// the query returns null, every slot keeps its current piece. Otherwise each slot looks up its
    /// own code. A code with no matching record gives null from List.Find, and the loader treats
    /// that as an empty slot.
    /// </summary>
    void LoadSprites()
    {
        List<int> itemCdList = new List<int>();
        if (myCommonManager.myStatus.ItemCd1 > 0)
        {
            itemCdList.Add(myCommonManager.myStatus.ItemCd1);
        }
        if (myCommonManager.myStatus.ItemCd2 > 0)
        {
            itemCdList.Add(myCommonManager.myStatus.ItemCd2);
        }
        if (myCommonManager.myStatus.ItemCd3 > 0)
        {
            itemCdList.Add(myCommonManager.myStatus.ItemCd3);
        }
        if (myCommonManager.myStatus.ItemCd4 > 0)
        {
            itemCdList.Add(myCommonManager.myStatus.ItemCd4);
        }
        if (myCommonManager.myStatus.ItemCd5 > 0)
        {
            itemCdList.Add(myCommonManager.myStatus.ItemCd5);
        }
        List<RITEM> itemList = myDBManager.SelectRItemList(CommonFunction.CreateSql_Where(itemCdList, "ItemCd"));
        if (itemList == null)
        {
            return;
        }

        // カツラ
        LoadSprite_Wig(itemList.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd1));

        // アクセ
        LoadSprite_Eye(itemList.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd2));

        // 服
        LoadSpriteMesh(itemList.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd3));

        // 下
        LoadSprite_Bottoms(itemList.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd4));

        // 靴
        LoadSprite_Shoes(itemList.Find(val => val.ItemCd == myCommonManager.myStatus.ItemCd5));
    }

    /// <summary>
    /// Codes below 200, other than 0, are grouped by tens for the prefab but keep their exact value
    /// for the sprite. For example, WigCd1 137 loads the prefab costume/img_wig130_x16 and then
    /// swaps in the sprite wig/img_wig137_x16. Codes of 200 and up, and 0, use the code unchanged
    /// in the prefab path and get no replacement sprite. Both pieces are parented to the neck, so
    /// they follow its swing.
    /// </summary>
    public void LoadSprite_Wig(RITEM rec)
    {
        if (rec == null || rec.ItemCd == 0)
        {
            SetCostumeClass(clsWigFront, null, null, null);
            SetCostumeClass(clsWigBack, null, null, null);
            return;
        }

        Sprite sprWigRear = null;
        int wigCd1 = rec.WigCd1 >= 200 || rec.WigCd1 == 0 ? rec.WigCd1 : (int)(System.Math.Floor(rec.WigCd1 / 10.0) * 10);
        if (rec.WigCd1 < 200 && rec.WigCd1 != 0)
        {
            sprWigRear = Resources.Load<Sprite>("wig/img_wig" + rec.WigCd1.ToString() + "_x16");
        }
        SetCostumeClass(clsWigFront, rec, "costume/img_wig" + wigCd1.ToString() + "_x16", clsNeck.Tran);
        if (sprWigRear != null)
        {
            clsWigFront.sprRenderer.sprite = sprWigRear;
        }

        Sprite sprWigFront = null;
        int wigCd2 = rec.WigCd2 >= 200 || rec.WigCd2 == 0 ? rec.WigCd2 : (int)(System.Math.Floor(rec.WigCd2 / 10.0) * 10);
        if (rec.WigCd2 < 200 && rec.WigCd2 != 0)
        {
            sprWigFront = Resources.Load<Sprite>("wig/img_wig" + rec.WigCd2.ToString() + "_x16");
        }
        SetCostumeClass(clsWigBack, rec, "costume/img_wig" + wigCd2.ToString() + "_x16", clsNeck.Tran);
        if (sprWigFront != null)
        {
            clsWigBack.sprRenderer.sprite = sprWigFront;
        }

        if (clsWigFront.sprRenderer != null)
        {
            clsWigFront.sprRenderer.sortingOrder = myLayer + 10;
        }
        if (clsWigBack.sprRenderer != null)
        {
            clsWigBack.sprRenderer.sortingOrder = myLayer + 3;
        }
    }

    /// <summary>
    /// WigCd1 is used here as a pad code. When it is nonzero, the prefab comes from that code and
    /// its sprite is replaced by the item's IconNo sprite at x32. When it is zero, the prefab is
    /// chosen by IconNo directly. The piece is parented to the neck.
    /// </summary>
    public void LoadSprite_Eye(RITEM rec)
    {
        if (rec == null || rec.ItemCd == 0)
        {
            SetCostumeClass(clsEye, null, null, null);
            return;
        }

        int padCd = rec.WigCd1;
        if (padCd != 0)
        {
            SetCostumeClass(clsEye, rec, "costume/img_item" + padCd.ToString() + "_x32", clsNeck.Tran);
            clsEye.sprRenderer.sprite = Resources.Load<Sprite>("item/img_item" + rec.IconNo.ToString() + "_x32");
        }
        else
        {
            SetCostumeClass(clsEye, rec, "costume/img_item" + rec.IconNo.ToString() + "_x32", clsNeck.Tran);
        }

        if (clsEye.sprRenderer != null)
        {
            clsEye.sprRenderer.sortingOrder = myLayer + 9;
        }
    }

    /// <summary>
    /// Parented to the character's own transform rather than a joint, and sorted at myLayer+6,
    /// between the top and bottom body meshes.
    /// </summary>
    public void LoadSprite_Bottoms(RITEM rec)
    {
        if (rec == null || rec.ItemCd == 0)
        {
            SetCostumeClass(clsBottoms, null, null, null);
            return;
        }

        SetCostumeClass(clsBottoms, rec, "costume/img_item" + rec.IconNo.ToString() + "_x16", gameObject.transform);

        if (clsBottoms.sprRenderer != null)
        {
            clsBottoms.sprRenderer.sortingOrder = myLayer + 6;
        }
    }

    /// <summary>
    /// Same handling as the bottoms, sorted one step further back at myLayer+5.
    /// </summary>
    public void LoadSprite_Shoes(RITEM rec)
    {
        if (rec == null || rec.ItemCd == 0)
        {
            SetCostumeClass(clsShoes, null, null, null);
            return;
        }

        SetCostumeClass(clsShoes, rec, "costume/img_item" + rec.IconNo.ToString() + "_x16", gameObject.transform);

        if (clsShoes.sprRenderer != null)
        {
            clsShoes.sprRenderer.sortingOrder = myLayer + 5;
        }
    }

    /// <summary>
    /// Deactivates both rigged wear objects and unloads the SpriteMesh each one held before looking
    /// at the new record. As a result, an empty or unloadable item leaves no wear shown. The new
    /// mesh is loaded by IconNo.
    /// </summary>
    public void LoadSpriteMesh(RITEM rec)
    {
        // Only the references are dropped here; the asset itself is unloaded below through the mesh
        // instances that hold it. The record goes too, so the next FixCostume reloads the item.
        if (clsWear.sprMesh != null)
        {
            clsWear.sprMesh = null;
        }
        clsWear.rec = null;

        objWearMesh_Full.SetActive(false);
        SpriteMeshInstance spriteMeshInstance_full = objWearMesh_Full.GetComponent<SpriteMeshInstance>();
        if (spriteMeshInstance_full != null && spriteMeshInstance_full.spriteMesh != null)
        {
            SpriteMesh oldSpriteMesh = spriteMeshInstance_full.spriteMesh;
            spriteMeshInstance_full.spriteMesh = null;
            Resources.UnloadAsset(oldSpriteMesh);
        }

        objWearMesh_Arm.SetActive(false);
        SpriteMeshInstance spriteMeshInstance_arm = objWearMesh_Arm.GetComponent<SpriteMeshInstance>();
        if (spriteMeshInstance_arm != null && spriteMeshInstance_arm.spriteMesh != null)
        {
            SpriteMesh oldSpriteMesh = spriteMeshInstance_arm.spriteMesh;
            spriteMeshInstance_arm.spriteMesh = null;
            Resources.UnloadAsset(oldSpriteMesh);
        }

        if (rec == null || rec.ItemCd == 0)
        {
            return;
        }

        clsWear.sprMesh = Resources.Load<SpriteMesh>("costume/img_item" + rec.IconNo.ToString() + "_x16");
        if (clsWear.sprMesh == null)
        {
            return;
        }

        // BoneType 1 binds the whole-body rig, 2 the arm rig; any other value leaves both hidden
        // and keeps insMesh from the previous item, or none.
        clsWear.rec = rec;
        if (rec.BoneType == 1)
        {
            spriteMeshInstance_full.spriteMesh = clsWear.sprMesh;
            clsWear.insMesh = spriteMeshInstance_full;
            objWearMesh_Full.SetActive(true);
        }
        else if (rec.BoneType == 2)
        {
            spriteMeshInstance_arm.spriteMesh = clsWear.sprMesh;
            clsWear.insMesh = spriteMeshInstance_arm;
            objWearMesh_Arm.SetActive(true);
        }

        if (clsWear.insMesh != null)
        {
            clsWear.insMesh.sortingOrder = myLayer + 8;
        }
    }

    /// <summary>
    /// Destroys the old object, which Unity removes at the end of the frame, and clears the record
    /// and renderer. Then, if rec and the prefab at path both exist, it instantiates the prefab
    /// under tranParent. sprRenderer is read only from the clone's root object. A prefab without a
    /// root SpriteRenderer leaves it null, and the sorting and color code then skips the slot. A
    /// failed load leaves rec null, so FixCostume sees the slot as changed next time.
    /// </summary>
    void SetCostumeClass(CostumeClass cls, RITEM rec, string path, Transform tranParent)
    {
        if (cls.objMain != null)
        {
            Object.Destroy(cls.objMain);
        }
        cls.objMain = null;
        cls.rec = null;
        cls.sprRenderer = null;
        cls.sprMesh = null;

        // An empty item only clears the slot.
        if (rec == null)
        {
            return;
        }

        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            return;
        }

        GameObject setObj = Instantiate(prefab, tranParent);
        if (setObj == null)
        {
            return;
        }

        cls.objMain = setObj;
        cls.rec = rec;
        cls.sprRenderer = setObj.GetComponent<SpriteRenderer>();
        cls.objMain.SetActive(true);
    }

    /// <summary>
    /// Sorting order from front to back, with myLayer 100 as an example: wig front 110, eye 109,
    /// wear 108, top body 107, bottoms 106, shoes 105, bottom body 104, wig back 103. Empty slots
    /// are skipped. insTop and insBottom must be assigned.
    /// </summary>
    void SetLayer()
    {
        if (clsWigFront.sprRenderer != null)
        {
            clsWigFront.sprRenderer.sortingOrder = myLayer + 10;
        }

        if (clsEye.sprRenderer != null)
        {
            clsEye.sprRenderer.sortingOrder = myLayer + 9;
        }

        if (clsWear.insMesh != null)
        {
            clsWear.insMesh.sortingOrder = myLayer + 8;
        }

        insTop.sortingOrder = myLayer + 7;

        if (clsBottoms.sprRenderer != null)
        {
            clsBottoms.sprRenderer.sortingOrder = myLayer + 6;
        }

        if (clsShoes.sprRenderer != null)
        {
            clsShoes.sprRenderer.sortingOrder = myLayer + 5;
        }

        insBottom.sortingOrder = myLayer + 4;

        if (clsWigBack.sprRenderer != null)
        {
            clsWigBack.sprRenderer.sortingOrder = myLayer + 3;
        }
    }

    // 衣装を設定する
    public void FixCostume()
    {
        // Reads the equipped records from myTStatus, while LoadSprites reads codes from myStatus.
        // Each slot is reloaded only when IsDifferentEquip reports a change. The wig pair is
        // checked through clsWigBack because LoadSprite_Wig fills both pieces from the same
        // record.
        if(IsDifferentEquip(myCommonManager.myTStatus.recEquipR1, clsWigBack.rec))
        {
            LoadSprite_Wig(myCommonManager.myTStatus.recEquipR1);
        }
        if (IsDifferentEquip(myCommonManager.myTStatus.recEquipR2, clsEye.rec))
        {
            LoadSprite_Eye(myCommonManager.myTStatus.recEquipR2);
        }
        if (IsDifferentEquip(myCommonManager.myTStatus.recEquipR3, clsWear.rec))
        {
            LoadSpriteMesh(myCommonManager.myTStatus.recEquipR3);
        }
        if (IsDifferentEquip(myCommonManager.myTStatus.recEquipR4, clsBottoms.rec))
        {
            LoadSprite_Bottoms(myCommonManager.myTStatus.recEquipR4);
        }
        if (IsDifferentEquip(myCommonManager.myTStatus.recEquipR5, clsShoes.rec))
        {
            LoadSprite_Shoes(myCommonManager.myTStatus.recEquipR5);
        }
    }

    /// <summary>
    /// Compares records by ItemCd only. Two nulls count as unchanged, and exactly one null counts
    /// as changed. Two records that both have ItemCd 12 count as the same even if their other
    /// fields differ.
    /// </summary>
    private bool IsDifferentEquip(RITEM equipRec, RITEM nowRec)
    {
        // いずれかがnullの場合
        if (equipRec == null && nowRec != null 
            || equipRec != null && nowRec == null)
        {
            return true;
        }

        // 両方がnullの場合
        if (equipRec == null && nowRec == null)
        {
            return false;
        }

        // ItemCdを比較してそれ以外なら違う場合
        return equipRec.ItemCd != nowRec.ItemCd;
    }

    /// <summary>
    /// Tints the top body mesh and every costume piece that has a renderer or mesh instance. Empty
    /// slots are skipped.
    /// </summary>
    public void SetColor(Color setColor)
    {
        if (insTop != null)
        {
            insTop.color = setColor;
        }
        if (clsWigFront != null && clsWigFront.sprRenderer != null)
        {
            clsWigFront.sprRenderer.color = setColor;
        }
        if (clsWigBack != null && clsWigBack.sprRenderer != null)
        {
            clsWigBack.sprRenderer.color = setColor;
        }
        if (clsEye != null && clsEye.sprRenderer != null)
        {
            clsEye.sprRenderer.color = setColor;
        }
        if (clsWear != null && clsWear.insMesh != null)
        {
            clsWear.insMesh.color = setColor;
        }
        if (clsBottoms != null && clsBottoms.sprRenderer != null)
        {
            clsBottoms.sprRenderer.color = setColor;
        }
        if (clsShoes != null && clsShoes.sprRenderer != null)
        {
            clsShoes.sprRenderer.color = setColor;
        }
    }
}
