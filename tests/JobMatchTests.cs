using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobMatchTests : GameTest
{
	static readonly int[] All = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

	public JobMatchTests()
	{
		scenes["GameMatch"] = () => BuildMatchScene().transform.parent.gameObject.AddComponent<GameMatch>();
	}

	/// <summary>
	/// A match as the stage select starts it (ai: who is an AI, by player): the picked models wait under
	/// "/Transfer Objects/Players", where the character pick leaves them; GameMatch loads, and a tap ends
	/// the stage introduction.
	/// </summary>
	GameScript StartMatch(bool angry, params bool[] ai)
	{
		MatchInfo info = GlobalScript.Instance.matchInfo;
		info.Reset(true);
		info.playerNumber = ai.Length;
		GlobalScript.Instance.IsReplay = false;

		GameObject model = Prefab("Player 0", typeof(PlayerScript), typeof(Animation), typeof(AudioSource));
		Make("Skl_R_hand", Make("Skl_waist", Make("Skl_root", model)));
		GameObject transfer = Make("Transfer Objects");
		GameObject players = Make("Players", transfer);
		UnityEngine.Object.DontDestroyOnLoad(transfer);
		for(int i = 0; i < ai.Length; i++) {
			info.playerAI[i] = ai[i];
			info.playerAnger[i] = angry;
			GameObject player = (GameObject)UnityEngine.Object.Instantiate(model);
			player.name = "Player" + i;
			player.transform.parent = players.transform;
		}

		Application.LoadLevel("GameMatch");
		Steps(2);
		Tap();
		return GameObject.Find("MatchMaker").GetComponent<GameScript>();
	}

	static PlayerInfo Player(GameScript game, int index)
	{
		return (PlayerInfo)game.playersInfo[index];
	}

	static bool Aiming(PlayerInfo player)
	{
		return player.state == PlayerInfo.State.InputThrow && player.inputThrow.state == InputThrowScript.State.Position;
	}

	/// <summary>Waits run at 10 frames a second (the game counts its waits in deltaTime).</summary>
	static void Wait(int tenths)
	{
		for(int i = 0; i < tenths; i++) {
			EngineHost.Step(0.1f);
		}
	}

	static GameObject Pin(int index)
	{
		return GameObject.Find("Pins/pin" + (index + 1).ToString("D2"));
	}

	/// <summary>A hit as the engine gives it: the pin gets its push, then both sides hear of the contact.</summary>
	static void Knock(int index, GameObject by)
	{
		GameObject pin = Pin(index);
		pin.rigidbody.velocity = new Vector3(0f, 0f, -1f);
		pin.SendMessage("OnCollisionEnter", new Collision(by.collider, pin.rigidbody.velocity));
		by.SendMessage("OnCollisionEnter", new Collision(pin.collider, pin.rigidbody.velocity));
	}

	/// <summary>Taps in the position, stops the power gauge after 25 frames, then the spin gauge.</summary>
	static void Aim()
	{
		Tap();
		Steps(25);
		Tap();
		Steps(10);
		Tap();
	}

	/// <summary>
	/// The throw animation's event releases the ball; it passes the replay area, hits the pins and drops
	/// into the goal.
	/// </summary>
	static void Release(PlayerInfo player, params int[] pins)
	{
		StepUntil(() => player.state == PlayerInfo.State.PlayerThrowAnimation);
		player.playerObject.SendMessage("ThrowNow");
		Steps(1);
		GameObject ball = player.ballObject;
		ball.SendMessage("OnTriggerEnter", GameObject.Find("ReplayArea_collision").collider);
		foreach(int pin in pins) {
			Knock(pin, ball);
		}
		ball.SendMessage("OnTriggerEnter", GameObject.Find("Goal_collision").collider);
	}

	[Fact]
	public void OnePlayerBowlsTenFramesFromTheFirstInputToTheResult()
	{
		PlayerInfo player = Player(StartMatch(false, false), 0);
		InputThrowScript input = player.inputThrow;
		Score score = player.score;
		StepUntil(() => Aiming(player));

		// The axis moves the player 0.005 a frame.
		float x = player.playerObject.transform.localPosition.x;
		EngineHost.SetAxis("Horizontal", 1f);
		Steps(10);
		EngineHost.SetAxis("Horizontal", 0f);
		Steps(1);
		Assert.Equal(x - 0.05f, player.playerObject.transform.localPosition.x, 4);

		// The power gauge fills at 2 a second from empty until the tap (24 frames: 0.8); the spin
		// gauge keeps the value it was stopped at; the ball waits in the hand for the throw event.
		Aim();
		Assert.Equal(0.8f, input.powerValue, 4);
		float spin = input.accuracyValue;
		Steps(10);
		Assert.Equal(spin, input.accuracyValue);
		Assert.InRange(spin, -0.25f, 0.25f);
		Assert.Equal(PlayerInfo.State.PlayerThrowAnimation, player.state);
		Assert.True(player.ballObject.rigidbody.isKinematic);

		Release(player, 0, 1, 2, 3, 4, 5);
		Assert.True(player.ballObject.rigidbody.velocity.z < -1f);
		// A flying pin topples pin 7 a second after the goal: the count waits for it to settle.
		Wait(10);
		Knock(6, Pin(3));
		Wait(25);
		Assert.Equal(0, score.framesScore[0].GetThrowCount());
		Wait(7);
		Assert.Equal(7, score.framesScore[0].fall[0]);
		StepUntil(() => Aiming(player));

		// 7 and 2, eight strikes, then 7 and a spare in the final frame and its bonus ball.
		List<int[]> balls = new List<int[]> { new[] { 7, 8 } };
		balls.AddRange(Enumerable.Repeat(All, 8));
		balls.Add(new[] { 0, 1, 2, 3, 4, 5, 6 });
		balls.Add(new[] { 7, 8, 9 });
		balls.Add(All);
		foreach(int[] pins in balls) {
			Aim();
			Release(player, pins);
			StepUntil(() => Aiming(player) || loaded.Contains("GameResult"));
		}

		Assert.Equal("GameResult", loaded.Last());
		Score result = GlobalScript.Instance.matchInfo.resultScores[0];
		Assert.Equal(new[] { 9, 39, 69, 99, 129, 159, 189, 216, 236, 256 }, result.framesScore.Select(f => f.framePoint));
		Assert.Equal(new[] { 7, 3, 10 }, result.framesScore[9].fall);
		Assert.Equal(256, result.totalPoint);
		Assert.NotNull(GameObject.Find("/Transfer Objects/Players").transform.FindChild("Player0"));
		AssertNoErrors();
	}

	[Fact]
	public void AnAngryAIThrowsAtFullPowerWithoutSpinStraightAtThePocket()
	{
		PlayerInfo ai = Player(StartMatch(true, true), 0);

		StepUntil(() => ai.state == PlayerInfo.State.PlayerThrowAnimation);
		Assert.Equal(1f, ai.inputThrow.powerValue);
		Assert.Equal(0f, ai.inputThrow.accuracyValue);
		ai.playerObject.SendMessage("ThrowNow");
		Steps(1);

		// The ball's line crosses the head pin's row at the pocket, 0.085 beside the head pin.
		Vector3 pocket = GameObject.Find("Pins").transform.TransformPoint(new Vector3(-0.085f, 0f, 0f));
		Vector3 from = ai.ballObject.transform.position;
		Vector3 velocity = ai.ballObject.rigidbody.velocity;
		Assert.Equal(PlayerInfo.State.Throw, ai.state);
		Assert.Equal(pocket.x, from.x + velocity.x * (pocket.z - from.z) / velocity.z, 3);
		AssertNoErrors();
	}

	[Fact]
	public void ABallSpunLeftOnABlockIsPushedSidewaysOnlyUpToTheCap()
	{
		PlayerInfo human = Player(StartMatch(false, false), 0);
		StepUntil(() => Aiming(human));
		Aim();
		StepUntil(() => human.state == PlayerInfo.State.PlayerThrowAnimation);
		human.inputThrow.accuracyValue = -0.25f;	// the spin gauge stopped at its far end
		human.playerObject.SendMessage("ThrowNow");
		Steps(1);

		Collider block = Make<BoxCollider>("Spin_collision");
		for(int i = 0; i < 240; i++) {
			human.ballObject.SendMessage("OnTriggerStay", block);
			EngineHost.Step();
		}
		Assert.InRange(human.ballObject.rigidbody.velocity.x, -1.1f, -1f);
		AssertNoErrors();
	}

	[Fact]
	public void PlayersTakeTurnsAFrameEach()
	{
		GameScript game = StartMatch(false, false, true);
		PlayerInfo human = Player(game, 0), ai = Player(game, 1);
		StepUntil(() => Aiming(human));
		Aim();
		Release(human, All);

		// The strike ends the frame: the AI's turn, throwing on its own; its gutter and one pin hand back.
		StepUntil(() => ai.state == PlayerInfo.State.PlayerThrowAnimation);
		Assert.Equal(1, game.currentPlayerIndex);
		Assert.False(human.playerObject.activeSelf);
		Release(ai);
		StepUntil(() => ai.state == PlayerInfo.State.PlayerThrowAnimation);
		Release(ai, 4);
		StepUntil(() => Aiming(human));
		Assert.Equal(0, game.currentPlayerIndex);
		Assert.False(ai.playerObject.activeSelf);
		Assert.Equal(new[] { 0, 1, 0 }, ai.score.framesScore[0].fall);
		Assert.Equal(new[] { 1, 1 }, new[] { human.score.currentFrame, ai.score.currentFrame });
		AssertNoErrors();
	}
}
