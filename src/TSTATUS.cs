/*
 * Player status holding growth, tap and storage rates and price factors, along with the held item
 * list and six equipped master and owned records. It also holds the items in use and the recEHIRYO
 * and tutorialState records.
 */
using UnityEngine;
using System.Collections.Generic;

public class TSTATUS
{
    public TSTATUS()
    {

    }
    public int ChangeMinute_Costume { get; set; }
    public int ChangeMinute_Seed { get; set; }

    public float GrowRate { get; set; }             // 成長スピード
    public double TapValue { get; set; }            // Tapで増える値
    public double HiryoValue { get; set; }           // 肥料の増える値
    public float StorageMax { get; set; }           // 蓄えられる限界
    public float ReduceRate { get; set; }           // 必要質量割合
    public float PriceRate { get; set; }            // 成長量原子倍率
    public float OhineriRate { get; set; }          // おひねり増加割合

    public List<EITEM> HoldItems { get; set; }      // 所持アイテムリスト

    public RITEM recEquipR1 { get; set; }
    public RITEM recEquipR2 { get; set; }
    public RITEM recEquipR3 { get; set; }
    public RITEM recEquipR4 { get; set; }
    public RITEM recEquipR5 { get; set; }
    public RITEM recEquipR6 { get; set; }

    /// <summary>
    /// HomeItem.SetEquipState compares the ItemCd of E1 to E5 with an item's code to mark that item
    /// as worn. Any of these records may be null.
    /// </summary>
    public EITEM recEquipE1 { get; set; }
    public EITEM recEquipE2 { get; set; }
    public EITEM recEquipE3 { get; set; }
    public EITEM recEquipE4 { get; set; }
    public EITEM recEquipE5 { get; set; }
    public EITEM recEquipE6 { get; set; }

    public List<EUSING> usingItem { get; set; } // 使用中アイテムリスト

    public EHIRYO recEHIRYO { get; set; }
    public ETUTORIAL tutorialState { get; set; }
}
