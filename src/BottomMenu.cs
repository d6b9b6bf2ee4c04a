using UnityEngine;

/// <summary>
/// Bottom tabs of the home menu: marks the current tab and remembers it for the next run.
/// </summary>
public class BottomMenu : MonoBehaviour
{
	// タブのボタン (HomeMenu.TopMenuType の順)
	public GameObject[] buttons;

	// 現在のタブを切り替える
	public void ChangeActive(HomeMenu.TopMenuType topMenuType)
	{
		int index = (int)topMenuType;
		for(int i = 0; i < buttons.Length; i++) {
			if(buttons[i] == null) { continue; }
			UISprite sprite = buttons[i].GetComponentInChildren<UISprite>();
			if(sprite != null) {
				sprite.color = (i == index) ? Color.white : Color.gray;
			}
		}

		// 選択したタブを保存する (HomeMenu.Start が読む)
		GlobalScript.Instance.SelectionHomeIndex = index;
	}
}
