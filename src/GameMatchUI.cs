/*
 * Keeps the match overlay in sync with the GameScript found on the "MatchMaker" object: a ten-pin
 * diagram, a per-player frame scoreboard, a timed message panel and the menu button. Start reads
 * the mission options and calls SetUp. SetUp binds scene objects by path into the pinsSprite,
 * playersFrameLabel and playersTotalLabel arrays and sets createdFlag, and Update retries it every
 * frame until that flag is set. After that, Update redraws the pins each frame, while score text
 * is rewritten only by ViewUpdate, which runs at the end of SetUp and whenever another script
 * calls CurrentUpdates. GetPointsText and GetFallNumberWithSplit turn one frame's throws into the
 * up-to-four strings a scoreboard item shows.
 */
using UnityEngine;
using UI_AssetCreater;

public class GameMatchUI : MonoBehaviour {

    /// <summary>
    ///  ゲームスクリプト
    /// </summary>
    private GameScript gameScript;

    /// <summary>
    ///  ハローメッセージ
    /// </summary>
    private float helloTime;

    /// <summary>
    ///  画面上部の力メーターに関わる部分を入れている親オブジェクト
    /// </summary>
    public UIRoot gaugeUIRoot;

    /// <summary>
    ///  画面下部のスコアボード（スコア、フォルト等）の親オブジェクト
    /// </summary>
    public UIRoot scoreUIRoot;

    /// <summary>
    ///  プレイヤー名の親オブジェクト
    /// </summary>
    public UIRoot nameUIRoot;

    /// <summary>
    ///  メニューの親オブジェクト
    /// </summary>
    public UIRoot menuUIRoot;

    /// <summary>
    ///  ピンはじきガイドの親オブジェクト
    /// </summary>
    public UIRoot pinUIRoot;

    /// <summary>
    ///  ハローメッセージの親オブジェクト
    /// </summary>
    public UIRoot helloUIRoot;

    /// <summary>
    ///  メニューウィンドウオブジェクトを入れる変数
    /// </summary>
    public MenuWindow menuWindow;

    /// <summary>
    ///  ピン倒し台の状態を入れているスプライトオブジェクトリスト
    /// </summary>
    private UISlicedSprite[] pinsSprite = new UISlicedSprite[10];

    /// <summary>
    ///  各プレイヤーの合計スコアのラベルを入れている変数
    /// </summary>
    private UILabel[] playersTotalLabel = new UILabel[ConstantValues.MaxPlayerNumber];

    /// <summary>
    ///  各プレイヤーのフレーム・点数のラベルを入れている変数
    /// </summary>
    private UILabel[] playersFrameLabel = new UILabel[80];

    /// <summary>
    ///  UI生成完了フラグ
    /// </summary>
    private bool createdFlag = false;

    /////////////////////////////////////////////////////////////////////////////////
    ///  スコアボード表示用オブジェクト
    //

    /// <summary>
    ///  スコアボードを使うか決めるフラグ
    /// </summary>
    private bool useScoreBoard = true;
        
    /// <summary>
    /// Set in Start from the mission options. When true, the final scoreboard item stays visible
    /// from the start. When false, it appears only once the player's frame count reaches it, like
    /// any other item.
    /// </summary>
    private bool useLastFrame = true;

    /// <summary>
    ///  スコアボードの位置オブジェクトを入れる変数
    /// </summary>
    private GameObject scoreBoard1P;
    /// <summary>
    /// Found in SetUp by path. Start shifts both boards up when ads are shown, and SetUp hides the
    /// second board in one-player matches.
    /// </summary>
    private GameObject scoreBoard2P;

    /// <summary>
    ///  隠すカメラを格納する配列
    //
    private Camera[] showHideCameras;

    //
    //  スコアボード表示用オブジェクト
    ///////////////////////////////////////////////////////////////////////////////

