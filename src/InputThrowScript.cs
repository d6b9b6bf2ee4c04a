/*
 * Runs one throw's input as a state machine stepped once per Update. It waits until started, takes
 * sideways moves in Position, swings a Power gauge until a tap ends, and stops a spin gauge in
 * Accuracy on the next touch. PreFinish and Finish then shrink the gauge view. TweenValue swings
 * two shared factors between 0 and 1, TweenAnimation draws them on the gauge objects, and the
 * GetGauge methods read them until PreFinish, after which the captured powerValue and
 * accuracyValue are used instead. Setting supplies the gauge speeds and ball texture, and with
 * autoControl the state holds in Wait until SetStart.
 */
using UnityEngine;
using System.Collections;

/**
 * 入力・スロー制御.
 */
public class InputThrowScript : MonoBehaviour
{
	/// <summary>
	/// Nothing in this class sets AutoStart. When it is assigned from outside, the throw skips
	/// input and shows the preset powerValue and accuracyValue.
	/// </summary>
	public enum State
	{
		Wait,
		AutoStart,
		Start,
		Position,
		GaugeStart,
		Power,
		Accuracy,
		PreFinish,
		Finish,
	}

	[HideInInspector]
	public State state;				///< ステート.
	[HideInInspector]
	public float powerValue;		///< パワー値.
	[HideInInspector]
	public float accuracyValue;		///< アキュラシー値.
	[HideInInspector]
	public float movePosition;		///< 移動値.
	[HideInInspector]
	public float throwDirection;	///< 投げ方向値.
	[HideInInspector]
	public float powerGaugeSpeed;	///< パワーゲージ速度.
	[HideInInspector]
	public float spinGaugeSpeed;	///< スピンゲージ速度.
	
	private Vector2 touchPosition;	///< 指の座標.
	/// <summary>
	/// Set to 0.5 when a touch begins and counted down each frame. A release counts as a tap only
	/// while it is still above zero, and a swipe zeroes it.
	/// </summary>
	private float touchTime;		///< 指の移動検知時間.
	private float holdTime;			///< 指あけっぱなしの時間.
	private string textureName;		///< ボール生成用テクスチャ名参照先.

	/// <summary>
	/// True only for a touch that began while this script was listening and not over the UI. Later
	/// phases of other touches are ignored.
	/// </summary>
	private bool startTouchFlag;	///< 該当タッチ開始フラグ.

	private GameObject cameraObject;			///< カメラ参照.
	private GameObject panelObject;				///< パネル参照.
	private GameObject spinObject;				///< スピン参照.
	private GameObject maskObject;				///< マスク参照.
	private GameObject ballObject;				///< 球参照.
	private GameObject gameMatchUIObject;		///< UI参照.

	private bool gaugeSmallFlag;	///< ゲージを小さくするフラグ.

	private bool tweenPowerEnable;	///< パワーゲージ制御がオンかどうか.
	private bool tweenSpinEnable;	///< スピンゲージ制御がオンかどうか.
	private float tweenPowerFactor;	///< パワーゲージファクター.
	private float tweenSpinFactor;	///< スピンゲージファクター.
	/// <summary>
	/// Direction flag shared by both gauges: false counts up and true counts down. This is why
	/// GaugeSpinOn clears it before the spin gauge starts.
	/// </summary>
	private bool tweenFlag;			///< trueのときtweenValueを減らす.

	private ArrayList curveList;	///< カーブにかかるオブジェクト.
	private GameObject maskFromObject;	///< マスクFROM.
	private GameObject maskToObject;	///< マスクTO.
	private GameObject curveFromObject;	///< カーブFROM.
	private GameObject curveToObject;	///< カーブTO.
	private GameObject spinFromObject;	///< スピンFROM.
	private GameObject spinToObject;	///< スピンTO.
	
	public AudioClip power01SFX;	///< パワーゲージSE.
	public AudioClip power02SFX;	///< 最大ゲージSE.
	private bool useSound;			///< サウンドを使うかどうか( 試合の場合はtrue ).
	private bool goStartFlag;		///< スタート処理を呼んだかどうか.

