// The start: the host's part of a Unity scene, on the engine stand-in in stubs/UnityEngine. It builds
// the scene, asks once for each job as a player would, runs two game minutes and prints what a
// player would see. The game's own work is all done by the scripts in src/.
using System;
using System.Linq;
using UnityEngine;
using Yandere;

Scene scene = new Scene(7, 0, 1, 2);
Character[] c = scene.characters;
animal cat = scene.pets[0], goat = scene.pets[1], dog = scene.pets[2];
Main.shopperNo = 6;
c[6].transform.position = GameObject.Find("shop").transform.position + Vector3.forward;
c[0].money = c[1].money = 130;
c[0].hungry = c[1].hungry = 60;
Scene.Request(c[0], 25);
Scene.Request(c[1], 17);
foreach (Character visitor in c.Skip(2).Take(3))
{
	visitor.urine = 90;
	Scene.Request(visitor, 18);
}
Scene.Request(c[5], 20, 1);
scene.Run(1);

// The pets after their Start: the dog fetches the shopkeeper's ball, the goat eats bread that
// character3 drops, and character5 carries the cat for a while.
GameObject ball = new GameObject("ball");
ball.AddComponent<Rigidbody>();
ball.transform.position = new Vector3(3, 0, 3);
dog.goalNo = 6;
c[6].throwedItem = ball;
GameObject bread = new GameObject("bread");
goat.goalNo = 3;
c[3].itemEquipRightHand(bread);
c[3].holdItem = bread;
c[3].ItemDrop();
cat.carry(5);
scene.Say("player", "character6 throws a ball for the dog, character3 drops bread for the goat, character5 carries the cat");
scene.Run(40);
cat.drop(5);
scene.Say("player", "character5 sets the cat down");
scene.Run(80);

scene.lines.ForEach(Console.WriteLine);
Console.WriteLine();
foreach (Character ch in c)
{
	Console.WriteLine($"{ch.gameObject.name}: money {ch.money}, hunger {ch.hungry:0}, urine {ch.urine:0}, state {ch.state}");
}
foreach (animal pet in scene.pets)
{
	GameObject held = new[] { ball, bread }.FirstOrDefault(o => o && o.transform.parent == pet.transform);
	Console.WriteLine($"{pet.gameObject.name} ({new[] { "cat", "goat", "dog" }[pet.type]}) at {pet.transform.position}, holding {(held ? held.name : "nothing")}");
}
Console.WriteLine($"ball at {ball.transform.position}, {Vector3.Distance(ball.transform.position, c[6].transform.position):0.0} from character6; bread {(bread ? "not eaten" : "eaten")}");
