/*
 * Builds and animates the end-of-match result screen. Start works out this match's earnings once
 * from the global match and personal data, saves the new balances, and spawns one row per shown
 * ResultItems entry under panelObject, keeping each row's labels. Update then rewrites those
 * labels every frame from the values struct. Once the last row's slide-in tween is disabled, it
 * drains the totals into the balance labels, and after 0.7 s it plays the player reactions. A
 * button click sets gotoMatchFlag or gotoHomeFlag and starts a fade, and Update changes scene only
 * after the fade reports finished.
 */
using UnityEngine;

public class GameResult : MonoBehaviour {
	public GameObject pointItemPrefab = null;
	public GameObject separatorPrefab = null;
	public GameObject panelObject = null;
	public UILabel totalScoreLabel = null;
	public UILabel missionLabel = null;
	public TweenPosition buttonsTween = null;
	public GameObject effectGroup = null;
	
	private PlayerScript player0Script = null;
	private PlayerScript player1Script = null;
	/// <summary>
	/// Set once the reaction animations have been started, so Update triggers them only a single
	/// time.
	/// </summary>
	private bool reactionFlag = false;
	private bool cameraAnimationFlag = false;
	/// <summary>
	/// Seconds since the scene started, accumulated in Update; reactions fire once it reaches 0.7.
	/// </summary>
	private float reactionWait = 0.0f;
	private EffectUI effectUI = null;
	/// <summary>
	/// Set by a click to choose the next scene; once either flag is set, further clicks are ignored
	/// and Update waits for the fade to finish.
	/// </summary>
	private bool gotoMatchFlag = false;
	private bool gotoHomeFlag = false;
	
	/// <summary>
	/// Holds both the amounts shown per row and the running totals. Update decrements the totals to
	/// animate the count, so the untouched copy is kept in originalValues.
	/// </summary>
	private struct Values {
		public bool missionFlag;							// Mission Mode Flag
		public bool failedFlag;								// Mission Mode Failed Flag

		public bool loseFlag;								// Versus Lose Flag

		public int scorePoints;								// Score Mode Total Point

		public int strikePoints;							// Strike Point
		public int sparePoints;								// Spare Point
		public int splitPoints;								// Split Point

		public int pinkPins;								// Pink Pin
		/// <summary>
		/// Pins won from the opponent in versus mode, or the negated own count on a loss, so the
		/// total becomes zero.
		/// </summary>
		public int bonusPinkPins;

		public int goldPins;								// Gold Pin
		public int bonusGoldPins;

		/// <summary>
		/// Sum of the rows above, drained toward zero in Update; the balance label shows newPoints
		/// minus this, so it counts up as this counts down.
		/// </summary>
		public int totalPoints;
		public int totalPinkPins;
		public int totalCoin;

		/// <summary>
		/// Balance after adding this match's totals; it is computed before the totals start
		/// draining.
		/// </summary>
		public int newPoints;								// New Point
		public int newPinkPins;								// New Pink Pin
		public int newCoin;									// New Coin
	}
	/// <summary>
	/// Live copy mutated by Update's count-down animation.
	/// </summary>
	Values values;
	/// <summary>
	/// Snapshot taken in Start before any draining; Update sizes each frame's decrement from it.
	/// </summary>
	Values originalValues;

	/// <summary>
	/// Row order on screen and index into every per-row array below. Max is the row count.
	/// </summary>
	enum ResultItems {
		ScorePoint,
		StrikePoint,
		SparePoint,
		SplitPoint,
		PinkPin,
		BonusPinkPin,
		GoldPin,
		BonusGoldPin,
		Separator,
		TotalPoint,
		TotalPinkPin,
		TotalCoin,
		Max,
	};
	
	/// <summary>
	/// Filled only for rows whose AddLabel is enabled (the three total rows); every other entry
	/// stays null, and Update's null checks skip it.
	/// </summary>
	private UILabel[] itemsAddLabel = new UILabel[(int)ResultItems.Max];
	private UILabel[] itemsPointLabel = new UILabel[(int)ResultItems.Max];
	/// <summary>
	/// Tween of the last non-separator row created; when it is disabled, the count-down begins.
	/// </summary>
	private TweenPosition itemsLastTween = null;
	