    // Use this for initialization
    void Start () {
        // Runs before any of the matchInfo reads below.
        GlobalScript.Instance.sceneFlow.CheckGlobalScript();
        // Sound effect volume is all or nothing: 1 when sound is on, 0 when it is off.
        ButtonSuport.SetSEVolume(GlobalScript.Instance.IsSound ? 1 : 0);
        //スコアボードを使わない場合のための初期化
        useScoreBoard = true;
        // A null missionInfo keeps the scoreboard on; only a mission whose scoreBoard option is
        // false turns it off.
        if (GlobalScript.Instance.matchInfo.missionInfo != null)
        {
            if (!GlobalScript.Instance.matchInfo.missionInfo.scoreBoard)
            {
                useScoreBoard = false;
            }
        }

        useLastFrame = true;
        if (GlobalScript.Instance.matchInfo.missionInfo != null)
        {
            // Both conditions are needed. A mission that disables the last frame but already plays
            // the full MaxFrameNumber frames still keeps the final item visible.
            if (!GlobalScript.Instance.matchInfo.missionInfo.lastFrameEnable && GlobalScript.Instance.matchInfo.missionInfo.frameNumber < ConstantValues.MaxFrameNumber)
            {
                useLastFrame = false;
            }
        }

        //マイクのキャリブレーション開始
        if (SceneFlow.GetGlobalObjects() != null)
        {
            SceneFlow.GetGlobalObjects().RecMicrophone();
        }

        //ゲーム制御オブジェクトをアクティブな初めてのものを代入
        GameObject matchMaker = GameObject.Find("MatchMaker");
        if (matchMaker != null)
        {
            // May stay null if MatchMaker is missing or has no GameScript; SetUp then returns
            // early and Update retries.
            gameScript = matchMaker.GetComponent<GameScript>();
        }

        // If SetUp returns early here, createdFlag stays false and Update keeps calling it every
        // frame.
        SetUp();

        // Ad layout: the boards move up by 100 local units and the gauge camera widens to a 70
        // degree field of view. This happens only once here, so boards that are first found by a
        // later SetUp retry from Update are not moved.
        if (GlobalScript.Instance.IsAd)
        {
            if (scoreBoard1P != null)
            {
                scoreBoard1P.transform.localPosition = new Vector3(scoreBoard1P.transform.localPosition.x,
                                                                   scoreBoard1P.transform.localPosition.y + 100.0f,
                                                                   scoreBoard1P.transform.localPosition.z);
            }
            if (scoreBoard2P != null)
            {
                scoreBoard2P.transform.localPosition = new Vector3(scoreBoard2P.transform.localPosition.x,
                                                                   scoreBoard2P.transform.localPosition.y + 100.0f,
                                                                   scoreBoard2P.transform.localPosition.z);
            }
            var gauge3DCamera = GameObject.Find ("Gauge UI Root (3D)/Camera");
            if (gauge3DCamera != null && gauge3DCamera.camera != null) {
                gauge3DCamera.camera.fieldOfView = 70.0f;
            }
        }
        else
        {
            // Without ads the ad area is hidden. GameObject.Find returns only active objects, so
            // nothing happens if it is already inactive.
            GameObject adObj = GameObject.Find("AdArea");
            if (adObj){
                adObj.SetActive(false);
            }
        }
    }
    
