/*
 * Each test starts a round with one toy through the GameTests helpers (imported with using static)
 * and checks that toy's effect on the scene: time scale, gravity, velocity, rotation, sprite and
 * animation. SpeedRatio compares the toy's body speed before and after one command, so a toy's
 * slow-down reads as a plain ratio.
 */
using System;
using UnityEngine;
using Xunit;
using static GameTests;

// Each toy's own behaviour, in a round started from the menu.
public class ToyTests {
	// The toy's speed after the command over its speed before it.
	static float SpeedRatio(Game game, Toy toy, string command) {
		float before = toy.GetComponent<Rigidbody2D>().velocity.magnitude;
		game.Run(command);
		// A toy at rest before the command gives Infinity or NaN here, since the division is in
		// floats.
		return toy.GetComponent<Rigidbody2D>().velocity.magnitude / before;
	}

	[Fact]
	public void BallringRunsAtSliderSpeedUntilItIsGone() {
		var game = Start();
		StartRound(game, 0);
		// The round with toy 0 runs five times faster and keeps the walls in place.
		Assert.Equal(5, Time.timeScale);
		Assert.False(Wall.canMove);
		game.Run("tap");
		// After the round ends, the time scale is back to 1.
		game.Run("wait 71");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void BasketballSpinsFast() {
		var toy = StartRound(Start(), 1);
		// Only the size of the spin is bounded; its sign can be either way.
		Assert.InRange(Mathf.Abs(toy.rotateSpeed), 220, 319);
	}

	[Fact]
	public void BeachballAnimatesAndSlowsAfterTap() {
		var game = Start();
		var toy = StartRound(game, 2);
		game.Run("wait 0.5");
		game.Run("tap");
		// 0.6 seconds after the tap the speed is 0.8 of what it was.
		Assert.Equal(0.8f, SpeedRatio(game, toy, "wait 0.6"), 3);
		Assert.True(toy.GetComponent<Animation>().isPlaying);
	}

	[Fact]
	public void BirdHalvesSpeedOneSecondAfterTap() {
		var game = Start();
		var toy = StartRound(game, 3);
		game.Run("wait 0.5");
		game.Run("tap");
		// Up to 0.9 seconds after the tap the speed is unchanged; by 2.1 seconds it is halved.
		Assert.Equal(1, SpeedRatio(game, toy, "wait 0.9"), 3);
		Assert.Equal(0.5f, SpeedRatio(game, toy, "wait 1.2"), 3);
	}

	[Fact]
	public void ButtonTurnsGravityForTwoSeconds() {
		var game = Start();
		StartRound(game, 4);
		Assert.Equal(Vector2.zero, Physics2D.gravity);
		game.Run("wait 0.5");
		game.Run("tap");
		// The gravity's sign can be either way, so only its size is checked.
		Assert.Equal(9.81f, Mathf.Abs(Physics2D.gravity.y), 3);
		game.Run("wait 2.1");
		Assert.Equal(Vector2.zero, Physics2D.gravity);
	}

	[Fact]
	public void FishSplitsIntoNineAndComesBackCracked() {
		var game = Start();
		var toy = StartRound(game, 5);
		Assert.Contains("pieces=9", Taps(game, 3));
		Assert.False(toy.GetComponent<SpriteRenderer>().enabled);
		// Nine pieces of 250 give 2250.
		for (int i = 0; i < 9; i++) game.Run("piece");
		Assert.Contains("score=2250", game.Status());
		Assert.True(toy.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal("CrackedFish", toy.GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void LaserMovesAndTeleportsOnTap() {
		var game = Start();
		var toy = StartRound(game, 6);
		game.Run("wait 2");
		// The laser is at rest, yet it has moved away from the centre.
		Assert.Equal(Vector2.zero, toy.GetComponent<Rigidbody2D>().velocity);
		Assert.NotEqual(Vector3.zero, toy.transform.position);
		// Teleports land anywhere within the walls' bounds, so one of three lands more than a unit out.
		float farthest = 0;
		foreach (var before in new[] { "wait 0", "wait 0.5", "wait 2.1" }) {
			game.Run(before);
			// The sprite is hidden only half a second after the previous tap; right after the
			// start and 2.1 seconds after a tap it is shown.
			Assert.Equal(before != "wait 0.5", toy.GetComponent<SpriteRenderer>().enabled);
			game.Run("tap");
			farthest = Math.Max(farthest, Math.Max(Math.Abs(toy.transform.position.x), Math.Abs(toy.transform.position.y)));
		}
		Assert.InRange(farthest, 1, 12.5f);
	}
}
