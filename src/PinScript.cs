/*
 * Simulates one bowling pin and records it for replay. Update tracks when the pin first falls and
 * whether it is moving, and steers its spin using the head child. Collision handlers boost the
 * pin's velocity on its first hit and choose an impact sound from the parent PinsScript's fall
 * count. The usual call order is Reset, then SetReplayMemory(true) to record samples in
 * FixedUpdate, then SetReplayMemory(false) to freeze physics, then Replay with rising times, then
 * optionally ReplayResume. Recording and playback share replayDatas and replayPreIndex.
 */
using UnityEngine;
using System.Collections;

public class PinScript : MonoBehaviour
{
	// 当たった時に出る音
	public AudioClip strikeAudioClip;	// ストライク
	public AudioClip bigAudioClip;		// ピン同士の大きい音
	public AudioClip smallAudioClip;	// ピン同士の小さい音

	[HideInInspector]
	public int id;	// 左から0-9の番号

	// 移動してるか
	private bool movingFlag;
	/// <summary>
	/// Stamped when the pin starts moving, and again on fast contact with PinsArea_collision;
	/// IsMoving stops reporting motion 3 seconds after this time.
	/// </summary>
	private float moveStartTime;

	// 初期位置
	private Vector3 basePosition;

	// 最初に当たったか
	private bool firstImpacted;

	// 倒れた時間
	private float falledTime;

	// そのピンは色違い
	public bool pinkFlag;
	public bool goldFlag;

	// （ピンックチェックジョブ用）速度のXとZの差による影響度
	public float impactVelocityXtoZ;

	// リプレイ用のデータ
	enum AudioFlag {
		None,
		Strike,
		Big,
		Small,
	}
	/// <summary>
	/// One sample per fixed physics step, in local space, with the clip that was playing at that
	/// step.
	/// </summary>
	struct ReplayData {
		public Vector3 position;
		public Quaternion rotation;
		public float time;
		public AudioFlag audioFlag;
	}
	/// <summary>
	/// Holds boxed ReplayData in time order; Reset clears it, and so does the start of a new
	/// recording.
	/// </summary>
	ArrayList replayDatas = new ArrayList();

	// リプレイメモリかリプレイ中か 
	private bool memoryFlag;
	private bool replayFlag;
	private int replayPreIndex;	// 前回リプレイを更新した時のインデックス
	// リプレイの最後で止まってたので再開する時に使う
	private ReplayData resumeReplayData;
	private Vector3    resumeVelocity;
	private Vector3    resumeAngularVelocity;

	// 頭
	private GameObject headObject;

	/// <summary>
	/// Raising maxAngularVelocity matters because Update and the collision handlers add spin that
	/// the default cap could clip.
	/// </summary>
	void Start()
	{
		// 回転の速度の上限チェックをなくす
		rigidbody.maxAngularVelocity = ConstantValues.Pin.MaxAngularVelocity;

		// 頭を得る
		headObject = transform.GetChild (0).gameObject;
	}