    // Update is called once per frame
    void Update () {
        // Lazy setup: the MatchMaker lookup and SetUp run again until they succeed. Nothing else
        // in Update runs before that, so the back key, the pins and the message timer stay idle.
        if (createdFlag == false)
        {
            //ゲーム制御オブジェクトをアクティブな初めてのものを代入
            GameObject matchMaker = GameObject.Find("MatchMaker");
            if (matchMaker != null)
            {
                gameScript = matchMaker.GetComponent<GameScript>();
            }

            SetUp();
            if (createdFlag == false)
            {
                return;
            }
        }

        //Androidの場合のバックキー操作
		if (GlobalScript.IsAndroidBackKey ()) {
			// The back key only opens the menu; it never closes one that is already open.
			if (!menuWindow.gameObject.activeSelf) {
				menuWindow.ShowWindow ();
			}
		}

        //ピンの状態の反映
        PinUpdate();

        // ハローUIの管理
        if (helloUIRoot != null)
        { 
            // helloTime counts down only while the panel is visible. HelloMessage sets it to 1.5,
            // so the panel hides after about 1.5 seconds of frames.
            if (helloUIRoot.gameObject.activeInHierarchy == true)
            {
                helloTime -= Time.deltaTime;
                if (helloTime <= 0.0f)
                {
                    helloUIRoot.gameObject.SetActive(false);
                }
            }
        }
    }


