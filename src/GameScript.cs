/*
 * Runs one bowling match scene, frame by frame. Start builds the player records, characters and
 * balls from the shared match settings. Update first steps a scene phase (wait, stage
 * introduction, play, game over). During play it advances the current player's throw state
 * machine: input or automatic aim, throw animation, ball roll, scoring, optional replay and
 * reaction, then the next throw or the next player. Scores feed mission checks, star reward
 * counters and on-screen messages. FinishGame stores the results in the shared match info, keeps
 * the players and stage across the scene load and fades out, and a later Update switches scenes
 * once that fade ends.
 */
using UnityEngine;
using System.Collections;

public class GameScript : MonoBehaviour
{
	public enum GameState
	{
		Wait,
		StageIntroduction,
		Play,
		GameOver,
	}
	/// <summary>
	/// Scene-level phase, kept apart from each player's own state; the per-player machine below
	/// runs only while this is Play.
	/// </summary>
	GameState gameState = GameState.Wait;
	/// <summary>
	/// Copied from the match info in CreateGame and used to wrap the turn order, while
	/// playersInfo.Count guards indexing.
	/// </summary>
	int playerNumber;
	public int currentPlayerIndex;
	/// <summary>
	/// PlayerInfo records in turn order; index 0 is the only one created with enemyFlag false.
	/// </summary>
	public ArrayList playersInfo;

	// オブジェクト
	public GameObject playerPrefab;
	public GameObject ballPrefab;
	public GameObject pinsObject;
	// タイミング用
	float replayTime;
	/// <summary>
	/// Counts up to ThrowedWaitTime in ThrowEnd. Presetting it to ThrowedWaitTime lets ThrowEnd
	/// pass on its first frame, while 0 makes it wait the full time.
	/// </summary>
	float throwedTime;
	float reactionTime;
	// 汎用
	bool resetPinsRequest;
	/// <summary>
	/// A plain object, not a component. It is set up at ball release, records while the ball is in
	/// the replay area, and is then either played back or stopped after scoring.
	/// </summary>
	ReplayScript replayScript;

	GameObject gameMatchUIObject = null;
	public GameObject guideObject = null;
	GameObject gameCameraObject = null;
	GameObject camerasObject = null;
	private ScoreBoardControler scoreBoardControler = null;

