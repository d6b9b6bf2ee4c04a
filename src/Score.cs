using UnityEngine;

/**
 * 一人分のスコア.
 */
public class Score
{
	/// <summary>
	/// Names of the leaves after a rack's first ball; the pins of each are in namedLeaves.
	/// </summary>
	public enum NamedPins
	{
		None,
		BabySplit,
		Sleeper,
		DimeStore,
		ChristmasTree,
		BigFour,
		Cincinnati,
		BigFive,
		Lily,
		GrandmasTeeth,
		Trapezoid,
		SnakeEye,
	}

	public FrameScore[] framesScore;		///< フレーム情報.
	public int currentFrame;				///< 現在のフレーム.
	public int lastFrameNumber;				///< フレーム数.
	public bool endScore;					///< 最後のフレームが終わった.
	public int totalPoint;					///< 合計点.

	public int totalStrikePins;				///< ストライク点.
	public int totalSparePins;				///< スペア点.
	public int totalSplitPins;				///< スプリットメイド点.
	public int totalPinkPins;				///< 倒した桃ピン.
	public int totalGoldPins;				///< 倒した金ピン.

	public int currentPinkPins = 1;			///< 新しいラックに置く桃ピンの数.
	public bool useReward;					///< スター報酬のカウンターを上げるか.

	private bool frameEnd;					///< 直前のNextでフレームが終わった.
	private int strikeCount;				///< 連続ストライク数.

	/// <summary>
	/// Standing pins (pin numbers) of each named leave, indexed by NamedPins. Pin n is bit n - 1
	/// of FrameScore.fallPin: PinsScript lists the head pin first, then each row from the
	/// bowler's left (+x), so list index i is pin i + 1.
	/// Trapezoid is taken as 4-6-7-8-9-10 (4-6-7-10 is the Big Four).
	/// </summary>
	private static readonly int[][] namedLeaves =
	{
		new int[] { },
		new int[] { Pins(2, 7), Pins(3, 10) },							// BabySplit
		new int[] { Pins(2, 8), Pins(3, 9), Pins(1, 5) },				// Sleeper
		new int[] { Pins(5, 7), Pins(5, 10) },							// DimeStore
		new int[] { Pins(3, 7, 10), Pins(2, 7, 10) },					// ChristmasTree
		new int[] { Pins(4, 6, 7, 10) },								// BigFour
		new int[] { Pins(8, 10), Pins(7, 9) },							// Cincinnati
		new int[] { Pins(4, 6, 7, 8, 10), Pins(4, 6, 7, 9, 10) },		// BigFive
		new int[] { Pins(5, 7, 10) },									// Lily
		new int[] { Pins(4, 7, 9, 10), Pins(6, 7, 8, 10) },				// GrandmasTeeth
		new int[] { Pins(4, 6, 7, 8, 9, 10) },							// Trapezoid
		new int[] { Pins(7, 10) },										// SnakeEye
	};

	public Score()
	{
		// Always MaxFrameNumber frames. Those at or past lastFrameNumber are never scored and keep
		// framePoint -1.
		framesScore = new FrameScore[ConstantValues.MaxFrameNumber];
		for (int i = 0; i < framesScore.Length; ++i)
		{
			framesScore[i] = new FrameScore();
		}
		SetLastFrameNumber(ConstantValues.MaxFrameNumber, true);
	}

	/**
	 * フレーム数と、最後のフレームを最終フレーム(3投まで)にするか.
	 */
	public void SetLastFrameNumber(int frames, bool lastFrameEnable)
	{
		// frames must be 1..MaxFrameNumber, since AddPoint reads framesScore[lastFrameNumber - 1].
		lastFrameNumber = frames;
		for (int i = 0; i < framesScore.Length; ++i)
		{
			// With lastFrameEnable false no frame is final. A strike or spare in the last frame
			// then gets no bonus, as no later frame is counted.
			framesScore[i].final = (lastFrameEnable && i == frames - 1);
		}
	}

