/*
 * Drives a camera from a game state pushed in from outside: it picks which animation clip plays,
 * or during the throw it moves the camera by hand to follow the ball while widening its field of
 * view. Callers feed the player state, input state and player X through SetState and the ball
 * through SetBall, and Update reads these each frame. Update returns early while a global message
 * is showing or replay mode is on. A stage introduction clip runs first until a tap or
 * IntroductionEnd starts a fade. FixedUpdate records the local pose while memory is on, Replay
 * interpolates those samples by time, and ReplayResume restores the pose saved when recording
 * stopped.
 */
using UnityEngine;
using System.Collections;

public class GameCameraScript : MonoBehaviour
{
	/// <summary>
	/// One recorded local pose stamped with Time.fixedTime. Samples are appended in FixedUpdate
	/// order, so their times never decrease, which the search in Replay depends on.
	/// </summary>
	private struct ReplayData
	{
		public Vector3      position;
		public Quaternion   rotation;
		public float        time;
	};

	private PlayerInfo.State                playerInfoState;
	private InputThrowScript.State          inputState;
	private GameObject						ballObject;
	private bool							puffFlag;
	/// <summary>
	/// Blow strength in 0..1. It rises at 2 per second while puffFlag is set and falls at 1 per
	/// second otherwise, so 0.25 s of blowing from zero gives 0.5.
	/// </summary>
	private float							puffValue;
	private float							microphoneCounter;
	private float							playerPositionX;

	private Vector3							preThrowPosition;
	private Quaternion						preThrowRotation;
	/// <summary>
	/// Half the visible height at the ball's depth: tan(fov/2) times the camera-to-ball z distance.
	/// With fov 60 and a distance of 10 it is about 5.77; when the Throw state widens fov to 90 the
	/// camera is placed 5.77 behind the ball, so the ball keeps the same framing.
	/// </summary>
	private float							preThrowFovPosition;
	private Vector3							averageVelocity;
	private float							preFov;
	private float							maxFov;

	private bool							stageIntroductionFlag;
	private bool							stageIntroductionFadeFlag;

	/// <summary>
	/// Holds boxed ReplayData samples; cleared when recording starts.
	/// </summary>
	private ArrayList						replayDatas = new ArrayList();
	private bool							memoryFlag;
	private bool							replayFlag;
	/// <summary>
	/// Index where Replay starts its search, so calls with increasing times do not rescan from the
	/// first sample.
	/// </summary>
	private int								replayPreIndex;
	private ReplayData						resumeReplayData;

	void Start()
	{
		puffFlag            = false;
		puffValue			= 0.0f;
		microphoneCounter   = 0.0f;
		playerInfoState     = PlayerInfo.State.Wait;
		inputState          = InputThrowScript.State.Wait;

		stageIntroductionFlag	= true;
		stageIntroductionFadeFlag	= false;
		// フェードイン
		if ( SceneFlow.GetGlobalObjects() != null ){
			SceneFlow.GetGlobalObjects().StartFade(true, 0.4f);
		}
	}

