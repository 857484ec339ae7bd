/*
 * Database row naming a scenario, keyed by SenarioCd, with its number.
 */
using UnityEngine;

public class RSENARIO_LIST
{
    public RSENARIO_LIST()
    {
    }
    [EasySQLiteManager.PrimaryKey]
    public int SenarioCd { get; set; }
    public string SenarioNm { get; set; }
    public int SenarioNo { get; set; }
}
