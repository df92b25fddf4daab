using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs example/'s scene as the start does, keeping the engine's log for the tests to read.
/// </summary>
static class Game
{
	static StringWriter _log;

	public static void Start()
	{
		Listen();
		Scene.Register();
		Engine.Start();
	}

	/// <summary>Plays example/playthrough.txt from a fresh start up to the given time.</summary>
	public static void Play(float until)
	{
		Listen();
		Program.Run("playthrough.txt", until);
	}

	/// <summary>Boots with A1 held through the menu, until the round starts.</summary>
	public static void ToGameplay()
	{
		Start();
		Engine.SetInput("A1", 1);
		RunUntil(In<GameplayState>, 30);
		Engine.SetInput("A1", 0);
	}

	public static bool RunUntil(Func<bool> done, float seconds)
	{
		for (int frames = (int)(seconds / Time.deltaTime); frames > 0 && !done(); frames--)
		{
			Engine.Step();
		}
		return done();
	}

	public static bool In<T>() where T : StateComponent
	{
		return FlowManager.Instance.CurrentState is T;
	}

	public static T Get<T>(string name)
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	/// <summary>The times of the log lines that say what of name, such as "sound" of "Logo".</summary>
	public static float[] Times(string what, string name)
	{
		return _log.ToString().Split('\n')
			.Select(line => line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries))
			.Where(words => words.Length == 3 && words[1] == what && words[2] == name)
			.Select(words => float.Parse(words[0], CultureInfo.InvariantCulture))
			.ToArray();
	}

	/// <summary>Stands the player at rest facing the prop from side, its hand sockets gap away from the prop's box.</summary>
	public static Character PlaceBeside(string player, string prop, Vector3 side, float gap)
	{
		Character character = Get<Character>(player);
		BoxCollider box = Get<BoxCollider>(prop);
		character.transform.position = box.transform.position + side * (box.size.z / 2 + gap + 0.55f);
		character.transform.forward = side * -1;
		character.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Engine.Run(0.3f);
		return character;
	}

	public static Hand[] Hands(Character character)
	{
		return UnityEngine.Object.FindObjectsOfType<Hand>().Where(hand => hand.character == character).ToArray();
	}

	static void Listen()
	{
		_log = new StringWriter();
		Engine.Log = _log;
	}
}
