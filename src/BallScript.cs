/*
 * Drives the bowling ball from setup through throw, rolling, goal or gutter, and replay. Setup and
 * Reset hold the ball kinematic at the finger parent; ThrowBall clears the per-throw flags, makes
 * the ball physical and applies an impulse, and FixedUpdate then steers spin every physics step.
 * Trigger and collision callbacks set the flags (spin block, goal, gutter, pin area, replay area)
 * that MovingRollingBall and IsGoaled read. While recording is on, each physics step stores a pose
 * sample that Replay later interpolates. Update looks up effect objects lazily, keeps the playing
 * effect on the ball and keeps the two pin-crasher boxes beside it.
 */
using UnityEngine;
using System.Collections;
using System;

public class BallScript : MonoBehaviour
{
	/// <summary>
	/// Picks which rolling particle object ThrowBall starts. TwinTail and Wind can also trigger the
	/// big smash effect.
	/// </summary>
	public enum RollEffectType
	{
		Normal,		// 通常
		KiraKira,	// キラキラ
		TwinTail,	// ツインテール
		Wind,		// 風(アイマス)
	}

	public AudioClip rollingClip;		// 転がるサウンドデータ(未使用)
	public AudioClip floorHitClip;		// 床に当たった時のサウンド
	public AudioClip gutterClip;		// ガーター
	public AudioClip goalClip;			// 得点

	/// <summary>
	/// Every flag and timer from here to waitTime is cleared by ThrowBall, so each throw starts
	/// from a clean state.
	/// </summary>
	private bool throwFlag = false;		// ボールが投げられたかどうかのフラグ
	private bool spinCollision = false;	// ブロック上に乗っているかどうかのフラグ
	private bool goalCollision = false;	// ゴールしたか
	private bool nearStopFlag = false;	// ボールが止まりそうか	
	/// <summary>
	/// Set by IsGoaled when the ball times out or stops short of the goal, and cleared by
	/// ThrowBall.
	/// </summary>
	[HideInInspector]
	public bool failedGoal = false;
	private float goaledTime = 0.0f;	// ゴールした後の時間を計測
	private float noGoaledTime = 0.0f;	// ゴール手前で止まってしまった時の時間を計測
	private float waitTime = 0.0f;		// ゴール判定開始時間から計測し、保険をかける


	// ボール情報
	public struct Info
	{
		public string textureName;
		public float massValue;
	};

