/*
 * Builds ten live pins and ten replay pins from prefabs at fixed local positions and re-racks them
 * between throws. Each re-rack can give pins a pink or gold texture and start some pins already
 * knocked down. pinObjects and replayPinObjects are index-aligned lists, and activeFlags records
 * which live pins stood after the last ResetPins, so replay mode and resume can restore
 * visibility. Start calls CreatePins once, which ends with a full ResetPins. The query methods ask
 * each pin's PinScript whether it has fallen, then count the results, turn them into a bitmask,
 * test them for a split or derive an aim point.
 */
using UnityEngine;
using System.Collections;

public class PinsScript : MonoBehaviour
{
	public GameObject pinPrefab;		// 現在プレイ中の
	public GameObject replayPinPrefab;	// リプレイ中の

	/// <summary>
	/// Live pins in positionList order, so index i holds the pin named with number i+1.
	/// </summary>
	private ArrayList pinObjects = new ArrayList();
	/// <summary>
	/// Replay copies that share their index with pinObjects, parented under the scene object at
	/// "Pins/Replay".
	/// </summary>
	private ArrayList replayPinObjects = new ArrayList();
	/// <summary>
	/// Boxed bools, one per live pin that has a PinScript, rebuilt by ResetPins; SetReplayMemory
	/// and ReplayResume read it by the same index as pinObjects.
	/// </summary>
	private ArrayList activeFlags = new ArrayList();

    /// <summary>
    /// Local rack positions in four rows of 1, 2, 3 and 4 pins, each row about 0.26 further along
    /// −z; index 0 is the head pin, and IsSplit and GetTargetPocketPosition rely on this exact
    /// order and count.
    /// </summary>
    Vector3[] positionList =
    {
		new Vector3(0.0f, ConstantValues.Pin.StanbyPosY, 0.0f),
		new Vector3(0.153f, ConstantValues.Pin.StanbyPosY, -0.264f),		new Vector3(-0.153f, ConstantValues.Pin.StanbyPosY, -0.264f),
		new Vector3(0.305f, ConstantValues.Pin.StanbyPosY, -0.529f),		new Vector3(0.0f, ConstantValues.Pin.StanbyPosY, -0.529f),		new Vector3(-0.305f, ConstantValues.Pin.StanbyPosY, -0.529f),
		new Vector3(0.458f, ConstantValues.Pin.StanbyPosY, -0.793f),		new Vector3(0.153f, ConstantValues.Pin.StanbyPosY, -0.793f),		new Vector3(-0.153f, ConstantValues.Pin.StanbyPosY, -0.793f),		new Vector3(-0.458f, ConstantValues.Pin.StanbyPosY, -0.793f)
    };
	/// <summary>
	/// Per-pin value given to PinScript.impactVelocityXtoZ, grouped by the same rows as
	/// positionList: 0.75 for the first two rows, 0.85 for the third and 1.0 for the back row; it
	/// is indexed in step with positionList.
	/// </summary>
	float[] impactVelocityXtoZList = new	float[] {
		0.750f,
		0.750f,		0.750f,
		0.850f,		0.850f,		0.850f,
		1.000f,		1.000f,		1.000f,		1.000f
	};

