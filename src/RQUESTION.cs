/*
 * Database row for one question keyed by QuestionCd, holding its text, a selection count and five
 * numbered choices, each with an ability kind and amount.
 */
using UnityEngine;

public class RQUESTION
{
    public RQUESTION()
    {
    }

    [EasySQLiteManager.PrimaryKey]
    public int QuestionCd { get; set; }
    public long QuestionNo { get; set; }
    public string Naiyo { get; set; }
    public int SelectionCnt { get; set; }
    public string Selection1 { get; set; }
    /// <summary>
    /// Ability kind and amount paired with Selection1; slots 2 to 5 follow the same pattern.
    /// </summary>
    public int AbilityKbn1 { get; set; }
    public int Ability1 { get; set; }
    public string Selection2 { get; set; }
    public int AbilityKbn2 { get; set; }
    public int Ability2 { get; set; }
    public string Selection3 { get; set; }
    public int AbilityKbn3 { get; set; }
    public int Ability3 { get; set; }
    public string Selection4 { get; set; }
    public int AbilityKbn4 { get; set; }
    public int Ability4 { get; set; }
    public string Selection5 { get; set; }
    public int AbilityKbn5 { get; set; }
    public int Ability5 { get; set; }
}