    /// <summary>
    ///  このクラスの動作設定
    /// </summary>
    void SetUp()
    {
        // Each of these references must be present. Returning early leaves createdFlag false, so
        // the caller retries later. gaugeUIRoot, menuUIRoot and helloUIRoot are not checked.
        if (gameScript == null)
        {
            return;
        }
        if (scoreUIRoot == null)
	    {
            return;
        }
        if (nameUIRoot == null)
        {
            return;
        }
        if (pinUIRoot == null)
        {
            return;
        }

        //ピン表示UI設定
        GameObject tempObject = null;
        for (int i = 0; i < pinsSprite.Length; i++)
        {
            // Paths use two-digit numbers: i = 0 gives Pin_01 and i = 9 gives Pin_10. A missing
            // object leaves that slot null.
            tempObject = GameObject.Find("Pin_Panel/Offset/Pin_" + (i + 1).ToString("00") + "/Background");
            if (tempObject != null)
            {
                pinsSprite[i] = tempObject.GetComponent<UISlicedSprite>();
            }
        }


        //スコアボード表示をしない場合の設定
        if (!useScoreBoard)
        {
            // Without a scoreboard only the pins are bound and no score labels are looked up;
            // ViewUpdate also breaks out at once in this mode.
            scoreUIRoot.gameObject.SetActive(false);

            PinUpdate();
            createdFlag = true;
            return;
        }

	    //各プレイヤーのUI設定
        scoreBoard1P = GameObject.Find("ScoreBoard1P/Position");
        scoreBoard2P = GameObject.Find("ScoreBoard2P/Position");
        if (scoreBoard2P != null)
        {
            //スコアボード設定
            if (GlobalScript.Instance.matchInfo.playerNumber < 2)
            {
                if (scoreBoard1P != null)
                {
                    scoreBoard1P.transform.localPosition = scoreBoard2P.transform.localPosition;
                }
                scoreBoard2P.SetActive(false);
            }
        }

        // Labels are bound only for players who are within both matchInfo.playerNumber and
        // gameScript.playersInfo and who are PlayerInfo. Others keep null labels, which ViewUpdate
        // skips.
        for (int i = 0; i < GlobalScript.Instance.matchInfo.playerNumber; i++)
        {
            if (i < gameScript.playersInfo.Count)
            {
                PlayerInfo tempPlayer = gameScript.playersInfo[i] as PlayerInfo;
                if(tempPlayer == null)
                {
                    continue;
                }

	            // index counts this player's visible items so far. It drives both their horizontal
	            // layout and the label slots they map to.
	            int index = 0;
                for (int j = 0; j < ConstantValues.MaxFrameNumber; j++)
                {
                    tempObject = GameObject.Find("ScoreBoard" + (i + 1).ToString() + "P/Position/Score Panel/ScrollList/Grid/Item" + (j + 1).ToString("00"));
                    if (tempObject != null)
                    {
                        // Visibility rule. With useLastFrame, items before lastFrameNumber - 1
                        // plus the final item are shown, so lastFrameNumber 5 shows items 1 to 4
                        // and the final one. Without it, items below lastFrameNumber are shown, so
                        // 5 shows items 1 to 5.
                        if (useLastFrame == true)
                        {
                            if (j + 1 == ConstantValues.MaxFrameNumber)
                            {
                                tempObject.SetActive(true);
                            }
                            else if (tempPlayer.score.lastFrameNumber - 1 > j)
                            {
                                tempObject.SetActive(true);
                            }
                            else
                            {
                                tempObject.SetActive(false);
                            }
                        }
                        else
                        {
                            if (tempPlayer.score.lastFrameNumber > j)
                            {
                                tempObject.SetActive(true);
                            }
                            else
                            {
                                tempObject.SetActive(false);
                            }
                        }

                        // Each item is placed at 90 units times the visible count so far, so
                        // visible items pack left with no gaps: the first at x = 0, the next at
                        // 90, and so on. A hidden item sits at the next free spot.
                        tempObject.transform.localPosition = new Vector3(90.0f * index, 0.0f, 0.0f);

                        if (tempObject.activeSelf)
                        {
                            index++;
                        }
                    }


                    tempObject = GameObject.Find("ScoreBoard" + (i + 1).ToString() + "P/Position/Score Panel/ScrollList/Grid/Item" + (j + 1).ToString("00") + "/GameNo");
                    if (tempObject != null && tempObject.GetComponent<UILabel>() != null)
                    {
                        // For a visible item, index has already been incremented, so GameNo shows
                        // its 1-based position among the visible items, for example 3 for the
                        // third.
                        tempObject.GetComponent<UILabel>().text = index.ToString();
                    }

                    // Items past the player's current frame get no label bindings, except the
                    // final item, which is always bound.
                    if (j + 1 != ConstantValues.MaxFrameNumber && tempPlayer.score.lastFrameNumber <= j)
                    {
                        continue;
                    }

                    // Each player owns 40 slots, four per item, in the order first, second, third,
                    // total. Player 2 (i = 1) at its third visible item (index = 3) uses slots 40
                    // + 8 = 48 through 51.
                    int labelIndex = i * 40 + (index - 1) * 4;

                    //各フレームの点数の表示
                    tempObject = GameObject.Find("ScoreBoard" + (i + 1).ToString() + "P/Position/Score Panel/ScrollList/Grid/Item" + (j + 1).ToString("00") + "/FirstScore");
                    if (tempObject != null)
                    {
                        playersFrameLabel[labelIndex] = tempObject.GetComponent<UILabel>();
                    }
                    labelIndex++;
                    tempObject = GameObject.Find("ScoreBoard" + (i + 1).ToString() + "P/Position/Score Panel/ScrollList/Grid/Item" + (j + 1).ToString("00") + "/SecondScore");
                    if (tempObject != null)
                    {
                        playersFrameLabel[labelIndex] = tempObject.GetComponent<UILabel>();
                    }
                    labelIndex++;
                    tempObject = GameObject.Find("ScoreBoard" + (i + 1).ToString() + "P/Position/Score Panel/ScrollList/Grid/Item" + (j + 1).ToString("00") + "/ThirdScore");
                    if (tempObject != null)
                    {
                        playersFrameLabel[labelIndex] = tempObject.GetComponent<UILabel>();
                    }
                    labelIndex++;
                    tempObject = GameObject.Find("ScoreBoard" + (i + 1).ToString() + "P/Position/Score Panel/ScrollList/Grid/Item" + (j + 1).ToString("00") + "/TotalScore");
                    if (tempObject != null)
                    {
                        playersFrameLabel[labelIndex] = tempObject.GetComponent<UILabel>();
                    }
                }

	            //各プレイヤーの合計得点の表示
                tempObject = GameObject.Find("ScoreBoard" + (i + 1).ToString() + "P/Position/Score Panel/Window/TotalScore");
                if (tempObject != null)
                {
                    // One total label per player, indexed by player number.
                    playersTotalLabel[i] = tempObject.GetComponent<UILabel>();
                }
            }
        }
        
        //ピン表示値を反映
        PinUpdate();
        // Bound labels get their text now, before createdFlag lets Update go on.
        ViewUpdate();

        createdFlag = true;
    }