	// Use this for initialization
	void Start()
	{
		// エフェクトの取得
		this.rigidbody.maxAngularVelocity = 100;
		this.currentRollType = RollEffectType.Normal;
		// Scene objects may be absent here; Update retries every lookup that is still null.
		this.ballRollEffect = GameObject.Find("BallRollEffect");
		this.ballRollEffectKiraKira = GameObject.Find("BallRollEffect_kirakira");
		this.ballRollEffectTwinTail = GameObject.Find("BallRollEffect_twintail");
		this.ballRollEffectWind = GameObject.Find("BallRollEffect_wind");
		if (GameObject.Find("BallRollEffect_main"))
		{
			this.ballRollEffectMain = GameObject.Find("BallRollEffect_main").GetComponent<ParticleSystem>();
		}
		this.smashEffect = GameObject.Find("SmashEffect");
		this.smashBigEffect = GameObject.Find("SmashEffect_2");

		// 干渉判定用
		if (GameObject.Find("Pins"))
		{
			this.pinsScript = GameObject.Find("Pins").GetComponent<PinsScript>();
		}
		this.pinCrasher1 = GameObject.Find("pinCrasher1");
		this.pinCrasher2 = GameObject.Find("pinCrasher2");
		// The crashers start disabled and are enabled only by a Wind throw in ThrowBall.
		if (this.pinCrasher1)
		{
			this.pinCrasher1.collider.enabled = false;
		}
		if (this.pinCrasher2)
		{
			this.pinCrasher2.collider.enabled = false;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// エフェクトの取得を試す
		if (this.ballRollEffect == null)
		{
			this.ballRollEffect = GameObject.Find("BallRollEffect");
		}
		if (this.ballRollEffectKiraKira == null)
		{
			this.ballRollEffectKiraKira = GameObject.Find("BallRollEffect_kirakira");
		}
		if (this.ballRollEffectTwinTail == null)
		{
			this.ballRollEffectTwinTail = GameObject.Find("BallRollEffect_twintail");
		}
		if (this.ballRollEffectWind == null)
		{
			this.ballRollEffectWind = GameObject.Find("BallRollEffect_wind");
		}
		if (this.ballRollEffectMain == null)
		{
			if (GameObject.Find("BallRollEffect_main"))
			{
				this.ballRollEffectMain = GameObject.Find("BallRollEffect_main").GetComponent<ParticleSystem>();
			}
		}
		if (this.smashEffect == null)
		{
			this.smashEffect = GameObject.Find("SmashEffect");
		}
		if (this.smashBigEffect == null)
		{
			this.smashBigEffect = GameObject.Find("SmashEffect_2");
		}

		// 干渉判定用
		if (this.pinsScript == null)
		{
			if (GameObject.Find("Pins"))
			{
				this.pinsScript = GameObject.Find("Pins").GetComponent<PinsScript>();
			}
		}

		// 再生中のエフェクトをボールに追従させる
		GameObject currentEffectObject = this.GetCurrentRollEffectObject();
		// Only a playing effect is moved, so a stopped effect keeps its particles where they were
		// left.
		if (currentEffectObject != null)
		{
			ParticleSystem pp = currentEffectObject.GetComponent<ParticleSystem>();
			if (pp)
			{
				if (pp.isPlaying)
				{
					currentEffectObject.transform.localPosition = this.transform.localPosition;
					if (this.currentRollType == RollEffectType.TwinTail)
					{
						// 前後回転はついていかせる
						currentEffectObject.transform.localRotation *= Quaternion.Euler(0, 0, -this.rigidbody.angularVelocity.z * Time.deltaTime * ConstantValues.Ball.TwinEffectRate);
					}

					// ベースのエフェクトも移動させる
					if (currentEffectObject != this.ballRollEffect)
					{
						this.ballRollEffect.transform.localPosition = this.transform.localPosition;
					}
				}
			}
		}

		// ピンクラ移動
		if (this.pinCrasher1 && this.pinCrasher2)
		{
			// ボールの大きさを取得
			float ballRadius = this.GetComponent<SphereCollider>().radius;
			// ピンクラッシャー幅
			float p1Width = this.pinCrasher1.GetComponent<BoxCollider>().size.x * 0.5f;

			// Each crasher's centre sits one ball radius plus half its width from the ball's
			// centre, so its inner face touches the ball. With radius 0.1 and half width 0.05,
			// crasher 1 goes to x+0.15 and crasher 2 to x-0.15.
			Vector3 v = this.transform.localPosition;
			v.x += (ballRadius + p1Width);
			this.pinCrasher1.transform.localPosition = v;
			v.x -= (ballRadius + p1Width) * 2;
			this.pinCrasher2.transform.localPosition = v;

			PinCrasher script = this.pinCrasher1.GetComponent<PinCrasher>();
			if (script)
			{
				script.ballObject = this.gameObject;
			}
			script = this.pinCrasher2.GetComponent<PinCrasher>();
			if (script)
			{
				script.ballObject = this.gameObject;
			}
		}
	}

	// 固定フレームレートで処理するもの
	void FixedUpdate()
	{
		// ボールを動かす
		this.MovingRollingBall();
		
		// リプレイ用
		if (this.memoryFlag)
		{
			// 現在のデータを格納する
			ReplayData rd = new ReplayData();
			// One sample per physics step, stamped with Time.fixedTime; Replay looks samples up by
			// that time.
			rd.position = this.transform.localPosition;
			rd.rotation = this.transform.localRotation;
			rd.time = Time.fixedTime;
			this.replayDatas.Add(rd);
		}
	}

	// 常時あたり判定
	private void OnTriggerStay(Collider other)
	{
		// ブロック上に乗っている事を通知
		if (other.name == "Spin_collision")
		{
			// Cleared again at the end of each MovingRollingBall, so it stays true only while this
			// callback keeps firing.
			spinCollision = true;
		}
	}

	// 通り過ぎたら当たり判定
	private void OnTriggerEnter(Collider other)
	{
		// ゴールエリアに入ったら
		if (other.name == "Goal_collision")
		{
			// 入った瞬間スタート
			if (!this.goalCollision)
			{
				// 転がるエフェクトはストップさせる
				EffectStop(this.ballRollEffect);
				EffectStop(this.ballRollEffectKiraKira);
				EffectStop(this.ballRollEffectTwinTail);
				EffectStop(this.ballRollEffectWind);
				if (this.pinCrasher1)
				{
					this.pinCrasher1.collider.enabled = false;
				}
				if (this.pinCrasher2)
				{
					this.pinCrasher2.collider.enabled = false;
				}
			}
			goalCollision = true;
			// Goal entry raises the cap on a frame's delta time back to about a third of a second.
			Time.maximumDeltaTime = 0.3333333f;
		}
		// リプレイ用：ピンエリアに入ったら
		else if (other.name == "PinsArea_collision")
		{
			this.pinsAreaFlag = true;
		}
		// リプレイ用：リプレイエリアに入ったら
		else if (other.name == "ReplayArea_collision")
		{
			if (!this.replayAreaFlag)
			{
				// On first entry the delta cap drops to about a thirtieth of a second, which
				// limits how much time one frame can simulate in this area.
				Time.maximumDeltaTime = 0.03333333f;
			}
			this.replayAreaFlag = true;

			// ここでピンの干渉を外す
			GameObject pins = GameObject.Find("Pins");
			if (pins != null)
			{
				PinsScript pinsScript = pins.GetComponent<PinsScript>();
				if (pinsScript != null)
				{
					// Passes false to PinsScript.SetPhysicsKinematic once the ball enters the
					// replay area.
					pinsScript.SetPhysicsKinematic(false);
				}
			}
		}
	}

	// 衝突判定
	private void OnCollisionEnter(Collision collision)
	{
		// 衝突判定がピン
		if (collision.collider.name.Length >= 3 && collision.collider.name.Substring(0, 3) == "pin")
		{
			PinScript pinScript = collision.gameObject.GetComponent<PinScript>();
			// smashFlag allows one smash effect per throw. ThrowBall clears it, and so does
			// SetReplayMemory(false), so it can play again during replay.
			if (!this.smashFlag && pinScript != null)
			{
				// The smash plays only when the struck pin is already moving at 0.1 or more.
				if (collision.rigidbody.velocity.magnitude >= 0.1f)
				{
					bool bigSmash = false;
					// The big smash needs a pin with id 2 or less, a TwinTail or Wind throw, and a
					// pin count of exactly 10.
					if (pinScript.id <= 2)
					{
						if (this.currentRollType == RollEffectType.TwinTail || this.currentRollType == RollEffectType.Wind)
						{
							if (this.pinsScript != null && this.pinsScript.GetExistCount() == 10)
							{
								bigSmash = true;
							}
						}
					}
					if (bigSmash)
					{
						EffectPlay(this.smashBigEffect, false);
					}
					else
					{
						EffectPlay(this.smashEffect, false);
					}
					this.smashFlag = true;
				}
			}
		}
		// 衝突判定がレーン
		if (collision.collider.name == "Lane_collision")
		{
			// Starts the clip assigned to the AudioSource plus a one-shot floor hit, only when
			// nothing is playing and the ball has not reached the goal.
			if (!this.audio.isPlaying && !this.goalCollision)
			{
				if (GlobalScript.Instance.IsSound)
				{
					this.audio.Play();
					this.audio.PlayOneShot(this.floorHitClip);
				}
			}
		}
		// 衝突判定がガーター
		if (collision.collider.name == "Garter_collision")
		{
			if (GlobalScript.Instance.IsSound)
			{
				if (this.audio.isPlaying)
				{
					this.audio.Stop();
				}

				// Before the pin area, the first gutter contact plays the gutter clip. Later
				// contacts, or any contact after the pin area, play the goal clip at half volume.
				if (!this.pinsAreaFlag && !this.gutterFlag)
				{
					// 最初のガーター時にガタンサウンド
					this.audio.PlayOneShot(this.gutterClip);
				}
				else
				{
					// それ以降はピタッサウンド
					this.audio.PlayOneShot(this.goalClip, 0.5f);
				}
			}

			// Gutter contacts after the pin area do not count as a gutter and leave the crashers
			// alone.
			if (!this.pinsAreaFlag)
			{
				this.gutterFlag = true;   // ガーター時
				if (this.pinCrasher1)
				{
					this.pinCrasher1.collider.enabled = false;
				}
				if (this.pinCrasher2)
				{
					this.pinCrasher2.collider.enabled = false;
				}
			}
		}
		// ブロックに乗った
		if (collision.collider.transform.parent.name == "Blocks")
		{
			EffectStop(this.ballRollEffectKiraKira);
			EffectStop(this.ballRollEffectTwinTail);
			EffectStop(this.ballRollEffectWind);
		}
	}

	// 現在のローリングエフェクトを再生しているオブジェクトを取得
	private GameObject GetCurrentRollEffectObject()
	{
		switch (this.currentRollType)
		{
		case RollEffectType.Normal:
			return this.ballRollEffect;
		case RollEffectType.KiraKira:
			return this.ballRollEffectKiraKira;
		case RollEffectType.TwinTail:
			return this.ballRollEffectTwinTail;
		case RollEffectType.Wind:
			return this.ballRollEffectWind;
		default:
			break;
		}

		// Fallback for a value outside the four cases.
		return this.ballRollEffect;
	}

	// エフェクトクリア
	private static void EffectClear(GameObject effectObject)
	{
		if (effectObject == null)
		{
			return;
		}

		ParticleSystem pp = effectObject.GetComponent<ParticleSystem>();
		if (pp == null)
		{
			return;
		}

		pp.Stop();
		pp.Clear();
	}

	// エフェクトストップ
	private static void EffectStop(GameObject effectObject)
	{
		if (effectObject == null)
		{
			return;
		}

		ParticleSystem pp = effectObject.GetComponent<ParticleSystem>();
		if (pp == null)
		{
			return;
		}

		pp.Stop();
	}

	// エフェクトプレイ
	private void EffectPlay(GameObject effectObject, bool withRotation)
	{
		if (effectObject == null)
		{
			return;
		}

		ParticleSystem pp = effectObject.GetComponent<ParticleSystem>();
		if (pp == null)
		{
			return;
		}

		// エフェクト位置合わせ
		effectObject.transform.localPosition = this.transform.localPosition;
		if (withRotation)
		{
			effectObject.transform.rotation = this.transform.rotation;
		}

		pp.Play();
	}

	// ゴール処理
	public bool IsGoaled()
	{
		this.waitTime += Time.deltaTime;
		if (this.goalCollision)
		{
			this.goaledTime += Time.deltaTime;
			if (this.goaledTime > ConstantValues.Ball.GoaledWait)
			{
				// ゴールしてから3秒後
				return true;
			}
		}
		else
		{
			if (this.waitTime >= ConstantValues.Ball.ThrowMaxWait)
			{
				this.failedGoal = true;
				return true;
			}

			// Compares squared speed with NearStopVelocitySqrt, which avoids a square root.
			if (this.rigidbody && rigidbody.velocity.sqrMagnitude <= ConstantValues.Ball.NearStopVelocitySqrt)
			{
				// 2度止めないように
				if (!this.nearStopFlag)
				{
					EffectStop(this.ballRollEffect);
				}
				this.nearStopFlag = true;
				// Not reset when the ball speeds up again, so separate slow spells add up toward
				// NoGoaledWait.
				this.noGoaledTime += Time.deltaTime;
				if (this.noGoaledTime > ConstantValues.Ball.NoGoaledWait)
				{
					// ゴール手前で止まってからしばらく後
					this.failedGoal = true;
					return true;
				}
			}
			else
			{
				this.nearStopFlag = false;
			}
		}
		return false;
	}

	// ガーターに入ったかどうか
	public bool IsGutter()
	{
		return this.gutterFlag;
	}

	// リプレイエリアに入ったかどうか
	public bool IsReplayArea()
	{
		return this.replayAreaFlag;
	}

	// ボールを転がす
	private void MovingRollingBall()
	{
		// まだボールを転がしていない
		if (!this.throwFlag || this.rigidbody.isKinematic)
		{
			return;
		}

		// ガーターやゴールに行かず、ブロックに乗っている時
		if (!this.goalCollision && !this.gutterFlag && this.spinCollision &&  !this.nearStopFlag)
		{
			// 2倍の回転を入れながら、横方向を強くしていく
			rigidbody.angularVelocity = this.roll * ConstantValues.Ball.DrySpinMulVelocity;

			// Sideways acceleration is added only while sideways speed is 1 or less, which caps
			// the drift.
			if (Mathf.Abs(rigidbody.velocity.x) <= 1.0f)
			{
				// 横方向（Ｘ軸を強くする）
				rigidbody.AddForce(this.flickerVector * this.flickerSpeed * Time.fixedDeltaTime / ConstantValues.BaseFrameRate, ForceMode.Acceleration);

				// 強さを徐々に強くする
				this.flickerSpeed *= Mathf.Pow(ConstantValues.Ball.DrySpinMulSpeed, Time.fixedDeltaTime / ConstantValues.BaseFrameRate);
			}
		}
		// 通常時
		else if (!this.goalCollision && !this.spinCollision && !this.nearStopFlag)
		{
			// 通常回転
			rigidbody.angularVelocity = this.roll;
		}
		else
		{
			// ゴール後は回転をゆっくり止めていく
			rigidbody.angularVelocity = rigidbody.angularVelocity * Mathf.Pow(ConstantValues.Ball.SpinStopRate, Time.deltaTime / ConstantValues.BaseFrameRate);
		}

        // ブロック上に乗っていたら解除
		this.spinCollision = false;
	}

	// ボールをセットアップする
	public void Setup(Transform mainTarget, Transform yubiTarget, Info info)
	{

		// Looks up the texture by name under Resources; a missing texture leaves the material
		// unchanged.
		Texture2D tex = Resources.Load(info.textureName, typeof(Texture2D)) as Texture2D;
		if (tex != null)
		{
			gameObject.renderer.material.mainTexture = tex;
		}
		// Default colour for the main rolling effect; ball002 and ball003 override it. ThrowBall
		// applies it as the start colour.
		this.rollEffectColor = new Color(255.0f / 255.0f, 74.0f / 255.0f, 116.0f / 255.0f);
		switch (info.textureName)
		{
		case "ball002":
			this.rollEffectColor = new Color(6.0f / 255.0f, 67.0f / 255.0f, 254.0f / 255.0f);
			break;

		case "ball003":
			this.rollEffectColor = new Color(232.0f / 255.0f, 70.0f / 255.0f, 43.0f / 255.0f);
			break;
		}

		this.mainParent = mainTarget;
		this.yubiParent = yubiTarget;

		// Must follow the parent assignments, because Reset attaches the ball to yubiParent.
		this.rigidbody.mass = info.massValue;

		// 指先に移動
		this.Reset();
	}

	// 位置とベクトルを先頭に
	public void Reset()
	{
		// Freezes all motion and makes the body kinematic, then attaches the ball at a fixed
		// offset under the finger parent, ready for ThrowBall.
		this.throwFlag = false;
		rigidbody.isKinematic = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.useGravity = false;
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		rigidbody.isKinematic = true;
		this.transform.parent = this.yubiParent;	// 指先
		this.transform.localPosition = new Vector3(0.10f, 0.0f, 0.08f);	// 局所位置
		this.transform.localRotation = Quaternion.identity;				// 回転なし

		Time.maximumDeltaTime = 0.3333333f;	// 固定フレームレート時の最大デルタタイム
		if (this.audio.isPlaying)
		{
			this.audio.Stop();
		}

		// エフェクトのクリア
		EffectClear(this.ballRollEffect);
		EffectClear(this.ballRollEffectKiraKira);
		EffectClear(this.ballRollEffectTwinTail);
		EffectClear(this.ballRollEffectWind);
		EffectClear(this.smashEffect);
		EffectClear(this.smashBigEffect);
	}

	// リプレイ用：レコード記録フラグをセット
	public void SetReplayMemory(bool flag)
	{
		this.memoryFlag = flag;

		// True starts a fresh recording. False takes a snapshot of pose and velocities that
		// ReplayResume restores after the replay.
		if (flag)
		{
			this.replayPreIndex = 0;
			this.replayDatas.Clear();
		}
		else
		{
			// On → Offに切り替わる瞬間のデータを保存しておく
			this.resumeReplayData.position = this.transform.localPosition;
			this.resumeReplayData.rotation = this.transform.localRotation;
			this.resumeVelocity = this.rigidbody.velocity;
			this.resumeAngularVelocity = this.rigidbody.angularVelocity;

			// リプレイが始まる前にスマッシュフラグは解除しておく
			this.smashFlag = false;
		}
	}

	// リプレイ用：レコード記録を停止
	public void SetReplayMemoryStop()
	{
		// Unlike SetReplayMemory(false), this stops recording without taking a snapshot or
		// clearing smashFlag.
		this.memoryFlag = false;
	}

	// リプレイ用：元の位置に戻す
	public void ReplayResume()
	{
		this.transform.localPosition = this.resumeReplayData.position;
		this.transform.localRotation = this.resumeReplayData.rotation;
		this.rigidbody.velocity = this.resumeVelocity;
		this.rigidbody.angularVelocity = this.resumeAngularVelocity;
	}

	// リプレイ用：指定した時間の位置にボールを移動する
	public void Replay(float replayTime)
	{
		// Nothing is moved when nothing was recorded.
		if (this.replayDatas.Count <= 0)
		{
			return;
		}

		// replayPreIndex is where the scan starts. It is reset when it is out of range or when the
		// requested time lies before that sample (a backward seek).
		if (this.replayPreIndex >= this.replayDatas.Count)
		{
			this.replayPreIndex = 0;
		}

		// 開始時間を調べる
		ReplayData pd = ((ReplayData)(this.replayDatas[this.replayPreIndex]));
		if (pd.time	> replayTime)
		{
			this.replayPreIndex = 0;
			pd = ((ReplayData)(this.replayDatas[0]));
		}

		// 指定された時間を超える前後のデータを取得する
		for (int i = this.replayPreIndex; i < this.replayDatas.Count; ++i)
		{
			ReplayData rd = ((ReplayData)(this.replayDatas[i]));
			if (rd.time > replayTime)
			{
				// Linear blend between the last sample at or before the time and the first one
				// after it. With samples at 1.00 and 1.02 and a request of 1.01, the blend is 0.5.
				float interpolate = (replayTime - pd.time) / (rd.time - pd.time);
				this.transform.localPosition = Vector3.Lerp(pd.position, rd.position, interpolate);
				this.transform.localRotation = Quaternion.Lerp(pd.rotation, rd.rotation, interpolate);

				// 前回よりも以前は取得しないように
				this.replayPreIndex = Mathf.Max(i-1, 0);
				return;
			}
			pd = rd;
		}

		// A time past the last sample holds the ball at its final recorded pose.
		pd = ((ReplayData)(this.replayDatas[this.replayDatas.Count - 1]));
		this.transform.localPosition = pd.position;
		this.transform.localRotation = pd.rotation;
	}

	// 投てき実行
	public void ThrowBall(float powerValue, float accuracyValue, float directionValue, RollEffectType rollType)
	{
		this.throwFlag = true;
		this.spinCollision = false;
		this.goalCollision = false;
		this.smashFlag = false;
		this.gutterFlag = false;
		this.pinsAreaFlag = false;
		this.replayAreaFlag = false;

		// ボールを先頭へ
		this.memoryFlag = false;	// リプレイ用
		this.replayPreIndex = 0;	// リプレイ用
		this.replayDatas.Clear();	// リプレイ用
		this.failedGoal = false;
		this.nearStopFlag = false;
		this.goaledTime = 0.0f;
		this.noGoaledTime = 0.0f;
		this.waitTime = 0.0f;

		// 物理演算有り
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
		rigidbody.constraints = RigidbodyConstraints.None;

		// メインフレームの子として移動
		this.transform.parent = this.mainParent;

		// Power is at least 0.5. Accuracy is clamped to ±0.25 and scaled to ±1, so 0.1 becomes 0.4
		// and -0.3 becomes -1.
		powerValue = Mathf.Max(0.5f, powerValue);
		accuracyValue = Mathf.Clamp(accuracyValue, -0.25f, 0.25f);
		accuracyValue *= 4.0f;
		float accuracyAbs = Mathf.Abs(accuracyValue);

		// パワー計算
		this.speed = powerValue * ConstantValues.Ball.SpeedPower * ConstantValues.Ball.SpeedRate;

		// 飛んでいくベクトル
		this.moveVector = Quaternion.Euler(0, directionValue, 0) * new Vector3(0, 0, -1);
		// (0,0,-1) is turned by directionValue degrees about y and converted into local space,
		// because AddRelativeForce below applies it in the ball's own axes.
		this.moveVector = this.transform.InverseTransformDirection(moveVector);

		// ベクトル調整
		this.moveVector.Normalize();

		// 強さ調整
		this.flickerSpeed = accuracyAbs * ConstantValues.Ball.SpinPower * 1.0f;

		// ベクトル調整
		this.flickerVector.x = 1.0f * accuracyValue;
		this.flickerVector.y = 0.0f;
		this.flickerVector.z = 0.0f;
		this.flickerVector.Normalize();

		// 初期化
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;

		// パワー適用
		rigidbody.AddRelativeForce(this.moveVector * this.speed, ForceMode.Impulse);

		// 回転量設定
		this.roll.x = (-powerValue * ConstantValues.Ball.RollPower);
		this.roll.y = (0.0f);
		this.roll.z = (-accuracyValue * ConstantValues.Ball.RollPower);

		// 転がるエフェクトセット
		this.currentRollType = rollType;
		GameObject currentEffectObject = this.GetCurrentRollEffectObject();
		EffectPlay(currentEffectObject,  this.currentRollType == RollEffectType.TwinTail);
		if (currentEffectObject != this.ballRollEffect)
		{
			EffectPlay(this.ballRollEffect,  false);
		}

		// メインエフェクトの色を
		if (this.ballRollEffectMain)
		{
			this.ballRollEffectMain.startColor = this.rollEffectColor;
		}

		// 風アタックは別で呼び出しておかないとこれない。
		if (this.currentRollType == RollEffectType.Wind)
		{
			if (this.pinCrasher1 && this.pinCrasher2)
			{
				// Crashers are sized and enabled only for a Wind throw with a pin count of 10.
				// Width is 0.07 × power, so power 1 gives a half width of 0.035, which sets the
				// side offset below.
				if (this.pinsScript && this.pinsScript.GetExistCount() == 10)
				{
					// ピンクラ
					BoxCollider bc = this.pinCrasher1.GetComponent<BoxCollider>();
					Vector3 bcs = bc.size;
					bcs.x = 0.07f * powerValue;
					bc.size = bcs;
					bc = this.pinCrasher2.GetComponent<BoxCollider>();
					bc.size = bcs;

					// 有効化
					// ボールの大きさを取得
					float ballRadius = this.GetComponent<SphereCollider>().radius;
					// ピンクラッシャー幅
					float p1Width = this.pinCrasher1.GetComponent<BoxCollider>().size.x * 0.5f;
					Vector3 p1Position = this.transform.localPosition;
					p1Position.x += (ballRadius + p1Width);
					this.pinCrasher1.transform.localPosition = p1Position;
					p1Position.x -= (ballRadius + p1Width) * 2;
					this.pinCrasher2.transform.localPosition = p1Position;
					this.pinCrasher1.collider.enabled = true;
					this.pinCrasher2.collider.enabled = true;
				}
			}
		}
	}

	// リプレイ用にデータ格納用
	private struct ReplayData
	{
		public Vector3 position;
		public Quaternion rotation;
		public float time;
	}
	/// <summary>
	/// Holds boxed ReplayData samples, in time order, for Replay.
	/// </summary>
	private ArrayList replayDatas = new ArrayList();
	private bool replayAreaFlag = false;
	private bool memoryFlag = false;
	/// <summary>
	/// Where Replay starts its scan, kept between calls.
	/// </summary>
	private int replayPreIndex = 0;
	private ReplayData resumeReplayData;
	private Vector3 resumeVelocity;
	private Vector3 resumeAngularVelocity;

	/// <summary>
	/// Spin written back by MovingRollingBall, set per throw in ThrowBall.
	/// </summary>
	private Vector3 roll;			// 回転する値
	private Vector3 moveVector;
	private float flickerSpeed;
	private Vector3 flickerVector;
	private float speed;
	private Transform mainParent;
	private Transform yubiParent;
	private bool smashFlag = false;
	private bool gutterFlag = false;
	private bool pinsAreaFlag = false;
	private RollEffectType currentRollType;
	private GameObject ballRollEffect;		// 転がりエフェクト
	private GameObject ballRollEffectKiraKira;
	private GameObject ballRollEffectTwinTail;
	private GameObject ballRollEffectWind;
	private ParticleSystem ballRollEffectMain;
	private GameObject smashEffect;			// スマッシュエフェクト
	private GameObject smashBigEffect;
	private Color rollEffectColor;
	public PinsScript pinsScript;
	private GameObject pinCrasher1;
	private GameObject pinCrasher2;
}
