/*
 * Records one frame's throws. AddPoint stores each throw's pins in the slot indexed by count.
 * AddPoint never changes count, so the caller must advance it between throws and use throwed to
 * see when the frame ends. The Is... methods then read the stored pins, and IsFinalStrike and
 * IsFinalSpare call each other to judge each of a final frame's up to three balls.
 */
using UnityEngine;

/**
 * フレーム情報.
 */
public class FrameScore
{
	public int count; 								///< 投げた回数.
	public int[] fall = new int[3]; 				///< 落とした数.
	public bool[] split = new bool[3]; 				///< スプリット.
	public bool throwed; 							///< 投げ終わり.
	
	public int fallPinkPins;						///< 落とした桃ピン.
	public int fallGoldPins;						///< 落とした金ピン.
	public int[] fallPin = new int[3]; 				///< 落ちたピン本数分.
	
	public bool fixedFlag; 							///< 確定フラグ.
	public int frameFall = -1; 						///< フレーム倒した本数.
	public int framePoint = -1; 					///< フレームスコア.

	public bool final; 								///< 最終フレームかどうか.

	/**
	 * ストライクかどうか.
	 */
	public bool IsStrike()
	{
		if(this.count == 0 && fall[0] == 10)
		{
			return true;
		}

		return false;
	}

	/**
	 * 最終フレームストライクかどうか.
	 */
	public bool IsFinalStrike(int index)
	{
		if(index < 0 || index >= fall.Length)
		{
			return false;
		}

		if(fall[index] != 10) return false;

		if(index == 0) return true;

		// After a strike or a spare the rack is fresh, so a ten counts as a strike. For example,
		// fall {10,10,10} gives true at every index.
		if(IsFinalStrike(index - 1)) return true;
		else if(IsFinalSpare(index - 1)) return true;
	
		return false;
	}

	/**
	 * スペアかどうか.
	 */
	public bool IsSpare()
	{
		if(this.count == 1 && fall[0] + fall[1] == 10)
		{
			return true;
		}
		
		return false;
	}

	/**
	 * 最終フレームスペアかどうか.
	 */
	public bool IsFinalSpare(int index)
	{
		if(index < 0 || index >= fall.Length)
		{
			return false;
		}

		// 0投目はスペアにならない.
		if(index <= 0) return false;

		// 最終フレーム１つ前がストライクならスペア計算に使わない.
		if(IsFinalStrike(index - 1)) return false;

		// For fall {10,3,7}, index 2 passes because throw 1 is not a strike and 3+7 is 10. Index 1
		// fails at the strike check above.
		if(fall[index] + fall[index - 1] == 10) return true;

		return false;
	}
	
	/**
	 * 最初に投げたかどうか.
	 */
	public bool IsFirstThrowed()
	{
		// Counts the throw just finished, then reports whether it was the first ball on a fresh
		// rack. For example, in a final frame a strike followed by one more ball gives count 2,
		// which is true.
		int count = this.count;
		if(throwed)
		{
			count += 1;
		}

		if(count == 1)
		{
			return true;
		}else
		if(final)
		{
			if(count == 2 && fall[0] == 10)
			{
				return true;
			}else
			if(count == 3 && fall[0] != 10 && fall[0] + fall[1] == 10)
			{
				return true;
			}else
			if(count == 3 && fall[0] == 10 && fall[1] == 10)
			{
				return true;
			}
		}

		return false;
	}

	/**
	 * 投げた回数取得.
	 */
	public int GetThrowCount()
	{
		int count = this.count;
		if(throwed)
		{
			count += 1;
		}

		return count;
	}

	/**
	 * 落とした数加算.
	 */
	public void AddPoint(int point, int pinkPins, int goldPins, int fallFlag, bool splitFlag, ref bool resetPins)
	{
		resetPins = false;

		split[count] = false;

		fallPin[count] = fallFlag;
		fallPinkPins += pinkPins;
		fallGoldPins += goldPins;

		if(!final)
		{
			switch(this.count)
			{
			case 0:
				fall[0] = point;
				split[0] = splitFlag;
				//0投目で全部倒したときは終了フラグをたてる.
				if(point == 10)
				{
					throwed = true;
				}
				break;
			case 1:
				// point arrives as the frame's running total, so the first ball is subtracted. For
				// example, 7 and then a total of 9 stores 2.
				point -= fall[0];
				fall[1] = point;
				throwed = true;
				break;
			}
		}else
		{
			switch(this.count)
			{
			case 0:
				fall[0] = point;
				split[0] = splitFlag;
				if(fall[0] == 10)
				{
					resetPins = true;
				}
				break;
			case 1:
				if(fall[0] != 10)
				{
					point -= fall[0];
				}
				fall[1] = point;
				if(fall[1] == 10)
				{
					// 2投目で全て倒したとき.
					resetPins = true;
				}else
				if(fall[0] == 10 && fall[1] != 10)
				{
					// 1投目で全て倒して、2投目は全て倒せなかったとき.
					split[1] = splitFlag;
				}else
				if(fall[0] != 10 && fall[0] + fall[1] == 10)
				{
					// スペア.
					resetPins = true;
				}else
				{
					// それ以外は3投目は無いのでここで終了.
					throwed = true;
				}
				break;
			case 2:
				// Pins stay up only after a strike followed by a non-strike, so only then is the
				// second ball subtracted. For example, 10, 4, then a total of 9 stores 5.
				if(fall[0] == 10 && fall[1] != 10)
				{
					point -= fall[1];
				}
				fall[2] = point;
				
				throwed = true;
				break;
			}
		}

	}
}
