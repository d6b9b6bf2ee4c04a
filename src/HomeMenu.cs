/*
 * Drives the home screen. Start activates every submenu once, and on the second Update they are
 * all turned off again, the match info is reset, and the top menu stored in SelectionHomeIndex is
 * opened through the same button path the player uses. GoNext and GoBack only record a request in
 * reserveMenu and the backMemory stack. UpdateMenu then makes the switch over two frames: it turns
 * on the new menu, and on a later frame it turns off the old one. Until that finishes,
 * changingFlag, like the public gotoFlag, blocks further buttons and navigation.
 */
using UnityEngine;
using System.Collections;

public class HomeMenu : MonoBehaviour
{
	public BottomMenu bottomMenu;
	public CaptionMenu captionMenu;
	public P1SelectMenu p1SelectMenu;
	public VSSelectMenu vsSelectMenu;
	public MissionMenu missionMenu;
	public CharactorMenu charactorMenu;
	public ShopMenu shopMenu;
	public BuyMenu buyMenu;
	public OtherMenu otherMenu;
	public StageSelectMenu stageSelectMenu;
	public CharactorSelect charactorSelect;

	[HideInInspector] public bool selfMenuBackFlag;

	public enum MenuType
	{
		Nothing,
		P1Select,
		VSSelect,
		Mission,
		Charactor,
		Shop,
		Other,
		CharactorSelect,
		StageSelect,
	};

	// Use this for initialization
	void Start ()
	{
		// ADを終了させる
		AdvertisementHandler.HideAds();

		GlobalScript.Instance.sceneFlow.CheckGlobalScript();

		if(audio) {
			audio.mute = !GlobalScript.Instance.IsMusic;
			if(GlobalScript.Instance.IsMusic) {
				audio.Play ();
			}
		}
		ButtonSuport.SetSEVolume(GlobalScript.Instance.IsSound ? 1 : 0);

		// Transfer Object を永続化する
		GameObject obj = GameObject.Find ("/Transfer Objects");
		if(obj != null) {
			// The object survives later scene loads, which is why the paths back to Title destroy
			// it explicitly.
			DontDestroyOnLoad(obj);
		}

		// 溜まるまで無効にする
		if(SceneFlow.GetGlobalObjects()) {
			SceneFlow.GetGlobalObjects().StartFade(true, 0.4f);
			SceneFlow.GetGlobalObjects().ForceBlack();
		}

		// 一度すべてのメニューをアクティベートする
		if(p1SelectMenu != null) { p1SelectMenu.gameObject.SetActive(true); }
		if(vsSelectMenu != null) { vsSelectMenu.gameObject.SetActive(true); }
		if(missionMenu != null) { missionMenu.gameObject.SetActive(true); }
		if(charactorMenu != null) { charactorMenu.gameObject.SetActive(true); }
		if(shopMenu != null) { shopMenu.gameObject.SetActive(true); }
		if(buyMenu != null) { buyMenu.gameObject.SetActive(true); }
		if(stageSelectMenu != null) { stageSelectMenu.gameObject.SetActive(true); }
		if(otherMenu != null) { otherMenu.gameObject.SetActive(true); }

		// 保存しておいた前回選択メニュー
		switch(GlobalScript.Instance.SelectionHomeIndex) {
		// Any stored index outside 1–5 falls back to the single-player menu.
		default:
		case 0: currentTopMenu = TopMenuType.P1Select; break;
		case 1: currentTopMenu = TopMenuType.VSSelect; break;
		case 2: currentTopMenu = TopMenuType.Mission; break;
		case 3: currentTopMenu = TopMenuType.Charactor; break;
		case 4: currentTopMenu = TopMenuType.Shop; break;
		case 5: currentTopMenu = TopMenuType.Other; break;
		}
		bottomMenu.ChangeActive(currentTopMenu);
	}

