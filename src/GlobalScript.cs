/*
 * A singleton component holding settings, the selected character and home, per-character info, and
 * match and reward data, plus static scene helpers. Instance creates the object on first access
 * and runs Initialize. Initialize loads character text assets into both the personal and default
 * arrays, applies fixed unlocks, costumes and ball values, then reads saved values from
 * PlayerPrefs. The object is kept across scene loads. Save writes the settings and delegates to
 * personalInfo and starReward, while CoinSave and TicketSave flush only their own parts.
 */
using UnityEngine;

public class GlobalScript : MonoBehaviour {
	public SceneFlow		sceneFlow;
	public PersonalInfo		personalInfo;
	public CharactorInfo2[]	defaultCharactorsInfo;

	public MatchInfo		matchInfo;	// 現在の情報
	public StarReward		starReward;
	
	private bool			microphoneAuthorization;
	private int				selectionCharactorIndex;
	private int				selectionHomeIndex;
	public bool				adFlag = true;

	private static GlobalScript	instance;

	/// <summary>
	/// Fills CharactorNumber slots in both character arrays with fresh CharactorInfo2 objects, so
	/// Initialize can call SetInfo on each slot.
	/// </summary>
	public GlobalScript()
	{
		sceneFlow				= new SceneFlow();
		matchInfo				= new MatchInfo();
		starReward				= new StarReward();
		personalInfo			= new PersonalInfo();
		defaultCharactorsInfo	= new CharactorInfo2[ConstantValues.CharactorNumber];
		for(int i=0; i<ConstantValues.CharactorNumber; i++){
			personalInfo.charactorsInfo[i]		= new CharactorInfo2();
			defaultCharactorsInfo[i]			= new CharactorInfo2();
		}
	}


	/// <summary>
	/// The setter saves to PlayerPrefs immediately; Load writes the backing field directly, so
	/// loading does not trigger a save.
	/// </summary>
	public int SelectionCharactorIndex{
		get{
			return selectionCharactorIndex;
		}
		set{
			selectionCharactorIndex = value;
			PlayerPrefs.SetInt ("SelectionCharactorIndex", selectionCharactorIndex);
			PlayerPrefs.Save ();
		}
	}
	public int SelectionHomeIndex{
		get{
			return selectionHomeIndex;
		}
		set{
			selectionHomeIndex = value;
			PlayerPrefs.SetInt ("SelectionHomeIndex", selectionHomeIndex);
			PlayerPrefs.Save ();
		}
	}
	public bool IsMicrophoneAuthorization{
		get{
			return microphoneAuthorization;
		}
	}
	public bool IsMicrophone{ get; set; }
	public bool IsSound{ get; set; }
	public bool IsMusic{ get; set; }
	public bool IsReplay{ get; set; }

	public bool IsAd{
		get{
			return adFlag;
		}
	}

