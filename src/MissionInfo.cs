/*
 * Holds one mission's settings and result fields as public values with defaults; nothing here
 * reads or checks them.
 */
using UnityEngine;

public class MissionInfo
{
    public int id;
    public string description = string.Empty;
    public int difficulty = 1;
    public bool cleared = false;
    public int ticket = 1;
    public int frameNumber = 1;
    public bool oneShotOnly = true;
    public bool lastFrameEnable = false;
    public bool oneShotReset = false;
    public bool lastThrow = false;
    /// <summary>
    /// enemyIndex, clearCheckID and blocks default to -1.
    /// </summary>
    public int enemyIndex = -1;

    // 倒したピン数
    public int fallPins;

    // ピンを倒せばいい
    public bool falledClear = true;

    // セーブ時チェック番号
    public int clearCheckID = -1;

    // チェック結果を評価する
    public int clearPins;

    // 韓国用
    public int coin = 0;
    public int overPoints;

    public bool scoreBoard = false;

    public int blocks = -1;
}