	// Update is called once per frame
	int initCount;
	void Update () {
		// Post-increment means this is false on the first frame (0) and true on the second (1),
		// giving every submenu one active frame before they are turned off.
		if(initCount ++ == 1) {
			// 一度すべてのメニューのアクティベートを外す
			if(p1SelectMenu != null) { p1SelectMenu.gameObject.SetActive(false); }
			if(vsSelectMenu != null) { vsSelectMenu.gameObject.SetActive(false); }
			if(missionMenu != null) { missionMenu.gameObject.SetActive(false); }
			if(charactorMenu != null) { charactorMenu.gameObject.SetActive(false); }
			if(shopMenu != null) { shopMenu.gameObject.SetActive(false); }
			if(buyMenu != null) { buyMenu.gameObject.SetActive(false); }
			if(stageSelectMenu != null) { stageSelectMenu.gameObject.SetActive(false); }
			if(otherMenu != null) { otherMenu.gameObject.SetActive(false); }

			// マッチング情報を初期化する
			GlobalScript.Instance.matchInfo.settedFlag = true;
			GlobalScript.Instance.matchInfo.playerNumber = 1;
			GlobalScript.Instance.matchInfo.playerAI[0] = false;
			GlobalScript.Instance.matchInfo.missionInfo = null;

			// ボトムメニュー切り替え
			bottomMenu.ChangeActive(currentTopMenu);

			// Opening the remembered menu through OnButtonClicked runs the same resets and stack
			// clearing that a real button press would.
			switch(currentTopMenu) {
			case TopMenuType.P1Select:
				OnButtonClicked("P1 Button");
				break;
			case TopMenuType.VSSelect:
				OnButtonClicked("VS Button");
				break;
			case TopMenuType.Mission:
				OnButtonClicked("Mission Button");
				break;
			case TopMenuType.Charactor:
				OnButtonClicked("Charactor Button");
				break;
			case TopMenuType.Shop:
				OnButtonClicked("Shop Button");
				break;
			case TopMenuType.Other:
				OnButtonClicked("Other Button");
				break;
			}
		}

		UpdateMenu();
	}

	// メニューを切り替える
	ArrayList backMemory = new ArrayList();
	/// <summary>
	/// A request made during a switch or a scene change is dropped rather than queued. Otherwise
	/// the target is pushed onto backMemory, whose top is always the menu being shown or about to
	/// be shown.
	/// </summary>
	public void GoNext(MenuType nextMenu)
	{
		if(changingFlag == true || gotoFlag == true) {
			return;
		}

		reserveMenu = nextMenu;
		changingFlag = true;
		backMemory.Add(nextMenu);
	}

	// 一つ前のメニューに戻す
	public void GoBack()
	{
		if(changingFlag == true || gotoFlag == true) {
			return;
		}

		// Example: with a stack of [Mission, StageSelect], the request becomes Mission and the
		// stack becomes [Mission]. With a stack of [Mission], the count is below 2, so the scene
		// goes to Title instead.
		if(backMemory.Count < 2) {
			// メモリ上にメニューが存在しない場合はタイトルに戻る
			Resources.UnloadUnusedAssets();
			GlobalScript.Instance.sceneFlow.GoTo(SceneFlow.State.Title);
			GameObject obj = GameObject.Find ("/Transfer Objects");
			if(obj != null) {
				Destroy(obj);
			}
		}
		else {
			reserveMenu = (MenuType)backMemory[backMemory.Count - 2];
			changingFlag = true;
			backMemory.RemoveAt(backMemory.Count - 1);	// 現在のメモリは削除する

			switch(reserveMenu) {
			case MenuType.P1Select: p1SelectMenu.BackLast();		break;	// 戻る際はペレットチェンジを強制無効
			}
		}
	}

	// 戻れるかどうかで画面表示を更新する
	void UpdateBackMenu()
	{
		bool backFlag = false;
		// The back label shows either when a submenu says it can step back inside itself or when
		// there is a previous menu on the stack.
		if(selfMenuBackFlag == true) {
			backFlag = true;			
		}
		else if(backMemory.Count >= 2) {
			backFlag = true;
		}

		if(captionMenu != null) {
			captionMenu.ChangeBackLabel(backFlag);
		}
	}