    /// <summary>
    ///  ピンの状態の反映
    /// </summary>
    private void PinUpdate()
    {
        //ゲームスクリプトに保存されたピンの立っている、倒れているを抜き出して、スプライトを変える
        PinsScript tempScript = null;
        // Without a GameScript or its pinsObject, no sprite changes and the sprites keep their
        // previous names.
        if (gameScript != null && gameScript.pinsObject != null)
        {
            tempScript = gameScript.pinsObject.GetComponent<PinsScript>();
        }
        for (int i = 0; i < pinsSprite.Length; i++)
        {
            if (tempScript != null)
            {
                // IsFallPin(i) false means the pin is standing and gets Pin_Active; a fallen pin
                // gets Pin_Inactive.
                if (tempScript.IsFallPin(i) == false)
                {
                    pinsSprite[i].spriteName = "Pin_Active";
                }
                else
                {
                    pinsSprite[i].spriteName = "Pin_Inactive";
                }
            }
        }
    }

    /// <summary>
    ///  スコアボードの更新
    /// </summary>
    void ViewUpdate()
    {
        // This can be reached through CurrentUpdates before SetUp has run, so it repeats the
        // MatchMaker lookup itself.
        if (gameScript == null)
        {
            //ゲーム制御オブジェクトをアクティブな初めてのものを代入
            GameObject matchMaker = GameObject.Find("MatchMaker");
            if (matchMaker != null)
            {
                gameScript = matchMaker.GetComponent<GameScript>();
            }
            if (gameScript == null)
            {
                return;
            }
        }

        // Acts as a guard: nothing is refreshed unless the current player's entry is a PlayerInfo.
        PlayerInfo viewPlayer = gameScript.playersInfo[gameScript.currentPlayerIndex] as PlayerInfo;
        if (viewPlayer == null)
        {
            return;
        }
        //各プレイヤーのスコアの反映
        for (int i = 0; i < GlobalScript.Instance.matchInfo.playerNumber; i++)
        {
            // With the scoreboard off, no score labels were bound in SetUp, so the loop ends at
            // once.
            if (useScoreBoard == false)
            {
                break;
            }

            if (i >= gameScript.playersInfo.Count)
            {
                continue;
            }
            PlayerInfo tempPlayer = gameScript.playersInfo[i] as PlayerInfo;
            if (tempPlayer == null)
            {
                continue;
            }

            //合計得点の反映
            if (playersTotalLabel[i] != null)
            {
                // The total comes straight from score.totalPoint, separate from the per-frame
                // texts.
                playersTotalLabel[i].text = tempPlayer.score.totalPoint.ToString();
            }

            //各フレームの点数の反映
            for (int j = 0; j < ConstantValues.MaxFrameNumber; j++)
            {
                // Each text starts empty and GetPointsText fills only the parts that apply, so
                // boxes for throws not yet made are cleared.
                string firstText = string.Empty;
                string secondText = string.Empty;
                string thirdText = string.Empty;
                string totalText = string.Empty;
                GetPointsText(tempPlayer, j, ref firstText, ref secondText, ref thirdText, ref totalText);

                // Here slots are read by frame number j, four per frame within the player's 40, so
                // i = 0 and j = 2 gives slots 8 to 11.
                int labelIndex = i * 40 + j * 4;
                // Null slots, for unbound items or players, are skipped.
                if (playersFrameLabel[labelIndex] != null)
                {
                    playersFrameLabel[labelIndex].text = firstText;
                }
                labelIndex++;
                if (playersFrameLabel[labelIndex] != null)
                {
                    playersFrameLabel[labelIndex].text = secondText;
                }
                labelIndex++;
                if (playersFrameLabel[labelIndex] != null)
                {
                    playersFrameLabel[labelIndex].text = thirdText;
                }
                labelIndex++;
                if (playersFrameLabel[labelIndex] != null)
                {
                    playersFrameLabel[labelIndex].text = totalText;
                }
            }
        }
    }

