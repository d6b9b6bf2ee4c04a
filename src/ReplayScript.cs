/*
 * Coordinates recording and playback of the pins, ball and camera by forwarding the same call to
 * all three. Setup must run first, because Update uses the three scripts without null checks.
 * MemoryStart begins recording and sets the replay clock to the current time, ReplayStart switches
 * the three scripts to playback, and Update replays them at replayTime.
 */
using UnityEngine;

public class ReplayScript {
	
	private PinsScript	pinsScript;
	private BallScript	ballScript;
	private GameCameraScript	gameCameraScript;
	private float		startTime;
	private float		replayTime;
	private bool		memoryFlag;

	public ReplayScript() {
	}
	
	public void Setup(PinsScript srcPinsScript, BallScript srcBallScript, GameCameraScript srcGameCameraScript){
		pinsScript		= srcPinsScript;
		ballScript		= srcBallScript;
		gameCameraScript	= srcGameCameraScript;
		memoryFlag	= false;
	}
	
	public void MemoryStart(){
		// memoryFlag makes repeated calls do nothing. Only this method sets replayTime, so
		// playback begins from the recording start.
		if(!memoryFlag){
			pinsScript.SetReplayMemory(true);
			ballScript.SetReplayMemory(true);
			gameCameraScript.SetReplayMemory(true);
			startTime	= Time.time;
			replayTime	= startTime;
			memoryFlag	= true;
		}
	}
	
	public void MemoryStop(){
		if(memoryFlag){
			pinsScript.SetReplayMemoryStop();
			ballScript.SetReplayMemoryStop();
			gameCameraScript.SetReplayMemoryStop();
			memoryFlag	= false;
		}
	}

	public void ReplayStart(){
		if(memoryFlag){
			pinsScript.SetReplayMemory(false);
			ballScript.SetReplayMemory(false);
			gameCameraScript.SetReplayMemory(false);
		}
	}

	public void ReplayResume(){
		if(memoryFlag){
			pinsScript.ReplayResume();
			ballScript.ReplayResume();
			gameCameraScript.ReplayResume();
		}
	}

	public void Update(){
		pinsScript.Replay(replayTime);
		ballScript.Replay(replayTime);
		gameCameraScript.Replay(replayTime);
		// The clock advances after the scripts have played, so the first replayed frame uses
		// startTime; ReplaySpeed scales the rate of playback.
		replayTime	+= Time.deltaTime*ConstantValues.Replay.ReplaySpeed;
	}
}
