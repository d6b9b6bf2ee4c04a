/*
 * Handles the versus-type menu buttons. vsAI and Watch set whether player one is AI-controlled,
 * call Reset(2) on the player-one menu, and move on to it.
 */
using UnityEngine;

/// <summary>
/// VSタイプ選択
/// </summary>
public class VSSelectMenu : MonoBehaviour
{
	public HomeMenu homeMenu;
	public GameObject P1SelectObject;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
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

		// Without the player-one menu, no button is handled at all, Back included.
		if (this.P1SelectObject == null)
		{
			return;
		}
		P1SelectMenu p1SelectMenu = this.P1SelectObject.GetComponent<P1SelectMenu>();
		if (p1SelectMenu == null)
		{
			return;
		}

		switch (buttonName)
		{
		case "Back Button":
			this.homeMenu.GoBack();
			break;

		case "vsAI Button":		// AI対戦ボタンが押されたので
			GlobalScript.Instance.matchInfo.playerAI[0] = false;
			p1SelectMenu.Reset(2);
			this.homeMenu.GoNext(HomeMenu.MenuType.P1Select);
			break;
		
		case "Watch Button":	// ウォッチボタンが押された
			GlobalScript.Instance.matchInfo.playerAI[0] = true;
			p1SelectMenu.Reset(2);
			this.homeMenu.GoNext(HomeMenu.MenuType.P1Select);
			break;

		case "Network Button":	// ネットワークボタンが押された
			// No action for this button.
			break;
		}
	}
}
