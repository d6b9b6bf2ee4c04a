/*
 * Lets each player in turn, from index 0 up to playerNumber minus one, choose a character for the
 * match. Left, Right and swipes start a slide animation in Update. Its middle step changes
 * selectCharactorIndex and reloads the model through charactorSelect. Decide stores the choice in
 * GlobalScript.Instance.matchInfo and moves to the next player, or after the last one to stage
 * selection. A human player can pick only characters whose serial appears among the Charactor-type
 * gears in personalInfo, while an AI player other than index 0 may pick any of
 * ConstantValues.CharactorNumber.
 */
using UnityEngine;

public class P1SelectMenu : MonoBehaviour
{
	public HomeMenu homeMenu;
	
	public UILabel captionLabel;
	public CharactorSelect charactorSelect;
	public UISlider powerSlider;
	public UISlider spinSlider;
	public UISlider controlSlider;
	public UISlider loveSlider;
	public GameObject leftButtonObject;
	public GameObject rightButtonObject;
	
	[HideInInspector] public int playerNumber;
	/// <summary>
	/// Index of the player now choosing; Decide raises it and Back lowers it.
	/// </summary>
	int selectPlayerIndex;
	int selectCharactorIndex;
	GameObject playersObject;
	/// <summary>
	/// Slide state: 0 is idle. States 1 to 3 slide the model left, swap in the next character and
	/// bring it back in from the right. States 11 to 13 do the same to the right with the previous
	/// character.
	/// </summary>
	int selectCondition;
	/// <summary>
	/// Number of characters the current player may pick; the arrows and swipes work only when it is
	/// at least two.
	/// </summary>
	int selectableNumber;
	
	public void Reset(int number)
	{
		playerNumber = number;
		selectPlayerIndex = 0;
		selectCharactorIndex = GlobalScript.Instance.SelectionCharactorIndex;
		// Starting one below the stored index makes NextCharactorIndex test the stored index
		// itself first, so a still-usable earlier choice is kept: a stored 2 becomes 1 here, then
		// 2 again if it is owned.
		selectCharactorIndex--;
		NextCharactorIndex();
		if(charactorSelect != null){
			charactorSelect.ModelShow();
		}
		if(playersObject != null){
			playersObject.SetActive(false);
		}
		charactorSelect.TransferRemoveRange(0, 3);
		SelectChange(true);
		charactorSelect.transform.localPosition = Vector3.zero;
		selectCondition = 0;
		selectableNumber = 0;
		foreach(GearsInfo gears in GlobalScript.Instance.personalInfo.gearsList){
			if(gears == null)continue;
			if(gears.itemInfo.goodsType != GoodsInfo.GoodsType.Charactor)continue;
			selectableNumber++;
		}
		if(GlobalScript.Instance.matchInfo.playerAI[selectPlayerIndex] && selectPlayerIndex != 0)
			selectableNumber = ConstantValues.CharactorNumber;
	}