	// Use this for initialization
	void Start ()
	{
		CreatePins();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Returns before touching the lists if either prefab is unassigned, which leaves every other
	/// method iterating over nothing. Each pin gets id 0–9, a name "pin01" to "pin10" from the D2
	/// format, and an audio pitch between 0.9 and 1.1.
	/// </summary>
	void CreatePins()
	{
		GameObject obj;
		PinScript pin;
		int i = 1;
		
		if (pinPrefab == null || replayPinPrefab == null) {
			return;
		}
		pinObjects.Clear();
		replayPinObjects.Clear();

		foreach (Vector3 position in positionList) {
			obj = Instantiate(pinPrefab) as GameObject;
			pin	= obj.GetComponent<PinScript>();
			if(obj != null) {
				pin.id		= i - 1;
				obj.transform.parent = this.transform;
				obj.transform.localPosition = position;
				obj.transform.rotation = Quaternion.identity;
				obj.name = "pin" + i.ToString("D2");
				
				if(obj.audio != null) {
					obj.audio.pitch = 1.000f + Random.Range(-0.1f,0.1f);
				}
				if(pin != null) {
					pin.impactVelocityXtoZ	= impactVelocityXtoZList[i-1];
				}
			
				i++;
			}
			pinObjects.Add( obj );

			// リプレイ用ピン
			GameObject replayObj = Instantiate(replayPinPrefab) as GameObject;
			if(replayObj != null) {
				// The replay parent is looked up by path on every pass, so the "Pins/Replay"
				// object must exist in the scene.
				replayObj.transform.parent = GameObject.Find("Pins/Replay").transform;
				replayObj.transform.localPosition = position;
				replayObj.transform.rotation = Quaternion.identity;
				// i has already been incremented, so i-1 gives the replay pin the same name as its
				// live pin.
				replayObj.name = "pin" + (i-1).ToString("D2");
			}
			replayPinObjects.Add( replayObj );
		}
		
		// Full re-rack with no pins pre-knocked and no pink pins.
		ResetPins(true, 0, 0);
	}

	/// <summary>
	/// positionFlag true means a fresh rack: recolour, move back and stop every pin. False keeps
	/// positions and only reapplies fallen state. fallPinsFlag is a bitmask in which bit i starts
	/// pin index i knocked down; for example 5 (binary 101) hides indices 0 and 2. pinkPins is the
	/// number of pink pins.
	/// </summary>
	public void ResetPins(bool positionFlag, int fallPinsFlag, int pinkPins)
	{
		PinScript pin;
		int i = 0;
		
		// Mission games get neither pink nor gold pins.
		bool isMissionFlag		= (GlobalScript.Instance.matchInfo.missionInfo != null) ? true : false;
		bool goldInsertedFlag	= false;
		
		// 金ピンを出す率はかなり低い。
		float value = Random.value;

		// The first pinkPins entries start true; a value of 10 or more marks all pins, and zero or
		// less marks none.
		bool[] pinkFlags = new bool[10];

		// 乱数テーブル作成（記録用）
		activeFlags.Clear();
		
		if (positionFlag) {
			// ピンク(専用ピン)か通常ピンか
			for(i=0; i<10; i++) {
				if (isMissionFlag==false && pinkPins > i) {
					pinkFlags[i] = true;
				} else {
					pinkFlags[i] = false;
				}
			}
			
			// ピンク専用ピンの位置をシャッフル
			for (int j=0; j<33; j++) {
				// The int overload of Random.Range excludes the maximum, so this draws 0 to 9.
				int i1 = Random.Range(0,10);
				int i2 = Random.Range(0,10);
				
				// Each swap keeps the number of true entries unchanged and only moves them; a draw
				// with i1 equal to i2 changes nothing.
				bool tempPinkFlag	= pinkFlags[i2];
				pinkFlags[i2]		= pinkFlags[i1];
				pinkFlags[i1]		= tempPinkFlag;
			}
		}
		
		i = 0;
		foreach (GameObject obj in pinObjects) {
			if (obj == null) {
				continue;
			}

			pin = obj.GetComponent<PinScript>();

			if (positionFlag) {
				// 通常のピンにする
				if (pin != null) {
					// Cleared first so no pin carries a colour over from the previous rack.
					pin.pinkFlag = false;
					pin.goldFlag = false;
				}

				string pinName = null;
				
				// たまにピンク色になる
				if (pinkFlags[i]) {
					if (pin != null) {
						pin.pinkFlag = true;
					}
					pinName = "pin002";
				}
				// レア排出なら金ピンになる、1ゲームでは1本までしか出ない(mission除く)
				else if (!isMissionFlag && !goldInsertedFlag && value <= ConstantValues.Pin.GoldAppearance && Random.value <= 0.1f) {
					// Gold needs the single per-reset draw value to be at most GoldAppearance,
					// then a fresh 10% roll per pin in index order, so lower indices get the first
					// chance; goldInsertedFlag then blocks any second gold pin.
					goldInsertedFlag = true;
					if (pin != null) {
						pin.goldFlag = true;
					}
					pinName = "pin003";
				}
				// ピンを元のテクスチャに
				else if (obj.renderer != null && obj.renderer.material.mainTexture.name != "pin001") {
					// The normal texture is reloaded only when the current one is not already
					// pin001.
					pinName = "pin001";
				}
				if (pinName != null) {
					// pin002 is pink, pin003 is gold and pin001 is normal; if the resource is not
					// found, the current texture stays.
					Texture2D texture2d = Resources.Load(pinName, typeof(Texture2D)) as Texture2D;
					if (obj.renderer != null && texture2d != null) {
						obj.renderer.material.mainTexture = texture2d;
					}
				}

				// 位置を元に戻す
				if (obj.rigidbody != null) {
					// Physics is re-enabled for the new rack, and after the move both velocities
					// are zeroed so motion from the last throw does not carry over.
					obj.rigidbody.isKinematic	= false;
				}
				// Reparenting before setting localPosition makes positionList apply in this
				// object's space.
				obj.transform.parent = transform;
				obj.transform.localPosition = positionList[i];
				obj.transform.localRotation = Quaternion.identity;
				if (obj.rigidbody != null) {
					obj.rigidbody.velocity = Vector3.zero;
					obj.rigidbody.angularVelocity = Vector3.zero;
				}
			}
			
			// ピンを倒した状態に
			if (pin != null) {
				// After PinScript.Reset, a pin already reported fallen is hidden. A standing pin
				// whose bit is set in fallPinsFlag gets BeforeFall and is also hidden. All others
				// are shown.
				pin.Reset(positionList[i], positionFlag);
				if (pin.IsFalled() == false) {
					if ( (fallPinsFlag & (1<<i)) == 0) {
						obj.SetActive (true);
					} else {
						pin.BeforeFall();
						obj.SetActive (false);
					}
				} else {
					obj.SetActive (false);
				}

				// Stores whether the pin reports standing after that step; replay mode and
				// ReplayResume show pins by this flag.
				activeFlags.Add(!pin.IsFalled());
			}
			
			i++;
		}
		
		
		// リプレイ用ピン完了操作
		i = 0;
		foreach (GameObject obj in replayPinObjects) {
			// pinObjects[i] is read and i advanced before the null check so the two lists stay
			// aligned.
			GameObject currentObj = pinObjects[i] as GameObject;
			
			i++;
			if (obj == null) {
				continue;
			}
			
			// Pink and gold are copied from the matching live pin so the replay pin gets the same
			// texture.
			bool pinkFlag	= false;
			bool goldFlag	= false;
			if (currentObj != null) {
				PinScript currentPin = currentObj.GetComponent<PinScript>();
				if (currentPin != null) {
					pinkFlag	= currentPin.pinkFlag;
					goldFlag	= currentPin.goldFlag;
				}
			}
			string pinName = null;
			
			// たまにピンク色になる
			if (pinkFlag) {
				pinName = "pin002";
			}
			// レア排出なら金ピンになる、1ゲームでは1本までしか出ない
			else if (goldFlag) {
				pinName = "pin003";
			}
			// ピンを元のテクスチャに
			else if (obj.renderer != null && obj.renderer.material.mainTexture.name != "pin001") {
				pinName = "pin001";
			}
			if (pinName != null) {
				Texture2D texture2d = Resources.Load(pinName, typeof(Texture2D)) as Texture2D;
				if (obj.renderer != null && texture2d != null) {
					obj.renderer.material.mainTexture = texture2d;
				}
			}
			
			// Every replay pin is hidden here; SetReplayMemory(false) is what shows them.
			obj.SetActive(false);
		}
	}
	
	// 物理演算ONOFF
	public void SetPhysicsKinematic(bool flag)
	{
		foreach (GameObject obj in pinObjects) {
			if (obj == null || obj.rigidbody == null) {
				continue;
			}
			// True freezes every pin's rigidbody, false hands them back to physics.
			obj.rigidbody.isKinematic	= flag;
		}
	}
	
	// リプレイ記録ON / OFF
	// ON : リアルタイム記録
	// OFF: 逆演算リプレイ
	public void SetReplayMemory(bool flag)
	{
		// Every pin's PinScript is told the mode first. When flag is false, the live pins are
		// hidden and each replay pin is shown only if activeFlags says its live pin stood after
		// the last reset.
		foreach (GameObject obj in pinObjects) {
			if (obj == null) {
				continue;
			}
			PinScript pin = obj.GetComponent<PinScript>();
			if (pin == null) {
				continue;
			}
			pin.SetReplayMemory(flag);
		}
		
		//プレイ中ピンとリプレイ中ピンの切り替え
		if(!flag) {
			int i = 0;
			foreach (GameObject obj in pinObjects) {
				if (obj != null) {
					obj.SetActive(false);
				}
				
				// Assumes replayPinObjects and activeFlags each have an entry for every index of
				// pinObjects.
				GameObject replayobj = replayPinObjects[i] as GameObject;
				if (replayobj != null) {
					replayobj.SetActive( (bool)activeFlags[i] );
				}
				
				i++;
			}
		}
	}
	
	// リプレイ記録を停止する
	public void SetReplayMemoryStop()
	{
		foreach (GameObject obj in pinObjects) {
			if (obj == null) {
				continue;
			}
			PinScript pin = obj.GetComponent<PinScript>();
			if (pin == null) {
				continue;
			}
			pin.SetReplayMemoryStop();
		}
	}
	
	// リプレイから復帰する
	public void ReplayResume()
	{
		// The reverse of SetReplayMemory(false): replay pins are hidden, live pins get back the
		// visibility recorded in activeFlags, then each PinScript resumes.
		int i = 0;
		foreach (GameObject obj in pinObjects) {
			GameObject replayObj = replayPinObjects[i] as GameObject;
			if (replayObj != null) {
				replayObj.SetActive(false);
			}
			
			GameObject currentObj = pinObjects[i] as GameObject;
			if (currentObj != null) {
				currentObj.SetActive( (bool)activeFlags[i] );
			}
			
			i++;
		}
		foreach (GameObject obj in pinObjects) {
			if (obj == null) {
				continue;
			}
			PinScript pin = obj.GetComponent<PinScript>();
			if (pin == null) {
				continue;
			}
			pin.ReplayResume();
		}
	}
	
	// リプレイ情報
	public void Replay(float replayTime)
	{
		// For each index where both objects exist, the live pin's PinScript positions its replay
		// copy for replayTime.
		for (int i=0; i < pinObjects.Count; i++) {
			GameObject obj			= pinObjects[i]			as GameObject;
			GameObject replayObj	= replayPinObjects[i]	as GameObject;
			if (obj == null || replayObj == null) {
				continue;
			}
			PinScript pin = obj.GetComponent<PinScript>();
			if (pin == null) {
				continue;
			}
			pin.Replay(replayObj, replayTime);
		}
	}

	// ピンのいずれかが動いているか？
	public bool IsMovedWait()
	{
		// Returns true at the first pin reporting movement, and false when none move or the list
		// is empty.
		foreach (GameObject obj in pinObjects) {
			if (obj == null) {
				continue;
			}
			PinScript pin = obj.GetComponent<PinScript>();
			if (pin == null) {
				continue;
			}
			if (pin.IsMoving()) {
				return true;
			}
		}
		return false;
	}

	// ピンが倒れているかどうか
	public bool IsFallPin(int pinIndex)
	{
		// Out-of-range indices, missing objects and objects without a PinScript all count as
		// standing.
		if (pinObjects.Count <= pinIndex) {
			return false;
		}
		GameObject obj = pinObjects[pinIndex] as GameObject;
		if (obj == null) {
			return false;
		}
		PinScript pin = obj.GetComponent<PinScript>();
		if (pin == null) {
			return false;
		}
		return pin.IsFalled();
	}

	// ピンが(ピンク色ピンが)倒れているかどうか
	public bool IsFallPinkPin(int pinIndex)
	{
		if (pinObjects.Count <= pinIndex) {
			return false;
		}
		GameObject obj = pinObjects[pinIndex] as GameObject;
		if (obj == null) {
			return false;
		}
		PinScript pin = obj.GetComponent<PinScript>();
		if (pin == null) {
			return false;
		}
		// A fallen pin that is not pink still returns false.
		if (pin.pinkFlag == false) {
			return false;
		}
		return pin.IsFalled();
	}

	// 金ピンが倒れているかどうか (activeFlag=指定ゲーム内に存在しているのかどうか)
	public bool IsFallGoldPin(bool activeFlag)
	{
		foreach (GameObject obj in pinObjects) {
			if (obj == null) {
				continue;
			}
			// With activeFlag set, hidden pins, such as those knocked down at reset, are skipped,
			// so only gold pins in play count.
			if (activeFlag && !obj.activeSelf) {
				continue;
			}
			PinScript pin = obj.GetComponent<PinScript>();
			if (pin == null) {
				continue;
			}
			if (pin.goldFlag == false) {
				continue;
			}
			if (pin.IsFalled()) {
				return true;
			}
		}
		return false;
	}

	// 倒されたピンの数
	public int GetFallCount()
	{
		// Counts pins hidden because they started down as well, unlike the pink count below, which
		// skips inactive pins.
		int i = 0, count = 0;
		foreach (GameObject obj in pinObjects) {
			if (obj == null) {
				continue;
			}
			if (IsFallPin(i)) {
				count++;
			}
			i++;
		}
		return count;
	}
	// 倒されたピンの数(ピンク色)
	public int GetFallPinkPinsCount()
	{
		int i = 0, count = 0;
		foreach (GameObject obj in pinObjects) {
			if (obj == null) {
				continue;
			}
			// Inactive pink pins are skipped so pins hidden at reset are not counted as knocked
			// down by this throw.
			if (!obj.activeSelf) {
				i++;
				continue;
			}
			if (IsFallPinkPin(i)) {
				count++;
			}
			i++;
		}
		return count;
	}
	// 倒されたピンの数(金ピン)
	public int GetFallGoldPinsCount()
	{
		// The result is 0 or 1, because IsFallGoldPin returns a single bool.
		int count = 0;
		if (IsFallGoldPin(true)) {
			count++;
		}
		return count;
	}
	// ピンが倒れているかどうかをフラグで取得(ピンの番号がそのまま使える)
	public int GetFallFlag()
	{
		// Same layout as fallPinsFlag in ResetPins; for example, with the head pin and index 2
		// down the result is 1 + 4 = 5. The & 0x1f keeps the shift within 0–31.
		int i = 0, result = 0;
		
		foreach (GameObject obj in pinObjects) {
			if (obj == null) {
				continue;
			}
			if (IsFallPin(i)) {
				result |= 1 << (i & 0x1f);
			}
			i++;
		}
		return result;
	}
	// まだ倒れていないピン数の取得
	public int GetExistCount()
	{
		// Counts active pins, meaning pins left visible by the last reset or mode switch, not pins
		// PinScript reports standing.
		int i = 0;
		int count = 0;
		foreach (GameObject obj in pinObjects) {
			if (obj == null) {
				continue;
			}
			if (obj.activeSelf) {
				count++;
			}
			i++;
		}
		return count;
	}
	
	// 現在より前の指定時間に倒れたピンの数
	public int GetFallCountOfTime(float time)
	{
		int count = 0;
		foreach (GameObject obj in pinObjects) {
			if (obj == null) {
				continue;
			}
			PinScript pin = obj.GetComponent<PinScript>();
			if (pin == null) {
				continue;
			}
			// Counts pins whose recorded fall time lies within the last time seconds; for example,
			// at Time.time 12 with time 2, pins that fell at 10 or later.
			if (pin.GetFalledTime() >= (Time.time - time)) {
				count++;
			}
		}
		return count;
	}

	// 1ピンが残っているかどうか
	public bool IsNoHead()
	{
		// True while the head pin, index 0, stands.
		return !IsFallPin(0);
	}

	// スプリットかどうか
	public bool IsSplit()
	{
		// 安全弁
		if (positionList.Length != 10) {
			// Requires the head pin down and between 2 and 8 pins down.
			return false;
		}
		// 1ピンが倒れているの確認
		if (!IsFallPin(0)) {
			return false;
		}
		// 2ピン以上で、8ピン以下倒れていることの確認
		if (GetFallCount() <= 1 || GetFallCount() >= 9) {
			return false;
		}
		
		// By x in positionList the pins form columns from +x to −x: 6, 3, 1 and 7, 4, 2 and 8, 5,
		// 9. a7 and a8 are true only when both pins of their column are down.
		bool a7	= IsFallPin(1) && IsFallPin(7);
		bool a8 = IsFallPin(2) && IsFallPin(8);
		
		bool b3 = IsFallPin(3);
		bool b4 = IsFallPin(4);
		bool b5 = IsFallPin(5);
		bool b6 = IsFallPin(6);
		bool b9 = IsFallPin(9);
		
		// Each rule looks for a column with a standing pin next to a fully fallen column, and in
		// most rules a standing pin further toward −x. For example, with only indices 6 and 9
		// standing, eight pins are down and the first rule returns true.
		if (b6 == false && b3 == true) {
			return true;
		}
		if (b3 == false && a7 == true) {
			if (!(b4 && a8 && b5 && b9)) {
				return true;
			}
		}
		if (a7 == false && b4 == true) {
			if (!(a8 && b5 && b9)) {
				return true;
			}
		}
		if (b4 == false && a8 == true) {
			if (!(b5 && b9)) {
				return true;
			}
		}
		if (a8 == false && b5 == true && b9 == false) {
			return true;
		}
		return false;
	}

	// ピンポケットの位置を返す (ターゲットマーカーの表示に使う)
	public Vector3 GetTargetPocketPosition(bool hardFlag)
	{
		Vector3 targetPos = Vector3.zero;
		Vector3 midTargetPos = Vector3.zero;
		int midCnt = 0;
		
		if (positionList.Length != 10) {
			return targetPos;
		}
		
		// lCnt counts standing pins among indices 1, 3, 6 and 7 (the +x side) and rCnt among 2, 5,
		// 8 and 9; the centre pins 0 and 4 are in neither.
		int lCnt = 0, rCnt = 0;
		
		// Set below to 1, 3 or 6 by the frontmost row with a standing pin on that side, with
		// smaller meaning nearer the front; it stays 0 when that side has none.
		int lFirstFrame = 0, rFirstFrame = 0;

		if (!IsFallPin(1)) {
			lCnt++;
		}
		if (!IsFallPin(2)) {
			rCnt++;
		}
		
		if (!IsFallPin(3)) {
			lCnt++;
		}
		if (!IsFallPin(5)) {
			rCnt++;
		}
		if (!IsFallPin(6)) {
			lCnt++;
		}
		
		if (!IsFallPin(7)) {
			lCnt++;
		}
		if (!IsFallPin(8)) {
			rCnt++;
		}
		if (!IsFallPin(9)) {
			rCnt++;
		}
		
		// フレーム数のカウント
		if (!IsFallPin(1)) {
			lFirstFrame = 1;
		} else if (!IsFallPin(3)) {
			lFirstFrame = 3;
		} else if (!IsFallPin(6) || !IsFallPin(7)) {
			lFirstFrame = 6;
		}
		if (!IsFallPin(2)) {
			rFirstFrame = 1;
		} else if (!IsFallPin(5)) {
			rFirstFrame = 3;
		} else if (!IsFallPin(8) || !IsFallPin(9)) {
			rFirstFrame = 6;
		}
		
		bool joint17 = !IsFallPin(1) || !IsFallPin(7);
		bool joint28 = !IsFallPin(2) || !IsFallPin(8);
		bool bodyFlag3 = !IsFallPin(3);
		bool bodyFlag5 = !IsFallPin(5);
		bool bodyFlag6 = !IsFallPin(6);
		bool bodyFlag9 = !IsFallPin(9);
		// True only when the +x side has a standing pin in the 1/7 column and at 3 and at 6;
		// rightFlag mirrors this on the −x side.
		bool leftFlag = joint17 && bodyFlag3 && bodyFlag6; // 左
		bool rightFlag = joint28 && bodyFlag5 && bodyFlag9; // 右
		
		// ヘッド1ピン目が残っているとき
		if (!IsFallPin(0)) {
			// 1ピン目
			targetPos = positionList[0];
			// With the head pin standing the aim sits 0.085 beside it: toward +x when index 1
			// stands and index 2 is down, otherwise toward −x.
			if (IsFallPin(2) && !IsFallPin(1)) {
				targetPos.x += 0.085f;
			} else {
				targetPos.x -= 0.085f;
			}
		}
		// 左肩
		else if (lCnt > rCnt || (lCnt == rCnt && lFirstFrame < rFirstFrame)) {
			// This branch runs only when at least one of indices 1, 3, 6 and 7 stands, so midCnt
			// is at least 1 here.
			if (!IsFallPin(1)) {
				midTargetPos += positionList[1];
				midCnt++;
			}
			if (!IsFallPin(3)) {
				midTargetPos += positionList[3];
				midCnt++;
			}
			if (!IsFallPin(4)) {
				midTargetPos += positionList[4];
				midCnt++;
			}
			if (!IsFallPin(6)) {
				midTargetPos += positionList[6];
				midCnt++;
			}
			if (!IsFallPin(7)) {
				midTargetPos += positionList[7];
				midCnt++;
			}
			// 両フレームが残っているなら、1ピン目を標準としてターゲットマーカーを提供する方がうまく行く
			if (IsFallPin(1) == false && IsFallPin(7) == false) {
				// When both pins of the 1/7 column stand, the aim is index 1's position rather
				// than the average.
				targetPos = positionList[1];
			} else {
				targetPos = midTargetPos / midCnt;
			}
			// スプリットの場合の調整
			if (hardFlag) {
				if (IsSplit() && !joint17 && !bodyFlag3 && bodyFlag6 && IsFallPin(0) && !IsFallPin(4) && rCnt==0) {
					// positionList[4].x is 0, so x becomes −0.11475 while y and z keep the
					// averaged values.
					targetPos.x = positionList[4].x - 0.11475f;
				}
				// さらにスプリット対策
				// 中央が倒れている時、狙ってる負荷中央に近い方に、少しスライドさせる
				else if (IsSplit() && !leftFlag ) {
					if (rCnt!=0 && lFirstFrame<=rFirstFrame) {
						// Nudges the aim 0.0765 toward +x when the other side still has pins and
						// this side's frontmost standing row is at or ahead of it.
						targetPos.x += (0.0765f);
					}
				}
			}
		}
		// 右肩
		else {
			if (!IsFallPin(2)) {
				midTargetPos += positionList[2];
				midCnt++;
			}
			if (!IsFallPin(4)) {
				midTargetPos += positionList[4];
				midCnt++;
			}
			if (!IsFallPin(5)) {
				midTargetPos += positionList[5];
				midCnt++;
			}
			if (!IsFallPin(8)) {
				midTargetPos += positionList[8];
				midCnt++;
			}
			if (!IsFallPin(9)) {
				midTargetPos += positionList[9];
				midCnt++;
			}
			// 両フレームが残っているなら、1ピン目を標準としてターゲットマーカーを提供する方がうまく行く
			if (IsFallPin(2) == false && IsFallPin(8) == false) {
				targetPos = positionList[2];
			} else {
				// Mirrors the left branch for indices 2, 4, 5, 8 and 9.
				targetPos = midTargetPos / midCnt;
			}
			// スプリットの場合の調整
			if (hardFlag) {
				if (IsSplit() && !joint28 && !bodyFlag5 && bodyFlag9 && IsFallPin(0) && !IsFallPin(4) && lCnt==0) {
					targetPos.x = positionList[4].x + 0.11475f;
				}
				// さらにスプリット対策
				// 中央が倒れている時、狙ってる負荷中央に近い方に、少しスライドさせる
				else if (IsSplit() && !rightFlag) {
					if (lCnt!=0 && rFirstFrame<=lFirstFrame) {
						// Mirrors the left nudge, 0.0765 toward −x.
						targetPos.x -= (0.0765f);
					}
				}
			}
		}
		
		// ワールド座標系に変換
		targetPos = this.transform.TransformPoint(targetPos);
		
		return targetPos;
	}
}
