/*
 * Scales this object every frame by the screen size divided by baseObject's scale, e.g. 1280x720
 * over 640x480 gives (2, 1.5). With aspectFit set, the smaller factor is used on all three axes,
 * giving 1.5.
 */
using UnityEngine;

/// <summary>
/// UISpriteの画面サイズの大きさによる自動倍加処理
/// </summary>
public class ScreenScaler : MonoBehaviour {
	/// <summary>
	/// オブジェクトの基準解像度
	/// </summary>
	public GameObject baseObject;
	
	/// <summary>
	/// 自動拡大時に画面比率を維持するか
	/// </summary>
	public bool aspectFit = true;

	/// <summary>
	/// 表示スケールを画面解像度に合わせて補正する
	/// </summary>
	void Update () {
		if(baseObject != null){
			Vector3 scale = new Vector3(Screen.width / baseObject.transform.localScale.x, Screen.height / baseObject.transform.localScale.y, 1);
			
			if(aspectFit){
				if(scale.x > scale.y){
					scale.x = scale.y;
				}else if(scale.y > scale.x){
					scale.y = scale.x;
				}
				scale.z = scale.x;
			}
			transform.localScale = scale;
		}
	}
}
