/*
 * Holds one match's settings and results, shared between scenes: the player count, per-player AI,
 * character and anger arrays sized to MaxPlayerNumber, the stage, an optional mission, result
 * scores and a pending menu jump.
 */
using UnityEngine;

public class MatchInfo {

	// プレイヤー数は0-xまで
	public int playerNumber;
	public bool[] playerAI;
	public int[] playersCharactorIndex;
	public bool[] playerAnger;
	public int stageIndex;
	// ミッションのときのステータスは0になることにする。それ以外はNormal
	public MissionInfo missionInfo;
	public Score[] resultScores;
	// 設定されたかのフラグ
	public bool settedFlag;

	public enum GotoMenu
	{
		Nothing,
		ResultMenu,
		HomeMenu,
	}
	public GotoMenu gotoMenu;

	/// <summary>
	/// 初期化
	/// </summary>
	public MatchInfo()
	{
		playerAI = new bool[ConstantValues.MaxPlayerNumber];
		playersCharactorIndex = new int[ConstantValues.MaxPlayerNumber];
		playerAnger = new bool[ConstantValues.MaxPlayerNumber];
	}

	/// <summary>
	/// 変数のリセット
	/// </summary>
	public void Reset(bool withMission)
	{
		// Sets up a single human player; the mission is cleared only when withMission is true.
		settedFlag = true;
		// ゲーム情報（オートの設定とか
		playerNumber = 1;
		playerAI[0] = false;

		// メインボタン押してオプション→競技→記録見るとここでエラー
		if (withMission)
		{
			missionInfo = null;
		}
		gotoMenu = GotoMenu.Nothing;
	}
}
