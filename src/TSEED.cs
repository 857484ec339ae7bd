/*
 * Seed data bundling the manager objects, the owned seed record, the item it leads to and a field
 * number.
 */
using UnityEngine;

public class TSEED
{
    public TSEED()
    {
    }

    // 管理者クラス
    public CommonManager myCommonManager { get; set; }
    public HomeManager myHomeManager { get; set; }
    public EffectManager myEffectManager { get; set; }

    //マスターレコード
    public ESEED recESEED { get; set; }
    // マスターレコード　Next商品
    public RITEM recRITEM_Next { get; set; }
    // Fieldに植わっているかどうか？
    public int FieldNo { get; set; }
}
