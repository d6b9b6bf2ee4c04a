/*
 * Drives two linked score boards, which Start finds by hierarchy path. Update repositions the 1P
 * scroll list when the 1P board's tween turns to Reverse, and shows both scroll lists only while
 * that tween is unfinished. LateUpdate keeps the two scroll lists at the same position by copying
 * whichever moved more this frame onto the other. The 1P board's UITweener is the only source of
 * direction for both boards. Show, Hide and Reverse act on the boards and on their arrow tweens.
 */
using UnityEngine;

/// <summary>
/// スコアボードの表示を行うクラス
/// </summary>
public class ScoreBoardControler : MonoBehaviour {
	
	/// <summary>
	/// キャラクターの静止画が表示されるスコアボードのUIRoot情報（スケールを変更して前面に表示するため）
	/// </summary>
	public UIRoot scoreUIRoot;
	
	/// <summary>
	/// ゲームのスコアなどの情報を持っているスクリプトオブジェクト
	/// </summary>
	private GameScript gameScript;
	
	/// <summary>
	/// 1Pのスコアボード（UIRoot）
	/// </summary>
	private GameObject scoreBoard1P;
	
	/// <summary>
	/// 2Pのスコアボード（UIRoot）
	/// </summary>
	private GameObject scoreBoard2P;
	
	/// <summary>
	/// 1Pのスコアボードの反転表示用（赤い矢印）（UIButtonTweenがセットされている）
	/// </summary>
	private GameObject scoreBoard1PArrow;
	
	/// <summary>
	/// 2Pのスコアボードの反転表示用（赤い矢印）（UIButtonTweenがセットされている）
	/// </summary>
	private GameObject scoreBoard2PArrow;
	
	/// <summary>
	/// 1Pのスコア表示用のスクロールリスト
	/// </summary>
	private GameObject scrollList1P;
	
	/// <summary>
	/// 2Pのスコア表示用のスクロールリスト
	/// </summary>
	private GameObject scrollList2P;
	
	/// <summary>
	/// 1Pのスコア表示用のスクロールリストのコントロールクラス
	/// </summary>
	private UIDraggablePanel scrollListDraggable1P;
	
	/// <summary>
	/// 2Pのスコア表示用のスクロールリストのコントロールクラス
	/// </summary>
	private UIDraggablePanel scrollListDraggable2P;
	
	/// <summary>
	/// 1Pのスコアボードの前回のスコアスクロールリストの位置
	/// </summary>
	private Vector3 prePosition1P;
	
	/// <summary>
	/// 2Pのスコアボードの前回のスコアスクロールリストの位置
	/// </summary>
	private Vector3 prePosition2P;
		
	/// <summary>
	/// スコアボードの状態（正順のObjectセット 移動でスコア領域でなくスコアボードを動かすので、反転状態の保持が必要）
	/// </summary>
	private AnimationOrTween.Direction preDirection;
	
	/// <summary>
	/// 初期化時
	/// </summary>
	void Start () {
		// MatchMakerオブジェクトを探す
		GameObject matchMaker = GameObject.Find("MatchMaker");
		// Without the MatchMaker object gameScript stays null, so Update skips the score lookup
		// and scoreIndex stays 0.
		if (matchMaker != null){
			gameScript = matchMaker.GetComponent<GameScript>();
		}
		
		// スコアボートのゲームオブジェクトを探す（プレハブのアタッチをしていないので、名前で検索）
		scoreBoard1P = GameObject.Find("ScoreBoard1P/Position/Score Panel");
		scoreBoard2P = GameObject.Find("ScoreBoard2P/Position/Score Panel");
		scoreBoard1PArrow = GameObject.Find("ScoreBoard1P/Position/Score Panel/Window/Sprite (Red_Arraw)");
		scoreBoard2PArrow = GameObject.Find("ScoreBoard2P/Position/Score Panel/Window/Sprite (Red_Arraw)");
		
		// スクロールリストの格納
		scrollList1P = GameObject.Find ("ScoreBoard1P/Position/Score Panel/ScrollList");
		scrollList2P = GameObject.Find ("ScoreBoard2P/Position/Score Panel/ScrollList");
		
		// スクロールリストのコントロールクラスと位置を格納
		if (scrollList1P != null){
			scrollListDraggable1P = scrollList1P.GetComponent<UIDraggablePanel>();
			prePosition1P = scrollList1P.transform.localPosition;
		}
		
		if (scrollList2P != null) {
			scrollListDraggable2P = scrollList2P.GetComponent<UIDraggablePanel>();
			prePosition2P = scrollList2P.transform.localPosition;
		}
		
		preDirection = AnimationOrTween.Direction.Forward;
	}
	