	void Update()
	{
		GlobalObjects	globalObjects;

		globalObjects	= SceneFlow.GetGlobalObjects();
		if( (globalObjects!=null) && (globalObjects.CurrentMesage!=GlobalObjects.MessageType.Nothing) ){
			return;
		}
		// In replay mode the transform belongs to Replay, so no state handling runs.
		if(replayFlag){
			return;
		}

		if(stageIntroductionFlag){
			string	introAnimationName;
			introAnimationName	= "StageIntroduction";
			// The clip name carries a two-digit one-based stage number, so stageIndex 0 gives
			// "StageIntroduction01".
			introAnimationName	+= (GlobalScript.Instance.matchInfo.stageIndex+1).ToString("00");

			// Once the wait clip is running the intro is over; the flag clears and normal state
			// handling runs in the same frame.
			if(animation.IsPlaying("ThrowWaitStartCamera")){
				stageIntroductionFlag	= false;
			}
			else{
				if(!animation.IsPlaying(introAnimationName)){
					animation.Play(introAnimationName, PlayMode.StopAll);
				}
				else if( stageIntroductionFadeFlag && SceneFlow.GetGlobalObjects().IsFadeFinish() ){
					animation.Play("ThrowWaitStartCamera", PlayMode.StopAll);
					// フェードイン
					if ( SceneFlow.GetGlobalObjects() != null ){
						SceneFlow.GetGlobalObjects().StartFade(true, 0.4f);
					}
				}
				else{
					if( Input.GetButtonDown("Fire1") ){
						GameObject	scene;
						scene	= GameObject.Find("GameMatchUI");
						// A tap skips the intro only when it hit neither a UI button nor a camera
						// touch target.
						if( (ButtonSuport.IsTouchHit(scene) == false) && (CamerasScript.IsFindTouchHit()==false) ){
							IntroductionEnd();
						}
					}
				}
				return;
			}
		}

		if( inputState == InputThrowScript.State.Position){
			// マイク吹き判定は0.5秒毎に行う
			microphoneCounter	+= Time.deltaTime;
			if(microphoneCounter>ConstantValues.Camera.MicrophoneTime){
				microphoneCounter	= 0.0f;
				if( SceneFlow.GetGlobalObjects() != null ){
					puffFlag	= SceneFlow.GetGlobalObjects().GetPuffMicrophone();
				}
			}
			if(puffFlag){
				puffValue	+= 2.0f * Time.deltaTime;
			}
			else{
				puffValue	-= 1.0f * Time.deltaTime;
			}
			puffValue	= Mathf.Clamp01(puffValue);
		}
		else{
			puffFlag	= false;
			puffValue	-= 1.0f * Time.deltaTime;
			puffValue	= Mathf.Clamp01(puffValue);
		}
		// Forces the rig parent's y and z to zero every frame and keeps only x, before any state
		// branch moves it.
		transform.parent.localPosition	= new Vector3( transform.parent.localPosition.x, 0.0f, 0.0f);

		switch(playerInfoState){
		case PlayerInfo.State.Wait:
			if(!animation.IsPlaying("ThrowWaitStartCamera")){
				transform.parent.localPosition	= new Vector3( 0.0f, 0.0f, transform.parent.localPosition.z);
				animation.Play("ThrowWaitStartCamera", PlayMode.StopAll);
				animation.PlayQueued("ThrowWaitCamera");
			}
			break;

		case PlayerInfo.State.AutoThrow:
			if( !animation.IsPlaying("ThrowWaitStartCamera") && !animation.IsPlaying("ThrowWaitCamera") ){
				transform.parent.localPosition	= new Vector3( 0.0f, 0.0f, transform.parent.localPosition.z);
				animation.Play("ThrowWaitStartCamera", PlayMode.StopAll);
				animation.PlayQueued("ThrowWaitCamera");
			}
			break;

		case PlayerInfo.State.InputThrow:
			// Once the puff has fully decayed, return to the wait clips; while blowing play
			// LustsCamera, and while decaying play LustsEndCamera.
			if(puffValue<=0.0f){
				if(animation.IsPlaying("ReactionCamera")){
					transform.parent.localPosition	= new Vector3( 0.0f, 0.0f, transform.parent.localPosition.z);
					animation.Play("ThrowWaitStartCamera");
				}
				else if( !animation.IsPlaying("ThrowWaitStartCamera") && !animation.IsPlaying("ThrowWaitCamera") ){
					transform.parent.localPosition	= new Vector3( 0.0f, 0.0f, transform.parent.localPosition.z);
					animation.PlayQueued("ThrowWaitCamera");
				}
			}
			else if(puffFlag){
				if(!animation.IsPlaying("LustsCamera")){
					animation.Play("LustsCamera", PlayMode.StopAll);
				}
			}
			else{
				if(!animation.IsPlaying("LustsEndCamera")){
					animation.Play("LustsEndCamera", PlayMode.StopAll);
				}
			}
			break;

		case PlayerInfo.State.Input2Throw:
			if(!animation.IsPlaying("GaugeCamera")){
				animation.CrossFade("GaugeCamera", ConstantValues.Camera.GaugeFadeTime);
			}
			// A lerp factor of 0.13 per frame eases the rig toward 0.2 left of the player; the
			// rate depends on frame rate.
			transform.parent.localPosition	= Vector3.Lerp( transform.parent.localPosition, new Vector3(playerPositionX - 0.2f, 0.0f, transform.parent.localPosition.z), 0.13f);
			break;

		case PlayerInfo.State.PlayerThrowAnimation:
			if(!animation.IsPlaying("ThrowingCamera")){
				animation.CrossFade("ThrowingCamera", ConstantValues.Camera.ThrowingFadeTime);
			}

			// These values are refreshed every frame of the throw animation, so the Throw state
			// starts from the last animated pose and field of view.
			averageVelocity		= Vector3.zero;
			preThrowPosition	= transform.localPosition;
			preThrowRotation	= transform.localRotation;
			preThrowFovPosition	= Mathf.Tan(camera.fieldOfView*0.5f*Mathf.Deg2Rad)*(ballObject.transform.localPosition.z - transform.localPosition.z);
			transform.parent.localPosition	= Vector3.Lerp( transform.parent.localPosition, new Vector3(playerPositionX - 0.2f, 0.0f, transform.parent.localPosition.z), 0.13f);
			preFov			= camera.fieldOfView;
			maxFov			= preFov;
			break;

		case PlayerInfo.State.Throw:
			// The clip is stopped so it does not overwrite the transform and field of view set by
			// hand below.
			if(animation.isPlaying){
				animation.Stop();
			}
			// Ball speed along -z picks the target fov: below 5.5 it is BaseFOV, below 9.3 it is
			// 54.5, otherwise MaxFOV. Mathf.Max keeps the target from ever shrinking during the
			// throw.
			if( -(ballObject.rigidbody.velocity.z) < 5.5f ){
				maxFov	= Mathf.Max( maxFov, ConstantValues.Camera.BaseFOV);
			}
			else if( -(ballObject.rigidbody.velocity.z) < 9.3f ){
				maxFov	= Mathf.Max( maxFov, 54.5f);
			}
			else{
				maxFov	= Mathf.Max( maxFov, ConstantValues.Camera.MaxFOV);
			}
			// Eases fov by (maxFov - preFov) * 1.2 * dt each frame. For example, with preFov 50,
			// maxFov 60 and dt 0.02 the new fov is 50.24.
			camera.fieldOfView	 = maxFov - preFov;
			camera.fieldOfView	*= 1.2f * Time.deltaTime;
			camera.fieldOfView	+= preFov;
			preFov	= camera.fieldOfView;

			float	position_z;
			position_z	= preThrowFovPosition / Mathf.Tan(camera.fieldOfView*0.5f*Mathf.Deg2Rad);
			position_z	= ballObject.transform.localPosition.z - position_z;
			// Once the camera is within 1 unit of z = -18, z holds at its current value.
			if(transform.localPosition.z < (-18.0f + 1.0f) ){
				position_z	= transform.localPosition.z;
			}

			Vector3	dirVelocity;
			// Only x and y are eased toward (0, 0.4) at a rate of 1.2 per second; z jumps straight
			// to position_z.
			dirVelocity			= new Vector3( 0.0f, 0.4f, position_z) - preThrowPosition;
			dirVelocity.x	*= 1.2f * Time.deltaTime;
			dirVelocity.y	*= 1.2f * Time.deltaTime;
			preThrowPosition	+= dirVelocity;
			if(transform.localPosition.z >= (-18.0f + 8.0f) ){
				averageVelocity	= (averageVelocity + (preThrowPosition-transform.localPosition))*0.5f;
			}
			transform.localPosition	= preThrowPosition;

			// Eases the rotation 10% per frame toward looking at (0, 0.4, -18) from the current
			// position.
			preThrowRotation = Quaternion.Lerp( preThrowRotation, Quaternion.LookRotation( new Vector3( 0.0f, 0.4f, -18.0f) - transform.localPosition, transform.up), 0.1f);
			transform.localRotation	= preThrowRotation;
			transform.parent.localPosition	= Vector3.Lerp( transform.parent.localPosition, Vector3.zero, 0.02f );
			break;

		case PlayerInfo.State.Replay:
			break;
		case PlayerInfo.State.ThrowReaction:
			// animation.Playではなく、animation.CrossFadeQueuedを使うと、
			// 次のThrowReactionEndの状態になったときにアニメーションが狂う。
			if(!animation.IsPlaying("ReactionCamera")){
				animation.Play("ReactionCamera", PlayMode.StopAll);
			}
			transform.parent.localPosition = new Vector3( playerPositionX, 0.0f, 0.0f);
			break;
		case PlayerInfo.State.ThrowReactionEnd:
			break;
		case PlayerInfo.State.Finish:
			if(animation.isPlaying){
				animation.Stop();
			}
			break;
		}
	}
	