	// 毎フレームの処理
	void Update()
	{
		// 初倒れチェック
		if (falledTime <= 0.0f) {
			// falledTime is stamped only while it is zero or below, so it keeps the first fall;
			// Reset(…, true) sets it to Single.MinValue so the next fall is recorded again.
			if (IsFalled ()) {
				falledTime = Time.time;
			}
		}

		if (rigidbody.isKinematic != true) {
			if( transform.childCount > 0 )
			{
				// ピンの向きから頭の向きへの回転を求める
				Vector4 pinUp = transform.localToWorldMatrix * new Vector4(0.0f,ConstantValues.Pin.HeadPositionY,0.0f,1.0f);
				// Subtracting the transformed origin turns both points into direction vectors,
				// since w becomes 0.
				pinUp -= transform.localToWorldMatrix * new Vector4(0.0f,0.0f,0.0f,1.0f);
				Vector4 headPos = headObject.transform.position;
				headPos.w = 1.0f;
				headPos -= transform.localToWorldMatrix * new Vector4(0.0f,0.0f,0.0f,1.0f);
				// Gives the rotation from where the head should be, straight along the pin's axis
				// at HeadPositionY, to where the head body has drifted.
				Quaternion pintohead = Quaternion.FromToRotation (pinUp.normalized, headPos.normalized);

				// 回転の差分だけ回転子を与えて角速度を調整する
				Vector3 addvel = new Vector3 (pintohead.x, pintohead.y, pintohead.z);
				// The quaternion's xyz is the rotation axis scaled by sin(half angle), so a larger
				// head offset adds more spin toward the head; the head is then snapped back so the
				// offset is measured fresh each frame.
				addvel *= ConstantValues.Pin.HeadVelocity;
				rigidbody.angularVelocity += addvel;

				// 軸をピンに戻す
				headObject.transform.localPosition = new Vector3 (0.0f, ConstantValues.Pin.HeadPositionY, 0.0f);
			}
		}

		// 動いているかどうかチェクする
		if (rigidbody.velocity.sqrMagnitude >= 0.010000001f) {
			// Reached when the squared speed is at least about 0.01, a speed of about 0.1;
			// moveStartTime is set only on the change from still to moving.
			if( movingFlag == false )
			{
				moveStartTime = Time.time;
			}
			movingFlag = true;
		} else {
			movingFlag = false;
		}
	}

	// 物理シミュレーションの毎フレームの描画準備に呼ばれる
	void FixedUpdate()
	{
		// リプレイのために記録する
		if (memoryFlag) {
			ReplayData replayData;
			// リプレイデータに追加
			replayData = new ReplayData();
			replayData.position = transform.localPosition;
			replayData.rotation = transform.localRotation;
			replayData.time = Time.fixedTime;
			replayData.audioFlag = AudioFlag.None;
			// オーディオが再生されていれば記録する
			if( audio.isPlaying )
			{
				// The clip is matched by reference against the three assigned clips; any other
				// clip is recorded as None.
				if( audio.clip == strikeAudioClip )
					replayData.audioFlag = AudioFlag.Strike;
				else if( audio.clip == bigAudioClip )
					replayData.audioFlag = AudioFlag.Big;
				else if( audio.clip == smallAudioClip )
					replayData.audioFlag = AudioFlag.Small;
			}
			replayDatas.Add(replayData);
		}
	}


	// 衝突の識別子付け
	void OnTriggerStay(Collider other)
	{
		// 固定なら処理しない
		if (rigidbody.isKinematic)
			return;

		// Keeps IsMoving from timing out while the pin is still pushed fast inside the area:
		// squared speed 0.25 means speed 0.5.
		if (other.name == "PinsArea_collision") {
			// 一定以上の速さならヒットした時間を記録
			//	0.5m/sぐらい
			//	ファールぐりぐり検知用
			if( rigidbody.velocity.sqrMagnitude >= 0.25f )
			{
				moveStartTime = Time.time;
			}
		}
	}


