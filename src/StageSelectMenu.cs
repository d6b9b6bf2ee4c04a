/*
 * Runs the stage-selection screen. The current stage index comes from the scroll panel's clip
 * range, which sets the arrow buttons and the chosen stage. Decide stores the stage, starts a fade
 * and loading display, and blocks further input. Update then waits for the fade to finish before
 * stopping the scene audio and switching to the match scene.
 */
using UnityEngine;

/// <summary>
/// ステージ選択メニュー
/// </summary>
public class StageSelectMenu : MonoBehaviour
{
	public HomeMenu homeMenu;
	public UIPanel mainPanel;
	public UIScrollBar scrollBar;
	public GameObject leftButtonObject;
	public GameObject rightButtonObject;

	private EffectUI effectUI = null;
	/// <summary>
	/// Once set, button input is ignored and Update waits for the fade before switching scenes.
	/// </summary>
	private bool gotoMatchFlag = false;

	// Use this for initialization
	void Start()
	{
		GlobalScript.Instance.sceneFlow.CheckGlobalScript(false, false, false);
		GlobalObjects globalObjects = SceneFlow.GetGlobalObjects();
		if (globalObjects != null)
		{
			this.effectUI = globalObjects.GetEffectUI();
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (this.gotoMatchFlag)
		{
			// Without an EffectUI the scene never switches, because the switch waits for
			// finishFlag.
			if (this.effectUI != null && this.effectUI.finishFlag)
			{
				GameObject root = GlobalScript.GetMySceneRoot(this.gameObject);
				if (root != null && root.audio != null)
				{
					root.audio.Stop();
				}

				// シーン遷移
				GlobalScript.Instance.sceneFlow.GoTo(SceneFlow.State.GameMatch);
			}
		}

		// 左右矢印ボタンの表示調整
		int index = (int)(this.mainPanel.clipRange.x + this.mainPanel.clipRange.z * 0.5f) / (int)this.mainPanel.clipRange.z;
		// Index 0 shows only the left arrow, 2 or more only the right arrow, anything else both.
		if (index <=0)
		{
			this.leftButtonObject.SetActive(true);
			this.rightButtonObject.SetActive(false);
		}
		else if(index>=2)
		{
			this.leftButtonObject.SetActive(false);
			this.rightButtonObject.SetActive(true);
		}
		else
		{
			this.leftButtonObject.SetActive(true);
			this.rightButtonObject.SetActive(true);
		}
	}

	/// <summary>
	/// ボタンが押された通知
	/// </summary>
	private void OnButtonClicked(string buttonName)
	{
		if (this.homeMenu == null)
		{
			return;
		}

		// すでに遷移開始している
		if (this.gotoMatchFlag)
		{
			return;
		}
		switch (buttonName)
		{
		case "Back Button":
			this.homeMenu.GoBack();
			break;

		case "Decide Button":
			// 決定ボタンを押したので、ステージをセット
			if (this.mainPanel)
			{
				GlobalScript.Instance.matchInfo.stageIndex = (int)(this.mainPanel.clipRange.x + this.mainPanel.clipRange.z * 0.5f) / (int)this.mainPanel.clipRange.z;
				// Keeps the stored stage within 0 to 2.
				GlobalScript.Instance.matchInfo.stageIndex = Mathf.Clamp(GlobalScript.Instance.matchInfo.stageIndex, 0, 2);
			}

			// ゲームシーンへ
			this.gotoMatchFlag = true;
			this.homeMenu.gotoFlag = true;
			if (this.effectUI != null)
			{
				this.effectUI.StartFade(false, 0.0f);
				this.effectUI.SetNowLoading(true);
			}
			break;

		case "Left Button":
			// 左へ移動
			if (this.mainPanel)
			{
				GlobalScript.Instance.matchInfo.stageIndex = (int)(this.mainPanel.clipRange.x + this.mainPanel.clipRange.z * 0.5f) / (int)this.mainPanel.clipRange.z;
				// Left moves up one page and wraps past the last stage to 0. Right moves down one
				// page and wraps below 0 to 2.
				GlobalScript.Instance.matchInfo.stageIndex++;
				if (GlobalScript.Instance.matchInfo.stageIndex >= ConstantValues.StageNumber)
				{
					GlobalScript.Instance.matchInfo.stageIndex = 0;
				}
				GlobalScript.Instance.matchInfo.stageIndex = GlobalScript.Instance.matchInfo.stageIndex % ConstantValues.StageNumber;

				GlobalScript.Instance.matchInfo.stageIndex = Mathf.Clamp(GlobalScript.Instance.matchInfo.stageIndex, 0, 2);

				SpringPanel springPanel = this.mainPanel.GetComponent<SpringPanel>();
				if (springPanel)
				{
					Vector3 target = this.mainPanel.transform.localPosition;
					// SpringPanel moves the panel to minus index times page width, so that page
					// ends up inside the clip range.
					target.x = -GlobalScript.Instance.matchInfo.stageIndex * this.mainPanel.clipRange.z;
					springPanel.target = target;
					springPanel.enabled = true;
				}
			}
			break;

		case "Right Button":
			// 右へ移動
			if (this.mainPanel)
			{
				GlobalScript.Instance.matchInfo.stageIndex = (int)(this.mainPanel.clipRange.x + this.mainPanel.clipRange.z * 0.5f) / (int)this.mainPanel.clipRange.z;
				GlobalScript.Instance.matchInfo.stageIndex--;
				if (GlobalScript.Instance.matchInfo.stageIndex < 0)
				{
					GlobalScript.Instance.matchInfo.stageIndex = 2;
				}
				GlobalScript.Instance.matchInfo.stageIndex = Mathf.Clamp(GlobalScript.Instance.matchInfo.stageIndex, 0, 2);

				SpringPanel springPanel = this.mainPanel.GetComponent<SpringPanel>();
				if (springPanel)
				{
					Vector3 target = this.mainPanel.transform.localPosition;
					target.x = -GlobalScript.Instance.matchInfo.stageIndex * this.mainPanel.clipRange.z;
					springPanel.target = target;
					springPanel.enabled = true;
				}
			}
			break;
		}
	}
}
