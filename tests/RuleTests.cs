/*
 * Checks the rules beneath the features, one rule per test: menu timing, the guard's doors,
 * carried weight, grab range, snapping home, interchangeable props, ghosts, the steal trigger, the
 * C key and the final alert. Tests boot through Game's helpers and drive input with
 * Engine.SetInput. Several also move transforms or call components directly to stage an exact case
 * before stepping.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the features rest on, grouped by part.
/// </summary>
public class RuleTests
{
	[Fact]
	public void MenuIgnoresPressesBeforeItsWaitAndTakesEitherPlayer()
	{
		Game.Start();
		Game.RunUntil(Game.In<MainMenuState>, 6);
		// A press 1 s into the menu, released before the wait ends, must leave no step-2 trigger
		// after 2 s more; a fresh press by player 2 then triggers it within one step.
		Engine.SetInput("A1", 1);
		Engine.Run(1);
		Engine.SetInput("A1", 0);
		Engine.Run(2);
		Assert.Empty(Game.Times("trigger", "MenuCanvas TriggerStep2"));
		Engine.SetInput("A2", 1);
		Engine.Step();
		Assert.Single(Game.Times("trigger", "MenuCanvas TriggerStep2"));
	}

	[Fact]
	public void GuardOpensDoorAheadAndClosesItOnlyOncePast()
	{
		Game.Start();
		Engine.SetInput("A1", 1);
		Game.RunUntil(Game.In<IntroState>, 20);
		Door door = Game.Get<Door>("DoorA");
		Transform guard = Game.Get<Transform>("Guard");
		Assert.False(door.IsOpen);
		// The door must open with the guard 3.3 to 3.5 units short of it on z, close once he is
		// 0.8 to 1 past, and stay shut.
		Game.RunUntil(() => door.IsOpen, 5);
		Assert.InRange(door.transform.position.z - guard.position.z, 3.3f, 3.5f);
		Game.RunUntil(() => !door.IsOpen, 5);
		Assert.InRange(guard.position.z - door.transform.position.z, 0.8f, 1);
		Engine.Run(0.5f);
		Assert.False(door.IsOpen);
		// A door opened far behind him is left open.
		Game.RunUntil(() => guard.position.z - door.transform.position.z > 3.5f, 5);
		door.Open();
		Engine.Step();
		Assert.True(door.IsOpen);
	}

	/// <summary>The chair in both hands counts 1.5 * 0.65; plant A in the left and the chair in the right count (1.5 + 1.5) * 0.75.</summary>
	[Theory]
	[InlineData("Chair", 0.65f)]
	[InlineData("PlantA", 1.5f)]
	public void CarriedWeightSlowsByWhatTheHandsHold(string leftProp, float oneHandOverBoth)
	{
		Game.ToGameplay();
		if (leftProp == "PlantA")
		{
			// Plant A's pivot lies nearer the left socket than the chair's, so each hand takes its own prop.
			Game.Get<Transform>("PlantA").position = Game.Get<Transform>("Chair").position + new Vector3(0.8f, 0, 0.6f);
		}
		Character player = Game.PlaceBeside("Player1", "Chair", Vector3.forward, 0.2f);
		Rigidbody body = player.GetComponent<Rigidbody>();
		Engine.SetInput("GrabL1", 1);
		Engine.SetInput("GrabR1", 1);
		Engine.Step();
		// Hands sort left first, as false orders before true, so the names read left then right.
		Assert.Equal(new[] { leftProp, "Chair" }, Game.Hands(player).OrderBy(hand => hand.IsRightHand).Select(hand => hand.GrabbedProp.name));
		Engine.SetInput("Horizontal1", -1);
		// Speed is sampled after 1.5 s in each grip state; one hand over both must match the data
		// to two decimals.
		Engine.Run(1.5f);
		float bothHands = body.velocity.magnitude;
		Engine.SetInput("GrabL1", 0);
		Engine.Run(1.5f);
		float oneHand = body.velocity.magnitude;
		Assert.Equal(oneHandOverBoth, oneHand / bothHands, 2);
	}

	[Fact]
	public void BurgerIsGrabbedFromTwiceAnOrdinaryPropsRange()
	{
		Game.ToGameplay();
		// The chair is grabbed at 0.4 but not 0.8; the burger, after a fresh playthrough to 29.5
		// s, is grabbed at 0.8 but not 1.2.
		Assert.False(Grabs("Chair", 0.8f));
		Assert.True(Grabs("Chair", 0.4f));
		Game.Play(29.5f);
		Assert.True(Grabs("Burger", 0.8f));
		Assert.False(Grabs("Burger", 1.2f));
	}

	[Fact]
	public void PropSnapsHomeWithinRangeAndTheHandLetsGo()
	{
		Game.ToGameplay();
		Character player = Game.PlaceBeside("Player1", "Chair", Vector3.forward, 0.2f);
		TrackObject chair = Game.Get<TrackObject>("Chair");
		Assert.True(chair.outlines.Single().enabled);
		Engine.SetInput("GrabR1", 1);
		Engine.SetInput("Vertical1", 1);
		float gap = 0;
		// On the repaired step gap keeps its previous value, so it holds the distance just before
		// the snap.
		Assert.True(Game.RunUntil(() =>
		{
			bool repaired = !ScoreTracker.Instance.Props.Contains(chair.GetComponent<Prop>());
			gap = repaired ? gap : Vector3.Distance(chair.transform.position, chair.originalObject.position);
			return repaired;
		}, 3));
		// Snapped home from just outside the range: 0.5 squared, about 0.71 units.
		Assert.InRange(gap, 0.7f, 0.8f);
		Engine.Step();
		Assert.False(chair.outlines.Single().enabled);
		Assert.All(Game.Hands(player), hand => Assert.Null(hand.GrabbedProp));
		Assert.Single(Game.Times("sound", "Release"));
	}

	[Fact]
	public void InterchangeablePropDroppedNearTheOthersHomeRepairsThatOne()
	{
		Game.ToGameplay();
		Prop plantA = Game.Get<Prop>("PlantA");
		Prop plantB = Game.Get<Prop>("PlantB");
		Vector3 knockedB = plantB.transform.position;
		// Player 2 stands on plant A's side toward B's home and pushes the stick that same way,
		// dragging A there.
		Vector3 towardHomeB = (plantB.GetComponent<TrackObject>().originalObject.position - plantA.transform.position).normalized;
		Game.PlaceBeside("Player2", "PlantA", towardHomeB, 0.2f);
		Engine.SetInput("GrabR2", 1);
		Engine.SetInput("Horizontal2", towardHomeB.x);
		Engine.SetInput("Vertical2", towardHomeB.z);
		// Three props left means one repair; plant A still counts and must now lie where B lay
		// knocked.
		Assert.True(Game.RunUntil(() => ScoreTracker.Instance.Props.Count == 3, 4));
		Assert.Contains(plantA, ScoreTracker.Instance.Props);
		Assert.True(Vector3.Distance(plantA.transform.position, knockedB) < 0.01f);
	}

	[Fact]
	public void PropWithNoKnockSpotsKeepsItsGhostHidden()
	{
		Game.Start();
		GameObject vase = new GameObject("Vase");
		vase.transform.SetParent(GameObject.Find("Props").transform, false);
		vase.AddComponent<MeshRenderer>().materials = new[] { new Material() };
		// A vase built at runtime under Props, with one material and nothing more, must keep its
		// ghost's alpha at 0.
		TrackObject track = vase.AddComponent<TrackObject>();
		Engine.Run(0.1f);
		Assert.Equal(0, track.originalObject.GetComponent<MeshRenderer>().materials[0].color.a);
	}

	[Fact]
	public void BurgerThatLeftTheStealTriggerNoLongerCounts()
	{
		Game.Play(29.5f);
		Vector3 zone = Game.Get<Transform>("StealTrigger").position;
		Transform burger = Game.Get<Transform>("Burger");
		Vector3 cage = burger.position;
		// The burger spends one step in the zone and one back in the cage; with both players then
		// beside the zone, the round goes on.
		burger.position = zone;
		Engine.Step();
		burger.position = cage;
		Engine.Step();
		Game.Get<Transform>("Player1").position = zone + new Vector3(-1, 0, 0);
		Game.Get<Transform>("Player2").position = zone + new Vector3(1, 0, 0);
		Engine.Step();
		Assert.True(Game.In<GameplayState>());
		Assert.NotNull(GameObject.Find("Burger"));
	}

	[Fact]
	public void CKeyTimesTheRoundOut()
	{
		Game.ToGameplay();
		Engine.SetInput("C", 1);
		Engine.Step();
		Assert.True(Game.In<OutroBadState>());
		Assert.Single(Game.Times("animation", "TVScene GuardCatches"));
	}

	[Fact]
	public void DangerSoundAndAlertStartOnceInTheLastTenSeconds()
	{
		Game.ToGameplay();
		Transform alert = Game.Get<Transform>("Alert");
		// The danger sound is silent 49.9 s into the round and has started by 52 s; over the next
		// 40 frames it stays single while the alert's x scale passes 1.2.
		Engine.Run(49.9f);
		Assert.Empty(Game.Times("sound", "Danger"));
		Engine.Run(2.1f);
		float biggest = 1;
		for (int frame = 0; frame < 40; frame++)
		{
			Engine.Step();
			biggest = System.Math.Max(biggest, alert.localScale.x);
		}
		Assert.Single(Game.Times("sound", "Danger"));
		Assert.True(biggest > 1.2f);
	}

	/// <summary>Whether player 1, its sockets gap from the prop, grabs it with both grips held.</summary>
	static bool Grabs(string prop, float gap)
	{
		Character player = Game.PlaceBeside("Player1", prop, Vector3.forward, gap);
		Engine.SetInput("GrabL1", 1);
		Engine.SetInput("GrabR1", 1);
		Engine.Step();
		bool grabbed = Game.Hands(player).Any(hand => hand.GrabbedProp != null);
		Engine.SetInput("GrabL1", 0);
		Engine.SetInput("GrabR1", 0);
		Engine.Step();
		return grabbed;
	}
}
