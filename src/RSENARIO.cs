/*
 * Database row for one line of scenario text, keyed by SenarioCd, with its sequence, story,
 * character, background and action codes.
 */
using UnityEngine;

public class RSENARIO
{
    public RSENARIO()
    {
    }
    [EasySQLiteManager.PrimaryKey]
    public int SenarioCd { get; set; }
    public int SeqNo { get; set; }
    public int SenarioKbn { get; set; }
    public int StoryNo { get; set; }
    public int CharaCd { get; set; }
    public string Naiyo { get; set; }
    public int BackKbn { get; set; }
    public int ActionKbn { get; set; }
}
