/*
 * Builds the match scene in Awake and starts match bookkeeping in Start, which Unity runs after
 * Awake. Awake reactivates the carried-over "/Transfer Objects" children and moves the player
 * objects under "/GameMatch/Players". It then instantiates the stage prefab chosen by
 * matchInfo.stageIndex, loads the GameMatchUI scene additively if it is absent, sets lighting per
 * stage and adds the mission's block prefab. Start deducts the mission cost, starts the music and
 * shows ads.
 */
using UnityEngine;

public class GameMatch : MonoBehaviour {

	void Awake() {
		// キャラクターオブジェクトを活性化させてもとの位置に戻す
		GameObject transferObjects = GameObject.Find("/Transfer Objects");
		if (transferObjects){
			foreach (Transform t in transferObjects.transform){
				t.gameObject.SetActive(true);
			}
		}
		
		// Player が保持されている親オブジェクトを見つける
		GameObject pars = GameObject.Find("/Transfer Objects/Players");
		GlobalScript.ChangeLayerWithChildren(pars, "Default");	// この時点ではまだ Unity 的には、GlobalObjects が Clone されただけの状態なので、Stencil のレイヤを仕込んでいただけだと、もとの Player オブジェクトの位置までいけないので、Default に戻す
		GameObject par = GameObject.Find("/GameMatch/Players");
		if(pars != null){
			// pars の子オブジェクトを par の子オブジェクトに入れなおす
			for(int i=pars.transform.childCount-1; i>=0; --i){
				// Children are walked from last to first because reparenting removes each child
				// from pars and shifts the later indices; a forward loop would skip every other
				// child.
				if(pars.transform.GetChild(i) == null)continue;
				pars.transform.GetChild(i).gameObject.SetActive(true);
				pars.transform.GetChild(i).parent = par.transform;
			}
			// Transfer Objects も要らないので、削除
			Destroy(pars);
		}

		// Stage生成（プレハブを読み込んで、現在のステージに追加）
		GameObject	stage = null;
		// The path is the prefix plus the index in plain decimal: stageIndex 1 gives
		// "Stages/Stage001" and stageIndex 12 gives "Stages/Stage0012". A missing prefab leaves
		// stage null, and the scene then has no stage.
		Object prefab = Resources.Load("Stages/Stage00" + GlobalScript.Instance.matchInfo.stageIndex);
		if (prefab != null) {
			stage = Instantiate(prefab) as GameObject;
		}
		if (stage != null) {
			GameObject stageRoot = GameObject.Find(this.name + "/Stage");
			if(stageRoot){
				stage.transform.parent = stageRoot.transform;
			}
			// The local transform is reset after parenting so the stage sits at the origin of the
			// Stage root, or of the world if no root was found.
			stage.transform.localPosition = Vector3.zero;
			stage.transform.localRotation = Quaternion.identity;
			stage.transform.localScale = Vector3.one;
		}
		
		// Load UI Scene
		GameObject	uiRoot;
		uiRoot	= GameObject.Find("GameMatchUI");
		// The Find check stops the UI scene from being loaded a second time when it is already
		// present.
		if (uiRoot == null) {
			// UIが見つからないので、Sceneを追加
			Application.LoadLevelAdditive("GameMatchUI");
		}

		// ステージごとのライトの設定
		GameObject lightObj	= GameObject.Find("/GameMatch/Directional light");
		if(lightObj){
			Light l	= lightObj.GetComponent<Light>();
			if(l){
				switch (GlobalScript.Instance.matchInfo.stageIndex){
					// Any index not listed falls through to the stage 0 settings, and stages 0 and
					// 2 share the same lighting.
					default:
					case 0:
						lightObj.transform.localRotation = Quaternion.Euler(80, 0, 0);
						l.color = Color.white;
						RenderSettings.ambientLight = Color.gray;
						break;
					case 1:
						lightObj.transform.localRotation = Quaternion.Euler(290, 180, 180);
						l.color = new Color(0.6627451f, 0.7764706f, 1);
						RenderSettings.ambientLight = new Color(0.3882353f, 0.47843137f, 0.7607843f);
						break;
					case 2:
						lightObj.transform.localRotation = Quaternion.Euler(80, 0, 0);
						l.color = Color.white;
						RenderSettings.ambientLight = Color.gray;
						break;
				}
			}
		}
		
		// MissionInfo から Stage の生成
		// Blocks生成（プレハブを読み込んで、現在のステージに追加）
		if (GlobalScript.Instance.matchInfo.missionInfo != null){
			Object blocksPrefab = null;
			GameObject	blocks = null;
			// Only a blocks value of 0 maps to a prefab; any other value adds no blocks.
			switch(GlobalScript.Instance.matchInfo.missionInfo.blocks){
				case 0:
					blocksPrefab = Resources.Load("Stages/Blocks/Blocks001");
					break;
			}
			if (blocksPrefab != null) {
				blocks = Instantiate(blocksPrefab) as GameObject;
			}
			if (blocks != null) {
				GameObject blockRoot = GameObject.Find(this.name + "/Stage/Blocks");
				if(blockRoot){
					blocks.transform.parent = blockRoot.transform;
				}
			}
		}		
		
		// Releases loaded assets that no object in the scene still references, including the
		// prefabs once they have been instantiated.
		Resources.UnloadUnusedAssets();
	}

	void Start () {
		// The three flags do not change SceneFlow's check; it only makes sure GlobalObjects exists
		// or is being loaded.
		GlobalScript.Instance.sceneFlow.CheckGlobalScript(true, true, true);
		
		// ミッション情報を更新
		if (GlobalScript.Instance.matchInfo.missionInfo != null){
			GlobalScript.Instance.matchInfo.missionInfo.cleared = false;
			// The mission's ticket value is subtracted and the result clamped at zero before
			// saving, e.g. 2 - 3 gives -1, which is stored as 0.
			GlobalScript.Instance.personalInfo.ticket	-= GlobalScript.Instance.matchInfo.missionInfo.ticket;
			if(GlobalScript.Instance.personalInfo.ticket < 0){
				GlobalScript.Instance.personalInfo.ticket = 0;
			}
			GlobalScript.Instance.TicketSave();
		}
		
		// BGMの再生開始
		if(audio){
			// The source is muted when music is off and is only started when music is on.
			audio.mute	= !GlobalScript.Instance.IsMusic;
			if(GlobalScript.Instance.IsMusic){
				audio.Play();
			}
		}
		
		// 広告表示開始
		AdvertisementHandler.ShowAds();
	}
	
	void Update () {
	}
}