    /// <summary>
    ///  各フレームの文字列を決める
    /// </summary>
    /// <param name="tempPlayer"></param>
    /// <param name="frameIndex"></param>
    /// <param name="firstText"></param>
    /// <param name="secondText"></param>
    /// <param name="thirdText"></param>
    /// <param name="totalText"></param>
    private void GetPointsText(PlayerInfo tempPlayer, int frameIndex, ref string firstText, ref string secondText, ref string thirdText, ref string totalText)
    {
        {
            // A negative framePoint leaves the total text empty; zero or any positive value is
            // shown.
            if (tempPlayer.score.framesScore[frameIndex].framePoint >= 0)
            {
                totalText = tempPlayer.score.framesScore[frameIndex].framePoint.ToString();
            }
        }

        FrameScore frameScore = tempPlayer.score.framesScore[frameIndex];
        // fallCount is the recorded throw count, plus one while throwed is true, so count 1 with
        // throwed true gives 2.
        int fallCount = frameScore.count;
        if (frameScore.throwed == true)
        {
            fallCount++;
        }
        // With no throws, all four texts stay as the caller passed them.
        if (fallCount == 0)
        {
            ;
        }
        else if (fallCount == 1)
        {

	        // In a non-final frame a strike puts ⑫ in the second box and leaves the first box
	        // empty; otherwise the first throw is shown in the first box.
	        if (tempPlayer.score.framesScore[frameIndex].final == false)
	        {
		        if (frameScore.IsStrike() == true)
		        {
			        secondText = "⑫";
		        }
		        else
		        {
			        firstText = GetFallNumberWithSplit(frameScore, 0);
		        }
	        }
	        else
	        {
		        // In the final frame every throw has its own box, so a 10 on the first throw goes
		        // in the first box.
		        if (frameScore.fall[0] == 10)
		        {
			        firstText = "⑫";
		        }
		        else
		        {
			        firstText = GetFallNumberWithSplit(frameScore, 0);
		        }
	        }
        }
        else if (fallCount == 2)
        {
	        if (tempPlayer.score.framesScore[frameIndex].final == false)
	        {
		        if (frameScore.IsStrike() == true)
		        {
			        secondText = "⑫";
		        }
		        else
		        {
			        // In a non-final two-throw frame, a spare shows the first count plus ⑪;
			        // otherwise both counts are shown, so 7 then 2 shows 7 and 2.
			        if (frameScore.IsSpare() == true)
			        {
				        firstText = GetFallNumberWithSplit(frameScore, 0);
				        secondText = "⑪";
			        }
			        else
			        {
				        firstText = GetFallNumberWithSplit(frameScore, 0);
				        secondText = GetFallNumberWithSplit(frameScore, 1);
			        }
		        }
	        }
	        else
	        {
		        if (frameScore.fall[0] == 10)
		        {
			        firstText = "⑫";
		        }
		        else
		        {
			        firstText = GetFallNumberWithSplit(frameScore, 0);
		        }

		        // Second box of the final frame: ⑫ after two 10s, ⑪ when a first throw below 10 is
		        // completed to 10 (for example 6 and 4), and otherwise the plain count.
		        if (frameScore.fall[0] == 10 && frameScore.fall[1] == 10)
		        {
			        secondText = "⑫";
		        }
		        else if (frameScore.fall[0] != 10 && frameScore.fall[0] + frameScore.fall[1] == 10 )
		        {
			        secondText = "⑪";
		        }
		        else
		        {
			        secondText = GetFallNumberWithSplit(frameScore, 1);
		        }
	        }
        }
        else if (fallCount == 3)
        {
	        // With three throws, each box is worked out from the throws before it.
	        if (frameScore.fall[0] == 10)
	        {
		        firstText = "⑫";
	        }
	        else
	        {
		        firstText = GetFallNumberWithSplit(frameScore, 0);
	        }
	        if (frameScore.fall[0] == 10 && frameScore.fall[1] == 10)
	        {
		        secondText = "⑫";
	        }
	        else if (frameScore.fall[0] != 10 && frameScore.fall[0] + frameScore.fall[1] == 10)
	        {
		        secondText = "⑪";
	        }
	        else
	        {
		        secondText = GetFallNumberWithSplit(frameScore, 1);
	        }
	        // Third box: ⑫ for 10, 10, 10 or for a spare then 10 (for example 7, 3, 10). ⑪ when a
	        // first 10 is followed by two throws totalling 10 (for example 10, 3, 7). Otherwise
	        // the plain count, so 10, 10, 7 shows 7.
	        if (frameScore.fall[0] == 10 && frameScore.fall[1] == 10 && frameScore.fall[2] == 10)
	        {
		        thirdText = "⑫";
	        }
	        else if (frameScore.fall[0] != 10 && frameScore.fall[0] + frameScore.fall[1] == 10 && frameScore.fall[2] == 10)
	        {
		        thirdText = "⑫";
	        }
	        else if (frameScore.fall[0] == 10 && frameScore.fall[1] != 10 && frameScore.fall[1] + frameScore.fall[2] == 10)
	        {
                thirdText = "⑪";
	        }
	        else
	        {
		        thirdText = GetFallNumberWithSplit(frameScore, 2);
	        }
        }
    }

