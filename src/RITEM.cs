/*
 * Database row describing one item, keyed by ItemCd; HomeItem reads it for name, icon, rarity and
 * caption.
 */
using UnityEngine;

public class RITEM
{
    public RITEM()
    {
    }
    [EasySQLiteManager.PrimaryKey]
    public int ItemCd { get; set; }
    public int ItemNo { get; set; }
    public string ItemNm { get; set; }
    /// <summary>
    /// Compared with CommonFunction.ItemKbnEnum values to choose the icon size, the caption and
    /// whether an equip caption applies.
    /// </summary>
    public int ItemKbn { get; set; }
    public long Price { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// Used in sprite file names. A negative value selects a shared icon, and zero or less
    /// suppresses rarity stars and caption.
    /// </summary>
    public int IconNo { get; set; }
    public int RareKbn { get; set; }
    public int ShopKbn { get; set; }
    public int ShopLv { get; set; }
    public int ParentLv { get; set; }
    public int SellKbn { get; set; }
    public int NextItemCd { get; set; }
    public int AbilityKbn { get; set; }
    public long Ability { get; set; }
    public long Voice { get; set; }
    public long Visual { get; set; }
    public long Dance { get; set; }
    public int Minute { get; set; }
    public int WigCd1 { get; set; }
    public int WigCd2 { get; set; }
    public int BoneType { get; set; }
}
