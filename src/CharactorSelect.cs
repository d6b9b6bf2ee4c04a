/*
 * Shows one selectable character model as a child of this object, loaded from Resources by its
 * wear name, and can move a finished pick into the shared "/Transfer Objects/Players" holder under
 * the name "Player<n>" so it can be restored or removed later. Each frame it reads single-finger
 * touch input: a tap that hits the collider for the current face toggles the model's touching
 * animation, and horizontal drags add up into swipeFlag. swipeFlag is reset to 0 every frame and
 * is 1 or -1 only on the frame a swipe passes the threshold. CostumeChangeReaction and
 * CostumeChangeEnd need a current character, set by LoadCharactor or TransferToCurrent.
 */
using UnityEngine;

public class CharactorSelect : MonoBehaviour {

	/// <summary>
	/// Cleared whenever a model is loaded or restored; in AI mode a touch that plays TouchingStart
	/// sets it true, and the next touch clears it.
	/// </summary>
	public bool angryFlag;

	public ParticleSystem costumeChangeEffect;	/** 着替え時のエフェクト.	*/

	[HideInInspector]
	public GameObject currentCharactor;

	/// <summary>
	/// Found once in Awake; if that path does not exist it stays null, and every transfer method
	/// then returns without doing anything.
	/// </summary>
	private GameObject transferPlayersObject;
	private int touchingCount;
	private Vector2 startPosition;
	private bool swipeStart;
	public int swipeFlag;
	/// <summary>
	/// Running sum of horizontal drag, measured as a fraction of screen width; it decays toward
	/// zero by 1.0 per second.
	/// </summary>
	private float swipeValue;
	private int charactorIndex;
	/// <summary>
	/// When set, an accepted touch also raises power, spin and technique of the shown character to
	/// the maximum.
	/// </summary>
	private bool aiFlag;
	
	[HideInInspector]
	public bool touchFrontFace;

	private void Awake () {
		transferPlayersObject = GameObject.Find("/Transfer Objects/Players");
	}
	
	// Use this for initialization
	void Start () {
		touchFrontFace = true;
	}
	
	// Update is called once per frame
	void Update () {
		TouchCharactor();
	}

	public PlayerScript GetCurrentPlayerScript () {
		if(!currentCharactor)
		{
			return null;
		}
		return currentCharactor.GetComponent<PlayerScript>();
	}

	public void ModelHide () {
		touchFrontFace = true;
		if(currentCharactor != null)
		{
			currentCharactor.SetActive(false);
		}
		if(transferPlayersObject != null)
		{
			transferPlayersObject.SetActive(false);
		}
	}
	public void ModelShow () {
		if(currentCharactor != null)
		{
			currentCharactor.SetActive(true);
			GetCurrentPlayerScript().ChangeAnimation(PlayerScript.AnimationState.Charaselect);
		}
		if(transferPlayersObject != null)
		{
			transferPlayersObject.SetActive(true);
		}
	}

	/// <summary>
	/// Destroys the old model first, so an index out of range leaves no model at all.
	/// </summary>
	public void LoadCharactor (int targetIndex, bool forAI) {
		aiFlag = forAI;
		charactorIndex  = targetIndex;

		touchFrontFace = true;
		if(currentCharactor != null)
		{
			Destroy(currentCharactor);
		}
		currentCharactor = null;
		if(targetIndex < 0 || targetIndex >= ConstantValues.CharactorNumber)
		{
			return;
		}
		CharactorInfo2 charactorInfo = GlobalScript.Instance.personalInfo.charactorsInfo[targetIndex];
		string wearName = charactorInfo.GetWearName();
		// When the AI picks the same character as player 0, the other costume variant is loaded by
		// toggling a trailing "B", e.g. "Wear1" becomes "Wear1B" and "Wear1B" becomes "Wear1".
		if(forAI == true && targetIndex == GlobalScript.Instance.matchInfo.playersCharactorIndex[0])
		{
			if(wearName.Substring(wearName.Length - 1) == "B")
			{
				wearName = wearName.Substring(0, wearName.Length - 1);
			}
			else
			{
				wearName += "B";
			}
		}
		// If the resource is missing, currentCharactor stays null and the setup below is skipped.
		Object wearObject = Resources.Load("Charactors/" + wearName);
		if(wearObject != null)
		{
			currentCharactor = Instantiate(wearObject) as GameObject;
		}
		if(currentCharactor != null)
		{
			// Puts the model and all its children on layer 9 and zeroes the local transform, so
			// the model sits exactly on this object.
			GlobalScript.ChangeLayerWithChildren(currentCharactor, 9);
			currentCharactor.transform.parent = this.transform;
			currentCharactor.transform.localPosition = Vector3.zero;
			currentCharactor.transform.localRotation = Quaternion.identity;
			currentCharactor.transform.localScale = Vector3.one;
			PlayerScript playerScript = currentCharactor.GetComponent<PlayerScript>();
			if(playerScript != null)
			{
				playerScript.charactorInfo.Copy(GlobalScript.Instance.personalInfo.charactorsInfo[charactorIndex]);
				playerScript.ChangeAnimation(PlayerScript.AnimationState.Charaselect);
			}
			angryFlag = false;
		}
	}