	// 衝突した時に呼ばれる
	void OnCollisionEnter(Collision collision)
	{
		// The velocity boost applies only to the first hit; the spin cap below applies to every
		// ball hit.
		if (collision.collider.name == "ball(Clone)") {
			// ヒットさせる
			Vector3 v;
			if (firstImpacted == false) {
				// 速度を上げる
				v = rigidbody.velocity;
				v *= ConstantValues.Pin.BallImpactVelocity;
				// Multiplying by the sign turns v.y into |v.y| times the constant, so the vertical
				// direction comes from the constant, not from the incoming motion.
				v.y *= ConstantValues.Pin.BallImpactVelocityY * Mathf.Sign(v.y);
				rigidbody.velocity = v;
			}
			// 回転が速度に比べて大きすぎたら減少させる
			v = rigidbody.angularVelocity;
			float sp = Mathf.Max(Mathf.Abs(v.x), Mathf.Abs(v.z));
			// Caps the Y spin relative to the larger of the X and Z spins: with sp = 2 and a limit
			// of 1.5, |v.y| is cut to 3 and keeps its sign.
			if (sp * ConstantValues.Pin.AngularVelocityYLimit < Mathf.Abs(v.y)) {
				v.y = sp * ConstantValues.Pin.AngularVelocityYLimit * Mathf.Sign(v.y);
				rigidbody.angularVelocity = v;
			}
			
			firstImpacted = true;
		} else if( collision.collider.name.Length >= 3 && collision.collider.name.Substring(0,3) == "pin" )
		{
			// A pin hit by another pin is boosted only if it has not been hit yet and is not
			// already moving.
			if ( firstImpacted == false && movingFlag == false ) {
				// ヒットさせる
				Vector3 v = Vector3.zero;
				// ちゃんとcrasherをとる
				if( collision.collider.name.Substring(0,4) == "pinC")
				{
					// A pinC collider takes its velocity from the ball linked to its PinCrasher;
					// if that component is missing, v stays zero and the pin gets no velocity.
					PinCrasher crasher = collision.collider.gameObject.GetComponent<PinCrasher>();
					if( crasher )
					{
						v = crasher.ballObject.rigidbody.velocity;
					}
				}
				else
				{
					v = rigidbody.velocity;
				}
				v *= ConstantValues.Pin.PinImpactVelocity;
				v.y *= ConstantValues.Pin.PinImpactVelocityY * Mathf.Sign(v.y);
				rigidbody.velocity = v;
				// 回転が速度に比べて大きすぎたら減少させる
				v = rigidbody.angularVelocity;
				float sp = Mathf.Max(Mathf.Abs(v.x), Mathf.Abs(v.z));
				if (sp * ConstantValues.Pin.AngularVelocityYLimit < Mathf.Abs(v.y)) {
					v.y = sp * ConstantValues.Pin.AngularVelocityYLimit * Mathf.Sign(v.y);
					rigidbody.angularVelocity = v;
				}
			}
			
			// Set after any pin contact, even one without a boost, so later hits never boost this
			// pin.
			firstImpacted = true;
		}
		
		// リプレイ中じゃない
		if( replayFlag == false )
		{
			// サウンド
			PinsScript p = transform.parent.GetComponent<PinsScript>();
			// Sounds are skipped while a clip is still playing, so one pin never cuts off its own
			// sound.
			if (audio.isPlaying == false && p != null) {			
				if( collision.collider.name == "ball(Clone)" )
				{
					// A fall count of 9 or more picks the strike clip; otherwise a ball hit plays
					// a sound only when the relative speed is at least 3 (squared 9).
					if( p.GetFallCountOfTime(ConstantValues.Pin.StrikeSECheckTime) >= 9)
					{
						// ストライク
						audio.clip = strikeAudioClip;
						if( GlobalScript.Instance.IsSound )
						{
							audio.Play();
						}
					}
					// ボールがあたって１削れたならば
					else if( IsFalled() == false && p.GetFallCountOfTime(ConstantValues.Pin.StrikeSECheckTime) >= 1 )
					{
						// 音が大きいならば
						if( collision.relativeVelocity.sqrMagnitude >= 9.0f ){
							// 大きいの
							audio.clip = bigAudioClip;
							if( GlobalScript.Instance.IsSound )
							{
								audio.Play();
							}
						}
					}
					else
					{
						if( collision.relativeVelocity.sqrMagnitude >= 9.0f ){
							// 小さいの
							audio.clip = smallAudioClip;
							if( GlobalScript.Instance.IsSound )
							{
								audio.Play();
							}
						}
					}
				}
				// ピン同士の玉の当たったや倒れる音を慣らすため抑制
				else
				{
					if( p.GetFallCountOfTime(ConstantValues.Pin.StrikeSECheckTime) >= 9)
					{
						// ストライク
						audio.clip = strikeAudioClip;
						if( GlobalScript.Instance.IsSound )
						{
							audio.Play();
						}
					}
					else if( collision.relativeVelocity.sqrMagnitude >= 9.0f ){
						// 小さいの
						audio.clip = smallAudioClip;
						if( GlobalScript.Instance.IsSound )
						{
							audio.Play();
						}
					}
				}
			}
		}
	}


