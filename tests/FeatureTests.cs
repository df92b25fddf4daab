/*
 * Plays the example scene through Game's helpers as a player would, one test per feature. Each
 * test boots with Game.Start, Game.ToGameplay or Game.Play, holds buttons and sticks with
 * Engine.SetInput, and advances time with Engine.Step, Engine.Run or Game.RunUntil. Timing is
 * checked against Game.Times, which reads back the logged time of each sound, trigger, animation
 * or particle line. State is read from components found by name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each feature of the game, through example/'s scene and the inputs a player gives.
/// </summary>
public class FeatureTests
{
	[Fact]
	public void BootHidesCursorAndShowsSplashUntilMenu()
	{
		Cursor.visible = true;
		Game.Start();
		Engine.Step();
		Assert.False(Cursor.visible);
		Assert.NotNull(GameObject.Find("SplashCanvas"));
		Assert.Equal(new[] { 0.02f }, Game.Times("sound", "Logo"));
		// The splash must still be current at 5 s, then give way to the menu and remove
		// SplashCanvas within the next 0.1 s.
		Engine.Run(5.0f);
		Assert.True(Game.In<SplashScreenState>());
		Engine.Run(0.1f);
		Assert.True(Game.In<MainMenuState>());
		Assert.Null(GameObject.Find("SplashCanvas"));
	}

	[Fact]
	public void MenuStepsWaitThenIntroFollowsSecondPress()
	{
		Game.Start();
		Game.RunUntil(Game.In<MainMenuState>, 6);
		float entered = Time.time;
		// A1 stays held from menu entry, so the step-2 trigger at entered + 2.5 s and the intro
		// 1.7 s after the slide-out trigger are set by the menu's own waits, checked to two
		// decimals.
		Engine.SetInput("A1", 1);
		Game.RunUntil(Game.In<IntroState>, 10);
		Assert.Equal(entered + 2.5f, Game.Times("trigger", "MenuCanvas TriggerStep2").Single(), 2);
		Assert.Equal(Game.Times("trigger", "MenuCanvas TriggerSlideOut").Single() + 1.7f, Time.time, 2);
		Assert.Equal(0.1f, Game.Get<AudioSource>("MenuMusic").volume, 3);
		Assert.Single(Game.Times("sound", "PerfectPlan"));
		Assert.Single(Game.Times("sound", "Joysticks"));
	}

	[Fact]
	public void IntroSwapsMusicAndGuardWalksHisWaypointsThroughTheDoors()
	{
		Game.Start();
		Engine.SetInput("A1", 1);
		Game.RunUntil(Game.In<IntroState>, 20);
		float entered = Time.time;
		// 7.1 s covers VoiceB at 7 s; by then the menu music is at 0 and the gameplay music at
		// 0.1.
		Engine.Run(7.1f);
		Assert.Equal(0, Game.Get<AudioSource>("MenuMusic").volume, 3);
		Assert.Equal(0.1f, Game.Get<AudioSource>("GameplayMusic").volume, 3);
		Assert.Equal(entered + 3.5f, Game.Times("sound", "VoiceA").Single(), 2);
		Assert.Equal(entered + 7, Game.Times("sound", "VoiceB").Single(), 2);
		Assert.Equal(2, Game.Times("sound", "DoorOpen").Length);
		Assert.Equal(2, Game.Times("sound", "DoorClose").Length);
		Assert.True(Game.Get<Transform>("Guard").position.z > Game.Get<Transform>("Waypoint3").position.z);
	}

	[Fact]
	public void TruckArrivesAfterGuardKnocksPropsAndSpawnsPlayers()
	{
		Game.Start();
		Engine.SetInput("A1", 1);
		Transform guard = Game.Get<Transform>("Guard");
		Vector3 lastWaypoint = Game.Get<Transform>("Waypoint3").position;
		// Patrol ends on the first frame the guard is within 1 unit of Waypoint3; the truck must
		// start arriving 1.5 s later, give or take 0.05 s.
		Game.RunUntil(() => Vector3.Distance(guard.position, lastWaypoint) < 1, 30);
		float patrolEnd = Time.time;
		Game.RunUntil(Game.In<GameplayState>, 10);
		Assert.InRange(Game.Times("animation", "Truck TruckArrival").Single() - patrolEnd, 1.45f, 1.55f);
		Assert.Single(Game.Times("particles", "Explosion"));
		Assert.Single(Game.Times("sound", "Crash"));
		Assert.Single(Game.Times("animator", "Cage DropCage"));
		Vector3 chair = Game.Get<Transform>("Chair").position;
		Assert.Contains(new[] { "ChairSpot1", "ChairSpot2" }, spot => Vector3.Distance(chair, Game.Get<Transform>(spot).position) < 0.01f);
		Assert.True(Game.Get<TruckDoor>("TruckDoor").IsOpen);
		Assert.Equal(2, Game.Times("sound", "Swoosh1").Length + Game.Times("sound", "Swoosh2").Length);
		Assert.True(Vector3.Distance(Game.Get<Transform>("Player2").position, Game.Get<Transform>("SpawnTo2").position) < 0.01f);
	}

	[Fact]
	public void StickPushesPlayerTurnsItUprightAndDiagonalsAreNoFaster()
	{
		Game.ToGameplay();
		Transform player = Game.Get<Transform>("Player1");
		Rigidbody body = player.GetComponent<Rigidbody>();
		float startX = player.position.x;
		Engine.SetInput("Horizontal1", 1);
		// Full right stick for 1.5 s must carry the player 3 to 5 units along x, facing within
		// about 18 degrees of +x, since cos 18° ≈ 0.95.
		Engine.Run(1.5f);
		float straight = body.velocity.magnitude;
		Assert.InRange(player.position.x - startX, 3, 5);
		Assert.True(player.forward.x > 0.95f);
		Assert.True(player.up.y > 0.99f);
		// Adding full up stick gives a diagonal input of raw length √2 ≈ 1.41, yet the speed must
		// equal the straight speed to one decimal.
		Engine.SetInput("Vertical1", 1);
		Engine.Run(1.5f);
		Assert.Equal(straight, body.velocity.magnitude, 1);
		Assert.True(player.forward.z > 0.6f);
	}

	[Fact]
	public void GripGrabsPropInRangeAndDragsItUntilLetGo()
	{
		Game.ToGameplay();
		// The player stands on the chair's +z side facing it, with sockets 0.2 from the box; a
		// single step with the right grip held must grab the chair.
		Character player = Game.PlaceBeside("Player1", "Chair", Vector3.forward, 0.2f);
		Hand right = Game.Hands(player).Single(hand => hand.IsRightHand);
		Transform chair = Game.Get<Transform>("Chair");
		Engine.SetInput("GrabR1", 1);
		Engine.Step();
		Assert.Same(chair.GetComponent<Prop>(), right.GrabbedProp);
		Assert.Single(Game.Times("sound", "GrabPlayer1"));
		float startX = chair.position.x;
		Engine.SetInput("Horizontal1", -1);
		Engine.Run(1);
		Assert.True(startX - chair.position.x > 1);
		Engine.SetInput("GrabR1", 0);
		Engine.Step();
		Assert.Null(right.GrabbedProp);
		Assert.Single(Game.Times("sound", "Release"));
	}

	[Fact]
	public void DraggedHomePropsAreRepairedWhileKnockedOnesShowTheirGhost()
	{
		// At 27 s the playthrough has two repairs done, leaving PlantB and the burger listed in
		// that order.
		Game.Play(27);
		TrackObject chair = Game.Get<TrackObject>("Chair");
		TrackObject plantB = Game.Get<TrackObject>("PlantB");
		Assert.Equal(2, Game.Times("sound", "RepairDone").Length);
		Assert.Equal(new[] { "PlantB", "Burger" }, ScoreTracker.Instance.Props.Select(prop => prop.name));
		Assert.True(Vector3.Distance(chair.transform.position, chair.originalObject.position) < 0.01f);
		Assert.False(chair.outlines.Single().enabled);
		Assert.True(plantB.outlines.Single().enabled);
		Assert.True(plantB.originalObject.GetComponent<MeshRenderer>().materials[0].color.a > 0);
	}

	[Fact]
	public void RoundBarFollowsTimeAndCageLiftsWhenOnlyTheBurgerIsLeft()
	{
		Game.Play(29.5f);
		float fill = Game.Get<UnityEngine.UI.Image>("ProgressFill").fillAmount;
		// The bar fills linearly over 60 s from 21.96 s: at 29.5 s that is 7.54 / 60 ≈ 0.126, and
		// the marker sits at 400 × that ≈ 50.3.
		Assert.Equal((29.5f - 21.96f) / 60, fill, 2);
		Assert.Equal(400 * fill, Game.Get<RectTransform>("ProgressMarker").anchoredPosition.x, 2);
		Assert.NotEqual(Quaternion.identity.w, Game.Get<Transform>("GuardIcon").localRotation.w);
		Assert.Single(Game.Times("animator", "Cage LiftCage"));
		Assert.Single(Game.Times("sound", "CageLift"));
		Assert.True(Game.Get<TrackObject>("Burger").canDrag);
		Assert.NotNull(GameObject.Find("StealTrigger"));
		Assert.Equal(0, Game.Get<Transform>("RepairPanel").localScale.x, 2);
		Assert.Equal(1, Game.Get<Transform>("StealPanel").localScale.x, 2);
	}

	[Fact]
	public void StealingTheBurgerEndsGoodAndAPressRestarts()
	{
		Game.Play(41);
		Assert.True(Game.In<OutroGoodState>());
		Assert.Null(GameObject.Find("Burger"));
		Assert.True(Vector3.Distance(Game.Get<Transform>("Player1").position, Game.Get<Transform>("Truck").position) < 0.01f);
		Assert.False(Game.Get<TruckDoor>("TruckDoor").IsOpen);
		Assert.Single(Game.Times("animation", "Truck CarLeave"));
		Assert.Single(Game.Times("sound", "TruckAway"));
		Assert.Equal(0, Game.Get<Transform>("ByePlayer2").localScale.x, 2);
		Assert.Equal(20, Game.Get<Transform>("EscapeTruck").localPosition.x, 2);
		Assert.Single(Game.Times("sound", "Win"));
		Assert.NotNull(GameObject.Find("GoodEndingCanvas"));
		Engine.SetInput("A1", 1);
		// RunUntil returns whether the splash came back, so the restart must follow within 1 s of
		// the press.
		Assert.True(Game.RunUntil(Game.In<SplashScreenState>, 1));
	}

	[Fact]
	public void RoundTimesOutIntoBadEndingAndAPressRestarts()
	{
		Game.ToGameplay();
		float start = Time.time;
		Game.RunUntil(Game.In<OutroBadState>, 70);
		Assert.Equal(start + 60, Time.time, 1);
		Assert.Single(Game.Times("animation", "TVScene GuardCatches"));
		Assert.Single(Game.Times("sound", "Gotcha"));
		// The bad-ending canvas must appear between 1.9 and 2.2 s after the timeout.
		Engine.Run(1.9f);
		Assert.Null(GameObject.Find("BadEndingCanvas"));
		Engine.Run(0.3f);
		Assert.NotNull(GameObject.Find("BadEndingCanvas"));
		Assert.Single(Game.Times("sound", "Loss"));
		Assert.Null(GameObject.Find("Guard"));
		Engine.SetInput("A1", 1);
		Assert.True(Game.RunUntil(Game.In<SplashScreenState>, 1));
	}
}