    /// <summary>
    ///  指定したフレームの倒した数を数えて、スプリットの状態に応じて、数値か文字に表示を変える
    /// </summary>
    /// <param name="frameScore"></param>
    /// <returns></returns>
    private string GetFallNumberWithSplit(FrameScore frameScore, int index)
    {
        // With the split flag set, counts 1 to 8 use the circled digit; any other count, and every
        // throw without the flag, stays a plain number. For example, 7 with split set becomes ⑦,
        // while 9 stays 9.
        int fallNum = frameScore.fall[index];
	    string fallNumChar = fallNum.ToString();
	    
	    if (frameScore.split[index])
	    {
		    switch (fallNum)
		    {
		    case 1:
			    fallNumChar = "①";
			    break;
		    case 2:
			    fallNumChar = "②";
			    break;
		    case 3:
			    fallNumChar = "③";
			    break;
		    case 4:
			    fallNumChar = "④";
			    break;
		    case 5:
			    fallNumChar = "⑤";
			    break;
		    case 6:
			    fallNumChar = "⑥";
			    break;
		    case 7:
			    fallNumChar = "⑦";
			    break;
		    case 8:
			    fallNumChar = "⑧";
			    break;
		    }
	    }

        return fallNumChar;
    }


    /// <summary>
    ///  オブジェクトを生成して、指定した親オブジェクトの子にする
    /// </summary>
    /// <param name="targetPrefab"></param>
    /// <param name="name"></param>
    /// <param name="parentObject"></param>
    /// <returns></returns>
    GameObject CreateChildObject(GameObject targetPrefab, string name, GameObject parentObject)
    {
        if (targetPrefab == null)
        {
            return null;
        }

        // Instantiate returns Object, hence the as cast, which yields null if the result is not a
        // GameObject.
        GameObject tempInstance = Instantiate(targetPrefab) as GameObject;
        if (tempInstance == null)
        {
            return null;
        }

        if (name != null)
        {
            tempInstance.name = name;
        }

        // Local position, rotation and scale are saved before reparenting and restored after.
        // Assigning transform.parent keeps the world pose and would change these local values, so
        // restoring them puts the prefab's own local values relative to the new parent.
        if (parentObject != null)
        {
            //座標等の情報の保管
            Vector3 tempPos = tempInstance.transform.localPosition;
            Quaternion tempRot = tempInstance.transform.localRotation;
            Vector3 tempScale = tempInstance.transform.localScale;

            //指定した親オブジェクトの子にする
            tempInstance.transform.parent = parentObject.transform;
            tempInstance.transform.localPosition = tempPos;
            tempInstance.transform.localRotation = tempRot;
            tempInstance.transform.localScale = tempScale;
        }

        return tempInstance;
    }