	// コスチュームチェンジアニメーションを確実に停止する
	void CostumeChangeAnimationStop()
	{
		// カメラ
		GameObject obj = GameObject.Find ("Cameras");
		SplitCamera mainCameraScript = null;
		mainCameraScript = obj.GetComponent<SplitCamera>();
		if(mainCameraScript) {
			mainCameraScript.Stop();
		}
		// エフェクト
		obj = GameObject.Find ("CharactorEffect/CostumeChange");
		ParticleSystem particle = null;
		if(obj) {
			particle = obj.GetComponent<ParticleSystem>();
		}
		if(particle) {
			particle.Stop();
		}
	}

	// ButtonSupportから値が来た
	void OnButtonClicked (string buttonName)
	{
		// Buttons are ignored until the menu references are set, and also while a switch or a
		// scene change is in progress.
		if(p1SelectMenu == null || buttonName == null) { return;}
		if(changingFlag == true || gotoFlag == true) {
			return;	// 前の画面切り替え中かロードに遷移している場合は何もよみこまない
		}

		bool changeFlag = false;

		switch (buttonName)
		{
		case "Top Button":
			Resources.UnloadUnusedAssets();
			GlobalScript.Instance.sceneFlow.GoTo(SceneFlow.State.Title);
			GameObject obj = GameObject.Find ("/Transfer Objects");
			if(obj != null) {
				Destroy(obj);
			}
			break;

		case "P1 Button":
			// Pressing this while the single-player menu is already current does nothing, not even
			// a reset.
			if(currentMenu == MenuType.P1Select) { break;}
			currentTopMenu = TopMenuType.P1Select;
			bottomMenu.ChangeActive (currentTopMenu);
			GlobalScript.Instance.matchInfo.settedFlag = true;
			GlobalScript.Instance.matchInfo.playerNumber = 1;
			GlobalScript.Instance.matchInfo.playerAI[0] = false;	// デモプレイからの帰還対応にて必要
			GlobalScript.Instance.matchInfo.missionInfo = null;
			CostumeChangeAnimationStop();
			p1SelectMenu.Reset(1);
			// Each top-level button clears the stack before pushing, so the chosen menu becomes
			// the single root, and GoBack from it leads to Title.
			backMemory.Clear();
			GoNext(MenuType.P1Select);
			break;

		case "VS Button":
			currentTopMenu = TopMenuType.VSSelect;
			bottomMenu.ChangeActive (currentTopMenu);
			GlobalScript.Instance.matchInfo.settedFlag = true;
			GlobalScript.Instance.matchInfo.playerNumber = 2;
			// The versus setup uses two players and makes the second one AI.
			GlobalScript.Instance.matchInfo.playerAI[1] = true;
			GlobalScript.Instance.matchInfo.missionInfo = null;
			CostumeChangeAnimationStop();
			backMemory.Clear();
			GoNext(MenuType.VSSelect);
			break;

		case "Mission Button":
			currentTopMenu = TopMenuType.Mission;
			bottomMenu.ChangeActive (currentTopMenu);
			GlobalScript.Instance.matchInfo.settedFlag = true;
			GlobalScript.Instance.matchInfo.playerNumber = 1;
			GlobalScript.Instance.matchInfo.playerAI[0] = false;	// デモプレイからの帰還対応にて必要
			GlobalScript.Instance.matchInfo.missionInfo = null;
			CostumeChangeAnimationStop();
			missionMenu.Reset();
			backMemory.Clear();
			GoNext(MenuType.Mission);
			break;

		case "Charactor Button":
			// charactorMenu.Reset is told whether the player arrived from another top menu or
			// pressed the character tab again.
			if(currentTopMenu != TopMenuType.Charactor) { changeFlag = true;}
			currentTopMenu = TopMenuType.Charactor;
			bottomMenu.ChangeActive (currentTopMenu);
			CostumeChangeAnimationStop();
			charactorMenu.Reset(changeFlag);
			backMemory.Clear();
			GoNext(MenuType.Charactor);
			break;

		case "Shop Button":
			currentTopMenu = TopMenuType.Shop;
			bottomMenu.ChangeActive (currentTopMenu);
			CostumeChangeAnimationStop();
			shopMenu.Reset();
			backMemory.Clear();
			GoNext(MenuType.Shop);
			break;

		case "Other Button":
			currentTopMenu = TopMenuType.Other;
			bottomMenu.ChangeActive (currentTopMenu);
			CostumeChangeAnimationStop();		// コスチュームチェンジが発生してるかもしれないので強制停止
			otherMenu.Reset();
			backMemory.Clear();
			GoNext(MenuType.Other);
			break;
		}
	}

