/*
 * Holds one player's match state: throw state, AI flags, score, ball info, and the player, ball
 * and throw-input objects. SetPlayer has to come before SetBall, because SetBall reads the
 * player's transform to parent the ball and find the hand. ballInfo and autoControl have to be set
 * before SetBall and SetInputThrow read them. For an AI throw, AutoThrowSetting fills in power,
 * accuracy and direction on the throw input, then starts its gauge automatically.
 */
using UnityEngine;

/**
 * 試合中のプレイヤー情報.
 */
public class PlayerInfo
{
	public enum State
	{
		None,
		Wait,
		AutoThrow,
		InputThrow,
		Input2Throw,
		PlayerThrowAnimation,
		Throw,
		Replay,
		ThrowEnd,
		ThrowReaction,
		ThrowReactionEnd,
		Finish,
		GameOver,
	}

	// ボールを持たせる手の骨(プレイヤーの子孫から探す)
	const string HandName = "Skl_R_hand";

	public State state = State.Wait;			///< ステート.
	public bool autoControl;					///< AIが投げる.
	public bool angerFlag;						///< 怒ったAI.
	public bool enemyFlag;						///< 相手側.
	public Score score = new Score();			///< スコア.
	public BallScript.Info ballInfo;			///< ボール情報.
	public GameObject playerObject;				///< プレイヤー.
	public GameObject ballObject;				///< ボール.
	public InputThrowScript inputThrow;			///< 投球操作.

	public void SetPlayer(GameObject srcObject)
	{
		playerObject = srcObject;
	}

	/**
	 * ボールをセットして、プレイヤーの手に持たせる.
	 */
	public void SetBall(GameObject srcObject)
	{
		ballObject = srcObject;
		BallScript ballScript = ballObject.GetComponent<BallScript>();
		ballScript.Setup(playerObject.transform.parent, FindBone(playerObject.transform, HandName), ballInfo);
	}

	public void SetInputThrow(InputThrowScript script)
	{
		inputThrow = script;
		inputThrow.Setting(ballInfo.textureName, autoControl);
	}

	/**
	 * AIの投球: キャラクターのテクニックで狙いがぶれる。ポケット(残りピン)へ向けて投げる.
	 */
	public void AutoThrowSetting(PinsScript pinsScript, bool firstThrow)
	{
		CharactorInfo2 charactorInfo = playerObject.GetComponent<PlayerScript>().charactorInfo;
		// 怒ったAIは全力(CharactorSelectのタッチと同じ)
		if (angerFlag)
		{
			charactorInfo.power = ConstantValues.StatusMaxValue;
			charactorInfo.spin = ConstantValues.StatusMaxValue;
			charactorInfo.technique = ConstantValues.StatusMaxValue;
		}
		// technique 1000 never misses: full power, no spin, straight at the target.
		float miss = 1.0f - Mathf.Clamp01((float)charactorInfo.technique / ConstantValues.StatusMaxValue);

		// The ball runs along -z turned by throwDirection * 6 degrees (GameScript, BallScript.ThrowBall).
		Vector3 from = ballObject.transform.position;
		Vector3 target = pinsScript.GetTargetPocketPosition(!firstThrow);
		float angle = Mathf.Atan2(from.x - target.x, from.z - target.z) * Mathf.Rad2Deg;
		// Example: ball at the origin and target at x -0.5, z -10 gives atan2(0.5, 10) ≈ 2.86°, so
		// direction ≈ 0.48 before the random offset. The clamp below limits it to ±0.5, which is
		// ±3°.
		float direction = angle / 6.0f + Random.Range(-0.1f, 0.1f) * miss;

		// When miss is 0, power is 1 and accuracy is 0. Half the maximum technique gives miss 0.5,
		// so power falls in 0.75..1 and accuracy within ±0.125.
		inputThrow.powerValue = 1.0f - Random.Range(0.0f, 0.5f) * miss;
		inputThrow.accuracyValue = Random.Range(-0.25f, 0.25f) * miss;
		inputThrow.throwDirection = Mathf.Clamp(direction, -0.5f, 0.5f);
		// ゲージを自動で進める
		inputThrow.state = InputThrowScript.State.AutoStart;
	}

	/// <summary>
	/// Searches depth-first, checking each child before that child's own descendants. It returns
	/// the first transform with a matching name, or null if none matches.
	/// </summary>
	static Transform FindBone(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
			{
				return child;
			}
			Transform found = FindBone(child, name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