	// 初期値にセットする
	public void Reset( Vector3 position , bool positionFlag )
	{
		// Every call returns the pin to a kinematic, non-recording state; positionFlag also zeroes
		// the velocities and re-arms the fall timestamp.
		basePosition = position;
		movingFlag = false;
		firstImpacted = false;
		if (positionFlag) {
			falledTime = System.Single.MinValue;
		}
		memoryFlag = false;
		replayFlag = false;
		replayPreIndex = 0;
		moveStartTime = 0.0f;
		if (!headObject) {
			// 頭を得る
			headObject = transform.GetChild (0).gameObject;
		}

		if (positionFlag) {
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;

			// 軸のも
			if (transform.childCount > 0 && headObject != null) {
				headObject.rigidbody.isKinematic = false;
				headObject.rigidbody.velocity = Vector3.zero;
				headObject.rigidbody.angularVelocity = Vector3.zero;
			}
		}

		replayDatas.Clear ();

		// Pin and head stay frozen after this until ReplayResume turns physics back on.
		rigidbody.isKinematic = true;
		headObject.rigidbody.isKinematic = true;
	}

	// 記録開始就寝終了
	public void SetReplayMemory(bool flag)
	{
		// false both stops recording and enters replay mode: the live state is saved for
		// ReplayResume, and the collider is turned off so replayed poses cause no collisions.
		memoryFlag = flag;
		// 新規開始
		if (flag) {
			replayDatas.Clear();
		}
		// リプレイ
		else {
			resumeReplayData.position = transform.localPosition;
			resumeReplayData.rotation = transform.localRotation;
			resumeVelocity = rigidbody.velocity;
			resumeAngularVelocity = rigidbody.angularVelocity;

			replayFlag = true;
			collider.enabled = false;
			rigidbody.isKinematic = true;
			// 頭も
			headObject.rigidbody.isKinematic = true;
		}
	}
	public void SetReplayMemoryStop()
	{
		memoryFlag = false;
	}

	// リプレイデータはそのままで物理演算の再開する場合
	public void ReplayResume()
	{
		// Restores the pose and velocities saved by SetReplayMemory(false), so the simulation
		// continues as if no replay had happened.
		transform.localPosition = resumeReplayData.position;
		transform.localRotation = resumeReplayData.rotation;
		collider.enabled = true;
		rigidbody.isKinematic = false;
		rigidbody.velocity = resumeVelocity;
		rigidbody.angularVelocity = resumeAngularVelocity;
		// 頭も
		headObject.rigidbody.isKinematic = false;

		replayFlag = false;
	}

