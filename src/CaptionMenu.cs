using UnityEngine;

/// <summary>
/// Caption bar of the home menu: the caption text and the back button.
/// </summary>
public class CaptionMenu : MonoBehaviour
{
	public UILabel captionLabel;
	public GameObject backButton;

	// キャプションを変更する
	public void ChangeLabel(string text)
	{
		if(captionLabel != null) {
			captionLabel.text = text;
		}
	}

	// 戻るボタンの表示を切り替える
	public void ChangeBackLabel(bool flag)
	{
		if(backButton != null && backButton.activeSelf != flag) {
			backButton.SetActive(flag);
		}
	}
}
