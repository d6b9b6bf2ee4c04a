/*
 * Holds a count and an unlocked flag for each Reward and persists both in PlayerPrefs. Check
 * unlocks every still-locked reward whose count has reached its threshold, asks GlobalObjects to
 * show it, and then saves everything. Check never changes the counts. Load and DataClear restore
 * or reset the in-memory arrays from the stored keys.
 */
using UnityEngine;

public class StarReward{
	public enum Reward {
		Double,
		Turkey,
		Over100,
		Over150,
		Over200,
		Over250,
		PerfectGame,
		MissionOver1,
		MissionOver3,
		MissionOver5,
		MissionOver10,
		MissionOver20,
		MissionOver30,
		MissionAllOver,
		GetCharactor1,
		GetCharactor2,
		PointOver10000,
		SplitMaid,
		BabySplit,
		SleeperMake,
		DimeStore,
		ChristmasTree,
		BigFour,
		Cincinnati,
		BigFive,
		Lily,
		GrandmasTeeth,
		Trapezoid,
		SnakeEye,
		DutchMan,
		Max
	}
	
	/// <summary>
	/// カウンター用のクラス
	/// </summary>
	public class Counter {
		/// <summary>
		/// 31 slots, one per enum value including Max, indexed by the value's int; adding a Reward
		/// member requires larger arrays.
		/// </summary>
		public bool[] flag	= new bool[31];
		public int[] count	= new int[31];
	}
	
	// StarReward クラスのメンバ定義
	public Counter counter = new Counter();

	public StarReward(){
	}
	
	public void Check(){
		System.Array rewards = System.Enum.GetValues (typeof(Reward));
		foreach(Reward key in rewards){
			int rewardValue = (int) key;
			// Unlocked rewards are skipped, so each one is announced at most once.
			if( !counter.flag[rewardValue] ){
				int count = counter.count[rewardValue];
				bool unlock = false;
				switch (key){
					default:
						Debug.LogError("!!! Not enough Reward !!!");
						break;
					case Reward.Double:
					case Reward.Turkey:
					case Reward.Over100:
					case Reward.Over150:
					case Reward.Over200:
					case Reward.Over250:
					case Reward.PerfectGame:
					case Reward.MissionOver1:
					case Reward.GetCharactor1:
					case Reward.SplitMaid:
					case Reward.BabySplit:
					case Reward.SleeperMake:
					case Reward.DimeStore:
					case Reward.ChristmasTree:
					case Reward.BigFour:
					case Reward.Cincinnati:
					case Reward.BigFive:
					case Reward.Lily:
					case Reward.GrandmasTeeth:
					case Reward.Trapezoid:
					case Reward.SnakeEye:
					case Reward.DutchMan:
						// Most rewards need a count of 1. The cases below use their own
						// thresholds, such as 3 for MissionOver3 and 32 for MissionAllOver.
						if(count >= 1){
							unlock	= true;
						}
						break;
					case Reward.GetCharactor2:
						if(count >= 2){
							unlock	= true;
						}
						break;
					case Reward.PointOver10000:
						if(count >= 10000){
							unlock	= true;
						}
						break;
					case Reward.MissionOver3:
						if(count >= 3){
							unlock	= true;
						}
						break;
					case Reward.MissionOver5:
						if(count >= 5){
							unlock	= true;
						}
						break;
					case Reward.MissionOver10:
						if(count >= 10){
							unlock	= true;
						}
						break;
					case Reward.MissionOver20:
						if(count >= 20){
							unlock	= true;
						}
						break;
					case Reward.MissionOver30:
						if(count >= 30){
							unlock	= true;
						}
						break;
					case Reward.MissionAllOver:
						if(count >= 32){
							unlock	= true;
						}
						break;
					// Max is visited by the loop but never unlocks.
					case Reward.Max:
						break;
				}
				if(unlock){
					Debug.Log("REWARD UNLOCK : " + key);
					counter.flag[rewardValue]	= true;
					// The flag is set even when GlobalObjects is not loaded, and in that case the
					// notice is not shown later.
					GlobalObjects global = SceneFlow.GetGlobalObjects();
					if(global != null){
						global.ShowStarReward(key.ToString());
					}
				}
			}
		}
		// Saves on every call, even when nothing was unlocked; PlayerPrefs.Save then writes the
		// values to disk.
		Save();
		PlayerPrefs.Save();
	}
	
	public void DebugView(){
		Debug.Log("REWARD VIEW");
		System.Array rewards = System.Enum.GetValues (typeof(Reward));
		foreach(Reward key in rewards){
			Debug.Log(key.ToString() + " : " + counter.count[(int) key]);
		}
	}
	
	public void DataClear(){
		System.Array rewards = System.Enum.GetValues (typeof(Reward));
		foreach(Reward key in rewards){
			PlayerPrefs.DeleteKey(key.ToString() + "Flag");
			PlayerPrefs.DeleteKey(key.ToString());
		}
		PlayerPrefs.Save();
		// Reloading after the keys are deleted resets every flag to false and every count to 0
		// through Load's defaults.
		Load();
	}
	
	public void Save(){
		System.Array rewards = System.Enum.GetValues (typeof(Reward));
		foreach(Reward key in rewards){
			// The count is stored under the enum name, and the flag under the name plus "Flag" as
			// 1 or 0, e.g. "TurkeyFlag". This method does not flush, so its callers call
			// PlayerPrefs.Save.
			PlayerPrefs.SetInt(key.ToString() + "Flag", (counter.flag[(int) key])?1:0);
			PlayerPrefs.SetInt(key.ToString(), counter.count[(int) key]);
		}
	}
	
	public void Load(){
		System.Array rewards = System.Enum.GetValues (typeof(Reward));
		foreach(Reward key in rewards){
			// Missing keys read as 0, so with no stored data every reward starts locked with a
			// count of zero.
			counter.flag[(int) key]	= (PlayerPrefs.GetInt(key.ToString() + "Flag", 0) != 0)?true:false;
			counter.count[(int) key]	= PlayerPrefs.GetInt(key.ToString(), 0);
		}
	}
}
