/*
 * Drives a bowler character through a small animation state machine and places it on the approach.
 * ChangeAnimation starts the clips and sets animationState, and Update moves each one-shot state
 * to its follow-up state when its clip stops playing. Each state also picks one of two face
 * textures, a strike adds applause and a particle effect, and sideways moves are clamped around a
 * per-character ball x position. The thrown flag is set by ThrowNow and cleared by Reset.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
	/// <summary>
	/// Throw leads to ThrowedIdle, Reaction to ReactionLoop, Reaction2 to Reaction2Loop,
	/// TouchingStart to TouchingLoop and TouchingEnd to Charaselect; the other states stay until
	/// changed.
	/// </summary>
	public enum AnimationState
	{
		Standby,
		Throw,
		ThrowedIdle,
		Reaction,
		Reaction2,
		TouchingStart,
		TouchingLoop,
		TouchingEnd,
		Charaselect,
		Step,
		ReactionLoop,
		Reaction2Loop,
		CostumeChange,
	}

	public int charactorIndex;

	public AudioClip power01SFX;
	public AudioClip power02SFX;
	public AudioClip applauseSFX;
	
	public float ballPosX;
	
	private bool throwedNow;

	public CharactorInfo2 charactorInfo;
	public AnimationState animationState;
	
	ParticleSystem strikeEffect;

	// Use this for initialization
	void Awake ()
	{
		// The clamp keeps the defaults lookup and the switch below within three characters, so one
		// case always matches and overwrites the generic ballPosX.
		charactorIndex				= Mathf.Clamp(charactorIndex, 0, 2);
		charactorInfo				= new CharactorInfo2();
		charactorInfo.Copy(GlobalScript.Instance.defaultCharactorsInfo[charactorIndex]);

		ballPosX	= ConstantValues.Player.playerBallPosX;
		
		{
			switch (charactorIndex) {
			case 0:
				this.ballPosX = ConstantValues.Player.player0BallPosX;
				break;
			case 1:
				this.ballPosX = ConstantValues.Player.player1BallPosX;
				break;
			case 2:
				this.ballPosX = ConstantValues.Player.player2BallPosX;
				break;
			}
		}

		throwedNow	= false;
	}

	void Start()
	{
		// The strike effect is found by object name; Update keeps retrying while it is null, so an
		// effect object that appears later is still picked up.
		if(GameObject.Find("bowl_env_strike"))
			strikeEffect = GameObject.Find("bowl_env_strike").GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(strikeEffect==null && GameObject.Find("bowl_env_strike"))
			strikeEffect = GameObject.Find("bowl_env_strike").GetComponent<ParticleSystem>();

		switch (animationState) {
		case AnimationState.Standby:
			break;
		case AnimationState.Step:
			// Replaying Step whenever nothing is playing makes it loop.
			if(animation.isPlaying == false){
				animation.Play("Step");
			}
			break;
		case AnimationState.Throw:
			if (animation.IsPlaying("Throw") == false) {
				// The state is set directly rather than through ChangeAnimation, so the ThrowLoop
				// already queued behind Throw simply keeps playing.
				animationState = AnimationState.ThrowedIdle;
			}
			break;
		case AnimationState.ThrowedIdle:
			break;
		case AnimationState.Reaction:
			if (animation.IsPlaying("Reaction") == false) {
				animationState = AnimationState.ReactionLoop;
			}
			break;
		case AnimationState.Reaction2:
			if (animation.IsPlaying("Reaction2") == false) {
				animationState = AnimationState.Reaction2Loop;
			}
			break;
		case AnimationState.TouchingStart:
			if (animation.IsPlaying("TouchingStart") == false) {
				animationState = AnimationState.TouchingLoop;
			}
			break;
		case AnimationState.TouchingLoop:
			break;
		case AnimationState.TouchingEnd:
			if (animation.IsPlaying("TouchingEnd") == false) {
				animationState = AnimationState.Charaselect;
			}
			break;
		case AnimationState.Charaselect:
			break;
		case AnimationState.ReactionLoop:
			break;
		case AnimationState.Reaction2Loop:
			break;
		case AnimationState.CostumeChange:
			break;
		}
	}
	
	void ThrowNow()
	{
		throwedNow = true;
	}

	public void Reset()
	{
		throwedNow	= false;
		// Puts the character at ballPosX and the standby z, turned 180 degrees about y, with
		// Skl_root unrotated, before returning to Standby.
		transform.localPosition = new Vector3(ballPosX, 0, ConstantValues.Player.StandbyPosZ);
		transform.localRotation = Quaternion.Euler(0, 180, 0);
		transform.FindChild("Skl_root").localRotation = Quaternion.Euler(0, 0, 0);

		ChangeAnimation(AnimationState.Standby);
	}

	public bool IsThrowed()
	{
		return throwedNow;
	}
	
	// タッチ中かどうか
	public bool IsTouching()
	{
		return animationState == AnimationState.TouchingStart
			|| animationState == AnimationState.TouchingLoop
			|| animationState == AnimationState.TouchingEnd;
	}

	public bool IsTouchingStart()
	{
		return animationState == AnimationState.TouchingStart;
	}

	public void PositionMove(float addX)
	{
		
		float x = transform.localPosition.x + addX;
		// Keeps x within StepLimitValue of ballPosX; if ballPosX were 0.2 and the limit 0.5, x
		// would stay between −0.3 and 0.7.
		x = Mathf.Clamp(x, -ConstantValues.Player.StepLimitValue + ballPosX, ConstantValues.Player.StepLimitValue + ballPosX);
		transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
	}

	public void ThrowStart()
	{
		// A throw starts only from Standby, so repeated calls mid-throw do nothing.
		if (animationState == AnimationState.Standby) {
			ChangeAnimation(AnimationState.Throw);
		}
	}

	public bool ReactionStart(bool throwed, int fallCount)
	{
		// ストライク
		if (fallCount == 10) {
			ChangeAnimation(AnimationState.Reaction);
			if (audio != null && GlobalScript.Instance.IsSound) {
				audio.PlayOneShot(applauseSFX);
			}
			if(strikeEffect)
				strikeEffect.Play();
		}
		// ガーター
		else if(throwed && fallCount == 0) {
			ChangeAnimation(AnimationState.Reaction2);
		}
		else {
			return false;
		}

		return true;
	}
	
	public void ReactionEnd()
	{
		audio.Stop();
		
		if(strikeEffect) {
			strikeEffect.Stop();			
			// Clear removes particles already emitted, which Stop alone leaves on screen.
			strikeEffect.Clear();
		}
	}

	public void ChangeAnimation(AnimationState state)
	{
		// Plays immediately, with no crossfade and no queueing.
		ChangeAnimation(state, false, false);
	}
	
	GameObject GetCurrentFaceObject()
	{
		Transform obj = null;
		switch (charactorIndex) {
		case 0:
			// Looks first under the A costume set and then under the B set; returns null when
			// neither face exists.
			obj = transform.FindChild("PL003A_set/PL003A_face");
			if(!obj)
				obj = transform.FindChild("PL003B_set/PL003A_face");
			break;
		case 1:
			obj = transform.FindChild("PL001A_set/PL001A_face");
			if(!obj)
				obj = transform.FindChild("PL001B_set/PL001A_face");
			break;
		case 2:
			obj = transform.FindChild("PL002A_set/PL002A_face");
			if(!obj)
				obj = transform.FindChild("PL002B_set/PL002A_face");
			break;
		}
		
		if(obj)
			return obj.gameObject;
		return null;
	}
	
	public void CostumeChangeReaction(bool firstFace)
	{
		// 顔テクスチャの切り替え
		GameObject obj = GetCurrentFaceObject();
		if(!obj)
			return;
		Texture2D texture2d = null;
		string texName = string.Empty;
		switch (charactorIndex) {
		case 0:
			if(firstFace)
				texName = "PL003_A_face";
			else
				texName = "PL003_A_faceB";
			break;
		case 1:
			if(firstFace)
				texName = "PL000_face";
			else
				texName = "PL000_face_B";
			break;
		case 2:
			if(firstFace)
				texName = "PL002_face";
			else
				texName = "PL002_face_B";
			break;
		}
		// Loads from Resources only when the wanted face differs from the current one; firstFace
		// false gives the alternate face used by Reaction and CostumeChange.
		if(obj.renderer.material.mainTexture.name != texName){
			texture2d = Resources.Load("charactors/" + texName) as Texture2D;
			if(texture2d){
				obj.renderer.material.mainTexture = texture2d;
			}
		}
	}

	public void ChangeAnimation(AnimationState state, bool forceFade, bool queueFlag)
	{
		// Requesting the state already playing does nothing; if no clip is playing, the same state
		// is started again.
		if (animation  && animation.isPlaying && animationState == state) {
			return;
		}
		
		// States without a case below (TouchingLoop, ReactionLoop, Reaction2Loop) only change the
		// stored state and start no clip.
		animationState = state;
		
		switch (state) {
		case AnimationState.Standby:
			// queueFlag waits for the current clip to end, and forceFade blends instead of
			// cutting.
			if (!queueFlag) {
				if (forceFade) {
					animation.CrossFade("Standby");
				}else{
					animation.Play("Standby");
				}
			}else{
				if (forceFade) {
					animation.CrossFadeQueued("Standby");
				}else{
					animation.PlayQueued("Standby");
				}
			}
			CostumeChangeReaction(true);
			break;
		case AnimationState.Step:
			if (forceFade) {
				animation.CrossFade("Step");
			}else{
				animation.Play("Step");
			}
			CostumeChangeReaction(true);
			break;
		case AnimationState.Throw:
			// Throw blends in now over ThrowAnimationFade, and ThrowLoop is queued to follow it.
			animation.CrossFadeQueued("Throw",ConstantValues.Player.ThrowAnimationFade,QueueMode.PlayNow);
			animation.PlayQueued("ThrowLoop");
			CostumeChangeReaction(true);
			break;
		case AnimationState.ThrowedIdle:
			animation.Play("ThrowLoop");
			CostumeChangeReaction(true);
			break;
		case AnimationState.Reaction:
			// The waist bone's local position is passed through its localToWorldMatrix; only the z
			// part is kept and added to the character's position before the reaction clip plays.
			Vector3 offset = transform.FindChild("Skl_root").FindChild("Skl_waist").localToWorldMatrix * transform.FindChild("Skl_root").FindChild("Skl_waist").localPosition;
			offset = new Vector3(0, 0, offset.z);
			transform.localPosition += offset;
			animation.Play ("Reaction");
			animation.PlayQueued("ReactionLoop");
			animationState = AnimationState.Reaction;
			CostumeChangeReaction(false);
			break;
		case AnimationState.Reaction2:
			offset = transform.FindChild("Skl_root").FindChild("Skl_waist").localToWorldMatrix * transform.FindChild("Skl_root").FindChild("Skl_waist").localPosition;
			offset = new Vector3(0, 0, offset.z);
			transform.localPosition += offset;
			animation.Play ("Reaction2");
			animation.PlayQueued("Reaction2Loop");
			animationState = AnimationState.Reaction2;
			CostumeChangeReaction(true);
			break;
		case AnimationState.TouchingStart:
			animation.Play ("TouchingStart");
			animation.PlayQueued ("TouchingLoop");
			CostumeChangeReaction(true);
			break;
		case AnimationState.TouchingEnd:
			// Blends into TouchingEnd over TouchAnimationFade and queues Charaselect, while Update
			// moves the state to Charaselect once TouchingEnd stops.
			animation.CrossFade("TouchingEnd", ConstantValues.Player.TouchAnimationFade);
			animation.PlayQueued("Charaselect");
			CostumeChangeReaction(true);
			break;
		case AnimationState.Charaselect:
			animation.Play ("Charaselect");
			CostumeChangeReaction(true);
			break;
		case AnimationState.CostumeChange:
			animation.Play ("CostumeChange");
			CostumeChangeReaction(false);
			break;
		}
	}

	public void Touching()
	{
		
	}
}