	//
	public static GlobalScript Instance{
		get{
			// Created lazily: the component is added to a new GameObject, initialized, then marked
			// to survive scene loads.
			if(instance==null){
				instance = new GameObject("GlobalScript").AddComponent<GlobalScript>();
				instance.Initialize();
				DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}
	public void OnApplicationQuit()
	{
		// Clears the static reference on quit, so any later access to Instance builds a new
		// object.
		instance = null;
	}
	public void Initialize()
	{
		// Maps each index to its TextAsset resource name; only indices 0, 1 and 2 are assigned.
		string[]	charactorInfoNames = new string[ConstantValues.CharactorNumber];
		for(int i=0; i<ConstantValues.CharactorNumber; i++){
			switch(i){
			case 0:		charactorInfoNames[i]	= "Charactor0Info";			break;
			case 1:		charactorInfoNames[i]	= "Charactor1Info";			break;
			case 2:		charactorInfoNames[i]	= "Charactor2Info";			break;
			}
		}
		TextAsset		textAsset;
		for(int i=0; i<ConstantValues.CharactorNumber; i++){
			textAsset = Instantiate(Resources.Load (charactorInfoNames[i], typeof(TextAsset)) ) as TextAsset;
			// When a resource fails to load, that slot keeps the values it was constructed with.
			if(textAsset != null){
				personalInfo.charactorsInfo[i].SetInfo(textAsset.text);
				defaultCharactorsInfo[i].SetInfo(textAsset.text);
			}
		}
		// unlockをtrueにする
		personalInfo.charactorsInfo[1].unlock	= true;
		for(int i=0; i<ConstantValues.CharactorNumber; i++){
			// 服はplayerXをwearにする
			personalInfo.charactorsInfo[i].RemoveCostumeName("wear");  
			personalInfo.charactorsInfo[i].AddCostumeName("wear", "Player "+i.ToString() );
			personalInfo.charactorsInfo[i].AddCostumeName("ball", "ball001");
		}

		// default
		defaultCharactorsInfo[1].unlock	= true;
		defaultCharactorsInfo[1].ballName		= "ball002";
		defaultCharactorsInfo[1].ballMass		= 6.35f;
		defaultCharactorsInfo[2].ballName		= "ball003";
		defaultCharactorsInfo[2].ballMass		= 4.5f;
		// Load runs after the defaults are set, reading settings and then personalInfo and
		// starReward from PlayerPrefs.
		Load();
	}
	//
	public static void Quit()
	{
		Application.Quit();
	}

	//
	public static bool IsAndroidBackKey()
	{
		// Backボタンで戻るのはAndroidのみなので
		if( (Application.platform==RuntimePlatform.Android)&&(Input.GetKeyDown(KeyCode.Escape)) ){
			return(true);
		}
		return(false);
	}

	void Update()
	{
	}
	//////////////////////
	public void Save()
	{
		PlayerPrefs.SetInt("IsMicrophone", IsMicrophone ? 1 : 0);
		PlayerPrefs.SetInt("IsSound", IsSound ? 1 : 0);
		PlayerPrefs.SetInt("IsMusic", IsMusic ? 1 : 0);
		PlayerPrefs.SetInt("IsReplay", IsReplay ? 1 : 0);

		PlayerPrefs.SetInt("SelectionCharactorIndex", SelectionCharactorIndex);
		PlayerPrefs.SetInt("SelectionHomeIndex", SelectionHomeIndex);

		personalInfo.Save();
		starReward.Save();

		PlayerPrefs.Save();
	}
	public void CoinSave()
	{
		// コインは別でセーブする
		personalInfo.CoinSave();

		// 通常Saveがこける可能性があるので、ココでもSaveしておく
		PlayerPrefs.Save();
	}
	public void TicketSave()
	{
		// チケットは別でセーブする
		personalInfo.TicketSave();

		// 通常Saveがこける可能性があるので、ココでもSaveしておく
		PlayerPrefs.Save();
	}
	//
	private void Load()
	{
		// The microphone always starts off whatever was saved, while sound, music and replay
		// default to on when no key exists.
		IsMicrophone	= false;
		IsSound		= ( PlayerPrefs.GetInt("IsSound", 1) != 0 );
		IsMusic		= ( PlayerPrefs.GetInt("IsMusic", 1) != 0 );
		IsReplay	= ( PlayerPrefs.GetInt("IsReplay", 1) != 0 );

		selectionCharactorIndex = PlayerPrefs.GetInt("SelectionCharactorIndex", ConstantValues.DefaultCharactorIndex);
		selectionHomeIndex	= PlayerPrefs.GetInt("SelectionHomeIndex", 0);

		personalInfo.Load();
		starReward.Load();
	}


	//
	public void SocialLogin()
	{
	}

	//
	public void SocialScoreUpdate()
	{
	}


	/////////////////////////////////
	public static GameObject GetMySceneRoot(GameObject targetObject)
	{
		// The search starts at the parent, so the object's own tag is not checked. It returns the
		// nearest ancestor tagged "Scene Root", or null.
		for(Transform t=targetObject.transform.parent; t!=null; t=t.parent){
			if( (t.tag=="Scene Root") && (t.gameObject!=null) ){
				return(t.gameObject);
			}
		}
		return(null);
	}

	//
	public static void ChangeLayerWithChildren(GameObject parentObject, string layerName)
	{
		// Walks the hierarchy depth-first; a null or destroyed object ends that branch.
		if(!parentObject)	return;

		// 親オブジェクトを指定されたレイヤーに変更
		parentObject.layer = LayerMask.NameToLayer(layerName);

		// 再帰的に子要素を引っ張り出し、レイヤーを変更
		foreach (Transform child in parentObject.transform) {
			GlobalScript.ChangeLayerWithChildren(child.gameObject, layerName);
        }
	}

	//
	public static void ChangeLayerWithChildren(GameObject parentObject, int layerIndex)
	{
		if(!parentObject)	return;

		// 親オブジェクトを指定されたレイヤーに変更
		parentObject.layer = layerIndex;

		// 再帰的に子要素を引っ張り出し、レイヤーを変更
		foreach (Transform child in parentObject.transform) {
			GlobalScript.ChangeLayerWithChildren(child.gameObject, layerIndex);
        }
	}

	//
	public static bool IsTouchAdArea(Camera targetCamera, Vector2 position)
	{
		bool	isTouch	= false;
		if(targetCamera == null){
			return(isTouch);
		}

		// adflagのチェック
		if(GlobalScript.Instance.IsAd){
			Ray ray = targetCamera.ScreenPointToRay(position);
			// RaycastAll reports every collider on the ray, so an AdArea hit counts even behind
			// other colliders. The result is false when the camera is null or ads are off.
			RaycastHit[] hits = Physics.RaycastAll(ray.origin, ray.direction , Mathf.Infinity);
			foreach( RaycastHit hit in hits){
				if(hit.collider.name == "AdArea"){
					isTouch	= true;
				}
			}
		}
		return(isTouch);
	}
}