	/// <summary>
	/// 処理の更新
	/// </summary>
	void Update () {
		int scoreIndex = 0;
		bool finalFrame = false;
		
		// スコア表示のスクロールのずれ防止のため、先にPlayerのスコアを取得しておく
		if (gameScript != null){
			// The current player's score is read before the boards are touched, so the scroll
			// position below uses this frame's value. A null entry skips the whole update.
			PlayerInfo player = gameScript.playersInfo[gameScript.currentPlayerIndex] as PlayerInfo;
			
			if(player == null){
				return;
			}
			// Clamps to the last valid frame index, e.g. currentFrame 12 with lastFrameNumber 10
			// gives 9.
			scoreIndex	= Mathf.Min(player.score.currentFrame, player.score.lastFrameNumber-1);
			
			// 最終フレームかのチェック
			if(player.score.framesScore[Mathf.Min(player.score.currentFrame + 2, player.score.lastFrameNumber - 1)].final){
				// Set when the frame two ahead of currentFrame, clamped to the last index, is
				// marked final; with lastFrameNumber 10 and currentFrame 7 that is index 9.
				finalFrame = true;
			}
		}
		
		// スコアボードのTweenアニメーションのスクロールを行う
		UITweener tweener = scoreBoard1P.GetComponent<UITweener>();
		if (scrollListDraggable1P != null && tweener != null) {
			// 反転したらスクロールの座標を更新する
			if (tweener.direction != preDirection) {
				// The position is recomputed only on the frame when the direction flips to
				// Reverse; a flip back to Forward only records the new direction.
				if (tweener.direction == AnimationOrTween.Direction.Reverse){
					// 表示スコアをの取得とスクロール座標を計算
					int dispScoreIndex = Mathf.Max(scoreIndex - 2, 0);
					// Example: scoreIndex 7 gives dispScoreIndex 5 and posX 450, or 491.5 when
					// finalFrame is set. A scoreIndex of 0 or 1 clamps to 0 and gives posX 0.
					float posX = dispScoreIndex * 90;
					if(finalFrame){
						// 最終フレームは大きい表示になるので補正
						posX += 41.5f;
					}
					
					// スクロールの座標と表示されている順番を変更
					UIPanel panel = scrollListDraggable1P.GetComponent<UIPanel>();
					// The list moves left by posX while the clip range's x moves right by the same
					// amount, so the clipped window follows the content.
					scrollListDraggable1P.transform.localPosition = new Vector3(-posX, 0, 0);
					if(panel) {
						panel.clipRange = new Vector4(posX, panel.clipRange.y, panel.clipRange.z, panel.clipRange.w);
					}
				}
				preDirection = tweener.direction;
			}
			
			// Tweenの進行度に応じてスクロールリストの表示を切り替える
			if (tweener.tweenFactor >= 1.0f) {
				// Both lists follow the 1P tween: they are hidden once it reaches its end (factor
				// 1) and shown at any earlier point.
				scrollList1P.SetActive(false);
				scrollList2P.SetActive(false);
			}
			else {
				scrollList1P.SetActive(true);
				scrollList2P.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// 処理の最後の更新
	/// </summary>
	void LateUpdate(){
		// 反対のスコアボードでスクロール処理を行われたら、もう片方のスクロール位置を更新する
		if (scrollListDraggable1P != null && scrollListDraggable2P != null) {
			// Squared distance each list has moved since the previous LateUpdate. LateUpdate runs
			// after every Update of the frame, so this frame's drags are already applied.
			float distance1P = (prePosition1P - scrollList1P.transform.localPosition).sqrMagnitude;
			float distance2P = (prePosition2P - scrollList2P.transform.localPosition).sqrMagnitude;
			
			// The list that moved more leads; when both moved equally 1P leads, and when neither
			// moved nothing happens. Example: 1P dragged 90 units left while 2P is still gives
			// distance1P 8100. 2P is then reset and shifted by the offset measured after that
			// reset.
			if (distance1P != 0.0f && distance1P >= distance2P) {
				scrollListDraggable2P.ResetPosition();
				scrollListDraggable2P.MoveRelative(scrollList1P.transform.localPosition - scrollList2P.transform.localPosition);
			}
			else if (distance2P != 0.0f && distance2P > distance1P) {
				scrollListDraggable1P.ResetPosition();
				scrollListDraggable1P.MoveRelative(scrollList2P.transform.localPosition - scrollList1P.transform.localPosition);
			}
			
			// Positions are saved after the sync, so the follower's forced move is not read as a
			// drag on the next frame.
			prePosition1P = scrollList1P.transform.localPosition;
			prePosition2P = scrollList2P.transform.localPosition;
		}
	}
	
	/// <summary>
	/// スコアボードの表示を実行する
	/// </summary>
	public void ShowScoreBoard () {
		// Both boards must have been found in Start; otherwise nothing changes.
		if (scoreBoard1P == null || scoreBoard2P == null) {
			return;
		}
		
		scoreBoard1P.SetActive(true);
		scoreBoard2P.SetActive(true);
	}
	
	/// <summary>
	/// スコアボードの非表示処理を実行する
	/// </summary>
	public void HideScoreBoard () {
		if (scoreBoard1P == null || scoreBoard2P == null) {
			return;
		}
		
		scoreBoard1P.SetActive(false);
		scoreBoard2P.SetActive(false);
	}
	
	/// <summary>
	/// スコアボードの反転処理を実行する
	/// [注意] UIButtonTweenがあらかじめ追加されている赤い矢印の上に重ねないと効果なし
	/// </summary>
	public void ReverseScoreBoard () {
		if (scoreBoard1P == null || scoreBoard1PArrow == null || scoreBoard2PArrow == null) {
			return;
		}
		
		// 赤い矢印を反転させる
		UITweener tweener = scoreBoard1P.GetComponent<UITweener>();
		// The arrows only play while the 1P board's tween is in Reverse. Play(true) runs every
		// UIButtonTween on each arrow forward.
		if (tweener != null && tweener.direction == AnimationOrTween.Direction.Reverse){
			foreach (UIButtonTween b in scoreBoard1PArrow.GetComponents<UIButtonTween>()){
				b.Play(true);
			}
			foreach (UIButtonTween b in scoreBoard2PArrow.GetComponents<UIButtonTween>()){
				b.Play(true);
			}
		}
	}
}