	/**
	 * 倒した数を加算(pointはラックで倒れている本数).
	 */
	public void AddPoint(int point, int pinkPins, int goldPins, int fallFlag, bool splitFlag, ref bool resetPins)
	{
		FrameScore frame = framesScore[currentFrame];
		frame.AddPoint(point, pinkPins, goldPins, fallFlag, splitFlag, ref resetPins);
		// フレームが終わっていなければ次の投球へ
		if (!frame.throwed)
		{
			frame.count++;
		}

		totalPinkPins += pinkPins;
		totalGoldPins += goldPins;

		// All ten down on a fresh rack is a strike, on its second ball a spare.
		if (point == 10 && frame.IsFirstThrowed())
		{
			totalStrikePins += ConstantValues.Score.StrikePoint;
			strikeCount++;
		}
		else
		{
			if (point == 10)
			{
				totalSparePins += ConstantValues.Score.SparePoint;
				if (IsSplited())
				{
					// A spare made from a split adds 100 on top of SparePoint.
					totalSplitPins += 100;
				}
			}
			// Any ball that is not a strike, a spare included, ends the run.
			strikeCount = 0;
		}

		// Comes before the rewards, which read totalPoint.
		UpdatePoints();

		if (useReward)
		{
			int[] count = GlobalScript.Instance.starReward.counter.count;
			// Counts are exact: four strikes in a row give one Double and one Turkey, no more.
			if (strikeCount == 2)
			{
				count[(int)StarReward.Reward.Double] += 1;
			}
			if (strikeCount == 3)
			{
				count[(int)StarReward.Reward.Turkey] += 1;
			}
			// ゲーム終了時の点数
			if (framesScore[lastFrameNumber - 1].throwed)
			{
				if (totalPoint >= 100)
				{
					count[(int)StarReward.Reward.Over100] += 1;
				}
				if (totalPoint >= 150)
				{
					count[(int)StarReward.Reward.Over150] += 1;
				}
				if (totalPoint >= 200)
				{
					count[(int)StarReward.Reward.Over200] += 1;
				}
				if (totalPoint >= 250)
				{
					count[(int)StarReward.Reward.Over250] += 1;
				}
				if (totalPoint >= 300)
				{
					count[(int)StarReward.Reward.PerfectGame] += 1;
				}
			}
		}
	}

	/**
	 * 次の投球へ。フレームを投げ終わっていれば次のフレームへ.
	 */
	public void Next()
	{
		// Call after AddPoint for the same ball. Once endScore is set, currentFrame is past the
		// last frame and must not be read through IsThrowed and the like.
		frameEnd = framesScore[currentFrame].throwed;
		if (frameEnd)
		{
			currentFrame++;
			if (currentFrame >= lastFrameNumber)
			{
				endScore = true;
			}
		}
	}

	/**
	 * 直前のNextでフレームが終わったか.
	 */
	public bool IsFrameEnd()
	{
		return frameEnd;
	}

	/**
	 * 現在のフレームを投げ終わったか.
	 */
	public bool IsThrowed()
	{
		return framesScore[currentFrame].throwed;
	}

	/**
	 * 今の投球がラックの1投目か.
	 */
	public bool IsFirstThrowed()
	{
		return framesScore[currentFrame].IsFirstThrowed();
	}

	/**
	 * 今の投球がラックの2投目で、1投目がスプリットだったか.
	 */
	public bool IsSplited()
	{
		FrameScore frame = framesScore[currentFrame];
		// 2投目なら、そのラックの1投目のスプリット
		int index = frame.GetThrowCount() - 2;
		return !frame.IsFirstThrowed() && index >= 0 && frame.split[index];
	}