	// リプレイ
	// @param	replayObject	一緒に同期させるオブジェクト
	// @param	replayTime		再生時間
	public void Replay(GameObject replayObject , float replayTime)
	{
		// With no samples there is nothing to show, and the pose is left unchanged.
		if (replayDatas.Count <= 0) {
			return;
		}
		// 同じ再生時間が来たらやり直し
		if (replayPreIndex >= replayDatas.Count) {
			replayPreIndex = 0;
		}

		// startData is the sample at the saved index, before any rewind; the audio check below
		// compares against it.
		ReplayData preData = (ReplayData)replayDatas[replayPreIndex];
		ReplayData startData = preData;

		// 前回が歩みよりも最初だったらやり直し
		if (preData.time > replayTime) {
			replayPreIndex = 0;
			preData = (ReplayData)replayDatas[0];
		}
		for (int i = replayPreIndex; i < replayDatas.Count; ++i) {
			ReplayData replayData = (ReplayData)replayDatas [i];

			// 最初の記録時間よりも後の時間
			if (replayData.time > replayTime) {
				// Linear blend between the two samples around replayTime: samples at 1.00 and 1.02
				// with replayTime 1.005 give 0.25.
				float blendData = (replayTime - preData.time) / (replayData.time - preData.time);
				transform.localPosition = Vector3.Lerp (preData.position, replayData.position, blendData);
				transform.localRotation = Quaternion.Lerp (preData.rotation, replayData.rotation, blendData);
				// Saves the sample before the match so the next call, with a later time, resumes
				// scanning there.
				replayPreIndex = Mathf.Max(i - 1, 0);

				// 特殊床置関数の音
				if( startData.audioFlag == AudioFlag.None && 
					preData.audioFlag != AudioFlag.None &&
					GlobalScript.Instance.IsSound &&
					replayObject != null )
				{
					// A sound plays only when the saved start sample was silent and the sample
					// just before replayTime has a flag, so each sound fires when playback reaches
					// its onset.
					if( preData.audioFlag == AudioFlag.Strike )
					{
						replayObject.audio.PlayOneShot(strikeAudioClip);
					}
					else if( preData.audioFlag == AudioFlag.Big )
					{
						replayObject.audio.PlayOneShot(bigAudioClip);
					}
					else if( preData.audioFlag == AudioFlag.Small )
					{
						replayObject.audio.PlayOneShot(smallAudioClip);
					}			
				}
				if( replayObject != null ){
					replayObject.transform.localPosition = transform.localPosition;
					replayObject.transform.localRotation = transform.localRotation;
				}
				return;
			}
			preData = replayData;
		}
		// 用意したデータの時間から一定時間たったら終了
		// なぜか終了時間をオーバーして呼び出しされる
		preData = (ReplayData)replayDatas [replayDatas.Count - 1];
		// Past the last sample, the pin and the synced object stay on the final recorded pose.
		transform.localPosition = preData.position;
		transform.localRotation = preData.rotation;
		if( replayObject != null ){
			replayObject.transform.localPosition = transform.localPosition;
			replayObject.transform.localRotation = transform.localRotation;
		}
	}

	// 動いているかどうか
	// @return	動いてたらtrue
	public bool IsMoving()
	{
		// 動き始めてから3秒は停止するまで止まらないので強制止
		if (Time.time - moveStartTime >= 3.0f) {
			// After 3 seconds with no new stamp, the pin counts as stopped even if it still
			// drifts.
			return false;
		}
		return movingFlag;
	}

	// 倒れてるかどうか
	// pinは抑制するためにoverrideじゃない
	//@return		倒れていたらtrue
	public bool IsFalled()
	{
		// 横に移動した？
		float sqrMagnitude = (transform.localPosition - basePosition).sqrMagnitude;
		// 0.00585225 is 0.0765 squared, so a move of more than 0.0765 from basePosition counts as
		// fallen.
		if (sqrMagnitude > 0.00585225f) {
			return true;
		}
		// 斜めむくと倒れたとみなす
		float dotY = Vector3.Dot(transform.up, new Vector3(0.0f, 1.0f, 0.0f));
		// A dot product below 0.95 means the pin leans more than about 18 degrees from vertical.
		if (dotY < 0.95f) {
			return true;
		}
		return false;
	}
	
	// 倒れた時間を得る
	public float GetFalledTime()
	{
		return falledTime;
	}


	// 倒れてリプレイをやったらYが90度ならーんとなる
	public void BeforeFall()
	{
		// Lays the pin on its side by rotating it 90 degrees about local X.
		transform.localRotation = Quaternion.Euler( 90.0f,0.0f,0.0f );
	}
}
