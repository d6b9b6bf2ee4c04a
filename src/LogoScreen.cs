using UnityEngine;

public class LogoScreen : MonoBehaviour
{
	public Material logoMaterial;

	float stayTime;
	bool loginTryFlag;

	// Use this for initialization
	void Start ()
	{
		stayTime = 0;
		if(logoMaterial != null) {
			logoMaterial.color = new Color(1, 1, 1, 0);
		}
		else {
			Debug.Log ("Logo Material is not found.");
		}

		GlobalScript.Instance.sceneFlow.CheckGlobalScript ();	// 内部でGlobalObjectsの初期化が実行される

#if !UNITY_EDITOR && (UNITY_ANDROID || UNITY_IPHONE)
		// GooglePlay or ゲームセンター - ログイン中かどうかを確認する (ログインが開始されてない場合は開始するが待たない)
		GlobalScript.Instance.SocialLogin();
#endif
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(GlobalScript.IsAndroidBackKey() == true)
		{
			OnButtonClicked("Back Button");
		}

		if(logoMaterial != null) {
			float alpha = 0;

			if(stayTime < 1.44f) {
				// フェードイン
				alpha = Mathf.Lerp(0, 1, stayTime / ConstantValues.Logo.FadeTime);
				alpha = Mathf.Clamp01(alpha);
			}
			else {
				// フェードアウト
				alpha = Mathf.Lerp(0, 1, (ConstantValues.Logo.SplashTime - stayTime) / ConstantValues.Logo.FadeTime);
				alpha = Mathf.Clamp01(alpha);
			}

			logoMaterial.color = new Color(1, 1, 1, alpha);
		}

		if(stayTime >= ConstantValues.Logo.SplashTime) {
			GlobalScript.Instance.sceneFlow.GoTo(SceneFlow.State.Title);
		}

		stayTime += Time.deltaTime;

	}
	
	// ButtonSuportから値が来た
	void OnButtonClicked (string buttonName)
	{
		switch (buttonName)
		{
		case "Back Button":
			GlobalScript.Instance.sceneFlow.GoTo(SceneFlow.State.Title);
			break;
		}
	}
}
