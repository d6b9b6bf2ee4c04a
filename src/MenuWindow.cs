/*
 * Pauses a match behind an in-match menu. ShowWindow activates the window and stops time.
 * OnButtonClicked then either resumes the match, or asks for confirmation through a message box
 * that answers back to this object. On that box's OK, it resumes time, sets the home menu as the
 * destination and starts a fade.
 */
using UnityEngine;

namespace UI_AssetCreater
{
	/**
	 * 試合中のメニューウィンドウ.
	 * Its buttons ("Resume Button", "Exit Button") send OnButtonClicked to this object (tagged
	 * "UI Root"); the OK/Cancel box answers the same way.
	 */
	public class MenuWindow : MonoBehaviour
	{
		/**
		 * ウィンドウを開いて時間を止める.
		 */
		public void ShowWindow()
		{
			// 開いている間にもう一度止めると、止まった時間を記録してしまい再開できなくなる
			if (gameObject.activeSelf)
			{
				return;
			}
			gameObject.SetActive(true);
			GlobalObjects globalObjects = SceneFlow.GetGlobalObjects();
			if (globalObjects != null)
			{
				globalObjects.StopTime();
			}
		}

		void OnButtonClicked(string buttonName)
		{
			GlobalObjects globalObjects = SceneFlow.GetGlobalObjects();
			if (globalObjects == null)
			{
				return;
			}
			// Any other button name, such as a cancel answer from the box, matches no case, so the
			// menu stays open and time stays stopped.
			switch (buttonName)
			{
			case "Resume Button":
				gameObject.SetActive(false);
				globalObjects.ResumeTime();
				break;
			case "Exit Button":
				// While a message box is already showing, repeated Exit presses open no second
				// box.
				if (globalObjects.CurrentMesage == GlobalObjects.MessageType.Nothing)
				{
					string text = ConstantValues.MessageBox.ExitMatch;
					if (GlobalScript.Instance.matchInfo.missionInfo != null)
					{
						text = ConstantValues.MessageBox.ExitMission;
					}
					// 時間はメニューで止めてあるので、ボックスでは止めない
					globalObjects.ShowMessageBox(GlobalObjects.MessageType.ConfirmOKCancelMessage, text, false, gameObject);
				}
				break;
			case "OK Button":
				// ボックスは時間を戻さないので、戻してからフェードしてホームへ
				gameObject.SetActive(false);
				globalObjects.ResumeTime();
				GlobalScript.Instance.matchInfo.gotoMenu = MatchInfo.GotoMenu.HomeMenu;
				globalObjects.StartFade(false, 0.0f);
				break;
			}
		}
	}
}