	public void CostumeChangeReaction (bool animationFlag, bool secondFace, bool firstFace) {
		PlayerScript playerScript = currentCharactor.GetComponent<PlayerScript>();
		if(animationFlag == true)
		{
			playerScript.ChangeAnimation(PlayerScript.AnimationState.CostumeChange);
		}
		if(animationFlag == true && costumeChangeEffect)
		{
			// Rewinds the particle system and its children to time zero and restarts it, then
			// plays the legacy Animation on each direct child that has one.
			costumeChangeEffect.Simulate(0.0f, true, true);
			costumeChangeEffect.Play();
			foreach(Transform child in costumeChangeEffect.transform)
			{
				if (child.animation)
				{
					child.animation.Play();
				}
			}
		}
	}
	
	public void CostumeChangeEnd () {
		PlayerScript playerScript = currentCharactor.GetComponent<PlayerScript>();
		playerScript.ChangeAnimation(PlayerScript.AnimationState.Charaselect);
	}

	/// <summary>
	/// Renames the model "Player&lt;playerIndex&gt;" and hands it to the holder, then forgets it,
	/// so a later load or RemoveCurrent does not destroy it.
	/// </summary>
	public void CurrentToTransfer (int playerIndex) {
		if(currentCharactor == null)
		{
			return;
		}
		if(transferPlayersObject == null)
		{
			return;
		}
		currentCharactor.name = "Player" + playerIndex.ToString();
		currentCharactor.transform.parent = transferPlayersObject.transform;
		currentCharactor = null;
	}

	/// <summary>
	/// Takes back the first holder child with the matching name and destroys any current model
	/// first; if no child matches, nothing changes.
	/// </summary>
	public void TransferToCurrent (int playerIndex) {
		GameObject target = null;
		if(!transferPlayersObject)
		{
			return;
		}
		foreach(Transform child in transferPlayersObject.transform)
		{
			if(child.name == "Player" + playerIndex.ToString())
			{
				target = child.gameObject;
				break;
			}
		}
		if(target == null)
		{
			return;
		}
		if(currentCharactor != null)
		{
			Destroy(currentCharactor);
		}
		target.transform.parent = this.transform;
		currentCharactor = target;
		PlayerScript playerScript = currentCharactor.GetComponent<PlayerScript>();
		if(playerScript != null)
		{
			playerScript.ChangeAnimation(PlayerScript.AnimationState.Charaselect);
		}
		angryFlag = false;
	}

	/** 現在設定されているキャラクターを削除する。	*/
	public void RemoveCurrent () {
		if(currentCharactor != null)
		{
			Destroy(currentCharactor);
		}
		currentCharactor = null;
	}

