/*
 * Per-cell item data passed to HomeItem.ShowData, bundling the manager objects, master and owned
 * records, the selection flags and the canvas used for dragging.
 */
using UnityEngine;

/**
 * 
 * アイテム用データ
 * 
 * */
[System.Serializable]
public class TITEM
{
    public TITEM()
    {
    }
    // 管理者クラス
    public CommonManager myCommonManager { get; set; }
    public HomeManager myHomeManager { get; set; }
    public EffectManager myEffectManager { get; set; }

    //マスターレコード 商品
    public RITEM recRITEM { get; set; }
    // マスターレコード　Next商品
    public RITEM recRITEM_Next { get; set; }
    // トランザクションレコード
    public EITEM recEITEM { get; set; }

    public bool CanDrag { get; set; }
    public bool CanSelect { get; set; }
    // 選択数
    public long SelNum { get; set; }
    // Canvas
    public Transform tranCanvas { get; set; }
    /// <summary>
    /// Its sizeDelta sets the size of the drag copy.
    /// </summary>
    public RectTransform rectTranUnderCanvas { get; set; }
}