	/**
	 * 生成時.
	 */
	void Start ()
	{
		startTouchFlag = false;

		Reset();

		cameraObject = GameObject.Find("Gauge UI Root (3D)/Camera");
		panelObject = GameObject.Find("Gauge UI Root (3D)/Camera/Anchor/Panel");
		spinObject = GameObject.Find("Gauge UI Root (3D)/Camera/Anchor/Panel/SpinLine");
		maskObject = GameObject.Find("Gauge UI Root (3D)/Camera/Anchor/Panel/Mask Texture");
		ballObject = GameObject.Find("Gauge UI Root (3D)/Camera/Anchor/Panel/ball");
		gameMatchUIObject = GameObject.Find("GameMatchUI");

		maskFromObject = GameObject.Find("Gauge UI Root (3D)/Camera/Anchor/Panel/Mask From");
		maskToObject = GameObject.Find("Gauge UI Root (3D)/Camera/Anchor/Panel/Mask To");
		curveFromObject = GameObject.Find("Gauge UI Root (3D)/Camera/Anchor/Panel/Curve From");
		curveToObject = GameObject.Find("Gauge UI Root (3D)/Camera/Anchor/Panel/Curve To");
		spinFromObject = GameObject.Find("Gauge UI Root (3D)/Camera/Anchor/Panel/Spin From");
		spinToObject = GameObject.Find("Gauge UI Root (3D)/Camera/Anchor/Panel/Spin To");

		// Curveを全部取ってくる.
		curveList = new ArrayList();
		// Only direct children named CurveLine are collected, and TweenAnimation scales each of
		// them.
		if(panelObject)
		{
			foreach(Transform t in panelObject.transform)
			{
				if(t.name == "CurveLine")
				{
					curveList.Add(t.gameObject);
				}
			}
		}

		GaugeOff();
	}
	
	/**
	 * 更新.
	 */
	void Update()
	{
		GlobalObjects global = SceneFlow.GetGlobalObjects();
		// While a global message is shown the whole frame is skipped, so the gauges freeze and
		// input is dropped.
		if(global != null && global.CurrentMesage != GlobalObjects.MessageType.Nothing)
		{
			return;
		}

		// 各種オブジェクト取得チェック.
		if(cameraObject == null) cameraObject = GameObject.Find("Gauge UI Root (3D)/Camera");
		if(panelObject == null) panelObject = GameObject.Find("Gauge UI Root (3D)/Camera/Anchor/Panel");
		if(ballObject == null) ballObject = GameObject.Find("Gauge UI Root (3D)/Camera/Anchor/Panel/ball");
		if(gameMatchUIObject == null) gameMatchUIObject = GameObject.Find("GameMatchUI");

		// Missing objects are looked up again each frame, and without the panel nothing below can
		// run.
		if(panelObject == null) return;

		bool touchFlag = false;
		bool touchEndFlag = false;
		// movePosition is cleared every frame and set only in the Position state, so it holds a
		// single frame's sideways move.
		movePosition = 0f;
		float moveDirection = 0f;

		// マルチタッチ.
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);

			if(touch.phase == TouchPhase.Began)
			{
				touchFlag = true;
				touchTime = 0.5f;
				holdTime = 0f;
				startTouchFlag = true;
			}else
			if(!startTouchFlag)
			{
				startTouchFlag = false;
			}else
			if(touch.phase == TouchPhase.Ended)
			{
				// A release counts as a tap only within the 0.5 s window and without a swipe,
				// because either one brings touchTime to zero.
				if(touchTime > 0f)
				{
					touchEndFlag = true;
				}
			}else
			if(touch.phase == TouchPhase.Stationary)
			{
				holdTime += Time.deltaTime;
			}else
			if(touch.phase == TouchPhase.Moved)
			{
				// Horizontal move since the last frame as a fraction of screen width. Moves
				// smaller than SwipeMove are ignored.
				Vector2 move = touch.position - touchPosition;
				move.x /= Screen.width;
				if(Mathf.Abs(move.x) >= ConstantValues.Input.SwipeMove)
				{
					moveDirection += move.x;
					touchTime = 0f;	// 2本指同時移動対策.
				}

				holdTime += Time.deltaTime;
			}

			touchTime -= Time.deltaTime;
			touchPosition = touch.position;