    /// <summary>
    ///  指定したオブジェクトの子の表示非表示を指定する
    /// </summary>
    /// <param name="parentObject"></param>
    /// <param name="flag"></param>
    void ChildrenActive(GameObject parentObject, bool flag)
    {
        if (parentObject == null)
        {
            return;
        }

        // Children are walked from last to first, and a child is toggled only when its
        // activeInHierarchy differs from flag.
        for (int i = parentObject.transform.childCount - 1; i >= 0; i--)
        {
            Transform childTransform = parentObject.transform.GetChild(i);
            if (childTransform == null || childTransform.gameObject == null)
            {
                continue;
            }

            //表示非表示の切り替え
            if (childTransform.gameObject.activeInHierarchy != flag)
            {
                childTransform.gameObject.SetActive(flag);
            }
        }
    }

    /// <summary>
    ///  ハローメッセージ
    /// </summary>
    /// <param name="text"></param>
    public void HelloMessage(string text)
    {
        if (helloUIRoot == null)
        {
            return;
        }

        // The panel is activated before the Find below, because GameObject.Find only finds active
        // objects.
        helloUIRoot.gameObject.SetActive(true);
        UILabel label = GameObject.Find("Hello Label").GetComponent<UILabel>();
        if (label == null)
        {
            return;
        }
        label.text = text;

        // Starts the countdown that Update uses to hide the panel again; each new message restarts
        // it at 1.5 seconds.
        helloTime = 1.5f;
    }

    /// <summary>
    /// Lets other scripts refresh the scoreboard without holding a reference, by finding the object
    /// named GameMatchUI. Nothing happens if that object or its component is missing.
    /// </summary>
    public static void CurrentUpdates()
    {
        GameObject gameMatchUIObject = GameObject.Find("GameMatchUI");
        if (gameMatchUIObject != null)
        {
            GameMatchUI gameMatchUI = gameMatchUIObject.GetComponent<GameMatchUI>();
            if (gameMatchUI != null)
            {
                gameMatchUI.ViewUpdate();
            }
        }
    }

    /// <summary>
    /// Re-enables exactly the cameras that Hide stored, so Hide must have run first; cameras added
    /// since then are not touched.
    /// </summary>
    public void Show()
    {
        foreach (Camera cam in showHideCameras)
        {
            cam.enabled = true;
        }
        showHideCameras.Initialize();
    }

    public void Hide()
    {
        // Collects the child cameras now (active ones only, as GetComponentsInChildren does by
        // default) and disables them; Show walks this same array.
        showHideCameras = GetComponentsInChildren<Camera>();
        foreach (Camera cam in showHideCameras)
        {
            cam.enabled = false;
        }
    }

    void OnButtonClicked(string buttonName)
    {
       	switch(buttonName)
        {
        case "Menu Button":
            // The menu opens only when gotoMenu is Nothing and either there is no global object or
            // its fade has finished. Other button names are ignored.
            if (GlobalScript.Instance.matchInfo.gotoMenu != MatchInfo.GotoMenu.Nothing)
            {
            } else {
                if (menuWindow)
                {
                    if (SceneFlow.GetGlobalObjects() == null || SceneFlow.GetGlobalObjects().IsFadeFinish())
                    {
                        menuWindow.ShowWindow();
                    }
                }
            }
            break;
        }
    }
}
