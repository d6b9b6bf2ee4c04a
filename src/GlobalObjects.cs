/*
 * Provides shared UI services for the scenes. It runs a single modal message box that can stop
 * time and audio while it is shown, and it plays queued star-reward notices one after another as a
 * panel that slides in and back out. It also passes fade and loading requests on to an EffectUI
 * found at Start, and it routes the Android back key to the open box's buttons. preTimeScale is
 * shared by both pause pairs, StopTime/ResumeTime and a time-stopping
 * ShowMessageBox/HideMessageBox, so each stop should be restored before another one starts.
 */
using UnityEngine;
using System.Collections;

public class GlobalObjects : MonoBehaviour
{
	public GameObject confirmMessage;
	public GameObject starRewardUI;
	public GameObject effectUIObject;
	public GameObject okCancelObject;
	public GameObject okOnlyObject;

	private bool microphoneConnected;
	private string microphoneDeviceName;
	private int microphoneMaxFreq;
	/// <summary>
	/// One saved slot for both pause pairs: a second stop before the first restore overwrites the
	/// saved value, so the later restore writes back the scale seen at that second stop.
	/// </summary>
	private float preTimeScale;
	/// <summary>
	/// True only when this box zeroed the time scale, so HideMessageBox undoes only what it did.
	/// </summary>
	private bool messageStopFlag;
	/// <summary>
	/// Seconds into the current notice's 3-second run: 0–1 sliding out, 1–2 holding, 2–3 sliding
	/// back.
	/// </summary>
	private float starRewardAnimationTime;
	/// <summary>
	/// Holds notice strings in FIFO order; ShowStarReward appends to it, and Update removes the
	/// head only when the panel is inactive.
	/// </summary>
	private ArrayList starRewardQueueList;
	private EffectUI effectUI;
	private GameObject sendObject;
	/// <summary>
	/// Set by ShowMessageBox so that the next LateUpdate skips the back-key check once.
	/// </summary>
	private bool changeFrameFlag;

	public enum MessageType
	{
		Nothing,
		ConfirmMessage,
		ConfirmOKMessage,
		ConfirmOKCancelMessage,
	};
	public MessageType CurrentMesage { get; set; }

	// Use this for initialization
	void Start ()
	{
		GlobalScript.Instance.sceneFlow.CheckGlobalScript();

		CurrentMesage = MessageType.Nothing;
		if (confirmMessage == null) {
			Debug.LogError("Not found Confirm Message");
		}

		// マイクのセットアップ
		SetupMicrophone();

		// お知らせキューの生成
		starRewardQueueList = new ArrayList();

		// フェードUIの取得
		GameObject obj = GameObject.Find("Effect UI Root (2D)");
		// effectUI stays null when the root is missing; the fade wrappers then do nothing, and
		// IsFadeFinish reports true.
		if(obj) {
			effectUI = obj.GetComponent<EffectUI>();
		}

		// 広告を表示させておく (非表示になってる)
		if(GlobalScript.Instance.IsAd == true) {
			AdvertisementHandler.Instantiate("ca-app-pub-0000000000000000/0000000000",
											 AdvertisementHandler.AdvSize.BANNER,	// ２種類ここから横幅が決まる (BANNER:320, SMART_BANNER:横幅複数あり)
											 AdvertisementHandler.AdvOrientation.HORIZONTAL,
											 AdvertisementHandler.Position.BOTTOM,
											 AdvertisementHandler.Position.CENTER_HORIZONTAL,
											 false,
											 AdvertisementHandler.AnimationInType.SLIDE_IN_LEFT,
											 AdvertisementHandler.AnimationOutType.FADE_OUT,
											 AdvertisementHandler.LevelOfDebug.NONE);		// NONEでないとOutOfMemoryErrorを起こす
			AdvertisementHandler.EnableAds();
			AdvertisementHandler.HideAds();
		}
	}
	
	// 初期化を行う
	private void SetupMicrophone()
	{
		microphoneConnected = false;
	}

