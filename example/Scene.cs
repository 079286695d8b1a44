using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Yandere;

/// <summary>
/// The host's part, in place of a Unity scene: builds the objects that the scripts find by name,
/// and runs the engine loop, writing down each talk and point line as a player would see it.
/// </summary>
public class Scene
{
	public readonly Main main;
	public readonly Character[] characters;
	public readonly animal[] pets;
	public readonly List<string> lines = new List<string>();
	private readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();

	/// <summary>Characters stand in a row at z = -1, pets at z = -4; petTypes: 0 cat, 1 goat, 2 dog.</summary>
	public Scene(int characterCount, params int[] petTypes)
	{
		EngineLoop.Clear();
		Random.InitState(1);
		main = Place("Main", 0, 0).AddComponent<Main>();
		main.se11 = new AudioClip { name = "purchase" };
		main.se12 = new AudioClip { name = "flush" };
		main.se13 = new AudioClip { name = "eat" };
		main.se14 = new AudioClip { name = "drink" };
		main.se24 = new AudioClip { name = "pet eats" };
		// A grid of way points behind the row; 7 is the sofa that a store visit may lead to.
		main.points = Enumerable.Range(0, 16)
			.Select(i => Place(i == 7 ? "sofa" : i < 6 ? "seat" + i : "point" + i, i % 4 * 3 - 4.5f, i / 4 * -3 - 6))
			.ToArray();
		Place("shop", 6, 0);
		Place("cafe", -6, 0);
		Place("toilet01", -1, 6);
		Place("toilet02", 1, 6);
		Place("toilet03", 0, 4);
		characters = Enumerable.Range(0, characterCount).Select(i =>
		{
			GameObject o = Place("character" + i, i, -1);
			o.AddComponent<Animator>();
			o.AddComponent<AudioSource>();
			Character c = o.AddComponent<Character>();
			c.no = i;
			return c;
		}).ToArray();
		pets = petTypes.Select((type, i) =>
		{
			GameObject o = Place("pet" + i, i - 2, -4);
			o.AddComponent<NavMeshAgent>();
			o.AddComponent<AudioSource>();
			animal a = o.AddComponent<animal>();
			a.type = type;
			return a;
		}).ToArray();
	}

	/// <summary>A player's request: the state to start, and for state 20 whom to go along with.</summary>
	public static void Request(Character c, int state, int goalNo = -1)
	{
		c.state = state;
		c.goalNo = goalNo;
		c.newGoalTanomu = true;
	}

	private static GameObject Place(string name, float x, float z)
	{
		GameObject o = new GameObject(name);
		o.transform.position = new Vector3(x, 0, z);
		return o;
	}

	/// <summary>Runs the game, noting each new talk or point line with its time and speaker.</summary>
	public void Run(float seconds)
	{
		EngineLoop.Run(seconds, () =>
		{
			foreach (Character c in characters)
			{
				Note(c, c.talkLabel, "");
				Note(c, c.pointLabel, "  ");
			}
		});
	}

	private void Note(Character c, Text label, string indent)
	{
		if (label && label.text != shown.GetValueOrDefault(label, ""))
		{
			shown[label] = label.text;
			if (label.text != "")
			{
				Say(indent + c.gameObject.name, label.text.Replace("\n", " "));
			}
		}
	}

	/// <summary>Notes a line with the game time and who says it.</summary>
	public void Say(string who, string text)
	{
		lines.Add($"{Time.time,6:0.0}s {who}: {text}");
	}
}