	// Use this for initialization
	void Start()
	{
		gameState = GameState.Wait;

		gameMatchUIObject = GameObject.Find("GameMatchUI");
		gameCameraObject = GameObject.Find("Game Camera");
		camerasObject = GameObject.Find("Cameras");
		// The score board controller is read from the same GameMatchUI object; if that object has
		// no controller, every score board call below is skipped.
		GameObject scoreBoardUIObject = GameObject.Find("GameMatchUI");
		if (scoreBoardUIObject != null) {
			scoreBoardControler = scoreBoardUIObject.GetComponent<ScoreBoardControler> ();
		}

		// プレイヤー情報作成
		playersInfo = new ArrayList();
		// リプレイ用
		replayScript = new ReplayScript();
		// ゲーム作成
		CreateGame(GlobalScript.Instance.matchInfo);
		// ミッションのメッセージ
		MissionInfo missionInfo = GlobalScript.Instance.matchInfo.missionInfo;
		// The mission description is shown as a message only when a mission is set.
		if (missionInfo != null) {
			HelloMessage (missionInfo.description);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// フェード等があるときはすぐ切り替わらないようにする。
		GlobalObjects globalObjects = SceneFlow.GetGlobalObjects();
		// While a global message is showing, the whole update is skipped, so states and timers
		// freeze until it clears.
		if (globalObjects != null
			&& globalObjects.CurrentMesage != GlobalObjects.MessageType.Nothing)
		{
			return;
		}
		// 壊れないように
		if (currentPlayerIndex >= playersInfo.Count)
		{
			return;
		}
		// ArrayList entries are untyped; the as cast gives null for anything that is not a
		// PlayerInfo, and that also stops the update.
		PlayerInfo playerInfo = playersInfo[currentPlayerIndex] as PlayerInfo;
		if (playerInfo == null)
		{
			return;
		}

		// メニューから遷移しているときの特殊な挙動
		if (SceneFlow.GetGlobalObjects() != null
			&& GlobalScript.Instance.matchInfo.gotoMenu != MatchInfo.GotoMenu.Nothing)
		{
			// A pending menu jump blocks all play. Each frame returns here until the fade
			// finishes, then the scene switches once, because gotoMenu is set back to Nothing.
			if (SceneFlow.GetGlobalObjects().IsFadeFinish())
			{
				if (GlobalScript.Instance.matchInfo.gotoMenu == MatchInfo.GotoMenu.HomeMenu)
				{
					GlobalScript.Instance.sceneFlow.GoTo(SceneFlow.State.HomeMenu);
				}
				else
				{
					GlobalScript.Instance.sceneFlow.GoTo(SceneFlow.State.GameResult);
				}
				GlobalScript.Instance.matchInfo.gotoMenu = MatchInfo.GotoMenu.Nothing;
				// これでカメラが動くようになる。
				Time.maximumDeltaTime = 0.3333333f;
			}
			return;
		}

		// Objects not found in Start are looked up again every frame until they are found.
		if (gameMatchUIObject == null)
		{
			gameMatchUIObject = GameObject.Find("GameMatchUI");
		}
		if (gameCameraObject == null)
		{
			gameCameraObject = GameObject.Find("Game Camera");
		}
		if (camerasObject == null)
		{
			camerasObject = GameObject.Find("Cameras");
		}

		// カメラスクリプト取得
		GameCameraScript gameCameraScript = null;
		if (gameCameraObject)
		{
			gameCameraScript = gameCameraObject.GetComponent<GameCameraScript>();
		}

		// 入力
		bool inputFlag = false;
		// A Fire1 press counts as skip input only when it does not hit the match UI. The flag is
		// read only in the Replay and ThrowReaction states.
		if (Input.GetButtonDown("Fire1"))
		{
			inputFlag = true;
			// タッチかどうか
			if (ButtonSuport.IsTouchHit(gameMatchUIObject))
			{
				inputFlag = false;
			}
		}

		// UIスクリプト取得後表示非表示のテスト
		GameMatchUI gameMatchUI = null;
		if (gameMatchUIObject)
		{
			gameMatchUI = gameMatchUIObject.GetComponent<GameMatchUI>();
		}
		   
		// オブジェクト取得
		GameObject menuButtonObject = GameObject.Find("Menu Button");

		// 状態別処理
		switch (gameState)
		{
		// Wait lasts a single frame: it hides the UI, disables the menu button collider and moves
		// on to the stage introduction.
		case GameState.Wait:
			gameState = GameState.StageIntroduction;
			// UI非表示
			if (gameMatchUI != null)
			{
				gameMatchUI.Hide();
			}
			if (menuButtonObject && menuButtonObject.collider)
			{
				menuButtonObject.collider.enabled = false;
			}
			return;
		case GameState.StageIntroduction:
			// Play begins only when a camera script reports the introduction is over; without a
			// camera script the scene stays in this phase.
			if (gameCameraScript != null
				&& !gameCameraScript.IsStageIntroduction()
				)
			{
				gameState = GameState.Play;
				// メニュー表示
				if (menuButtonObject && menuButtonObject.collider)
				{
					menuButtonObject.collider.enabled = true;
				}
				// UI表示
				if (gameMatchUI != null)
				{
					gameMatchUI.Show();
				}
			}
			return;
		case GameState.Play:
			break;
		case GameState.GameOver:
			// Returning here also stops the camera updates at the end of Update once the game is
			// over.
			return;
		}

		// ここでゲーム進行
		Vector3 positionTemp;
		// オブジェクト取得
		BallScript ballScript = playerInfo.ballObject.GetComponent<BallScript>();
		PlayerScript playerScript = playerInfo.playerObject.GetComponent<PlayerScript>();
		PinsScript pinsScript = pinsObject.GetComponent<PinsScript>();
		// 現在のミッション状態
		MissionInfo missionInfo = GlobalScript.Instance.matchInfo.missionInfo;

		// ガイド処理（いろんな処理をしてるので最初のほうで処理する。
		if (guideObject != null)
		{
			// ガイド位置処理
			positionTemp = guideObject.transform.localPosition;
			// The guide keeps its own y and z and follows the player's x, shifted by the player's
			// ballPosX.
			positionTemp.x = playerScript.transform.localPosition.x - playerScript.ballPosX;
			guideObject.transform.localPosition = positionTemp;
		}

		switch (playerInfo.state)
		{
		// Start of a player's turn. This shows the objects, resets ball, player, pins and input,
		// then branches on autoControl. In a mission the pins are reset with the mission's
		// fallPins value and no pink pins; otherwise with the score's current pink pin count.
		case PlayerInfo.State.Wait:
			// オブジェクトを表示
			playerInfo.ballObject.SetActive(true);
			playerInfo.playerObject.SetActive(true);

			if (guideObject != null)
			{
				// ガイドを元の角度に戻す（リセットされないために
				guideObject.transform.rotation = Quaternion.identity;
			}
			ballScript.Reset();
			playerScript.Reset();
			if (missionInfo != null)
			{
				pinsScript.ResetPins(true, missionInfo.fallPins, 0);
			}
			else
			{
				pinsScript.ResetPins(true, 0, playerInfo.score.currentPinkPins);
			}
			playerInfo.inputThrow.Reset();

			if (playerInfo.autoControl == true)
			{
				// ガイドを非表示にする
				guideObject.SetActive(false);
				playerInfo.state = PlayerInfo.State.AutoThrow;
			}
			else
			{
				// ガイドを表示する
				guideObject.SetActive(true);
				playerInfo.state = PlayerInfo.State.InputThrow;
				// スコアボードを閉じる
				if (scoreBoardControler != null)
				{
					scoreBoardControler.ReverseScoreBoard ();
				}
			}
			break;
		case PlayerInfo.State.AutoThrow:
			// The second argument is true only when no pin is down yet, as on a fresh rack.
			playerInfo.AutoThrowSetting(pinsScript, pinsScript.GetFallCount() == 0);
			playerScript.ThrowStart();
			// ガイドを自動的に向ける
			guideObject.transform.rotation = Quaternion.Euler(0.0f, playerInfo.inputThrow.throwDirection * 2.0f * 3.0f, 0.0f);
			playerInfo.state = PlayerInfo.State.PlayerThrowAnimation;
			// スコアボードを開く
			if (scoreBoardControler != null)
			{
				scoreBoardControler.ShowScoreBoard ();
			}
			break;
		case PlayerInfo.State.InputThrow:
			// Until the gauge starts, the player is moved each frame by the negated movePosition.
			// Standby plays when the move is at most 0.001 in size, and Step plays otherwise. Once
			// the gauge starts, the guide and the player's children are hidden.
			if (playerInfo.inputThrow.state == InputThrowScript.State.GaugeStart)
			{
				playerInfo.state = PlayerInfo.State.Input2Throw;
				// ガイドを非表示にする
				guideObject.SetActive(false);
				// プレイヤーも非表示にする
				SetChildActive(playerInfo.playerObject, false);
				// プレイヤーにセットアップのアクションをさせる
				playerScript.ChangeAnimation(PlayerScript.AnimationState.Standby, true, false);
				// スコアボードを閉じる
				if (scoreBoardControler != null)
				{
					scoreBoardControler.HideScoreBoard ();
				}
			}
			else
			{
				playerScript.PositionMove(-playerInfo.inputThrow.movePosition);
				// プレイヤーアクションのセット
				if (Mathf.Abs(playerInfo.inputThrow.movePosition) <= 0.001f)
				{
					playerScript.ChangeAnimation(PlayerScript.AnimationState.Standby, true, true);
				}
				else
				{
					playerScript.ChangeAnimation(PlayerScript.AnimationState.Step, true, false);
				}
				// スコアボードを開く
				if (scoreBoardControler != null)
				{
					scoreBoardControler.ShowScoreBoard ();
				}
			}
			break;
		case PlayerInfo.State.Input2Throw:
			if (guideObject != null)
			{
				// ガイド向き処理（本来は位置処理かな
				guideObject.transform.rotation = Quaternion.Euler(0.0f, playerInfo.inputThrow.throwDirection * 2.0f * 3.0f, 0.0f);
			}
			// When input finishes, the player's children are shown again and the throw animation
			// starts; the ball leaves only when the animation reports the release.
			if (playerInfo.inputThrow.state == InputThrowScript.State.Finish)
			{
				// プレイヤー表示
				SetChildActive(playerInfo.playerObject, true);
				playerScript.ThrowStart();
				playerInfo.state = PlayerInfo.State.PlayerThrowAnimation;
			}
			break;
		case PlayerInfo.State.PlayerThrowAnimation:
			if (playerScript.IsThrowed())
			{
				float powerValue = playerInfo.inputThrow.powerValue;
				// Mathf.Lerp clamps its factor to 0..1, so power scales input power by 1 to 2. For
				// example, power 500 gives ×1.5, and anything at or above 1000 gives ×2.
				powerValue *= Mathf.Lerp(1.0f, 2.0f, playerScript.charactorInfo.power / 1000.0f);
				float accuracyValue = playerInfo.inputThrow.accuracyValue;
				// Accuracy is divided by a value that falls from 5 to 0.5 as spin rises. Spin 0
				// gives ×0.2, spin 500 gives 1/2.75 ≈ ×0.36, and spin 1000 gives ×2.
				accuracyValue *= 1.0f / Mathf.Lerp(5.0f, 0.5f, playerScript.charactorInfo.spin / 1000.0f);
				float throwDirection = playerInfo.inputThrow.throwDirection * 2.0f * 3.0f;//投げる力に変換

				BallScript.RollEffectType type = BallScript.RollEffectType.Normal;
				// The order of these tests decides the effect. The first two use the raw input
				// values: Wind needs both maximum power and near-zero spin, and KiraKira needs
				// only near-zero spin. TwinTail uses the scaled values, testing whether |accuracy
				// ÷ power²| reaches the threshold. Anything else stays Normal.
				if (playerInfo.inputThrow.powerValue >= ConstantValues.Input.PowerMaxTolerance && Mathf.Abs(playerInfo.inputThrow.accuracyValue) <= ConstantValues.Input.SpinMaxTolerance)
				{
					type = BallScript.RollEffectType.Wind;
				}
				else if (Mathf.Abs(playerInfo.inputThrow.accuracyValue) <= ConstantValues.Input.SpinMaxTolerance)
				{
					type = BallScript.RollEffectType.KiraKira;
				}
				else if (Mathf.Abs(accuracyValue / (powerValue * powerValue)) >= ConstantValues.Input.TwinEffectValue)
				{
					type = BallScript.RollEffectType.TwinTail;
				}
				ballScript.ThrowBall(powerValue, accuracyValue, throwDirection, type);
				// リプレイ処理準備
				replayScript.Setup(pinsScript, ballScript, gameCameraScript);
				playerInfo.state = PlayerInfo.State.Throw;
			}
			break;
		case PlayerInfo.State.Throw:
			// Called on every frame the ball is in the replay area, not just once.
			if (ballScript.IsReplayArea())
			{
				// リプレイ記録準備
				replayScript.MemoryStart();
			}
			// Scoring waits until the ball has reached the goal and the pins have stopped moving,
			// so it happens once per throw, as the state then changes.
			if (ballScript.IsGoaled() && !pinsScript.IsMovedWait())
			{
				resetPinsRequest = false;
				playerInfo.score.AddPoint(pinsScript.GetFallCount(),
					pinsScript.GetFallPinkPinsCount(), pinsScript.GetFallGoldPinsCount(),
					pinsScript.GetFallFlag(), pinsScript.IsSplit(), ref resetPinsRequest);

				Score.NamedPins namedFlag = playerInfo.score.GetNamedFallFlag ();
				// スプリットがあればここで判定する。
				if (playerInfo.score.IsFirstThrowed() && pinsScript.IsSplit())
				{
					if (namedFlag == Score.NamedPins.None) {
						HelloMessage("SPLIT");
					} else {
						HelloMessage(namedFlag.ToString());
					}
				}
				// ノーヘッド判定
				if (playerInfo.score.IsFirstThrowed() && pinsScript.IsNoHead())
				{
					HelloMessage("NO HEAD");
				}
				// スプリットメイド
				if (playerInfo.score.IsSplited() && pinsScript.GetFallCount() == 10)
				{
					if (playerInfo.score.useReward) {
						GlobalScript.Instance.starReward.counter.count [(int)StarReward.Reward.SplitMaid] += 1;
					}
					HelloMessage("SPLIT MAID");
				}
				// Named layouts add rewards only when all 10 pins fall and rewards are on. Each
				// listed layout raises exactly one counter, and unlisted values add nothing.
				if (namedFlag != Score.NamedPins.None && pinsScript.GetFallCount() == 10 && playerInfo.score.useReward) {
					switch (namedFlag) {
					case Score.NamedPins.BabySplit:
						GlobalScript.Instance.starReward.counter.count [(int)StarReward.Reward.BabySplit] += 1;
						break;
					case Score.NamedPins.Sleeper:
						GlobalScript.Instance.starReward.counter.count [(int)StarReward.Reward.SleeperMake] += 1;
						break;

					case Score.NamedPins.DimeStore:
						GlobalScript.Instance.starReward.counter.count [(int)StarReward.Reward.DimeStore] += 1;
						break;
					case Score.NamedPins.ChristmasTree:
						GlobalScript.Instance.starReward.counter.count [(int)StarReward.Reward.ChristmasTree] += 1;
						break;

					case Score.NamedPins.BigFour:
						GlobalScript.Instance.starReward.counter.count [(int)StarReward.Reward.BigFour] += 1;
						break;
					case Score.NamedPins.Cincinnati:
						GlobalScript.Instance.starReward.counter.count [(int)StarReward.Reward.Cincinnati] += 1;
						break;
					case Score.NamedPins.BigFive:
						GlobalScript.Instance.starReward.counter.count [(int)StarReward.Reward.BigFive] += 1;
						break;
					case Score.NamedPins.Lily:
						GlobalScript.Instance.starReward.counter.count [(int)StarReward.Reward.Lily] += 1;
						break;

					case Score.NamedPins.GrandmasTeeth:
						GlobalScript.Instance.starReward.counter.count [(int)StarReward.Reward.GrandmasTeeth] += 1;
						break;
					case Score.NamedPins.Trapezoid:
						GlobalScript.Instance.starReward.counter.count [(int)StarReward.Reward.Trapezoid] += 1;
						break;

					case Score.NamedPins.SnakeEye:
						GlobalScript.Instance.starReward.counter.count [(int)StarReward.Reward.SnakeEye] += 1;
						break;
					}
				}
				// ガーター判定
				if (ballScript.IsGutter())
				{
					HelloMessage("GUTTER");
				}
				if (pinsScript.GetFallGoldPinsCount() != 0)
				{
					HelloMessage("GOLD PIN");
				}

				// Runs after all counters for this throw are updated, so any threshold reached is
				// checked in the same frame.
				GlobalScript.Instance.starReward.Check();
				GameMatchUI.CurrentUpdates();
				// 完了している場合はリプレイとかいらないよね
				if (!ballScript.failedGoal && GlobalScript.Instance.IsReplay)
				{
					playerInfo.state = PlayerInfo.State.Replay;
					throwedTime = ConstantValues.Match.ThrowedWaitTime;
					replayScript.ReplayStart();
				}
				else
				{
					playerInfo.state = PlayerInfo.State.ThrowEnd;
					if (playerInfo.score.IsThrowed())
					{
						throwedTime = 0.0f;
					}
					else
					{
						throwedTime = ConstantValues.Match.ThrowedWaitTime;
					}
					replayScript.MemoryStop();
				}
				replayTime = 0.0f;
			}
			break;
		case PlayerInfo.State.Replay:
			replayScript.Update();
			replayTime += Time.deltaTime;
			// The replay ends on a non-UI press or when ReplayAutoSkipTime is reached, whichever
			// comes first.
			if (inputFlag || replayTime >= ConstantValues.Match.ReplayAutoSkipTime)
			{
				playerInfo.state = PlayerInfo.State.ThrowEnd;
			}
			break;
		case PlayerInfo.State.ThrowEnd:
			throwedTime += Time.deltaTime;
			if (throwedTime >= ConstantValues.Match.ThrowedWaitTime)
			{
				// Reactions play only outside missions; when ReactionStart returns false, the
				// reaction step is skipped.
				replayScript.ReplayResume();
				//　ミッションの場合は反応はなし
				if (missionInfo == null && playerScript.ReactionStart(playerInfo.score.framesScore[playerInfo.score.currentFrame].throwed,
					pinsScript.GetFallCount()))
				{
					playerInfo.state = PlayerInfo.State.ThrowReaction;
				}
				else
				{
					playerInfo.state = PlayerInfo.State.ThrowReactionEnd;
				}
				reactionTime = 0.0f;
				// ミッション処理
				if (MissionCheck(playerInfo.score))
				{
					FinishGame();
					playerInfo.state = PlayerInfo.State.GameOver;
				}
				// 必要ならピンをセットしなおす
				if (resetPinsRequest)
				{
					pinsScript.ResetPins(true, 0, playerInfo.score.currentPinkPins);
				}
				else
				{
					pinsScript.ResetPins(false, 0, 0);
				}
			}
			break;
		case PlayerInfo.State.ThrowReaction:
			reactionTime += Time.deltaTime;
			if (inputFlag || reactionTime >= ConstantValues.Match.ReactionAutoSkipTime)
			{
				playerInfo.state = PlayerInfo.State.ThrowReactionEnd;
				playerScript.ReactionEnd();
			}
			break;
		case PlayerInfo.State.ThrowReactionEnd:
			playerInfo.inputThrow.Reset();
			// The score advances before the frame end test; the ball and player are reset only
			// when another throw remains in this frame.
			playerInfo.score.Next();
			if (playerInfo.score.IsFrameEnd())
			{
				// フレームの終わりかどうか
				playerInfo.state = PlayerInfo.State.Finish;
			}
			else
			{
				// 初期化
				ballScript.Reset();
				playerScript.Reset();

				if (playerInfo.autoControl == true)
				{
					playerInfo.state = PlayerInfo.State.AutoThrow;
				}
				else
				{
					guideObject.SetActive(true);
					playerInfo.state = PlayerInfo.State.InputThrow;
					// スコアボードを閉じる
					if (scoreBoardControler != null)
					{
						scoreBoardControler.ReverseScoreBoard ();
					}
				}
				if (guideObject != null)
				{
					// ガイドを元の角度に戻す
					guideObject.transform.rotation = Quaternion.identity;
				}
			}
			break;
		case PlayerInfo.State.Finish:
			// The DutchMan counter is raised once, when the player's score has ended, the Dutch
			// man condition holds and rewards are on.
			if (playerInfo.score.endScore && playerInfo.score.IsNowDutchMan() && playerInfo.score.useReward) {
				GlobalScript.Instance.starReward.counter.count [(int)StarReward.Reward.DutchMan]++;
				GlobalScript.Instance.starReward.Check();
			}

			playerInfo.ballObject.SetActive(false);
			playerInfo.playerObject.SetActive(false);
			playerInfo.state = PlayerInfo.State.Wait;
			// プレイヤー切り替え
			if (++currentPlayerIndex >= playerNumber)
			{
				currentPlayerIndex = 0;
				PlayerInfo nextPlayerInfo = playersInfo[currentPlayerIndex] as PlayerInfo;

				if (nextPlayerInfo.score.endScore)
				{
					FinishGame();
					// This marks the player who just finished; FinishGame has already moved the
					// scene phase to GameOver, so the next Update returns early.
					playerInfo.state = PlayerInfo.State.GameOver;
				}
			}
			break;
		case PlayerInfo.State.GameOver:
			break;
		}

		// カメラにセット
		if (gameCameraScript != null)
		{
			// The cameras receive the state after this frame's transitions, so they react to a
			// change in the same frame.
			gameCameraScript.SetState(playerInfo.state, playerInfo.inputThrow.state, playerScript.transform.localPosition.x);
			gameCameraScript.SetBall(playerInfo.ballObject);
		}
		// プレイヤー視点につけるのはこっち
		if (camerasObject != null)
		{
			CamerasScript camerasScript = camerasObject.GetComponent<CamerasScript>();
			if (camerasScript != null)
			{
				positionTemp = new Vector3(playerScript.transform.localPosition.x, 0.0f, 0.0f);
				// The Vector3 converts to a Vector4 with w equal to 0, so this product applies the
				// waist bone's rotation and scale but not its translation; only z is kept.
				positionTemp.z = (playerScript.transform.FindChild("Skl_root").FindChild("Skl_waist").localToWorldMatrix
					* playerScript.transform.FindChild("Skl_root").FindChild("Skl_waist").localPosition).z;
				camerasScript.SetState(playerInfo.state, positionTemp);
			}
		}
	}

	/// <summary>
	/// Builds the players in two passes. The first fills every record from the match settings. The
	/// second sets the frame count and attaches the player object, the ball and the input
	/// component.
	/// </summary>
	void CreateGame(MatchInfo matchInfo)
	{
		// チュートリアルは強制的に一人のみ
		bool missionMode = (GlobalScript.Instance.matchInfo.missionInfo == null) ? false : true;

		// プレイヤー制作
		playerNumber = matchInfo.playerNumber;
		currentPlayerIndex = 0;
		playersInfo.Clear();
		for (int i = 0; i < playerNumber; ++i)
		{
			PlayerInfo playerInfo = new PlayerInfo();
			// The per-player arrays are indexed by i, so playerNumber must not exceed their
			// length.
			playerInfo.autoControl = matchInfo.playerAI[i];
			// ミッションモードでは報酬を使わない。
			if (!missionMode) {
				// Reward counting is on only for human players, and never in a mission.
				playerInfo.score.useReward = (playerInfo.autoControl) ? false : true;
			} else {
				playerInfo.score.useReward = false;
			}
			playerInfo.angerFlag = matchInfo.playerAnger[i];
			playerInfo.enemyFlag = (i == 0) ? false : true;

			// プレイヤーの情報を拾ってくる
			if (!GlobalScript.Instance.personalInfo.charactorsInfo[matchInfo.playersCharactorIndex[i]].unlock) {
				playerInfo.ballInfo.textureName = GlobalScript.Instance.defaultCharactorsInfo [matchInfo.playersCharactorIndex[i]].ballName;
				playerInfo.ballInfo.massValue = GlobalScript.Instance.defaultCharactorsInfo [matchInfo.playersCharactorIndex[i]].ballMass;
			} else {
				playerInfo.ballInfo.textureName = GlobalScript.Instance.personalInfo.charactorsInfo[matchInfo.playersCharactorIndex[i]].ballName;
				playerInfo.ballInfo.massValue = GlobalScript.Instance.personalInfo.charactorsInfo[matchInfo.playersCharactorIndex[i]].ballMass;
			}
			playersInfo.Add(playerInfo);
		}

		for (int i = 0; i < playerNumber; ++i)
		{
			PlayerInfo playerInfo = playersInfo[i] as PlayerInfo;
			
			// 投げる回数によってプレイヤーの性質を変えましょう
			if (GlobalScript.Instance.matchInfo.missionInfo == null)
			{
				// A normal game uses MaxFrameNumber with the last frame enabled, while a mission
				// uses its own frame count and last-frame flag.
				playerInfo.score.SetLastFrameNumber(ConstantValues.MaxFrameNumber, true);
			}
			else
			{
				playerInfo.score.SetLastFrameNumber(GlobalScript.Instance.matchInfo.missionInfo.frameNumber
					, GlobalScript.Instance.matchInfo.missionInfo.lastFrameEnable);
			}

			// プレイヤーを生成
			GameObject playerObject = GameObject.Find("Players/Player" + i);
			if (playerObject == null)
			{
				playerObject = Instantiate(playerPrefab) as GameObject;
				playerObject.name = "Player" + i;
				GameObject playerObjectParent = GameObject.Find("Players");
				playerObject.transform.parent = playerObjectParent.transform;
			}
			playerInfo.SetPlayer(playerObject);
			// ボールを生成（生成したものはコンポーネントをセットしておく必要があるかも
			playerInfo.SetBall(Instantiate(ballPrefab) as GameObject);
			// プレイヤーに投球操作コンポーネントを追加（自動になる場合はどうせ作られないので、いらないかもしれない
			playerInfo.SetInputThrow(playerObject.AddComponent<InputThrowScript>());
		}
	}

	/// <summary>
	/// Shows a message through GameMatchUI, and does nothing if the UI object or component is
	/// missing.
	/// </summary>
	void HelloMessage(string text)
	{
		GameMatchUI gameMatchUI = null;
		if (gameMatchUIObject != null)
		{
			gameMatchUI = gameMatchUIObject.GetComponent<GameMatchUI>();
		}
		if (gameMatchUI != null)
		{
			gameMatchUI.HelloMessage(text);
		}
	}

	/// <summary>
	/// Only the direct children are toggled. The parent stays active, so scripts on it keep running
	/// while the model is hidden.
	/// </summary>
	void SetChildActive(GameObject parentObject, bool flag)
	{
		if (parentObject == null)
		{
			return;
		}
		foreach (Transform child in parentObject.transform)
		{
			child.gameObject.SetActive(flag);
		}
	}

	/// <summary>
	/// ゲーム終了時に実行する処理
	/// </summary>
	void FinishGame()
	{
		// リザルト画面のため
		GlobalScript.Instance.matchInfo.resultScores = new Score[playersInfo.Count];
		// Result scores are stored in player order; a non-PlayerInfo entry leaves a null slot.
		for (int i = 0; i < playersInfo.Count; ++i)
		{
			GlobalScript.Instance.matchInfo.resultScores[i] = null;
			PlayerInfo playerInfo = playersInfo[i] as PlayerInfo;
			if (playerInfo == null)
			{
				continue;
			}
			GlobalScript.Instance.matchInfo.resultScores[i] = playerInfo.score;
		}
		// ボールプレイヤー必要無くなったから削除
		GameObject transferObjectsObject = GameObject.Find("/Transfer Objects");
		// The leading slash limits the search to root objects; if none is found, a new root is
		// created, and it is kept across the scene load below.
		if (transferObjectsObject == null)
		{
			transferObjectsObject = new GameObject("Transfer Objects");
		}
		GameObject playersObject = GameObject.Find("Players");
		if (transferObjectsObject != null && playersObject != null)
		{
			// Moving "Players" under the kept root carries it into the result scene.
			playersObject.transform.parent = transferObjectsObject.transform;
			// 一人分までいらない
			for (int i = 0 ; i < playersObject.transform.childCount ; ++i)
			{
				GameObject playerObject = playersObject.transform.GetChild (i).gameObject;
				if (playerObject == null)
				{
					continue;
				}
				// 一人だけ残す
				if (i != playersObject.transform.childCount - 1)
				{
					playerObject.SetActive(false);
				}
				else
				{
					playerObject.SetActive(true);
				}
				// スクリプトを取る（InputThrowScriptにCollier入ってるから
				InputThrowScript inputThrowScript = playerObject.GetComponent<InputThrowScript>();
				if (inputThrowScript != null)
				{
					Destroy(inputThrowScript);
				}
			}
		}

		// ボールだけ消す
		for (int i = playersObject.transform.childCount - 1; i >= 0; --i)
		{
			// The loop walks backward so the indices stay valid while matching ball clones are
			// destroyed.
			if (playersObject.transform.GetChild (i).name == "ball(Clone)") {
				Destroy (playersObject.transform.GetChild (i).gameObject);
			}
		}

		// ステージ情報
		GameObject stageObject = GameObject.Find("Stage");
		if (transferObjectsObject != null && playersObject != null)
		{
			// The stage moves under the kept root along with the players.
			stageObject.transform.parent = transferObjectsObject.transform;
		}

		// 破棄しないように
		DontDestroyOnLoad(transferObjectsObject);
		// フェードアウト
		if (SceneFlow.GetGlobalObjects() != null)
		{
			// gotoMenu is ResultMenu, so once this 0.4 fade finishes, Update moves to GameResult.
			SceneFlow.GetGlobalObjects().StartFade(false, 0.4f);
		}
		GlobalScript.Instance.matchInfo.gotoMenu = MatchInfo.GotoMenu.ResultMenu;
		gameState = GameState.GameOver;
	}

	/// <summary>
	/// ゲームがクリアかを調べます。
	/// </summary>
	/// <returns>ゲームを終了する場合は<c>true</c>、続ける場合は<c>false</c>。</returns>
	/// <param name="score">Score.</param>
	bool MissionCheck(Score score)
	{
		// Returns true to end the game, whether the mission is cleared or failed, and false to
		// keep playing. It always returns false outside missions.
		MissionInfo missionInfo = GlobalScript.Instance.matchInfo.missionInfo;
		PinsScript pinsScript = pinsObject.GetComponent<PinsScript>();
		if (missionInfo == null || pinsScript == null)
		{
			return false;
		}
		bool clearedFlag = false;
		// A sum of the current frame's fall counts of 10 or more clears the mission; for example,
		// 7 then 3 gives 10.
		if (missionInfo.falledClear == true && missionInfo.clearCheckID == -1)
		{
			int fallCounter = 0;
			foreach (int fallCount in score.framesScore[score.currentFrame].fall)
			{
				fallCounter += fallCount;
			}
			if (fallCounter >= 10)
			{
				GlobalScript.Instance.matchInfo.missionInfo.cleared = true;
				clearedFlag = true;
			}
		}
		else
		{
			// fall starts as the first throw of the current frame; frames are counted from 0, so
			// the last mission frame is frameNumber − 1.
			int fall = score.framesScore[score.currentFrame].fall[0];
			switch (missionInfo.clearCheckID)
			{
			case 1://1フレ目10
				// Every first throw must knock down 10. With frameNumber 3, a strike in frame
				// index 2 clears the mission.
				if (fall != 10)
				{
					return true;
				}
				if (score.currentFrame == missionInfo.frameNumber - 1)
				{
					GlobalScript.Instance.matchInfo.missionInfo.cleared = true;
					clearedFlag = true;
				}
				break;
			case 2://1フレ目は10以外
				// A strike fails this mission. After an open first throw, it waits for the second,
				// and the two must total 10; for example, 6 + 4 passes.
				if (fall == 10)
				{
					return true;
				}
				if (score.framesScore[score.currentFrame].throwed == false)
				{
					return false;
				}
				fall += score.framesScore[score.currentFrame].fall[1];
				if (fall != 10)
				{
					return true;
				}
				if (score.currentFrame == missionInfo.frameNumber - 1)
				{
					GlobalScript.Instance.matchInfo.missionInfo.cleared = true;
					clearedFlag = true;
				}
				break;
			case 3://狙いのピンしか残ってない
				for (int i = 0; i < 10; ++i)
				{
					// Bit i of clearPins (a "0" in the mission data) marks pin i as one that must be
					// down; every other pin must still stand. Any mismatch ends the mission as failed.
					if ((missionInfo.clearPins & (1 << i)) == 0)
					{
						if (pinsScript.IsFallPin(i))
						{
							return true;
						}
					}
					else
					{
						// 狙いのピンが残っている場合は失敗
						if (!pinsScript.IsFallPin(i))
						{
							return true;
						}
					}
				}
				// Reached only when all ten pins match the required pattern.
				GlobalScript.Instance.matchInfo.missionInfo.cleared = true;
				clearedFlag = true;
				break;
			case 4://指定点数以上に到達
				// Below the target, play continues, and only the oneShotOnly check at the end can
				// stop it.
				if (score.totalPoint >= missionInfo.overPoints)
				{
					GlobalScript.Instance.matchInfo.missionInfo.cleared = true;
					clearedFlag = true;
				}
				break;
			case 5://全てストライク
				// Outside the final frame, the first throws of this frame and the two before must
				// total 30. Before frame index 2, the check breaks with fall under 30, so no clear
				// happens. In the final frame, a current fall count other than 10 fails the
				// mission, and the extra values depend on the frame's count and throwed fields.
				if (score.framesScore[score.currentFrame].final == false)
				{
					if (score.currentFrame >= 2)
					{
						fall += score.framesScore[score.currentFrame - 1].fall[0];
						fall += score.framesScore[score.currentFrame - 2].fall[0];
					}
					else
					{
						break;
					}
				}
				else
				{
					if (pinsScript.GetFallCount() != 10)
					{
						return true;
					}
					if (score.currentFrame >= 2 && score.framesScore[score.currentFrame].count == 1)
					{
						fall += score.framesScore[score.currentFrame - 1].fall[0];
						fall += score.framesScore[score.currentFrame - 2].fall[0];
					}
					else if (score.currentFrame >= 1 && score.framesScore[score.currentFrame].count == 2
						&& score.framesScore[score.currentFrame].throwed == false)
					{
						fall += score.framesScore[score.currentFrame - 1].fall[0];
						fall += score.framesScore[score.currentFrame].fall[1];
					}
					else if (score.framesScore[score.currentFrame].count == 2)
					{
						fall += score.framesScore[score.currentFrame].fall[1];
						fall += score.framesScore[score.currentFrame].fall[2];
					}
				}
				// Three strikes in a row, for example in frames 0, 1 and 2, give 10 + 10 + 10 = 30
				// and clear the mission.
				if (fall == 30)
				{
					GlobalScript.Instance.matchInfo.missionInfo.cleared = true;
					clearedFlag = true;
				}
				else
				{
					if (score.framesScore[score.currentFrame].throwed == true
						&& score.currentFrame == missionInfo.frameNumber - 1)
					{
						return false;//全ストライクミッションでは1投目失敗による終了無し
					}
				}
				break;
			case 6://投げたフレームは全てスペア以上
				// Checked only once the frame has been thrown. Normal frames need a spare or a
				// strike. The final frame passes with three strikes, or with exactly one strike
				// and one spare; for example, two strikes and no spare fail.
				if (score.framesScore[score.currentFrame].throwed == false)
				{
					break;
				}
				if (score.framesScore[score.currentFrame].final == false)
				{
					if (score.framesScore[score.currentFrame].IsSpare() == false
						&& score.framesScore[score.currentFrame].IsStrike() == false)
					{
						return true;
					}
				}
				else
				{
					int strikeCounter = 0;
					int spareCounter = 0;
					if (score.framesScore[score.currentFrame].IsFinalStrike(0) == true)
					{
						strikeCounter++;
					}
					if (score.framesScore[score.currentFrame].IsFinalStrike(1) == true)
					{
						strikeCounter++;
					}
					if (score.framesScore[score.currentFrame].IsFinalStrike(2) == true)
					{
						strikeCounter++;
					}
					if (score.framesScore[score.currentFrame].IsFinalSpare(1) == true)
					{
						spareCounter++;
					}
					if (score.framesScore[score.currentFrame].IsFinalSpare(2) == true)
					{
						spareCounter++;
					}
					if (strikeCounter != 3)
					{
						if (!(strikeCounter == 1 && spareCounter == 1))
						{
							return true;
						}
					}
				}
				if (score.currentFrame == missionInfo.frameNumber - 1)
				{
					GlobalScript.Instance.matchInfo.missionInfo.cleared = true;
					clearedFlag = true;
				}
				break;
			case 7:// 完全終局
				if (score.framesScore[score.currentFrame].throwed == false)
				{
					break;
				}
				// The score must meet IsNowDutchMan after every thrown frame, and the mission
				// clears on the last one.
				if (!score.IsNowDutchMan())
				{
					return true;
				}
				if (score.currentFrame == missionInfo.frameNumber - 1)
				{
					GlobalScript.Instance.matchInfo.missionInfo.cleared = true;
					clearedFlag = true;
				}
				break;
			}
		}
		if (clearedFlag)
		{
			// The seven mission counters rise by one only when AddClearMission returns true, while
			// Save runs on every clear.
			if (GlobalScript.Instance.matchInfo.missionInfo.cleared) {
				if (GlobalScript.Instance.personalInfo.AddClearMission(GlobalScript.Instance.matchInfo.missionInfo.id)) {
					GlobalScript.Instance.starReward.counter.count[(int)StarReward.Reward.MissionOver1] += 1;
					GlobalScript.Instance.starReward.counter.count[(int)StarReward.Reward.MissionOver3] += 1;
					GlobalScript.Instance.starReward.counter.count[(int)StarReward.Reward.MissionOver5] += 1;
					GlobalScript.Instance.starReward.counter.count[(int)StarReward.Reward.MissionOver10] += 1;
					GlobalScript.Instance.starReward.counter.count[(int)StarReward.Reward.MissionOver20] += 1;
					GlobalScript.Instance.starReward.counter.count[(int)StarReward.Reward.MissionOver30] += 1;
					GlobalScript.Instance.starReward.counter.count[(int)StarReward.Reward.MissionAllOver] += 1;
					GlobalScript.Instance.starReward.Check();
				}
				GlobalScript.Instance.Save();
			}
			return true;
		}
		// 短縮済み（全ストライクとかでも投げ直せるようにするならいらないけど
		if (missionInfo.oneShotOnly && missionInfo.frameNumber == 1)
		{
			// A one-shot, single-frame mission ends after its first check even without a clear.
			return true;
		}
		return false;
	}

}