	// Update is called once per frame
	void Update ()
	{
		// キュー内のチェックと処理
		if(starRewardUI != null) {
			// Trace of the offset's y: at t=0.5 it is -150, at t=1 it is -300, and between 1 and 2
			// it is left where it was. At t=2.5 it is -150 again and at t=3 it is 0. After that
			// the panel is deactivated, which lets the next queued text start.
			if(starRewardUI.activeInHierarchy == true) {
				GameObject mover = GameObject.Find("Star Reward Panel/Offset");
				if(mover != null) {
					Vector3 pos = mover.transform.localPosition;
					if(starRewardAnimationTime <= 1.0f) {
						pos.y = -300.0f * starRewardAnimationTime;
					}
					if(starRewardAnimationTime >= 2.0f) {
						pos.y = -300.0f * (3.0f - starRewardAnimationTime);
					}
					mover.transform.localPosition = pos;
				}
				starRewardAnimationTime += Time.deltaTime;
				if(starRewardAnimationTime >= 3.0f) {
					starRewardUI.SetActive(false);
				}
			}
			else if(starRewardQueueList != null && starRewardQueueList.Count > 0) {
				// Only one notice is taken per frame, and only once the previous panel has gone
				// inactive, so notices never overlap.
				string text = starRewardQueueList[0] as string;
				starRewardQueueList.RemoveAt(0);

				starRewardUI.SetActive(true);
				GameObject label = GameObject.Find("Star Reward Label");
				if(label != null) {
					UILabel uiLabel = label.GetComponent<UILabel>();
					if(uiLabel != null) {
						label = GameObject.Find("Star Reward Panel/Offset");
						if(label != null) {
							uiLabel.text = text;
							label.transform.localPosition = Vector3.zero;
							// The timer and offset are reset only when both the label and the
							// offset object are found.
							starRewardAnimationTime = 0;
						}
					}
				}
			}
		}

	}

	void LateUpdate()
	{
		if(changeFrameFlag == true) {
			changeFrameFlag = false;
			return;
		}
		// A back press acts as OK on an OK-only box and as Cancel on an OK/Cancel box; a
		// ConfirmMessage box, which has no buttons, ignores it.
		if(GlobalScript.IsAndroidBackKey() == true) {
			if(CurrentMesage == MessageType.ConfirmOKMessage) {
				OnButtonClicked ("OK Button");
			}
			else if(CurrentMesage == MessageType.ConfirmOKCancelMessage) {
				OnButtonClicked ("Cancel Button");
			}
		}
	}

	// Recマイクを取得できる
	public AudioSource GetMicrophone()
	{
		// Returns null unless microphoneConnected is true, and SetupMicrophone only ever sets it
		// to false.
		if(microphoneConnected == true && GlobalScript.Instance.IsMicrophone == true) {
			foreach(AudioSource audio in GetComponentsInChildren<AudioSource>()) {
				if(audio.name == "MicrophoneObject") {
					return audio;
				}
			}
		}
		return null;
	}

	public void RecMicrophone()
	{
	}

	public void StopMicrophone()
	{
	}

	public bool GetPuffMicrophone()
	{
		return false;
	}

	// フェードUIを取得する
	public EffectUI GetEffectUI()
	{
		return effectUI;
	}

	// 強制的に真っ暗になる
	public void ForceBlack()
	{
		if(!effectUI) {
			return;
		}
		effectUI.ForceBlack();
	}

	// フェード開始
	public void StartFade(bool openRequest, float waitTime)
	{
		if(!effectUI) {
			return;
		}
		effectUI.StartFade(openRequest, waitTime);
	}

	// フェード終了検出
	public bool IsFadeFinish()
	{
		// Returns true with no EffectUI, so a caller that polls for the end of a fade does not
		// wait forever.
		if(!effectUI) {
			return true;
		}
		return effectUI.finishFlag;		
	}

	// フェード終了
	public void ClearFade()
	{
		if(!effectUI) {
			return;
		}
		effectUI.ClearFade();
	}

	// ロード中表示をする
	public void SetNowLoading(bool flag)
	{
		if(!effectUI) {
			return;
		}
		effectUI.SetNowLoading(flag);
	}