	void FixedUpdate()
	{
		// Sampling on the fixed timestep gives evenly spaced poses for Replay to interpolate.
		if(memoryFlag){
		ReplayData	replayData; 
			replayData	= new ReplayData();
			replayData.position	= transform.localPosition;
			replayData.rotation	= transform.localRotation;
			replayData.time		= Time.fixedTime;
			replayDatas.Add(replayData);
		}
	}

	/// <summary>
	/// Starts the fade-out only on the first call; the flag it sets is what Update waits on before
	/// switching to the wait clip.
	/// </summary>
	public void IntroductionEnd()
	{
		// フェードアウト
		if(stageIntroductionFadeFlag==false){
			if( SceneFlow.GetGlobalObjects() != null ){
				SceneFlow.GetGlobalObjects().StartFade(false, 0.0f);
			}
		}
		stageIntroductionFadeFlag	= true;
	}
	public bool IsStageIntroduction()
	{
		return(stageIntroductionFlag);
	}
	//////////////////////////
	public void SetState(
		PlayerInfo.State state,
		InputThrowScript.State srcInputState,
		float srcPlayerPositionX)
	{
		playerInfoState			= state;
		inputState				= srcInputState;
		playerPositionX			= srcPlayerPositionX;
	}
	public void SetBall(GameObject target)
	{
		ballObject	= target;
	}
	//
	public void SetReplayMemory(bool flag)
	{
		memoryFlag	= flag;
		if(flag){
			replayDatas.Clear();
		}
		else{
			resumeReplayData.position	= transform.localPosition;
			resumeReplayData.rotation	= transform.localRotation;
			replayFlag	= true;
		}
	}
	public void SetReplayMemoryStop()
	{
		memoryFlag	= false;
	}
	public void ReplayResume()
	{
		transform.localPosition	= resumeReplayData.position;
		transform.localRotation	= resumeReplayData.rotation;
		replayFlag				= false;
	}
	/// <summary>
	/// replayTime is on the same clock as Time.fixedTime. Replay finds the first sample later than
	/// replayTime and lerps from the sample before it. With samples at 1.00, 1.02 and 1.04 and
	/// replayTime 1.03, the bracket is 1.02..1.04 and fraction is 0.5.
	/// </summary>
	public void Replay(float replayTime)
	{
		if(replayDatas.Count<=0){
			return;
		}
		if(replayPreIndex>=replayDatas.Count){
			replayPreIndex	= 0;
		}
		ReplayData preData;
		preData	= (ReplayData)replayDatas[replayPreIndex];
		// If the hint sample is already past the requested time (the time moved backwards), the
		// search restarts from the first sample.
		if(preData.time > replayTime){
			replayPreIndex	= 0;
			preData	= (ReplayData)replayDatas[0];
			}
			for(int i=replayPreIndex; i<replayDatas.Count; i++){
			ReplayData nextData;
				nextData	= (ReplayData)replayDatas[i];
				if(nextData.time > replayTime){
					float fraction;
					fraction	= (replayTime-preData.time)/(nextData.time-preData.time);
					transform.localPosition	= Vector3.Lerp(preData.position, nextData.position, fraction);
					transform.localRotation	= Quaternion.Lerp(preData.rotation, nextData.rotation, fraction);
					// Storing i-1 makes the next call start at the lower bracketing sample.
					replayPreIndex			= Mathf.Max(i-1,0);
					return;
				}
				preData	= nextData;
			}
		// 記録の最後を過ぎた場合は最後の記録を表示して終わる
			preData	= (ReplayData)replayDatas[replayDatas.Count-1];
			transform.localPosition	= preData.position;
			transform.localRotation	= preData.rotation;
	}
}