	/**
	 * ラックの1投目の後に残ったピンの名前.
	 */
	public NamedPins GetNamedFallFlag()
	{
		FrameScore frame = framesScore[currentFrame];
		int index = frame.GetThrowCount() - 1;
		if (index < 0)
		{
			return NamedPins.None;
		}
		// 2投目ならそのラックの1投目
		if (!frame.IsFirstThrowed())
		{
			// On the second ball, name the leave of the first.
			index--;
		}
		// Standing pins fill the low 10 bits: with 7-10 up, fallPin is 0x1BF and standing is
		// 0x240.
		int standing = ~frame.fallPin[index] & 0x3ff;
		for (int i = 0; i < namedLeaves.Length; ++i)
		{
			foreach (int pins in namedLeaves[i])
			{
				// Exact match only: 7-10 with any other pin up is not SnakeEye.
				if (pins == standing)
				{
					return (NamedPins)i;
				}
			}
		}
		return NamedPins.None;
	}

	/**
	 * ここまでの全フレームがストライクとスペアの交互か(ダッチマン).
	 */
	public bool IsNowDutchMan()
	{
		// Frames not yet thrown end the check, so with none thrown this is true.
		bool preStrike = false;
		for (int i = 0; i < lastFrameNumber; ++i)
		{
			FrameScore frame = framesScore[i];
			if (!frame.throwed)
			{
				break;
			}
			bool strike;
			if (!frame.final)
			{
				if (frame.IsStrike())
				{
					strike = true;
				}
				else if (frame.IsSpare())
				{
					strike = false;
				}
				else
				{
					return false;
				}
			}
			else
			{
				// 最終フレームはストライクの後スペア、またはスペアの後ストライク
				if (frame.IsFinalStrike(0) && frame.IsFinalSpare(2))
				{
					strike = true;
				}
				else if (frame.IsFinalSpare(1) && frame.IsFinalStrike(2))
				{
					strike = false;
				}
				else
				{
					return false;
				}
			}
			if (i > 0 && strike == preStrike)
			{
				return false;
			}
			preStrike = strike;
		}
		return true;
	}

	/**
	 * 各フレームの累計点と合計点(10ピンのルール).
	 */
	void UpdatePoints()
	{
		int total = 0;
		// Once a frame is undecided, every later one is -1 too. framePoints stay cumulative, and
		// totalPoint holds decided frames only.
		bool scored = true;
		for (int i = 0; i < framesScore.Length; ++i)
		{
			int pins = -1;
			if (scored && i < lastFrameNumber)
			{
				pins = GetFramePins(i);
			}
			// 確定していないフレームから先は-1
			scored = (pins >= 0);
			if (scored)
			{
				total += pins;
				framesScore[i].framePoint = total;
			}
			else
			{
				framesScore[i].framePoint = -1;
			}
		}
		totalPoint = total;
	}

	/**
	 * フレームの点(ボーナス込み)。まだ決まらなければ-1.
	 */
	int GetFramePins(int index)
	{
		FrameScore frame = framesScore[index];
		if (!frame.throwed)
		{
			return -1;
		}
		int pins = frame.fall[0] + frame.fall[1] + frame.fall[2];
		if (frame.final)
		{
			return pins;
		}
		// ストライクは次の2投、スペアは次の1投を加える
		int bonusBalls = 0;
		if (frame.IsStrike())
		{
			bonusBalls = 2;
		}
		else if (frame.IsSpare())
		{
			bonusBalls = 1;
		}
		// Bonus balls run across frames: strike, strike, then 7 gives 10 + 10 + 7 = 27 for the
		// first.
		for (int i = index + 1; i < lastFrameNumber && bonusBalls > 0; ++i)
		{
			FrameScore next = framesScore[i];
			int throwCount = next.GetThrowCount();
			for (int j = 0; j < throwCount && bonusBalls > 0; ++j)
			{
				pins += next.fall[j];
				bonusBalls--;
			}
		}
		// Without the final frame's bonus balls, the balls missing once the last frame is thrown
		// never come: the frame counts those it has.
		if (bonusBalls > 0 && !framesScore[lastFrameNumber - 1].throwed)
		{
			return -1;
		}
		return pins;
	}

	static int Pins(params int[] numbers)
	{
		int flag = 0;
		foreach (int number in numbers)
		{
			// Pin n is bit n - 1: Pins(7, 10) = 0x40 | 0x200 = 0x240.
			flag |= 1 << (number - 1);
		}
		return flag;
	}
}