	public void ArrawChange()
	{
		selectableNumber = 0;
		foreach(GearsInfo gears in GlobalScript.Instance.personalInfo.gearsList){
			if(gears == null)continue;
			if(gears.itemInfo.goodsType != GoodsInfo.GoodsType.Charactor)continue;
			selectableNumber++;
		}
		if(GlobalScript.Instance.matchInfo.playerAI[selectPlayerIndex] && selectPlayerIndex != 0)
			selectableNumber = ConstantValues.CharactorNumber;
		if(selectableNumber > 1){
			leftButtonObject.SetActive(true);
			rightButtonObject.SetActive(true);
		}
		else{
			leftButtonObject.SetActive(false);
			rightButtonObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Restores the current player's stored character without reloading the model and drops the
	/// transfer entries of all later players. With playerNumber 3 and index 0, the call passes 1
	/// and 2, the number of later players.
	/// </summary>
	public void BackLast()
	{
		if(selectPlayerIndex >= 0){
			selectCharactorIndex = GlobalScript.Instance.matchInfo.playersCharactorIndex[selectPlayerIndex];
		}
		if(charactorSelect != null){
			charactorSelect.ModelShow();
		}
		if(playersObject != null){
			playersObject.SetActive(false);
		}
		if(charactorSelect != null){
			charactorSelect.TransferToCurrent(selectPlayerIndex);
			charactorSelect.TransferRemoveRange(selectPlayerIndex + 1, playerNumber - (selectPlayerIndex + 1));
		}
		SelectChange(false);
	}

	void Start()
	{
		playersObject = GameObject.Find("/Transfer Objects/Players");
		Reset(1);
	}

	void Update()
	{
		if(charactorSelect && charactorSelect.GetCurrentPlayerScript()){
			PlayerScript currentPlayerScript = charactorSelect.GetCurrentPlayerScript();
			if(powerSlider)
					powerSlider.sliderValue = currentPlayerScript.charactorInfo.power / 1000.0f;
			if(spinSlider)
					spinSlider.sliderValue = currentPlayerScript.charactorInfo.spin / 1000.0f;
			if(controlSlider)
					controlSlider.sliderValue = currentPlayerScript.charactorInfo.technique / 1000.0f;
			if(loveSlider)
					loveSlider.sliderValue = currentPlayerScript.charactorInfo.love / 1000.0f;
			if(selectableNumber >= 2){
				// A positive swipeFlag is handled as the Right button and a negative one as Left;
				// during a slide these presses do nothing, because selectCondition is not 0.
				if(charactorSelect.swipeFlag > 0){
					OnButtonClicked("Right Button");
				}
				else if(charactorSelect.swipeFlag < 0){
					OnButtonClicked("Left Button");
				}
			}
			
			Vector3 pos = charactorSelect.transform.localPosition;
			switch(selectCondition){
			default:
				break;
			case 1:
				// The model moves 1.5 units per 0.22 seconds, about 0.11 per frame at 60 frames
				// per second, so each half of the slide lasts roughly 0.22 seconds.
				pos.x -= 1.5f * Time.deltaTime / 0.22f;
				if(pos.x <= -1.5f){
					// Once the model is past the left edge, it jumps to the right edge, ready to
					// slide back in after the swap.
					pos.x = 1.5f;
					selectCondition = 2;
				}
				charactorSelect.transform.localPosition = pos;
				break;
			case 11:
				pos.x += 1.5f * Time.deltaTime / 0.22f;
				if(pos.x >= 1.5f){
					pos.x = -1.5f;
					selectCondition = 12;
				}
				charactorSelect.transform.localPosition = pos;
				break;
			case 2:
				// The character is swapped while the model is off screen; Left leads here and
				// steps forward, and Right leads to case 12 and steps back.
				NextCharactorIndex();
				charactorSelect.LoadCharactor(selectCharactorIndex, GlobalScript.Instance.matchInfo.playerAI[selectPlayerIndex] && selectPlayerIndex != 0);
				GlobalScript.Instance.matchInfo.playersCharactorIndex[selectPlayerIndex] = selectCharactorIndex;
				if(selectPlayerIndex == 0)GlobalScript.Instance.SelectionCharactorIndex = selectCharactorIndex;
				selectCondition = 3;
				break;
			case 12:
				PrevCharactorIndex();
				charactorSelect.LoadCharactor(selectCharactorIndex, GlobalScript.Instance.matchInfo.playerAI[selectPlayerIndex] && selectPlayerIndex != 0);
				GlobalScript.Instance.matchInfo.playersCharactorIndex[selectPlayerIndex] = selectCharactorIndex;
				if(selectPlayerIndex == 0)GlobalScript.Instance.SelectionCharactorIndex = selectCharactorIndex;
				selectCondition = 13;
				break;
			case 3:
				pos.x -= 1.5f * Time.deltaTime / 0.22f;
				if(pos.x <= 0.0f){
					pos.x = 0.0f;
					selectCondition = 0;
				}
				charactorSelect.transform.localPosition = pos;
				break;
			case 13:
				pos.x += 1.5f * Time.deltaTime / 0.22f;
				if(pos.x >= 0.0f){
					pos.x = 0.0f;
					selectCondition = 0;
				}
				charactorSelect.transform.localPosition = pos;
				break;
			}
		}
	}
	
	/// <summary>
	/// With loadFlag false, the model already shown is kept; the caption and the arrow buttons are
	/// refreshed either way.
	/// </summary>
	void SelectChange(bool loadFlag)
	{
		// Set Charactor //
		if(loadFlag && charactorSelect != null){
			charactorSelect.LoadCharactor(selectCharactorIndex, GlobalScript.Instance.matchInfo.playerAI[selectPlayerIndex] && selectPlayerIndex != 0);
		}
		// Caption Set //
		if(homeMenu != null){
			// The caption numbers players from 1, so index 0 shows as 1P.
			homeMenu.ChangeCaption(	(selectPlayerIndex + 1).ToString() + "P 选择\0\0" );
		}
		ArrawChange();
	}
	
	void OnButtonClicked(string buttonName)
	{
		if(homeMenu == null || buttonName == null) return;
		
		if(buttonName == "Back Button"){
			if(selectPlayerIndex <= 0){
				homeMenu.GoBack();
			}
			else{
				selectPlayerIndex--;
				if(charactorSelect != null){
					charactorSelect.TransferToCurrent(selectPlayerIndex);
				}
				int beforeNumber = selectCharactorIndex;
				selectCharactorIndex = GlobalScript.Instance.matchInfo.playersCharactorIndex[selectPlayerIndex];
				// The model is reloaded only when the earlier player's stored character differs
				// from the one on screen.
				SelectChange((beforeNumber == selectCharactorIndex) ? false : true);
			}
		}
		else if(buttonName == "Decide Button"){
			if(charactorSelect != null){
				charactorSelect.CurrentToTransfer(selectPlayerIndex);
				GlobalScript.Instance.matchInfo.playerAnger[selectPlayerIndex] = charactorSelect.angryFlag;
			}
			GlobalScript.Instance.matchInfo.playersCharactorIndex[selectPlayerIndex] = selectCharactorIndex;
			if(selectPlayerIndex == 0)GlobalScript.Instance.SelectionCharactorIndex = selectCharactorIndex;
			// After the last player, unused assets are released before stage selection starts.
			if(selectPlayerIndex + 1 >= playerNumber){
				Resources.UnloadUnusedAssets();
				homeMenu.GoNext(HomeMenu.MenuType.StageSelect);
			}
			else{
				selectPlayerIndex++;
				// The next player's search starts just after the previous player's pick, so a
				// human owning characters 0 and 1 who picked 0 gives the next human 1 first.
				NextCharactorIndex();
				SelectChange(true);
			}
		}
		else if(buttonName == "Left Button"){
			// A press starts a slide only from idle, and it plays this object's AudioSource when
			// one exists.
			if(selectCondition == 0){
				selectCondition = 1;
				if(audio)
					audio.Play();
			}
		}
		else if(buttonName == "Right Button"){
			if(selectCondition == 0){
				selectCondition = 11;
				if(audio)
					audio.Play();
			}
		}
	}
	
	/// <summary>
	/// Steps forward through the character indices, wrapping to 0, until it reaches one the player
	/// may use. Example: with three characters, owned serials 0 and 2 and a start at 0, it tries 1,
	/// which is not owned, then 2. The inner loop also ends when it wraps to 0, and the outer loop
	/// starts another pass.
	/// </summary>
	void NextCharactorIndex()
	{
		bool found = false;
		do{
			do{
				selectCharactorIndex++;
				if(selectCharactorIndex >= ConstantValues.CharactorNumber)
					selectCharactorIndex = 0;
				if(GlobalScript.Instance.matchInfo.playerAI[selectPlayerIndex] && selectPlayerIndex != 0){
					found = true;
					break;
				}
				foreach(GearsInfo gears in GlobalScript.Instance.personalInfo.gearsList){
					if(gears == null)continue;
					if(gears.itemInfo.goodsType != GoodsInfo.GoodsType.Charactor)continue;
					if(gears.itemInfo.serial == selectCharactorIndex){
						found = true;
						break;
					}
				}
				if(found)break;
			}
			while(selectCharactorIndex != 0);
		}while(!found);
		GlobalScript.Instance.matchInfo.playersCharactorIndex[selectPlayerIndex] = selectCharactorIndex;
		if(selectPlayerIndex == 0)GlobalScript.Instance.SelectionCharactorIndex = selectCharactorIndex;
	}

	/// <summary>
	/// Same search as NextCharactorIndex, stepping downward and wrapping from -1 to 2.
	/// </summary>
	void PrevCharactorIndex()
	{
		bool found = false;
		do{
			do{
				selectCharactorIndex--;
				if(selectCharactorIndex < 0)
					selectCharactorIndex = 2;
				if(GlobalScript.Instance.matchInfo.playerAI[selectPlayerIndex] && selectPlayerIndex != 0){
					found = true;
					break;
				}
				foreach(GearsInfo gears in GlobalScript.Instance.personalInfo.gearsList){
					if(gears == null)continue;
					if(gears.itemInfo.goodsType != GoodsInfo.GoodsType.Charactor)continue;
					if(gears.itemInfo.serial == selectCharactorIndex){
						found = true;
						break;
					}
				}
				if(found)break;
			}
			while(selectCharactorIndex != 0);
		}while(!found);
		GlobalScript.Instance.matchInfo.playersCharactorIndex[selectPlayerIndex] = selectCharactorIndex;
		if(selectPlayerIndex == 0)GlobalScript.Instance.SelectionCharactorIndex = selectCharactorIndex;
	}
}
