using UnityEngine;

public class First : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Starts loading GlobalObjects; the scene change waits in Update until it exists.
		GlobalScript.Instance.sceneFlow.CheckGlobalScript(false, false, false);
		Application.targetFrameRate = 60 ;
	}
	
	// Update is called once per frame
	void Update () {
		if(SceneFlow.GetGlobalObjects() != null){
			// Only proceeds once GlobalObjects has been found.
			GlobalScript.Instance.sceneFlow.GoTo(SceneFlow.State.LogoScreen);
		}
	}
}
