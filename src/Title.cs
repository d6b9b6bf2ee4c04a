/*
 * Runs the title screen. Start sets the music to follow the global setting, shows ads, and hides
 * the ad area when ads are off. Update hides the UI root while a message box is open. It treats a
 * single touch outside the ad area as pressing the start button. After that it fades the label,
 * and after two seconds and a finished fade it goes to the home menu.
 */
using UnityEngine;
public class Title : MonoBehaviour
{
	public UILabel touchLabel;
	private UIRoot uiRoot;
	private float startWait;
	private bool startFlag;
	/// <summary>
	/// Zero while running. On Android, OK sets it to 1, then each Update counts it up and the game
	/// quits on the tenth Update.
	/// </summary>
	private int quitFlag;

	private void Start()
	{
		GlobalScript.Instance.sceneFlow.CheckGlobalScript(false, false, false);

		if(this.audio){
			this.audio.mute = !GlobalScript.Instance.IsMusic;
			if(GlobalScript.Instance.IsMusic){
				this.audio.Play();
			}
		}

		this.uiRoot = this.GetComponentInChildren<UIRoot>();
		this.startWait = 2.0f;
		this.startFlag = false;

		AdvertisementHandler.ShowAds();
		if(GlobalScript.Instance.IsAd == false){
			GameObject adArea = GameObject.Find("AdArea");
			if(adArea){
				adArea.SetActive(false);
			}
		}
	}

	private void Update()
	{
		if(this.quitFlag >= 10){
			Application.Quit();
			return;
		}else if(this.quitFlag > 0){
			this.quitFlag ++;
			return;
		}

		GlobalObjects globalObjects = SceneFlow.GetGlobalObjects();
		if(globalObjects != null){
			// The back key is honored only when no message is open and before the start sequence
			// begins.
			if(globalObjects.CurrentMesage == GlobalObjects.MessageType.Nothing && this.startFlag == false){
				if(GlobalScript.IsAndroidBackKey()){
					globalObjects.ShowMessageBox(GlobalObjects.MessageType.ConfirmOKCancelMessage, "\u7ED3\u675F\u6E38\u620F\u5417\uFF1F\0\0\0\0\0", true, this.gameObject);
				}
			}
			// While any message is shown, the UI stays hidden and both the countdown and touch
			// handling are skipped.
			if(globalObjects.CurrentMesage == GlobalObjects.MessageType.Nothing){
				if(this.uiRoot.gameObject.activeInHierarchy == false){
					this.uiRoot.gameObject.SetActive(true);
				}
			}else{
				if(this.uiRoot.gameObject.activeInHierarchy == true){
					this.uiRoot.gameObject.SetActive(false);
				}
				return;
			}
		}

		if(this.startFlag == true){
			this.startWait -= Time.deltaTime;
			if(this.startWait <= 0){
				// Without GlobalObjects there is no fade to wait for, so the scene changes as soon
				// as the wait ends.
				if(globalObjects){
					if(globalObjects.IsFadeFinish() == true){
						GlobalScript.Instance.sceneFlow.GoTo(SceneFlow.State.HomeMenu);
					}
				}else{
					GlobalScript.Instance.sceneFlow.GoTo(SceneFlow.State.HomeMenu);
				}
			}
			if(this.touchLabel){
				// Alpha drops by 0.5 per second from the white set on start, so the label vanishes
				// in two seconds, the same length as startWait.
				this.touchLabel.transform.localScale += new Vector3(100 * Time.deltaTime, 100 * Time.deltaTime, 0);
				this.touchLabel.color = new Color(this.touchLabel.color.r, this.touchLabel.color.g, this.touchLabel.color.b, this.touchLabel.color.a - Time.deltaTime * 0.5f);
			}
		}else{
			if(Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began){
				GameObject uiRoot2dCam = GameObject.Find("UI Root (2D)/Camera");
				if(uiRoot2dCam && GlobalScript.IsTouchAdArea(uiRoot2dCam.camera, Input.touches[0].position) == false){
					this.OnButtonClicked("Start Button");
				}
			}
		}
	}

	private void OnButtonClicked(string buttonName)
	{
		if(this.startFlag == true){
			return;
		}
		if(buttonName == null){
			return;
		}

		GlobalObjects globalObjects = SceneFlow.GetGlobalObjects();

		switch(buttonName){
		case "Cancel Button":
			break;

		case "OK Button":
			if(Application.platform == RuntimePlatform.Android){
				// A zero culling mask leaves the screen blank during the quit countdown.
				Camera.main.cullingMask = 0;
				this.quitFlag = 1;
			}
			break;

		case "Start Button":
			if(globalObjects){
				globalObjects.StartFade(false, 1.6f);
				globalObjects.SetNowLoading(true);
			}
			if(this.touchLabel){
				if(this.touchLabel.audio && GlobalScript.Instance.IsSound){
					this.touchLabel.audio.Play();
				}
				TweenColor tweenColor = this.touchLabel.GetComponent<TweenColor>();
				if(tweenColor){
					tweenColor.enabled = false;
				}
				this.touchLabel.color = Color.white;
			}
			this.startFlag = true;
			break;
		}
	}
}