	// キャプションを変更する
	public void ChangeCaption(string text)
	{
		if(captionMenu != null) {
			captionMenu.ChangeLabel(text);
		}
	}

	// メニュー更新
	public enum TopMenuType
	{
		P1Select,
		VSSelect,
		Mission,
		Charactor,
		Shop,
		Other,
	};
	/// <summary>
	/// currentMenu and reserveMenu both start at Nothing, so UpdateMenu does nothing until the
	/// first GoNext.
	/// </summary>
	TopMenuType currentTopMenu;
	MenuType currentMenu;	// 現在処理しているメニュー
	MenuType reserveMenu;	// 次に変えようとしているメニュー
	[HideInInspector] public bool gotoFlag;
	bool changingFlag;
	void UpdateMenu()
	{
		ButtonSuport.SetSEVolume(GlobalScript.Instance.IsSound ? 1 : 0);

		// 切り替え中の場合
		bool actFlag = false;
		// First frame of a switch: the target is activated and the method returns. A later frame
		// sees it already active, hides the previous menu and commits currentMenu. changingFlag is
		// not cleared in between, so input stays blocked until the commit.
		if(currentMenu != reserveMenu) {
			// 次のメニューに切り替えて…
			GameObject obj = null;
			switch(reserveMenu) {
			case MenuType.P1Select:
				obj = p1SelectMenu.gameObject;
				break;
			case MenuType.VSSelect:
				obj = vsSelectMenu.gameObject;
				ChangeCaption("对战游戏\0");
				if(charactorSelect != null)
				charactorSelect.ModelHide();
				break;
			case MenuType.Mission:
				obj = missionMenu.gameObject;
				ChangeCaption("任务选择\0\0\0");
				if(charactorSelect != null)
				charactorSelect.ModelHide();
				break;
			case MenuType.Charactor:
				obj = charactorMenu.gameObject;
				ChangeCaption("角色\0\0\0\0");
				break;
			case MenuType.Shop:
				obj = shopMenu.gameObject;
				ChangeCaption("商店\0\0");
				if(charactorSelect != null)
				charactorSelect.ModelHide();
				break;
			case MenuType.StageSelect:
				obj = stageSelectMenu.gameObject;
				ChangeCaption("舞台选择\0\0\0\0");
				if(charactorSelect != null)
				charactorSelect.ModelHide();
				break;
			case MenuType.Other:
				obj = otherMenu.gameObject;
				ChangeCaption("其他\0");
				if(charactorSelect != null)
				charactorSelect.ModelHide();
				break;
			}

			if(obj != null) {
				if(obj.activeSelf == false) {
					obj.SetActive(true);
				}
				else {
					actFlag = true;
				}
			}
			// The early return also happens when reserveMenu has no case above, because obj is
			// then null.
			if(actFlag == false) {
				return;
			}

			// …現在のメニューの表示を消す
			obj = null;
			switch(currentMenu) {
			case MenuType.P1Select:					obj = p1SelectMenu.gameObject;				break;
			case MenuType.VSSelect:					obj = vsSelectMenu.gameObject;				break;
			case MenuType.Mission:					obj = missionMenu.gameObject;				break;
			case MenuType.Charactor:				obj = charactorMenu.gameObject;				break;
			case MenuType.Shop:						obj = shopMenu.gameObject;					break;
			case MenuType.StageSelect:				obj = stageSelectMenu.gameObject;			break;
			case MenuType.Other:					obj = otherMenu.gameObject;					break;
			}
			if(obj != null && obj.activeSelf == true) {
				obj.SetActive(false);
			}

			currentMenu = reserveMenu;
		}

		UpdateBackMenu ();

		// 切り替え中ではない
		changingFlag = false;
	}
}
