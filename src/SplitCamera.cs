/*
 * Animates a horizontal split between two cameras over one second. Play sets animationTime to
 * -0.13, and Update advances it and clamps it to 0..1 as splitValue. The lower camera covers a
 * height of splitValue and the upper camera the rest, with each SasaFilmTRS scaled by the inverse
 * of its camera's height. Stop returns the lower camera to full screen.
 */
using UnityEngine;
using SFGI;
/// <summary>
/// スコアボードの表示のためにカメラの表示域を分割する
/// </summary>
public class SplitCamera : MonoBehaviour {
	/// <summary>
	/// 上部に表示するカメラ
	/// </summary>
	public Camera topCamera;

	/// <summary>
	/// 下部に表示するカメラ
	/// </summary>
	public Camera downCamera;

	/// <summary>
	/// 上部のカメラをエフェクト表示するためのクラス
	/// </summary>
	private SasaFilmTRS topSasa;

	/// <summary>
	/// 下部のカメラをエフェクト表示するためのクラス
	/// </summary>
	private SasaFilmTRS downSasa;
	
	/// <summary>
	/// 分割値が保持している値
	/// </summary>
	public float splitValue = 1.0f;
	
	/// <summary>
	/// アニメーションを呼び出してからの経過時間（-0.13を始点にして、アニメーションの遅延を表現している）
	/// </summary>
	private float animationTime = 1.0f;
	
	/// <summary>
	/// 初期化時
	/// </summary>
	void Start () {
		// 上下それぞれのカメラのエフェクト処理クラスを格納する
		if(topCamera){
			topSasa = topCamera.GetComponent<SasaFilmTRS>();
		}
		if(downCamera){
			downSasa = downCamera.GetComponent<SasaFilmTRS>();
		}
	}
	
	
	void Update () {
		// Both effect components must exist on the cameras, or the split never updates.
		if(!topSasa || !downSasa)return;
		
		// 経過時間を進める
		animationTime	+= Time.deltaTime;
		// Negative time clamps to 0, so after Play the split holds at 0 for 0.13 seconds before it
		// starts growing.
		splitValue = Mathf.Clamp01(animationTime);
		
		// スコアボード枠が表示されている領域に合わせて、下部のカメラ表示領域を調整する
		if(splitValue > 0.1f){
			downCamera.enabled	= true;
			downCamera.rect = new Rect(0.0f, 0.0f, 1.0f, splitValue);
			downSasa.postScale	= new Vector2(1.0f / downCamera.rect.height, 1.0f / downCamera.rect.height);
			downSasa.translate.y = splitValue - 1.0f;
		}else{
			downCamera.enabled	= false;
		}
		
		// 同様に上部カメラの表示領域を設定する
		if(splitValue < 0.9f){
			topCamera.enabled = true;
			topCamera.rect = new Rect(0.0f, splitValue, 1.0f, 1.0f - splitValue);
			topSasa.postScale = new Vector2(1.0f / topCamera.rect.height, 1.0f / topCamera.rect.height);
			topSasa.translate.y = splitValue;
		}else{
			topCamera.enabled = false;
		}
	}
	
	/// <summary>
	/// スプリットスコアボードの開始
	/// </summary>
	public void Play(){
		splitValue = 0.0f;
		animationTime = -0.13f;		// Updateが呼ばれるタイミング - 呼ばれない時間
	}
	
	/// <summary>
	/// スプリットスコアボードの終了
	/// </summary>
	public void Stop(){
		splitValue = 1.0f;
		animationTime = 1.0f;
	}
}