	void Start () {
		// Runs the global scene-flow check before any GlobalScript data is read below.
		GlobalScript.Instance.sceneFlow.CheckGlobalScript(true, true, false);
								
		GlobalObjects globalObjects = SceneFlow.GetGlobalObjects();
		if(globalObjects) {
			effectUI = globalObjects.GetEffectUI();
		}
		
        // Background music plays only when music is enabled; otherwise the source stays muted and
        // stopped.
        if(audio) {
            audio.mute = !GlobalScript.Instance.IsMusic;
            if(GlobalScript.Instance.IsMusic) {
                audio.Play();
            }
        }
		
        ButtonSuport.SetSEVolume(GlobalScript.Instance.IsSound ? 1 : 0);
		
		if(effectUI != null) {
			effectUI.ClearFade();
		}
		
		// With no stored result, a one-player result is filled with random amounts so every later
		// read of resultScores[0] has data.
		if(GlobalScript.Instance.matchInfo.resultScores == null) {
			GlobalScript.Instance.matchInfo.playerNumber = 1;
			GlobalScript.Instance.matchInfo.resultScores = new Score[1];
			GlobalScript.Instance.matchInfo.resultScores[0] = new Score();
			GlobalScript.Instance.matchInfo.resultScores[0].totalSparePins = ConstantValues.Score.SparePoint * UnityEngine.Random.Range(0, 10);
			GlobalScript.Instance.matchInfo.resultScores[0].totalStrikePins = ConstantValues.Score.StrikePoint * UnityEngine.Random.Range(0, 10);
			GlobalScript.Instance.matchInfo.resultScores[0].totalSplitPins = 100 * UnityEngine.Random.Range(0, 10);
			GlobalScript.Instance.matchInfo.resultScores[0].totalPoint = UnityEngine.Random.Range(0, 300);
			GlobalScript.Instance.matchInfo.resultScores[0].totalPinkPins = UnityEngine.Random.Range(0, 50);
			GlobalScript.Instance.matchInfo.resultScores[0].totalGoldPins = UnityEngine.Random.Range(0, 2);
		}
		
		MissionInfo missionInfo = GlobalScript.Instance.matchInfo.missionInfo;
		// A null missionInfo means score or versus mode; otherwise only the mission coin reward is
		// computed.
		if(missionInfo == null) {
			values.missionFlag = false;
			values.failedFlag = false;

			values.loseFlag = false;
			// loseFlag is set only in a two-player match where player 0 scored strictly less; a
			// tie is not a loss.
			if(GlobalScript.Instance.matchInfo.playerNumber == 2) {
				if(GlobalScript.Instance.matchInfo.resultScores[0].totalPoint < GlobalScript.Instance.matchInfo.resultScores[1].totalPoint) {
					values.loseFlag = true;
				}
			}

			values.scorePoints = GlobalScript.Instance.matchInfo.resultScores[0].totalPoint;
			
			values.strikePoints = GlobalScript.Instance.matchInfo.resultScores[0].totalStrikePins;
			values.sparePoints = GlobalScript.Instance.matchInfo.resultScores[0].totalSparePins;
			values.splitPoints = GlobalScript.Instance.matchInfo.resultScores[0].totalSplitPins;
			
			values.pinkPins = GlobalScript.Instance.matchInfo.resultScores[0].totalPinkPins;
			values.bonusPinkPins = 0;
			// Versus bonus: the winner gains the loser's pink pins and the loser's own pins are
			// cancelled. Example: 200 vs 150 with opponent pins 12 and own pins 5 gives bonus 12,
			// total 17; 150 vs 200 gives bonus -5, total 0. Ties leave the bonus at 0.
			if(GlobalScript.Instance.matchInfo.playerNumber == 2) {
				if(GlobalScript.Instance.matchInfo.resultScores[0].totalPoint > GlobalScript.Instance.matchInfo.resultScores[1].totalPoint) {
					values.bonusPinkPins = GlobalScript.Instance.matchInfo.resultScores[1].totalPinkPins;
				}
				else if(GlobalScript.Instance.matchInfo.resultScores[0].totalPoint < GlobalScript.Instance.matchInfo.resultScores[1].totalPoint) {
					values.bonusPinkPins = -values.pinkPins;
				}
			}
			
			values.goldPins = GlobalScript.Instance.matchInfo.resultScores[0].totalGoldPins;
			values.bonusGoldPins = 0;
			if(GlobalScript.Instance.matchInfo.playerNumber == 2) {
				if(GlobalScript.Instance.matchInfo.resultScores[0].totalPoint > GlobalScript.Instance.matchInfo.resultScores[1].totalPoint) {
					values.bonusGoldPins = GlobalScript.Instance.matchInfo.resultScores[1].totalGoldPins;
				}
				else if(GlobalScript.Instance.matchInfo.resultScores[0].totalPoint < GlobalScript.Instance.matchInfo.resultScores[1].totalPoint) {
					values.bonusGoldPins = -values.goldPins;
				}
			}
			// Gold pins are converted to coins here, after the bonus is decided, so both the row
			// values and totalCoin are in coin units.
			values.goldPins *= ConstantValues.Score.GoldPinCoin;
			values.bonusGoldPins *= ConstantValues.Score.GoldPinCoin;
			
			// Score, strike, spare and split amounts are all summed as points.
			values.totalPoints = values.scorePoints + values.strikePoints + values.sparePoints + values.splitPoints;
			values.totalPinkPins = values.pinkPins + values.bonusPinkPins;
			values.totalCoin = values.goldPins + values.bonusGoldPins;
			
			values.newPoints = GlobalScript.Instance.personalInfo.score;
			values.newPinkPins = GlobalScript.Instance.personalInfo.ticket;
			values.newCoin = GlobalScript.Instance.personalInfo.coin;
			
			values.newPoints += values.totalPoints;
			values.newPinkPins += values.totalPinkPins;
			values.newCoin += values.totalCoin;
		}
		else {
			values.missionFlag = true;
			values.failedFlag = true;

			values.totalCoin = 0;
			values.newCoin = GlobalScript.Instance.personalInfo.coin;
			if(missionInfo.cleared) {
				values.failedFlag = false;
				values.totalCoin = missionInfo.coin;
				values.newCoin += values.totalCoin;
			}
		}
			
		// Snapshot taken before anything is drained, so Update always scales its steps from the
		// full amounts.
		originalValues = values;
		
		if(values.missionFlag == false) {
			// Each stored balance is replaced only when the new value is larger, so a negative
			// total cannot lower it.
			if(GlobalScript.Instance.personalInfo.score < values.newPoints) {
				GlobalScript.Instance.personalInfo.score = values.newPoints;
			}
			if(GlobalScript.Instance.personalInfo.ticket < values.newPinkPins) {
				GlobalScript.Instance.personalInfo.ticket = values.newPinkPins;
			}
			if(GlobalScript.Instance.personalInfo.coin < values.newCoin) {
				GlobalScript.Instance.personalInfo.coin = values.newCoin;
			}
			// The reward counter receives the whole stored score, not this match's gain, before
			// rewards are checked and the score goes to social services.
			GlobalScript.Instance.starReward.counter.count[(int)StarReward.Reward.PointOver10000] = GlobalScript.Instance.personalInfo.score;
			GlobalScript.Instance.starReward.Check();
			GlobalScript.Instance.SocialScoreUpdate();
		}
		else {
			// In mission mode the coin balance is overwritten directly with the computed value.
			GlobalScript.Instance.personalInfo.coin = values.newCoin;
		}
		
		// Balances are saved here, before the count-up animation, so leaving the scene early still
		// keeps them.
		GlobalScript.Instance.Save();
		
		// The effect group is shown for a cleared mission, a solo score of at least 100, or a
		// versus win or tie.
		if(values.missionFlag) {
			if(missionInfo.cleared) {
				effectGroup.SetActive(true);
			}
		}
		else {
			if(GlobalScript.Instance.matchInfo.playerNumber == 1) {
				if(GlobalScript.Instance.matchInfo.resultScores[0].totalPoint >= 100) {
					effectGroup.SetActive(true);
				}
			}
			else if(GlobalScript.Instance.matchInfo.playerNumber == 2) {
				if(values.loseFlag == false) {
					effectGroup.SetActive(true);
				}
			}
		}
		
		// In mission mode the buttons tween is disabled while its delay is set to 5 s, then
		// enabled again.
		if(values.missionFlag && buttonsTween) {
			buttonsTween.enabled = false;
			buttonsTween.delay = 5.0f;
			buttonsTween.enabled = true;
		}
		
		// One label per ResultItems entry in enum order; the "-" entry picks the separator prefab
		// instead of a point row.
		string[] itemStrings = {
			"点数" + "\0\0\0\0\0",
			"全中球点数" + "\0\0\0\0",
			"补中球点数" + "\0\0",
			"技术球点数" + "\0\0\0\0",
			"获得粉瓶" + "\0\0\0",
			"勝利奖励粉瓶" + "\0\0\0\0\0",
			"获得金瓶" + "\0\0\0\0",
			"勝利奖励金瓶" + "\0\0\0\0\0\0",
			"-",
			"总点数" + "\0\0\0\0\0",
			"票" + "\0\0\0",
			"硬币" + "\0"
		};
		
		// Only ScorePoint, the separator and TotalCoin have entries here, matching the only rows
		// the mission loop keeps.
		string[] missionItemStrings = {
			"获得硬币" + "\0",
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			"-",
			string.Empty,
			string.Empty,
			"硬币" + "\0"
		};
		
		string[] loseItemStrings = {
			"点数" + "\0\0\0\0\0",
			"全中球点数" + "\0\0\0\0",
			"补中球点数" + "\0\0",
			"技术球点数" + "\0\0\0\0",
			"获得粉瓶" + "\0\0\0",
			"败北惩罚粉瓶" + "\0\0\0\0\0\0\0",
			"获得金瓶" + "\0\0\0\0",
			"败北惩罚金瓶" + "\0\0\0\0\0\0\0\0",
			"-",
			"总点数" + "\0\0\0\0\0",
			"票" + "\0\0\0",
			"硬币" + "\0"
		};
		
		// Three row colours: index 0 for points, 1 for pink pins, 2 for gold and coins.
		Color[] amountColors = {
			new Color(255.0f/255.0f, 159.0f/255.0f, 84.0f/255.0f),				// 0 Score Point
			new Color(255.0f/255.0f, 84.0f/255.0f, 217.00f/255.0f),				// 1 Pink Point
			new Color(255.0f/255.0f, 227.0f/255.0f, 57.0f/255.0f)				// 2 Gold Point
		};

		// Colour index per row, in ResultItems order; for example, row 5 (BonusPinkPin) uses
		// colour 1.
		int[] amountParams = {
			0, 0, 0, 
			0, 1, 1, 
			2, 2, 0, 
			0, 1, 2
		};

		// Only the last three rows (the totals) keep an AddLabel active to show the "+amount"
		// gain.
		bool[] addParams = {
			false, false, false, 
			false,  false, false, 
			false, false, false, 
			true, true, true
		};

		// Mission layout keeps ScorePoint (relabelled as coins gained), the separator and
		// TotalCoin; every other row is skipped.
		if(values.missionFlag) {
			int itemNumber = 0;
			float posY = 0;
			// Each row is laid out at itemNumber * -56 plus posY and slides in after 5.2 +
			// itemNumber * 0.2 s.
			for(int i = 0; i < (int)ResultItems.Max; ++i) {
				GameObject pointItemObject;
				if(missionItemStrings[i] == "-") {
					pointItemObject = Instantiate(separatorPrefab) as GameObject;
				}
				else {
					pointItemObject = Instantiate(pointItemPrefab) as GameObject;
				}
				
				if(pointItemObject && panelObject) {
					switch((ResultItems)i) {
					case ResultItems.StrikePoint: continue;
					case ResultItems.SparePoint: continue;
					case ResultItems.SplitPoint: continue;
					case ResultItems.PinkPin: continue;
					case ResultItems.BonusPinkPin: continue;
					case ResultItems.GoldPin: continue;
					case ResultItems.BonusGoldPin: continue;
					case ResultItems.TotalPoint: continue;
					case ResultItems.TotalPinkPin: continue;
					}

					pointItemObject.transform.parent = panelObject.transform;
					pointItemObject.transform.localPosition = new Vector3(800.0f, 0.0f, 0.0f);
					pointItemObject.transform.localRotation = Quaternion.identity;
					pointItemObject.transform.localScale = Vector3.one;
					
					if(missionItemStrings[i] == "-") {
						// The separator is always placed as row 8, whatever rows came before, so
						// the total rows below it sit at a fixed height. It gets an extra 27
						// down-offset, and posY += 29 moves the following rows. Example: the
						// separator sits at 8*-56+27 = -421 and row 9 at 9*-56+29 = -475, with
						// delays 6.8 s and 7.0 s.
						itemNumber = 8;
						pointItemObject.name = "Point Item " + itemNumber.ToString();
						foreach(Transform child in pointItemObject.transform) {
							child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y + itemNumber * -56.0f + posY + 27.0f, child.localPosition.z);
						}
						TweenPosition tween = pointItemObject.GetComponent<TweenPosition>();
						if(tween) {
							tween.delay = 5.2f + itemNumber * 0.2f;
						}
						
						posY += 29;
					}
					else {
						pointItemObject.name = "Point Item " + itemNumber.ToString();
						foreach(Transform child in pointItemObject.transform) {
							child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y + itemNumber * -56.0f + posY, child.localPosition.z);
							if(child.gameObject.name == "Label") {
								UILabel uiLabel = child.gameObject.GetComponent<UILabel>();
								if(uiLabel) {
									if(values.loseFlag == false) {
										uiLabel.text = missionItemStrings[i];
									}
									else {
										uiLabel.text = loseItemStrings[i];
									}
									uiLabel.color = amountColors[amountParams[i]];
								}
							}
							else if(child.gameObject.name == "AddLabel") {
								if(addParams[i]) {
									itemsAddLabel[i] = child.gameObject.GetComponent<UILabel>();
								}
								// Disabling AddLabel on non-total rows hides the "+amount" text
								// there.
								child.gameObject.SetActive(addParams[i]);
							}
							else if(child.gameObject.name == "PointLabel") {
								if(itemsPointLabel != null) {
									itemsPointLabel[i] = child.gameObject.GetComponent<UILabel>();
								}
							}
						}
						TweenPosition tween = pointItemObject.GetComponent<TweenPosition>();
						if(tween) {
							tween.delay = 5.2f + itemNumber * 0.2f;
							// Overwritten by each later row, so after the loop it holds the tween
							// of the last point row, which also has the longest delay.
							itemsLastTween = tween;
						}
					}
					
					// Skipped rows never reach this, so the rows before the separator close up.
					// For example, with no strikes, the spare row becomes row 1.
					++itemNumber;
				}
			}
		}
		else if((values.missionFlag == false) && (pointItemPrefab != null)) {
			int itemNumber = 0;
			float posY = 0;
			for(int i = 0; i < (int)ResultItems.Max; ++i) {
				GameObject pointItemObject;
				if(itemStrings[i] == "-") {
					pointItemObject = Instantiate(separatorPrefab) as GameObject;
				}
				else {
					pointItemObject = Instantiate(pointItemPrefab) as GameObject;
				}
				
				if(pointItemObject && panelObject) {
					switch((ResultItems)i) {
					case ResultItems.StrikePoint:
						if(values.strikePoints <= 0) {
							continue;
						}
						break;
					case ResultItems.SparePoint:
						if(values.sparePoints <= 0) {
							continue;
						}
						break;
					case ResultItems.SplitPoint:
						if(values.splitPoints <= 0) {
							continue;
						}
						break;
					case ResultItems.PinkPin:
						if(values.pinkPins <= 0) {
							continue;
						}
						break;
					case ResultItems.BonusPinkPin:
						// Bonus rows are signed: they are shown for any non-zero value (a negative
						// value on a loss), and never in a one-player match.
						if((values.bonusPinkPins == 0) || (GlobalScript.Instance.matchInfo.playerNumber == 1)) {
							continue;
						}
						break;
					case ResultItems.GoldPin:
						if(values.goldPins <= 0) {
							continue;
						}
						break;
					case ResultItems.BonusGoldPin:
						if((values.bonusGoldPins == 0) || (GlobalScript.Instance.matchInfo.playerNumber == 1)) {
							continue;
						}
						break;
					}

					pointItemObject.transform.parent = panelObject.transform;
					pointItemObject.transform.localPosition = new Vector3(800.0f, 0.0f, 0.0f);
					pointItemObject.transform.localRotation = Quaternion.identity;
					pointItemObject.transform.localScale = Vector3.one;
					
					if(itemStrings[i] == "-") {
						// Same separator placement as in mission mode: row 8 with the extra
						// offsets, so the three total rows line up no matter how many rows were
						// hidden.
						itemNumber = 8;
						pointItemObject.name = "Point Item " + itemNumber.ToString();
						foreach(Transform child in pointItemObject.transform) {
							child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y + itemNumber * -56.0f + posY + 27.0f, child.localPosition.z);
						}
						TweenPosition tween = pointItemObject.GetComponent<TweenPosition>();
						if(tween) {
							tween.delay = 5.2f + itemNumber * 0.2f;
						}
						
						posY += 29;
					}
					else {
						pointItemObject.name = "Point Item " + itemNumber.ToString();
						foreach(Transform child in pointItemObject.transform) {
							child.localPosition = new Vector3(child.localPosition.x, child.localPosition.y + itemNumber * -56.0f + posY, child.localPosition.z);
							if(child.gameObject.name == "Label") {
								UILabel uiLabel = child.gameObject.GetComponent<UILabel>();
								if(uiLabel) {
									if(values.loseFlag == false) {
										uiLabel.text = itemStrings[i];
									}
									else {
										uiLabel.text = loseItemStrings[i];
									}
									uiLabel.color = amountColors[amountParams[i]];
								}
							}
							else if(child.gameObject.name == "AddLabel") {
								if(addParams[i]) {
									itemsAddLabel[i] = child.gameObject.GetComponent<UILabel>();
								}
								child.gameObject.SetActive(addParams[i]);
							}
							else if(child.gameObject.name == "PointLabel") {
								if(itemsPointLabel != null) {
									itemsPointLabel[i] = child.gameObject.GetComponent<UILabel>();
								}
							}
						}
						TweenPosition tween = pointItemObject.GetComponent<TweenPosition>();
						if(tween) {
							tween.delay = 5.2f + itemNumber * 0.2f;
							itemsLastTween = tween;
						}
					}
					
					++itemNumber;
				}
			}
			
		}
		
		// In mission mode the heading shows success or failure; in versus it shows win, draw or
		// loss from the raw totals; in one-player mode it is cleared.
		if(missionLabel) {
			if(values.missionFlag) {
				if(!values.failedFlag) {
					missionLabel.text = "任务成功！" + "\0\0\0";
				}
				else {
					missionLabel.text = "任务失败！" + "\0\0\0";
				}
			}
			else {
				if(GlobalScript.Instance.matchInfo.playerNumber == 2) {
					if(GlobalScript.Instance.matchInfo.resultScores[0].totalPoint > GlobalScript.Instance.matchInfo.resultScores[1].totalPoint) {
						missionLabel.text = "你赢了" + "\0\0\0";
					}
					else if(GlobalScript.Instance.matchInfo.resultScores[0].totalPoint == GlobalScript.Instance.matchInfo.resultScores[1].totalPoint) {
						missionLabel.text = "平局" + "\0\0";					
					}
					else {
						missionLabel.text = "你输了" + "\0\0\0";
					}
				}
				else {
					missionLabel.text = string.Empty;
				}
			}
		}

		// Every child of the carried-over Players object is activated first, so the Find calls
		// below can locate them.
		GameObject players = GameObject.Find("/Transfer Objects/Players");
		if(players != null) {
			foreach(Transform child in players.transform) {
				child.gameObject.SetActive(true);
			}
		}
		
		GameObject player0Object = GameObject.Find("/Transfer Objects/Players/Player0");
		GameObject player1Object = GameObject.Find("/Transfer Objects/Players/Player1");
		if(player0Object != null) {
			player0Object.transform.position = new Vector3(0.0f, 0.0f, 5.0f);
			player0Object.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
			player0Script = player0Object.GetComponent<PlayerScript>();
		}
		if(player1Object != null) {
			// Player 1 is deactivated right after the loop above, but its transform and script are
			// still set up.
			player1Object.SetActive(false);
			player1Object.transform.position = new Vector3(-0.5f, 0.0f, 6.0f);
			player1Object.transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
			player1Script = player1Object.GetComponent<PlayerScript>();
		}
		
		if(player0Script != null) {
			player0Script.ChangeAnimation(PlayerScript.AnimationState.ThrowedIdle);
		}
		
		if(player1Script != null) {
			player1Script.ChangeAnimation(PlayerScript.AnimationState.ThrowedIdle);
		}
	}
	
	void Update () {
		// The Android back key does the same as the character-select button, including being
		// ignored once a transition has started.
		if(GlobalScript.IsAndroidBackKey()) {
			OnButtonClicked("Select Charactor Button");
		}
		
		if(effectUI) {
			// The scene change waits for the fade started in OnButtonClicked to report finished.
			if(effectUI.finishFlag) {
				if(gotoMatchFlag) {
					if(GlobalScript.Instance.matchInfo.missionInfo != null) {
						// The cleared flag is reset before replaying, so the next result screen
						// does not carry the old success over.
						GlobalScript.Instance.matchInfo.missionInfo.cleared = false;
					}
					GlobalScript.Instance.sceneFlow.GoTo(SceneFlow.State.GameMatch);
				}
				else if(gotoHomeFlag) {
					// Going home destroys the carried-over objects and resets the match info,
					// whereas a restart keeps them for the next match.
					GameObject transferObjects = GameObject.Find("/Transfer Objects");
					if(transferObjects != null) {
						Destroy(transferObjects);
					}
					GlobalScript.Instance.matchInfo.Reset(true);
					GlobalScript.Instance.sceneFlow.GoTo(SceneFlow.State.HomeMenu);
				}
			}	
		}

		// Start always fills resultScores, so this guards against the match info being reset in
		// the lines above before the scene changes.
		if(GlobalScript.Instance.matchInfo.resultScores == null ||
		   GlobalScript.Instance.matchInfo.resultScores[0] == null) {

			return;
		}
		MissionInfo missionInfo = GlobalScript.Instance.matchInfo.missionInfo;
		
		if(totalScoreLabel) {
			if(values.missionFlag == false) {
				totalScoreLabel.text = values.scorePoints.ToString();
			}
			else {
				if(values.failedFlag == false) {
					totalScoreLabel.text = "成功";
				}
				else {
					totalScoreLabel.text = "失败";
				}
				
				// In mission mode, the sibling named "Label" beside the score label shows the
				// mission description, or a fixed heading when there is no mission.
				foreach(Transform child in totalScoreLabel.transform.parent) {
					if(child.name == "Label") {
						UILabel uiLabel = child.gameObject.GetComponent<UILabel>();
						if(uiLabel) {
							if(missionInfo != null) {
								uiLabel.text = missionInfo.description;
							}
							else {
								uiLabel.text = "任务" + "\0\0\0";
							}
						}
						break;
					}
				}
			}
		}
		
		// In mission mode the first row shows the unchanging coin reward from originalValues,
		// since values.totalCoin drains below.
		if(values.missionFlag) {
			if(itemsPointLabel[(int)ResultItems.ScorePoint]) {
				itemsPointLabel[(int)ResultItems.ScorePoint].text = originalValues.totalCoin.ToString();
			}
		}
		else {
			if(itemsPointLabel[(int)ResultItems.ScorePoint]) {
				itemsPointLabel[(int)ResultItems.ScorePoint].text = values.scorePoints.ToString();
			}
		}
		if(itemsPointLabel[(int)ResultItems.StrikePoint]) {
			itemsPointLabel[(int)ResultItems.StrikePoint].text = values.strikePoints.ToString();
		}
		if(itemsPointLabel[(int)ResultItems.SparePoint]) {
			itemsPointLabel[(int)ResultItems.SparePoint].text = values.sparePoints.ToString();
		}
		if(itemsPointLabel[(int)ResultItems.SplitPoint]) {
			itemsPointLabel[(int)ResultItems.SplitPoint].text = values.splitPoints.ToString();
		}
		if(itemsPointLabel[(int)ResultItems.PinkPin]) {
			itemsPointLabel[(int)ResultItems.PinkPin].text = values.pinkPins.ToString();
		}
		if(itemsPointLabel[(int)ResultItems.BonusPinkPin]) {
			itemsPointLabel[(int)ResultItems.BonusPinkPin].text = values.bonusPinkPins.ToString();
		}
		if(itemsPointLabel[(int)ResultItems.GoldPin]) {
			itemsPointLabel[(int)ResultItems.GoldPin].text = values.goldPins.ToString();
		}
		if(itemsPointLabel[(int)ResultItems.BonusGoldPin]) {
			itemsPointLabel[(int)ResultItems.BonusGoldPin].text = values.bonusGoldPins.ToString();
		}
		if(itemsPointLabel[(int)ResultItems.TotalPoint]) {
			// Balance labels show the new balance minus what is still left to drain. Example: old
			// score 1000 and gain 300 show 1000 at first and 1300 when totalPoints reaches 0.
			itemsPointLabel[(int)ResultItems.TotalPoint].text = (values.newPoints - values.totalPoints).ToString();
		}
		if(itemsPointLabel[(int)ResultItems.TotalPinkPin]) {
			itemsPointLabel[(int)ResultItems.TotalPinkPin].text = (values.newPinkPins - values.totalPinkPins).ToString();
		}
		if(itemsPointLabel[(int)ResultItems.TotalCoin]) {
			itemsPointLabel[(int)ResultItems.TotalCoin].text = (values.newCoin - values.totalCoin).ToString();
		}
		if(itemsAddLabel[(int)ResultItems.TotalPoint]) {
			itemsAddLabel[(int)ResultItems.TotalPoint].text = "+" + values.totalPoints.ToString();
		}
		if(itemsAddLabel[(int)ResultItems.TotalPinkPin]) {
			itemsAddLabel[(int)ResultItems.TotalPinkPin].text = "+" + values.totalPinkPins.ToString();
		}
		if(itemsAddLabel[(int)ResultItems.TotalCoin]) {
			itemsAddLabel[(int)ResultItems.TotalCoin].text = "+" + values.totalCoin.ToString();
		}

		// The count-down starts only when the last row's tween has been disabled, after every row
		// has slid in.
		if(itemsLastTween && (itemsLastTween.enabled == false)) {
			// Each step is a third of the original amount per second, so each total drains in
			// about 3 s, with at least 1 per frame. Example: 300 points at deltaTime 0.016 gives
			// 1.6, truncated to 1 per frame. Pink pins start only once points reach 0, and coins
			// only once pink pins do.
			int reduceValue = (int)(originalValues.totalPoints / 3.0f  * Time.deltaTime);
			reduceValue = Mathf.Max(1, reduceValue);
			values.totalPoints -= reduceValue;
			values.totalPoints = Mathf.Max(0, values.totalPoints);
			if(values.totalPoints <= 0) {
				reduceValue = (int)(originalValues.totalPinkPins / 3.0f  * Time.deltaTime);
				reduceValue = Mathf.Max(1, reduceValue);
				values.totalPinkPins -= reduceValue;
				values.totalPinkPins = Mathf.Max(0, values.totalPinkPins);
			
				if(values.totalPinkPins <= 0) {
					reduceValue = (int)(originalValues.totalCoin / 3.0f  * Time.deltaTime);
					reduceValue = Mathf.Max(1, reduceValue);
					values.totalCoin -= reduceValue;
					values.totalCoin = Mathf.Max(0, values.totalCoin);
				}
			}
		}

		GameObject camera = GameObject.Find("Main Camera");
		// cameraAnimationFlag becomes true on the first frame the main camera's animation is not
		// playing.
		if((cameraAnimationFlag == false) && (camera) && (camera.animation != null) && (!camera.animation.isPlaying)) {
			cameraAnimationFlag = true;
		}
		
		reactionWait += Time.deltaTime;
		// Reactions are chosen once, 0.7 s into the scene.
		if((reactionFlag == false) && (reactionWait >= 0.7f)) {
			bool winFlag = false;
			bool winOrDropFlag = false;
			// Player 0 reacts as a winner on a solo score of at least 100 or on a versus win or
			// tie. Player 1 uses winOrDropFlag, which is true when player 0 scored the same or
			// less, so a tie plays the win reaction for both.
			if((GlobalScript.Instance.matchInfo.playerNumber == 1) && (GlobalScript.Instance.matchInfo.resultScores[0].totalPoint >= 100)) {
				winFlag = true;
			}
			if(GlobalScript.Instance.matchInfo.playerNumber == 2) {
				if(GlobalScript.Instance.matchInfo.resultScores[0].totalPoint >= GlobalScript.Instance.matchInfo.resultScores[1].totalPoint) {
					winFlag = true;
				}
				if(GlobalScript.Instance.matchInfo.resultScores[0].totalPoint <= GlobalScript.Instance.matchInfo.resultScores[1].totalPoint) {
					winOrDropFlag = true;
				}
			}
			
			if(player0Script != null) {
				// For a mission, the cleared flag decides the reaction instead of the score.
				if(missionInfo == null) {
					if(winFlag) {
						player0Script.ChangeAnimation(PlayerScript.AnimationState.Reaction);
						// The camera's audio clip plays with the winning reaction only when sound
						// is enabled.
						if((camera) && (camera.audio) && (GlobalScript.Instance.IsSound)) {
							camera.audio.Play();
						}
					}
					else {
						player0Script.ChangeAnimation(PlayerScript.AnimationState.Reaction2);
					}
				}
				else {
					if(missionInfo.cleared) {
						player0Script.ChangeAnimation(PlayerScript.AnimationState.Reaction);
						if((camera) && (camera.audio) && (GlobalScript.Instance.IsSound)) {
							camera.audio.Play();
						}
					}
					else {
						player0Script.ChangeAnimation(PlayerScript.AnimationState.Reaction2);
					}
				}
			}
			if(player1Script != null) {
				if(winOrDropFlag) {
					player1Script.ChangeAnimation(PlayerScript.AnimationState.Reaction);
				}
				else {
					player1Script.ChangeAnimation(PlayerScript.AnimationState.Reaction2);
				}
			}
			// Set even if neither player script was found, so this block never runs again.
			reactionFlag = true;
		}
	
        // While IsAd is set, the named button is moved to local y 45 on every frame.
        if(GlobalScript.Instance.IsAd) {								
            GameObject aButton = GameObject.Find("13Botton");
            if(aButton != null) {
                aButton.transform.localPosition = new Vector3(aButton.transform.localPosition.x, 45.0f, aButton.transform.localPosition.z);
            }
        }
		
	}
	
	void OnButtonClicked(string buttonName) {
		if(buttonName == null) {
			return;
		}
		// Once a transition flag is set, all further clicks and back-key presses are ignored until
		// the scene changes.
		if(gotoMatchFlag || gotoHomeFlag) {
			return;
		}
		
		switch(buttonName) {
		case "Restart Button":
			// Without a mission, restart fades out at once and Update loads the match.
			if(GlobalScript.Instance.matchInfo.missionInfo == null) {
				gotoMatchFlag = true;
				if(effectUI) {
					effectUI.StartFade(false, 0.0f);
					effectUI.SetNowLoading(true);
				}
			}
			else {
				// A mission restart first compares the ticket balance with the mission's ticket
				// cost. It shows a plain OK message when tickets are short; otherwise it shows an
				// OK/Cancel box that is given this object, and the "OK Button" case below starts
				// the match. A box is opened only when no other message is showing.
				if(GlobalScript.Instance.personalInfo.ticket < GlobalScript.Instance.matchInfo.missionInfo.ticket) {
					GlobalObjects globalObjects = SceneFlow.GetGlobalObjects();
					if(globalObjects && (globalObjects.CurrentMesage == GlobalObjects.MessageType.Nothing)) {
						globalObjects.ShowMessageBox(GlobalObjects.MessageType.ConfirmOKMessage, "票不足" + "\0\0\0\0\0\0\0", false, null);
					}
				}
				else {
					GlobalObjects globalObjects = SceneFlow.GetGlobalObjects();
					if(globalObjects && (globalObjects.CurrentMesage == GlobalObjects.MessageType.Nothing)) {
						globalObjects.ShowMessageBox(GlobalObjects.MessageType.ConfirmOKCancelMessage, "要消费票吗？" + "\0\0\0\0\0\0", false, this.gameObject);
					}
				}
			}
			break;
		case "Select Charactor Button":
			gotoHomeFlag = true;
			if(effectUI) {
				effectUI.StartFade(false, 0.0f);
				effectUI.SetNowLoading(true);
			}
			break;
		case "Cancel Button":
			// Cancel closes nothing here and sets no flag, so the screen stays interactive.
			break;
		case "OK Button":
			gotoMatchFlag = true;
			if(effectUI) {
				effectUI.StartFade(false, 0.0f);
				effectUI.SetNowLoading(true);
			}
			break;
		}
	}
}
