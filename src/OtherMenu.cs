/*
 * Shows one menu panel at a time and lets the player change the sound, music and replay settings.
 * Buttons only set reserveMode. UpdateMode runs every frame from Update and performs the panel
 * switch. The first Update hides every panel that Start switched on and copies the stored settings
 * from GlobalScript.Instance into the checkboxes. Checkbox changes come in through OnActivate,
 * which writes each setting back and saves it.
 */
using UnityEngine;

public class OtherMenu : MonoBehaviour
{
	public HomeMenu homeMenu;
	public GameObject selectPanelObject;
	public GameObject rewardPanelObject;
	public GameObject settingPanelObject;
	public GameObject aboutPanelObject;
	
	public UICheckbox soundCheckbox;
	public UICheckbox musicCheckbox;
	public UICheckbox replayCheckbox;
	
	public enum ModeType
	{
		Nothing = 0,
		Select,
		Leader,
		Reward,
		GameSetting,
		About,
	}
	
	/// <summary>
	/// currentMode is the panel on screen and starts at Nothing; reserveMode is the panel asked
	/// for, and the two differ while a switch is pending.
	/// </summary>
	ModeType currentMode;
	ModeType reserveMode;
	/// <summary>
	/// Stays true until the first Update has run. OnActivate ignores every event while it is set,
	/// so checkbox changes made before the stored values are copied in are not written back or
	/// saved.
	/// </summary>
	bool initFlag = true;
	
	void Start()
	{
		reserveMode = ModeType.Select;
		if(selectPanelObject != null)
			selectPanelObject.SetActive(true);
		if(rewardPanelObject != null)
			rewardPanelObject.SetActive(true);
		if(settingPanelObject != null)
			settingPanelObject.SetActive(true);
		if(aboutPanelObject != null)
			aboutPanelObject.SetActive(true);
	}

	void Update()
	{
		// Start switched every panel on, so each panel is active from Start until this first frame
		// hides them all.
		if(initFlag){
			if(selectPanelObject != null)
				selectPanelObject.SetActive(false);
			if(rewardPanelObject != null)
				rewardPanelObject.SetActive(false);
			if(settingPanelObject != null)
				settingPanelObject.SetActive(false);
			if(aboutPanelObject != null)
				aboutPanelObject.SetActive(false);
			if(replayCheckbox != null && replayCheckbox.isChecked != GlobalScript.Instance.IsReplay)
				replayCheckbox.isChecked = GlobalScript.Instance.IsReplay;
			if(soundCheckbox != null && soundCheckbox.isChecked != GlobalScript.Instance.IsSound)
				soundCheckbox.isChecked = GlobalScript.Instance.IsSound;
			if(musicCheckbox != null && musicCheckbox.isChecked != GlobalScript.Instance.IsMusic)
				musicCheckbox.isChecked = GlobalScript.Instance.IsMusic;
			initFlag = false;
		}
		UpdateMode();
	}
	
	/// <summary>
	/// Returns to the Select panel and clears selfMenuBackFlag, the same way the Back button does
	/// from a sub-panel.
	/// </summary>
	public void Reset()
	{
		if(currentMode != ModeType.Select){
			reserveMode = ModeType.Select;
			if(homeMenu != null){
				homeMenu.selfMenuBackFlag = false;
			}
		}
	}
	
	void OnButtonClicked(string buttonName)
	{
		if(buttonName == null) return;
		
		// Back first leaves any sub-panel for Select; only from Select does it leave this menu
		// through homeMenu.GoBack.
		if(buttonName == "Back Button"){
			if(currentMode != ModeType.Select){
				reserveMode = ModeType.Select;
				if(homeMenu != null){
					homeMenu.selfMenuBackFlag = false;
				}
			}
			else{
				if(homeMenu != null)
					homeMenu.GoBack();
			}
		}
		else if(buttonName == "Leader Button"){
			reserveMode = ModeType.Leader;
		}
		else if(buttonName == "Reward Button"){
			reserveMode = ModeType.Reward;
		}
		else if(buttonName == "Setting Button"){
			// Setting and About raise selfMenuBackFlag, while Leader and Reward leave it
			// unchanged.
			reserveMode = ModeType.GameSetting;
			if(homeMenu != null){
				homeMenu.selfMenuBackFlag = true;
			}
		}
		else if(buttonName == "About Button"){
			reserveMode = ModeType.About;
			if(homeMenu != null){
				homeMenu.selfMenuBackFlag = true;
			}
		}
		else if(buttonName == "Web Button"){
			Application.OpenURL("http://studio.example/bourin.html");
		}
	}
	
	void OnActivate(ButtonSuport.Activate activate)
	{
		if(initFlag)return;
		if(activate.name == null)return;
		
		GameObject root = GlobalScript.GetMySceneRoot(this.gameObject);
		
		if(activate.name == "Sound Checkbox"){
			GlobalScript.Instance.IsSound = activate.isActive;
			ButtonSuport.SetSEVolume((GlobalScript.Instance.IsSound) ? 1.0f : 0.0f);
			GlobalScript.Instance.Save();
		}
		else if(activate.name == "Music Checkbox"){
			GlobalScript.Instance.IsMusic = activate.isActive;
			GlobalScript.Instance.Save();
			// Only the AudioSource on this object's scene root is affected. It is muted rather
			// than stopped, and it is started again if music is turned on while it is not playing.
			if(root && root.audio){
				root.audio.mute = !GlobalScript.Instance.IsMusic;
				if(GlobalScript.Instance.IsMusic && root.audio.isPlaying == false)
					root.audio.Play();
			}
		}
		else if(activate.name == "Replay Checkbox"){
			GlobalScript.Instance.IsReplay = activate.isActive;
			GlobalScript.Instance.Save();
		}
	}
	
	void UpdateMode()
	{
		// A switch takes two frames: the first call activates the requested panel and returns, and
		// the next call sees it active, hides the old panel and commits currentMode. For example,
		// after Start the first frame activates the select panel, and the second frame finds no
		// panel for Nothing and sets currentMode to Select.
		bool actFlag = false;
		if(currentMode != reserveMode){
			GameObject obj = null;
			switch(reserveMode){
			case ModeType.Select:
				obj = selectPanelObject;
				break;
			case ModeType.Leader:
				obj = null;
				break;
			case ModeType.Reward:
				obj = rewardPanelObject;
				break;
			case ModeType.GameSetting:
				obj = settingPanelObject;
				break;
			case ModeType.About:
				obj = aboutPanelObject;
				break;
			}
			// When the requested mode has no panel, as for Leader or an unassigned field, actFlag
			// stays false, this returns every frame and currentMode keeps its old value.
			if(obj != null){
				if(obj.activeSelf)
					actFlag = true;
				else
					obj.SetActive(true);
			}
			if(!actFlag)return;
			
			obj = null;
			switch(currentMode){
			case ModeType.Select:
				obj = selectPanelObject;
				break;
			case ModeType.Leader:
				obj = null;
				break;
			case ModeType.Reward:
				obj = rewardPanelObject;
				break;
			case ModeType.GameSetting:
				obj = settingPanelObject;
				break;
			case ModeType.About:
				obj = aboutPanelObject;
				break;
			}
			if(obj != null && obj.activeSelf)
				obj.SetActive(false);
		
			currentMode = reserveMode;
		}
	}
}
