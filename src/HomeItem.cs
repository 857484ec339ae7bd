/*
 * Drives one cell of the home screen's item list. ShowData fills the cell from a TITEM: icons,
 * name, rarity stars, a caption and either a tap panel or a quantity selector. Clear hides and
 * resets the cell so it can be reused. OnShopItem_Clicked selects the cell on the first tap and
 * hands it to the HomeManager on the second. The plus and minus buttons cycle TITEM.SelNum between
 * zero and the held count. HomeItemTapPanel forwards drag events here, which move a dimmed copy of
 * the second icon that is also registered in HomeManager.objDraggingSeed; the selection, quantity
 * and drag methods all read the TITEM stored by ShowData, so ShowData must run before them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HomeItem : MonoBehaviour
{
    // Item情報
    TITEM myData;
    // 選択状態
    bool isActive;

    /// <summary>
    /// Canvas transform the drag copy is parented to; it is taken from the first TITEM shown and
    /// kept on later ShowData calls.
    /// </summary>
    Transform cTransForm;
    /// <summary>
    /// Drag copy under the pointer while a drag is in progress, null otherwise; OnDrag and
    /// OnEndDrag return at once when it is null.
    /// </summary>
    GameObject objDragging;

    public GameObject objParent;
    public Image imgParent;
    public Image imgIcon;
    public Image imgIcon2;
    public Text txtItemName;
    public Text txtDescription;
    public Text txtUnderIcon;
    public Image imgRarelity1, imgRarelity2, imgRarelity3, imgRarelity4, imgRarelity5;
    public GameObject objTapPanel;
    public GameObject objSelPanel;
    public Text txtSelNum;

    // 選択用カラー
    readonly Color colorNormal = new Color(1f, 1f, 1f, 0.85490197f);
    /// <summary>
    /// Has the same alpha as colorNormal, so selecting only changes the tint of the background
    /// image.
    /// </summary>
    readonly Color colorActive = new Color(0.9098039f, 1f, 0.5058824f, 0.85490197f);

    private void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // クリア
    public void Clear()
    {
        // Hides the whole cell; ShowData turns it back on as its last step.
        objParent.SetActive(false);

        imgParent.color = colorNormal;
        // Alpha zero keeps the icon invisible; a seed without a next item stays this way because
        // ShowData assigns it no icon.
        imgIcon.color = new Color(1f, 1f, 1f, 0f);
        imgIcon.sprite = null;
        imgIcon2.color = new Color(1f, 1f, 1f, 0f);
        imgIcon2.sprite = null;
        imgIcon2.gameObject.SetActive(false);

        txtItemName.text = string.Empty;
        txtDescription.text = string.Empty;
        txtDescription.gameObject.SetActive(false);
        txtUnderIcon.text = string.Empty;
        txtUnderIcon.gameObject.SetActive(false);

        imgRarelity1.gameObject.SetActive(false);
        imgRarelity2.gameObject.SetActive(false);
        imgRarelity3.gameObject.SetActive(false);
        imgRarelity4.gameObject.SetActive(false);
        imgRarelity5.gameObject.SetActive(false);

        txtSelNum.text = string.Empty;

        objTapPanel.SetActive(false);
        objSelPanel.SetActive(false);

        // Clear also drops the selection highlight, so a reused cell never starts selected.
        UnSelect();
    }

    // データを表示
    public void ShowData(TITEM dat)
    {
        // ShowData only switches panels and the second icon on, never off, so a cell being
        // refilled needs Clear first to remove the previous item's state.
        myData = dat;

        if (cTransForm == null)
            cTransForm = myData.tranCanvas;

        txtItemName.text = myData.recRITEM.ItemNm;

        RITEM r = dat.recRITEM;
        // 下のアイコンの設定
        if (dat.recRITEM.IconNo < 0)
        {
            // 謎の鍵
            imgIcon.sprite = Resources.Load<Sprite>("item/img_item99999_x16");
            // A negative IconNo means no per-item sprite is used; a shared sprite is drawn partly
            // transparent instead.
            imgIcon.color = new Color(1f, 1f, 1f, 0.7058824f);
        }
        else
        {
            // For a seed with a next item, the next item is drawn faded as the main icon and the
            // seed itself at full opacity on imgIcon2. imgIcon2 is the image that CreateDragObject
            // copies.
            if (r.ItemKbn == (int)CommonFunction.ItemKbnEnum.Seed)
            {
                // 種
                if (dat.recRITEM_Next != null)
                {
                    // 次の商品をブラーにして表示
                    imgIcon.sprite = Resources.Load<Sprite>("item/img_item" + dat.recRITEM_Next.IconNo.ToString() + "_x16");
                    imgIcon.color = new Color(1f, 1f, 1f, 0.54901963f);
                    // 所持独法を表示
                    imgIcon2.sprite = Resources.Load<Sprite>("item/img_item" + dat.recRITEM.IconNo.ToString() + "_x16");
                    imgIcon2.color = new Color(1f, 1f, 1f, 1f);
                    imgIcon2.gameObject.SetActive(true);
                }
            }
            else
            {
                if (dat.recRITEM.ItemKbn == (int)CommonFunction.ItemKbnEnum.Eye)
                {
                    // Eye items use the _x32 sprite set and all other kinds use the _x16 one. The
                    // path is built from IconNo, so IconNo 12 loads item/img_item12_x16.
                    imgIcon.sprite = Resources.Load<Sprite>("item/img_item" + dat.recRITEM.IconNo.ToString() + "_x32");
                }
                else
                {
                    imgIcon.sprite = Resources.Load<Sprite>("item/img_item" + dat.recRITEM.IconNo.ToString() + "_x16");
                }
                imgIcon.color = new Color(1f, 1f, 1f, 1f);
            }
        }

        // The caption reads myData, so it has to be set after the assignment above.
        SetUnderText();

        // レアリティを表示
        imgRarelity1.gameObject.SetActive(false);
        imgRarelity2.gameObject.SetActive(false);
        imgRarelity3.gameObject.SetActive(false);
        imgRarelity4.gameObject.SetActive(false);
        imgRarelity5.gameObject.SetActive(false);

        // Special items, Other items and entries without a positive IconNo get no stars and keep
        // the hidden state set just above.
        if (r.ItemKbn != (int)CommonFunction.ItemKbnEnum.SpecialItem
            && r.ItemKbn != (int)CommonFunction.ItemKbnEnum.Other
            && r.IconNo > 0)
        {
            CommonFunction.SetRarelity(r.RareKbn
                , imgRarelity1, imgRarelity2, imgRarelity3, imgRarelity4, imgRarelity5);
        }

        // 選択状態
        if (!myData.CanSelect)
        {
            // Non-selectable items get the tap panel, which carries the drag handlers. Selectable
            // ones get the quantity selector instead.
            objTapPanel.SetActive(true);
        }
        else
        {
            objSelPanel.SetActive(true);

            // recEITEM.SeqNo is the held count, and recEITEM must be set whenever CanSelect is
            // true; a SelNum equal to it, such as 3 of 3, is shown in red.
            if (myData.SelNum == myData.recEITEM.SeqNo)
            {
                // 最大数は赤字に
                txtSelNum.text = "<color=red>" + myData.SelNum.ToString() + "</color>";
            }
            else
            {
                txtSelNum.text = myData.SelNum.ToString();
            }
        }

        objParent.SetActive(true);
    }


    // 下に表示する文章を設定する
    public void SetUnderText()
    {
        // The caption is hidden and blanked first, so each early return below leaves no stale
        // text.
        txtDescription.gameObject.SetActive(false);
        txtDescription.text = string.Empty;
        if (myData == null || myData.recRITEM == null) { return; }
        if (myData.recRITEM.IconNo <= 0) { return; }

        // A negative held value switches to a number caption built from the item's Price, for
        // example Price 7 shows No.7.
        if (myData.recEITEM != null && myData.recEITEM.SeqNo < 0)
        {
            // 謎の鍵
            txtDescription.gameObject.SetActive(true);
            txtDescription.text = "No." + myData.recRITEM.Price.ToString();
            return;
        }

        switch (myData.recRITEM.ItemKbn)
        {
            // Wearable kinds get no caption here; SetEquipState fills it and must therefore run
            // after ShowData.
            case (int)CommonFunction.ItemKbnEnum.Wig:
            case (int)CommonFunction.ItemKbnEnum.Eye:
            case (int)CommonFunction.ItemKbnEnum.Wear:
            case (int)CommonFunction.ItemKbnEnum.Bottoms:
            case (int)CommonFunction.ItemKbnEnum.Shoes:
                // 変化手段・補修・武器・道具の場合
                break;
            // Seeds, Yasai and special items show the held count from recEITEM, which must not be
            // null for these kinds.
            case (int)CommonFunction.ItemKbnEnum.Seed:
                txtDescription.gameObject.SetActive(true);
                txtDescription.text = "所持:" + myData.recEITEM.SeqNo.ToString();
                break;
            case (int)CommonFunction.ItemKbnEnum.Yasai:
                txtDescription.gameObject.SetActive(true);
                txtDescription.text = "所持:" + myData.recEITEM.SeqNo.ToString();
                break;
            case (int)CommonFunction.ItemKbnEnum.SpecialItem:
                txtDescription.gameObject.SetActive(true);
                txtDescription.text = "所持:" + myData.recEITEM.SeqNo.ToString();
                break;
            default:
                break;
        }
    }

    // 装着状態を設定する
    public void SetEquipState()
    {
        // Skipped for hidden cells, missing data and negative held values.
        if (!objParent.activeSelf) { return; }
        if (myData == null || myData.recRITEM == null) { return; }
        if (myData.recEITEM != null && myData.recEITEM.SeqNo < 0) { return; }

        switch (myData.recRITEM.ItemKbn)
        {
            case (int)CommonFunction.ItemKbnEnum.Wig:
            case (int)CommonFunction.ItemKbnEnum.Eye:
            case (int)CommonFunction.ItemKbnEnum.Wear:
            case (int)CommonFunction.ItemKbnEnum.Bottoms:
            case (int)CommonFunction.ItemKbnEnum.Shoes:
                break;
            // Only the five wearable kinds get an equip caption; all other kinds keep the caption
            // from SetUnderText.
            default:
                return;
        }

        // The caption is made visible but blank, so an item that is not worn shows empty text
        // rather than a hidden label.
        txtDescription.gameObject.SetActive(true);
        txtDescription.text = string.Empty;

        // The item counts as worn if its ItemCd matches any of the equip records E1 to E5 in the
        // shared TSTATUS; E6 is not compared.
        bool isUsing = false;

        // 補修
        if (myData.myCommonManager.myTStatus.recEquipE1 != null
            && myData.myCommonManager.myTStatus.recEquipE1.ItemCd == myData.recRITEM.ItemCd)
        {
            isUsing = true;
        }
        // 着ぐるみ
        if (myData.myCommonManager.myTStatus.recEquipE2 != null
            && myData.myCommonManager.myTStatus.recEquipE2.ItemCd == myData.recRITEM.ItemCd)
        {
            isUsing = true;
        }
        // 武器
        if (myData.myCommonManager.myTStatus.recEquipE3 != null
            && myData.myCommonManager.myTStatus.recEquipE3.ItemCd == myData.recRITEM.ItemCd)
        {
            isUsing = true;
        }
        // 道具
        if (myData.myCommonManager.myTStatus.recEquipE4 != null
            && myData.myCommonManager.myTStatus.recEquipE4.ItemCd == myData.recRITEM.ItemCd)
        {
            isUsing = true;
        }
        // ドレス
        if (myData.myCommonManager.myTStatus.recEquipE5 != null
            && myData.myCommonManager.myTStatus.recEquipE5.ItemCd == myData.recRITEM.ItemCd)
        {
            isUsing = true;
        }
        if (isUsing)
        {
            txtDescription.text = "着用中";
        }
    }

    // ショップのアイテムを押した場合の処理
    public void OnShopItem_Clicked()
    {
        // A tap on a cell that is already selected counts as the second click and goes to the
        // HomeManager without playing the button sound here.
        if (isActive)
        {
            // 二度目のクリックの場合は、それぞれの用途へ使用する
            myData.myHomeManager.OnHomeItem_DoubleClicked(this);
            return;
        }
        myData.myEffectManager.Play(CommonFunction.EffectNo.button, 1);
        Select();
    }

    // 選択状態にする
    public void Select()
    {
        // Without a HomeManager the cell is not marked selected at all.
        if (myData.myHomeManager == null) { return; }
        // The manager is notified before isActive is set, so during that call this cell still
        // reports IsActive as false.
        myData.myHomeManager.OnHomeItem_Selection(this);
        isActive = true;
        SetBg(true);
    }

    // 選択状態を解除する
    public void UnSelect()
    {
        isActive = false;
        SetBg(false);
    }

    // 選択状態を解除する
    public void UnSelect(int itemCd)
    {
        if (myData == null || myData.recRITEM == null) { return; }
        // The item whose code equals itemCd keeps its selection, so calling this on every cell
        // clears all cells but that one.
        if (myData.recRITEM.ItemCd == itemCd) { return; }
        isActive = false;
        SetBg(false);
    }

    void SetBg(bool active)
    {
        if (active)
        {
            imgParent.color = colorActive;
        }
        else
        {
            imgParent.color = colorNormal;
        }
    }

    // 選択状態を調べる
    public bool IsActive()
    {
        return isActive;
    }

    public void OnBeginDrag(PointerEventData pointerEventData)
    {
        // Only items flagged CanDrag start a drag; otherwise objDragging stays null and the later
        // drag events do nothing.
        if (!myData.CanDrag) { return; }
        CreateDragObject();
        pointerEventData.selectedObject = this.gameObject;
        // The pointer's screen position is converted through the main camera, and z is forced to 0
        // when the copy is placed.
        var screenPos = Camera.main.ScreenToWorldPoint(pointerEventData.position);
        if (objDragging != null)
            objDragging.transform.position = new Vector3(screenPos.x, screenPos.y, 0);
    }

    public void OnDrag(PointerEventData pointerEventData)
    {
        if (objDragging == null) { return; }
        var screenPos = Camera.main.ScreenToWorldPoint(pointerEventData.position);
        if (objDragging != null)
            objDragging.transform.position = new Vector3(screenPos.x, screenPos.y, 0);
        // selectedObject is set again on every drag event so this cell stays the event system's
        // selection while dragging.
        pointerEventData.selectedObject = this.gameObject;
    }

    public void OnEndDrag(PointerEventData pointerEventData)
    {
        if (objDragging == null) { return; }
        // Undoes the dimming from CreateDragObject and restores imgIcon2 to opaque white.
        imgIcon2.color = Vector4.one;
        if (objDragging != null)
            Destroy(objDragging);
        if (myData != null && myData.myHomeManager != null)
        {
            if (myData.myHomeManager.objDraggingSeed != null)
            {
                // The copy registered with the HomeManager is destroyed too, and its reference is
                // cleared.
                Destroy(myData.myHomeManager.objDraggingSeed);
                myData.myHomeManager.objDraggingSeed = null;
            }
        }
        objDragging = null;
    }

    /* 共通用 */
    private void CreateDragObject()
    {
        // The copy is parented to the canvas cached in ShowData and made the last sibling, so it
        // draws above the other children.
        objDragging = new GameObject("Dragging Object");
        objDragging.transform.SetParent(cTransForm);
        objDragging.transform.SetAsLastSibling();
        objDragging.transform.localScale = Vector3.one;

        if (myData != null && myData.myHomeManager != null)
        {
            // 既存はdestroyして、管理人の指定に変更
            if (myData.myHomeManager.objDraggingSeed != null)
            {
                // Only one drag copy is kept: any copy still registered with the manager is
                // destroyed before this one replaces it.
                Destroy(myData.myHomeManager.objDraggingSeed);
            }
            myData.myHomeManager.objDraggingSeed = objDragging;
        }

        // ドラッグしているオブジェクトのRayを無視する設定
        CanvasGroup cg = objDragging.AddComponent<CanvasGroup>();
        // With raycasts not blocked, the copy under the pointer does not hide the objects beneath
        // it from pointer and drop events.
        cg.blocksRaycasts = false;

        // 画像をコピー
        Image img = objDragging.AddComponent<Image>();
        // The copy takes the sprite, color and material of imgIcon2, and its size comes from
        // rectTranUnderCanvas.
        Image imgOther = imgIcon2;

        img.sprite = imgOther.sprite;
        img.rectTransform.sizeDelta = myData.rectTranUnderCanvas.sizeDelta;
        img.color = imgOther.color;
        img.material = imgOther.material;

        // Dims the original to 0.6 on every channel including alpha; the color was copied first,
        // so the copy keeps full color.
        imgIcon2.color = Vector4.one * 0.6f;
    }

    // 1増やす、1減らすボタンを押した場合
    public void OnItem_ChangeNumButton_Clicked(int val)
    {
        // ターゲットがないときは何もしない
        if (myData == null || myData.recEITEM == null || myData.recEITEM.SeqNo == 0)
        {
            // Nothing happens without an owned record or when the held count is zero.
            return;
        }

        // 選択されていない場合は選択する
        if (!isActive)
        {
            // Changing the count selects the cell first, which also notifies the HomeManager.
            Select();
        }

        myData.myEffectManager.Play(CommonFunction.EffectNo.button, 1);

        long setNum = myData.SelNum;
        long holdNum = myData.recEITEM.SeqNo;
        // The count wraps around: with 5 held, 0 minus 1 gives -1, which becomes 5, and 5 plus 1
        // gives 6, which becomes 0.
        long calcNum = setNum + val;
        // 0以下にならないように
        if (calcNum < 0)
        {
            calcNum = holdNum;
        }
        // 最大に行ったら、リセットする
        if (calcNum > holdNum)
        {
            calcNum = 0;
        }
        myData.SelNum = calcNum;
        if (calcNum == holdNum)
        {
            // 最大数は赤字に
            txtSelNum.text = "<color=red>" + myData.SelNum.ToString() + "</color>";
        }
        else
        {
            txtSelNum.text = myData.SelNum.ToString();
        }
        // 数量が変化したことを通知する
        myData.myHomeManager.OnHomeItem_NumChanged();
    }

    // 数量をゼロにする
    public void NumToZero()
    {
        if (myData == null) { return; }
        // Only the label changes; SelNum keeps its value, so it must be set separately.
        txtSelNum.text = "0";
    }

    // 数量を最大にする
    public void NumToMax()
    {
        if (myData == null) { return; }
        // Shows the current SelNum in red without changing it, so SelNum must already hold the
        // maximum.
        txtSelNum.text = "<color=red>" + myData.SelNum.ToString() + "</color>";
    }

    // 中に格納されてるItemを返却する
    public TITEM GetItem()
    {
        // Returns the reference last passed to ShowData, or null before the first call; Clear does
        // not reset it.
        return myData;
    }
}
