/*
 * Database row keyed by Level, holding an Exp value plus ATK, SPD and RATE figures for that level.
 */
using UnityEngine;

public class REXP
{
    public REXP()
    {
    }

    [EasySQLiteManager.PrimaryKey]
    public int Level { get; set; }
    public long Exp { get; set; }
    public long ATK { get; set; }
    public long SPD { get; set; }
    public long RATE { get; set; }
}
