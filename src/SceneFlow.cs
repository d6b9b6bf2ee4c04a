/*
 * Tracks the current and previous scene and sub-part, and loads scenes by their enum name. GoTo
 * and AddGoTo record the previous state before loading, which lets GoBack return to it. Every
 * transition first runs CheckGlobalScript. That check requests the GlobalObjects scene once and,
 * once the scene exists, marks it to survive full scene loads.
 */
using UnityEngine;

/// <summary>
/// シーンの進め方を司る
/// </summary>
public class SceneFlow {
	/// <summary>
	/// シーンのマニフェスト
	/// 基本的な表示や挙動はこのシーンが担う
	/// </summary>
	public enum State {
		First,
		LogoScreen,
		Title,
		GameMatch,
		GameResult,
		HomeMenu,
	}

	/// <summary>
	/// サブシーンパーツ
	/// 挙動の処理は、本シーンの完結度やゲームの状態に依存する
	/// オプション画面等での頻度が高いものはシーンを分けない
	/// </summary>
	public enum ScenePart {
		Main,
		GameMatchUI,
		GameConfig,
	}

    public SceneFlow() {
		Status = State.First;
		Part = ScenePart.Main;
		PreStatus = Status;
		PrePart = Part;
		creatingFlag = false;
    }

    /// <summary> シーン状態 </summary>
    public State Status { get; set; }
    /// <summary> 前のシーン状態 </summary>
    public State PreStatus { get; set; }
    public ScenePart Part { get; set; }
    public ScenePart PrePart { get; set; }

    /// <summary> シーン遷移処理 </summary>
    /// <param name="targetState">シーン名</param>
    public void GoTo(State targetState) {
		CheckGlobalScript();
		string loadSceneName = string.Empty;
        PreStatus = Status;
        PrePart = Part;
        Status = targetState;
        Part = ScenePart.Main;
        // Scene names must match enum names exactly, e.g. State.Title loads the "Title" scene.
        loadSceneName = Status.ToString();
        Application.LoadLevel(loadSceneName);
    }

    /// <summary> シーン遷移処理(追加) </summary>
    /// <param name="targetState">シーン名</param>
    public void AddGoTo(State targetState) {
		CheckGlobalScript();
		string loadSceneName = string.Empty;
        PreStatus = Status;
        PrePart = Part;
        Status = targetState;
        Part = ScenePart.Main;
        loadSceneName = Status.ToString();
        Application.LoadLevelAdditive(loadSceneName);
    }

    /// <summary> シーンパート遷移処理(追加) </summary>
    /// <param name="targetPart">シーンパート名</param>
    public void AddPart(ScenePart targetPart) {
		CheckGlobalScript();
        // Only GameConfig is handled, and any other part changes nothing. GoBackPart only restores
        // Part and does not unload the additive scene.
        switch (targetPart) {
            case ScenePart.GameConfig:
                PrePart = Part;
                Part = ScenePart.GameConfig;
                Application.LoadLevelAdditive("GameConfig");
                break;
        }
    }

    /// <summary> 一つ前のシーンに戻る </summary>
    public void GoBack() {
        // GoTo overwrites PreStatus with the current state, so two GoBack calls in a row toggle
        // between the same two scenes.
        GoTo(PreStatus);
    }

    /// <summary> 一つ前のシーンパートに戻る </summary>
    public void GoBackPart() {
        Part = PrePart;
    }


    /// <summary> GlobalScript のチェック </summary>
    public void CheckGlobalScript(bool backFlag, bool configFlag, bool replayFlag) {
        CheckGlobalScript();
    }

    /// <summary> GlobalScript もしくは GameObject が生成されているかのチェック </summary>
    public void CheckGlobalScript() {
        GameObject global = GameObject.Find("GlobalObjects");
        if (global == null) {
            // An additive load completes later, so Find keeps returning null for some calls; the
            // flag stops repeated load requests and is not cleared here.
            if (creatingFlag == false) {
                creatingFlag = true;
                Application.LoadLevelAdditive("GlobalObjects");
            }
        } else {
            // Keeps the GlobalObjects root alive across the non-additive LoadLevel in GoTo.
            Object.DontDestroyOnLoad(global);
        }
    }

    /// <summary> Scene を跨いで保持される GlobalScript のポインタ </summary>
    public static GlobalObjects GetGlobalObjects() {
        GameObject global = GameObject.Find("GlobalObjects");
        // Returns null until the GlobalObjects scene has loaded; First polls this every frame
        // before moving on to the logo screen.
        if (global == null) {
            return null;
        }

        return global.GetComponent<GlobalObjects>();
    }



	private bool creatingFlag = false;

}