	// メッセージボックスを表示
	public void ShowMessageBox(MessageType messageType, string messageText, bool stopFlag, GameObject targetObject)
	{
		if(confirmMessage == null) {
			return;
		}

		// A request made while the box is already showing is dropped; it is not queued and the
		// text is not replaced.
		if(confirmMessage.activeInHierarchy == false) {
			CurrentMesage = messageType;
			sendObject = targetObject;
			changeFrameFlag = true;
			// Time already stopped, as by StopTime, is left to whoever stopped it.
			messageStopFlag = stopFlag && Time.timeScale != 0;
			if(messageStopFlag) {
				Object[] audios = FindObjectsOfType(typeof(AudioSource));
				foreach(AudioSource audio in audios) {
					audio.Pause ();
				}
				// The scale is saved before zeroing so HideMessageBox can restore it.
				preTimeScale = Time.timeScale;
				Time.timeScale = 0;
			}

			confirmMessage.SetActive(true);

			// The text goes to the first child UILabel named "Message Label"; if there is none,
			// the box opens with its old text.
			UILabel label = null;
			{
				UILabel[] labels = confirmMessage.GetComponentsInChildren<UILabel>();
				foreach(UILabel mlabel in labels) {
					if(mlabel.name == "Message Label") {
						label = mlabel;
						break;
					}
				}
			}
			if(label != null) {
				label.text = messageText;
			}

			// MessageType.Nothing falls through all cases and leaves both button groups as they
			// were.
			switch(messageType) {
			case MessageType.ConfirmMessage:
				if(okCancelObject) {
					okCancelObject.SetActive(false);
				}
				if(okOnlyObject) {
					okOnlyObject.SetActive(false);
				}
				break;
			case MessageType.ConfirmOKMessage:
				if(okCancelObject) {
					okCancelObject.SetActive(false);
				}
				if(okOnlyObject) {
					okOnlyObject.SetActive(true);
				}
				break;
			case MessageType.ConfirmOKCancelMessage:
				if(okCancelObject) {
					okCancelObject.SetActive(true);
				}
				if(okOnlyObject) {
					okOnlyObject.SetActive(false);
				}
				break;
			}
		}
	}

	// メッセージボックスを非表示
	public void HideMessageBox()
	{
		if(confirmMessage == null) {
			return;
		}

		if(confirmMessage.activeInHierarchy == true) {
			CurrentMesage = MessageType.Nothing;

			// Restores only what the box stopped, so a box shown without stopFlag or during a pause
			// leaves audio and time untouched.
			if(messageStopFlag) {
				Object[] audios = FindObjectsOfType(typeof(AudioSource));
				foreach(AudioSource audio in audios) {
					// Only sources whose playback position is past 0 are restarted, so sources
					// that were never started stay silent.
					if(audio.time != 0) {
						audio.Play ();	// 停止中のサウンドのみ再生復帰する
					}
				}
				Time.timeScale = preTimeScale;	// 時間流れ
			}
			confirmMessage.SetActive(false);
		}
	}

	// 時間を流し直す（ポーズ中に呼ぶと）
	public void ResumeTime()
	{
		// Meant to follow StopTime; called alone, it writes back whatever scale was saved last.
		Object[] audios = FindObjectsOfType(typeof(AudioSource));
		foreach(AudioSource audio in audios) {
			if(audio.time != 0) {
				audio.Play ();	// 停止中のサウンドのみ再生復帰する
			}
		}
		Time.timeScale = preTimeScale;	// 時間流れ
	}

	// 時間を止める
	public void StopTime()
	{
		Object[] audios = FindObjectsOfType(typeof(AudioSource));
		foreach(AudioSource audio in audios) {
			audio.Pause();	// サウンド停止
		}
		preTimeScale = Time.timeScale;	// 現在の時間を記録しておく
		Time.timeScale = 0;				// 時間を停止する
	}

	public void ShowStarReward(string text)
	{
		// The list is created in Start, so this must not be called before Start has run.
		starRewardQueueList.Add(text);
	}

	// ButtonSupportから値が来た
	void OnButtonClicked (string buttonName)
	{
		// Both buttons close the box first and then pass the same button name on to the object
		// given to ShowMessageBox.
		switch (buttonName)
		{
		case "Cancel Button":
			HideMessageBox();
			if(sendObject) {
				sendObject.SendMessage("OnButtonClicked", buttonName, SendMessageOptions.DontRequireReceiver);
			}
			break;
		case "OK Button":
			// The box is hidden before forwarding, so the receiver runs with the time the box stopped
			// already resumed and may open a new box.
			HideMessageBox();
			if(sendObject) {
				sendObject.SendMessage("OnButtonClicked", buttonName, SendMessageOptions.DontRequireReceiver);
			}
			break;
		}
	}
}