	/// <summary>
	/// Destroys every child with that name, including duplicates.
	/// </summary>
	public void TransferRemoveAt (int playerIndex) {
		GameObject target = transferPlayersObject;
		if(target == null)
		{
			return;
		}
		string name = "Player" + playerIndex;
		for(int i = target.transform.childCount-1; i >= 0; i-- )
		{
			Transform child = target.transform.GetChild(i);
			if(child.name == name)
			{
				Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// For example, (2, 3) removes Player2, Player3 and Player4.
	/// </summary>
	public void TransferRemoveRange (int startIndex, int count) {
		for(int i = 0; i < count; i++)
		{
			TransferRemoveAt(startIndex + i);
		}
	}

	private void TouchCharactor () {
		PlayerScript currentPlayerScript = null;
		// The camera is looked up by name on every frame; without it no touch is read, but the
		// swipe decay below still runs.
		GameObject mainCameraObject = GameObject.Find("Main Camera");
		if(mainCameraObject != null)
		{
			Camera mainCamera = mainCameraObject.GetComponent<Camera>();
			if(mainCamera != null)
			{
				if(Input.touchCount == 1)
				{
					if(Input.touches[0].phase == TouchPhase.Began)
					{
						Ray ray = mainCamera.ScreenPointToRay(Input.touches[0].position);
						// Only the last hit in the array that passes the filters decides the
						// script, found by walking up the parents to the first PlayerScript.
						RaycastHit[] raycastHits = Physics.RaycastAll(ray.origin, ray.direction, float.PositiveInfinity);
						foreach(RaycastHit raycastHit in raycastHits)
						{
							if(raycastHit.collider.gameObject.layer == 10)
							{
								continue;
							}
							if(touchFrontFace == true && raycastHit.collider.name != "Skl_breast")
							{
								continue;
							}
							if(touchFrontFace == false && raycastHit.collider.name != "Skl_waist")
							{
								continue;
							}
							currentPlayerScript = null;
							for(Transform target = raycastHit.transform; target != null; target = target.parent)
							{
								currentPlayerScript = target.GetComponent<PlayerScript>();
								if(currentPlayerScript != null)
								{
									break;
								}
							}
						}
						// A touch that ButtonSuport.IsTouchHit reports on this object does not
						// start a swipe.
						if(ButtonSuport.IsTouchHit(gameObject) == true)
						{
							swipeStart = false;
						}
						else
						{
							swipeStart = true;
						}
						startPosition = Input.touches[0].position;
					}
					else if(swipeStart == true && Input.touches[0].phase == TouchPhase.Moved)
					{
						// Each Moved step adds only its own movement, e.g. 54 px on a 1080 px wide
						// screen adds 0.05.
						float delta = Input.touches[0].position.x - startPosition.x;
						delta /= Screen.width;
						swipeValue += delta;
					}
					startPosition = Input.touches[0].position;
				}
			}
		}
		swipeFlag = 0;
		if(swipeStart == false)
		{
			swipeValue = 0.0f;
		}
		else
		{
			// Two such steps give 0.10, which passes the 0.09 threshold: swipeFlag becomes 1 and
			// the sum is cleared.
			if(Mathf.Abs(swipeValue) >= 0.09f)
			{
				if(swipeValue > 0.0f)
				{
					swipeFlag = 1;
				}
				else
				{
					swipeFlag = -1;
				}
				swipeValue = 0.0f;
			}
			if(swipeValue > 0)
			{
				swipeValue -= Time.deltaTime * 1.0f;
			}
			else
			{
				swipeValue += Time.deltaTime * 1.0f;
			}
		}
		// A touch is accepted only while IsTouchingStart is false; a front touch plays
		// TouchingStart, a back touch plays TouchingEnd, and then the face flips.
		if(currentPlayerScript != null && currentPlayerScript.IsTouchingStart() == false)
		{
			if(touchFrontFace == true)
			{
				currentPlayerScript.ChangeAnimation(PlayerScript.AnimationState.TouchingStart);
			}
			else
			{
				currentPlayerScript.ChangeAnimation(PlayerScript.AnimationState.TouchingEnd);
			}
			touchFrontFace = !touchFrontFace;
			currentPlayerScript.Touching();

			if(aiFlag == true)
			{
				angryFlag = !touchFrontFace;
			}
			// The boost goes to the shown character's info, which may differ from the touched
			// script.
			if(GetCurrentPlayerScript() && aiFlag == true)
			{
				GetCurrentPlayerScript().charactorInfo.power = ConstantValues.StatusMaxValue;
				GetCurrentPlayerScript().charactorInfo.spin = ConstantValues.StatusMaxValue;
				GetCurrentPlayerScript().charactorInfo.technique = ConstantValues.StatusMaxValue;
			}

			touchingCount++;
		}
	}
}