			// A touch on the match UI, or one the camera script reports as hit, cancels the whole
			// gesture.
			if(ButtonSuport.IsTouchHit(gameMatchUIObject) || CamerasScript.IsFindTouchHit())
			{
				startTouchFlag = false;
				touchFlag = false;
				touchEndFlag = false;
			}
		}else
		{
			startTouchFlag = false;
			// A click sets both flags, so one click acts as press and release together.
			if(Input.GetButtonDown ("Fire1"))
			{
				touchFlag = true;
				touchEndFlag = true;

				if(ButtonSuport.IsTouchHit(gameMatchUIObject)  || CamerasScript.IsFindTouchHit())
				{
					startTouchFlag = false;
					touchFlag = false;
					touchEndFlag = false;
				}
			}

			// The keyboard axis is scaled into the same units as a swipe.
			moveDirection = Input.GetAxis("Horizontal") * ConstantValues.Input.SwipeMove;
		}

		// 球体回転.
		if(ballObject != null)
		{
			float power = GetGaugePowerValue();
			// The spin value lies within about ±0.25, so multiplying by 4 gives up to about ±1.
			float spin = GetGaugeSpinValue() * 4f;
			// After the throw the spin axis is normalised and scaled to a speed of 10. With power
			// forced to 0.2 and spin 0, this gives (10, 0, 0).
			if(state == State.PreFinish || state == State.Finish)
			{
				power = 0f;
				power = Mathf.Max(power, 0.2f);

				ballObject.rigidbody.angularVelocity = new Vector3(power, 0f, spin);
				ballObject.rigidbody.angularVelocity = ballObject.rigidbody.angularVelocity.normalized;
				ballObject.rigidbody.angularVelocity *= 10f;
			}else
			{
				// During input the ball spins on x at 10 times power (at least 2) and on z at 10
				// times the scaled spin.
				power = Mathf.Max(power, 0.2f);
				ballObject.rigidbody.angularVelocity = new Vector3(10f * power, 0f, 10f * spin);
			}
		}

		GaugeSizeModify();

		switch(state)
		{
		case State.Wait:
			// Sound is turned back on here because AutoStart turns it off.
			useSound = true;
			GaugeOff();
			// スタートフラグが入っていれば、ステートを進める.
			if(goStartFlag)
			{
				state = State.Start;
			}
			break;
		case State.AutoStart:
			// Auto throws jump straight to PreFinish. GaugeOverrideFactor puts the preset values
			// into the tween factors so the panel draws them.
			state = State.PreFinish;
			useSound = false;
			GaugeOverrideFactor();
			GaugeOff();

			// throwDirection in [-0.5, 0.5] maps to a tilt of ±15 degrees. For example, 0.5 gives
			// -15.
			panelObject.transform.rotation = Quaternion.Euler(56f, 0f, -throwDirection * 2f * 15f);
			break;
		case State.Start:
			state = State.Position;
			break;
		case State.Position:
			// A tap ends positioning. Until then the swipe is reported through movePosition.
			if(touchEndFlag)
			{
				state = State.GaugeStart;
				if(useSound && base.audio != null && GlobalScript.Instance.IsSound)
				{
					base.audio.PlayOneShot(power01SFX);
				}
			}else
			{
				movePosition = moveDirection;
			}
			break;
		case State.GaugeStart:
			// GaugeOn shows the gauge at full size with the spin line hidden and the ball
			// textured.
			state = State.Power;
			GaugeOn();
			break;
		// On the frame a touch starts, touchTime is still above zero, so the power gauge holds for
		// that frame. powerValue is sampled whenever either flag is set, and the release frame
		// keeps the value.
		case State.Power:
			if(touchFlag || touchEndFlag)
			{
				// タッチ中はパワー値を取得する.
				powerValue = GetGaugePowerValue();
				if(touchTime > 0f)
				{// 移動検知空がはいってなければtrue.
					tweenPowerEnable = false;
				}else
				{
					tweenPowerEnable = true;
				}
			}else
			{
				tweenPowerEnable = true;
			}

			if(touchEndFlag)
			{
				state = State.Accuracy;
				GaugePowerStop();
				GaugeSpinOn();
				// Keeping the factor at the sampled value leaves the power gauge drawn where it
				// stopped, while the spin gauge starts swinging.
				tweenPowerFactor = powerValue;
				bool playSound = useSound && base.audio != null && GlobalScript.Instance.IsSound;
				// Power of 0.98 or more is rounded up to exactly 1 and plays the max cue.
				if(powerValue >= ConstantValues.Input.PowerMaxTolerance)
				{
					if(playSound) base.audio.PlayOneShot(power02SFX);
					powerValue = 1f;
				}else if(playSound)
				{
					base.audio.PlayOneShot(power01SFX);
				}
			}else
			{
				// While the power gauge runs, swipes steer the throw direction, doubled and
				// clamped to [-0.5, 0.5].
				throwDirection += moveDirection * 2f;
				throwDirection = Mathf.Clamp(throwDirection, -0.5f, 0.5f);
				panelObject.transform.rotation = Quaternion.Euler(56f, 0f, -throwDirection * 2f * 15f);
			}

			break;
		case State.Accuracy:
			if(touchFlag)
			{
				// Accuracy stops on a touch start, not a release, so no tap window applies here.
				GaugeSpinStop();
				accuracyValue = GetGaugeSpinValue();
				bool playSound = useSound && base.audio != null && GlobalScript.Instance.IsSound;
				// Spin within ±0.02 of center snaps to 0 with the max cue.
				if(Mathf.Abs(accuracyValue) <= ConstantValues.Input.SpinMaxTolerance)
				{
					if(playSound) base.audio.PlayOneShot(power02SFX);
					accuracyValue = 0f;
				}else if(playSound)
				{
					base.audio.PlayOneShot(power01SFX);
				}
				state = State.PreFinish;
			}
			break;
		case State.PreFinish:
			state = State.Finish;
			// Passing false only sets the flag, and GaugeSizeModify animates the shrink over the
			// next frames.
			GaugeSmall(false);
			break;
		case State.Finish:
			break;
		}

		// Tweening runs after the state switch, so a gauge stopped this frame does not advance
		// again.
		TweenValue();
		TweenAnimation();
	}

	/**
	 * 設定.
	 */
	public void Setting(string srcTextureName, bool autoControl)
	{
		// Both speeds are in factor units per second. For example, a speed of 1 takes one second
		// to go from 0 to 1.
		textureName = srcTextureName;
		powerGaugeSpeed = ConstantValues.Input.InputPowerGaugeSpeed;
		spinGaugeSpeed = ConstantValues.Input.InputSpinGaugeSpeed;

		Reset();

		// With autoControl the script stays in Wait until SetStart is called or state is set from
		// outside.
		if(autoControl)
		{
			goStartFlag = false;
		}else
		{
			goStartFlag = true;
		}
	}

	/**
	 * リセット.
	 */
	public void Reset()
	{
		// Tween factors, gauge flags and goStartFlag are left unchanged.
		state = State.Wait;

		powerValue = 0f;
		accuracyValue = 0f;

		movePosition = 0f;
		throwDirection = 0f;

		touchTime = 0f;
		holdTime = 0f;
	}

	/**
	 * スタート用の処理を呼ぶ.
	 */
	public void SetStart()
	{
		goStartFlag = true;
	}

	/**
	 * ゲージを消す.
	 */
	private void GaugeOff()
	{
		if(cameraObject != null && cameraObject.camera != null)
		{
			cameraObject.camera.enabled = false;
		}
	}

	/**
	 * ゲージを表示させる.
	 */
	private void GaugeOn()
	{
		if(cameraObject != null && cameraObject.camera != null)
		{
			cameraObject.camera.enabled = true;
		}

		// Clears any throw-direction tilt left on the panel.
		panelObject.transform.rotation = Quaternion.Euler(56f, 0f, 0f);
		GaugeSpinOff();
		SetBall();

		GaugeBig(true);
	}

	/**
	 * ゲージを小さくする前処理.
	 */
	private void GaugeSmall(bool forceFlag)
	{
		// Without forceFlag only the flag changes and GaugeSizeModify animates the shrink. With
		// it, the view snaps to the small corner rectangle, raised by 0.1 when IsAd.
		gaugeSmallFlag = true;
		if(forceFlag && cameraObject != null && cameraObject.camera != null)
		{
			if(!GlobalScript.Instance.IsAd)
			{
				cameraObject.camera.rect = new Rect(0.7f, 0f, 0.3f, 0.3f);
			}else
			{
				cameraObject.camera.rect = new Rect(0.7f, 0.1f, 0.3f, 0.3f);
			}
		}
	}

	/**
	 * ゲージを大きくする前処理.
	 */
	private void GaugeBig(bool forceFlag)
	{
		gaugeSmallFlag = false;
		if(forceFlag && cameraObject != null && cameraObject.camera != null)
		{
			cameraObject.camera.rect = new Rect(0f, 0f, 1f, 1f);
		}
	}

	/**
	 * ゲージリサイズ.
	 */
	private void GaugeSizeModify()
	{
		if(cameraObject == null || cameraObject.camera == null) 
		{
			return;
		}

		if(!gaugeSmallFlag)
		{
			float width = cameraObject.camera.rect.width;
			// Width changes by (1 - 0.3 * panel y scale) * 2 per second. With scale 1 that is 1.4
			// per second, so going from full size to 0.3 takes 0.5 s.
			width += (1f - 0.3f * panelObject.transform.localScale.y) * Time.deltaTime * 2f;
			width = Mathf.Min(width, 1f);

			Rect rect;
			if(!GlobalScript.Instance.IsAd)
			{
				rect = new Rect(1f - width, 0f, width, width);
			}else
			{
				// The view stays square and right-aligned. With IsAd it is lifted by (1 - width) /
				// 7, which is 0.1 at width 0.3 and matches GaugeSmall.
				rect = new Rect(1f - width, (1f - width) / 7f, width, width);
			}

			cameraObject.camera.rect = rect;
		}else
		{
			float width = cameraObject.camera.rect.width;
			width -= (1f - 0.3f * panelObject.transform.localScale.y) * Time.deltaTime * 2f;
			// Shrinking stops at 0.3 times the panel's y scale.
			width = Mathf.Max(width, 0.3f * panelObject.transform.localScale.y);

			Rect rect;
			if(!GlobalScript.Instance.IsAd)
			{
				rect = new Rect(1f - width, 0f, width, width);
			}else
			{
				rect = new Rect(1f - width, (1f - width) / 7f, width, width);
			}

			cameraObject.camera.rect = rect;
		}
	}

	/**
	 * スピンライン消す.
	 */
	private void GaugeSpinOff()
	{
		if(panelObject == null) return;

		int childCount = panelObject.transform.childCount;
		for(int i = 0; i < childCount; i++)
		{
			GameObject obj = panelObject.transform.GetChild(i).gameObject;
			// Every direct child named SpinLine is toggled, not only spinObject.
			if(obj.activeSelf && obj.name == "SpinLine")
			{
				obj.SetActive(false);
			}
		}
	}

	/**
	 * スピンライン表示.
	 */
	private void GaugeSpinOn()
	{
		if(panelObject == null) return;

		tweenSpinEnable = true;
		// The spin swing starts from a random factor in [0, 1].
		tweenSpinFactor = Random.value;
		tweenFlag = false;

		int childCount = panelObject.transform.childCount;
		for(int i = 0; i < childCount; i++)
		{
			GameObject obj = panelObject.transform.GetChild(i).gameObject;
			if(!obj.activeSelf && obj.name == "SpinLine")
			{
				obj.SetActive(true);
			}
		}
	}

	/**
	 * スピンライン停止.
	 */
	private void GaugeSpinStop()
	{
		tweenSpinEnable = false;
	}

	private float GetGaugeSpinValue()
	{
		if(state == State.PreFinish || state == State.Finish)
		{
			return accuracyValue;
		}else
		{
			// Maps factor 0..1 to 0.25..-0.25, so the centre 0.5 gives 0 and the sign is reversed.
			return -(tweenSpinFactor - 0.5f) * 0.5f;
		}
	}

	/**
	 * パワーゲージリセット.
	 */
	private void GaugePowerReset()
	{
		if(panelObject == null) return;

		tweenPowerEnable = true;
		tweenPowerFactor = 0f;
		tweenFlag = false;
	}

	/**
	 * パワーゲージ表示.
	 */
	private void GaugePowerOn()
	{
		if(panelObject == null) return;

		if(!tweenPowerEnable)
		{
			tweenPowerFactor = Random.value;
		}
		tweenPowerEnable = true;
	}

	/**
	 * パワーゲージ停止.
	 */
	private void GaugePowerStop()
	{
		if(panelObject == null) return;

		tweenPowerEnable = false;
	}

	/**
	 * パワーゲージファクター取得.
	 */
	private float GetGaugePowerValue()
	{
		if(state == State.PreFinish || state == State.Finish)
		{
			return powerValue;
		}else
		{
			return tweenPowerFactor;
		}
	}

	/**
	 * パワーゲージ、スピンゲージファクター上書き.
	 */
	private void GaugeOverrideFactor()
	{
		if(panelObject == null) return;

		tweenPowerFactor = powerValue;
		// Inverse of GetGaugeSpinValue's mapping; accuracy 0 gives factor 0.5, the centre.
		tweenSpinFactor = -accuracyValue * 2f + 0.5f;
	}

	/**
	 * 値の更新.
	 */
	private void TweenValue()
	{
		// Only one gauge moves at a time, and the power gauge takes priority while enabled. Each
		// swings between 0 and 1 and may step slightly past either end before turning.
		if(tweenPowerEnable)
		{
			if(!tweenFlag)
			{
				tweenPowerFactor += Time.deltaTime * powerGaugeSpeed;
				if(tweenPowerFactor >= 1f)
				{
					tweenFlag = true;
				}
			}else
			{
				tweenPowerFactor -= Time.deltaTime * powerGaugeSpeed;
				if(tweenPowerFactor <= 0f)
				{
					tweenFlag = false;
				}
			}
		}else
		if(tweenSpinEnable)
		{
			if(!tweenFlag)
			{
				tweenSpinFactor += Time.deltaTime * spinGaugeSpeed;
				if(tweenSpinFactor >= 1f)
				{
					tweenFlag = true;
				}
			}else
			{
				tweenSpinFactor -= Time.deltaTime * spinGaugeSpeed;
				if(tweenSpinFactor <= 0f)
				{
					tweenFlag = false;
				}
			}
		}
	}

	/**
	 * アニメさせる.
	 */
	private void TweenAnimation()
	{
		if(panelObject == null) return;

		// マスク・カーブ.
		if(maskObject != null && maskFromObject != null && maskToObject != null)
		{
			Vector3 position;
			Vector3 scale;

			position = maskToObject.transform.localPosition - maskFromObject.transform.localPosition;
			scale = maskToObject.transform.localScale - maskFromObject.transform.localScale;
			
			// Mask position and scale move from the From marker toward the To marker in proportion
			// to the power factor. For example, 0.5 puts them halfway.
			position.x = Mathf.Lerp(0, position.x, tweenPowerFactor);
			position.y = Mathf.Lerp(0, position.y, tweenPowerFactor);
			position.z = Mathf.Lerp(0, position.z, tweenPowerFactor);
			scale.x = Mathf.Lerp(0, scale.x, tweenPowerFactor);
			scale.y = Mathf.Lerp(0, scale.y, tweenPowerFactor);
			scale.z = Mathf.Lerp(0, scale.z, tweenPowerFactor);
			
			maskObject.transform.localPosition = maskFromObject.transform.localPosition + position;
			maskObject.transform.localScale = maskFromObject.transform.localScale + scale;
		}

		// カーブ.
		if(curveList != null && curveFromObject != null && curveToObject != null)
		{
			foreach(GameObject curveObject in curveList)
			{
				if(curveObject == null)
				{
					continue;
				}

				Vector3 scale;
				scale = curveToObject.transform.localScale - curveFromObject.transform.localScale;
				scale.x = Mathf.Lerp(0, scale.x, tweenPowerFactor);
				scale.y = Mathf.Lerp(0, scale.y, tweenPowerFactor);
				scale.z = Mathf.Lerp(0, scale.z, tweenPowerFactor);
				curveObject.transform.localScale = curveFromObject.transform.localScale + scale;
			}
		}

		// スピン角度.
		if(spinObject != null && spinFromObject != null && spinToObject != null)
		{
			// Quaternion.Lerp clamps its factor, so the spin line stays between the From and To
			// angles.
			spinObject.transform.localRotation = Quaternion.Lerp(spinFromObject.transform.localRotation, spinToObject.transform.localRotation, tweenSpinFactor);
		}
	}

	/**
	 * 球体セット.
	 */
	private void SetBall()
	{
		if(ballObject == null) return;

		ballObject.rigidbody.angularVelocity = Vector3.zero;

		// The texture named in Setting is loaded from Resources. If none loads, the ball keeps its
		// current texture.
		Texture2D texture = Resources.Load(textureName, typeof(Texture2D)) as Texture2D;
		if(texture != null)
		{
			ballObject.renderer.material.mainTexture = texture;
		}
	}
}
