/*
 * Database row of settings keyed by SettingCd, holding the company, help and Android app list
 * URLs.
 */
using UnityEngine;

public class RSETTING
{
    public RSETTING()
    {
    }
    [EasySQLiteManager.PrimaryKey]
    public int SettingCd { get; set; }
    public string CompanyUrl { get; set; }
    public string HelpUrl { get; set; }
    public string AppListUrl_Android { get; set; }
}
