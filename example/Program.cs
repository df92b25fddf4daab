// The start: loads the scene as Unity would and runs frames on input read from a file of
// "<seconds> <input name> <value>" lines (# starts a comment; a value holds until changed).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Engine.Log = Console.Out;
		Run(args[0], float.MaxValue);
		foreach (Character character in UnityEngine.Object.FindObjectsOfType<Character>())
		{
			Console.WriteLine($"{character.name} at {character.transform.position}");
		}
		foreach (Prop prop in UnityEngine.Object.FindObjectsOfType<Prop>())
		{
			Console.WriteLine($"{prop.name} at {prop.transform.position}");
		}
		Console.WriteLine($"props left: {ScoreTracker.Instance.Props.Count}");
	}

	/// <summary>Plays the input file from a fresh start until a few seconds past its last line, or until the given time.</summary>
	public static void Run(string path, float until)
	{
		var inputs = File.ReadAllLines(path)
			.Select(line => line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries))
			.Where(words => words.Length == 3)
			.Select(words => (time: float.Parse(words[0], CultureInfo.InvariantCulture), name: words[1], value: float.Parse(words[2], CultureInfo.InvariantCulture)))
			.OrderBy(input => input.time)
			.ToList();
		float end = Math.Min(until, inputs.Select(input => input.time).DefaultIfEmpty(0).Max() + 5);

		Scene.Register();
		Engine.Start();
		StateComponent shown = null;
		int next = 0;
		while (Time.time < end - 1e-4f)
		{
			for (; next < inputs.Count && inputs[next].time <= Time.time + 1e-4f; next++)
			{
				Engine.SetInput(inputs[next].name, inputs[next].value);
			}
			Engine.Step();
			StateComponent state = FlowManager.Instance.CurrentState;
			if (state != null && state != shown)
			{
				Engine.Write("state", state.GetType().Name.Replace("State", ""));
				shown = state;
			}
		}
	}
}
