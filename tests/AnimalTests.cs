using System.Linq;
using UnityEngine;
using Xunit;
using Yandere;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AnimalTests
{
	[Fact]
	public void PetsWanderOnTheFloorWithTheirWalkAnimation()
	{
		Scene scene = new Scene(1, 0, 1, 2);
		Vector3[] start = scene.pets.Select(p => p.transform.position).ToArray();
		// Each Start runs on this step, so the Animator and Animation lookups below come after it.
		EngineLoop.Step();
		Animator cat = GameObject.Find("cat").GetComponent<Animator>();
		Animation goat = GameObject.Find("goat").GetComponent<Animation>();
		Animator dog = GameObject.Find("dog").GetComponent<Animator>();
		float[] farthest = new float[3];
		bool catWalked = false, goatWalked = false, dogWalked = false;
		// At the fixed 0.02 s frame this is 1000 frames, and each pet's height is checked on every
		// one of them.
		EngineLoop.Run(20, () =>
		{
			for (int i = 0; i < 3; i++)
			{
				farthest[i] = System.Math.Max(farthest[i], Vector3.Distance(start[i], scene.pets[i].transform.position));
				Assert.Equal(0, scene.pets[i].transform.position.y);
			}
			catWalked |= cat.GetBool("Walk") || cat.GetBool("Run");
			goatWalked |= goat.IsPlaying("walk") || goat.IsPlaying("run");
			dogWalked |= dog.GetBool("IsWalking") || dog.GetBool("IsRunning");
		});
		// The farthest distance is kept per pet, so a pet that walks out and comes back still
		// passes.
		Assert.All(farthest, f => Assert.True(f > 1, "each pet walks off"));
		Assert.True(catWalked && goatWalked && dogWalked);
	}

	[Fact]
	public void PetFollowsCharacterAndStopsBesideIt()
	{
		Scene scene = new Scene(1, 2);
		animal dog = scene.pets[0];
		dog.transform.position = new Vector3(8, 0, 8);
		// The goalNo set below comes after the dog's Start has run on this step.
		EngineLoop.Step();
		dog.goalNo = 0;
		scene.Run(15);
		// The range 1 to 2 means the dog ended beside character 0, not on top of it and not short
		// of it.
		Assert.InRange(Vector3.Distance(dog.transform.position, scene.characters[0].transform.position), 1f, 2f);
	}

	[Fact]
	public void PetFetchesThrownItemBackToCharacter()
	{
		Scene scene = new Scene(1, 2);
		animal dog = scene.pets[0];
		Character girl = scene.characters[0];
		GameObject ball = new GameObject("ball");
		ball.AddComponent<Rigidbody>();
		ball.transform.position = new Vector3(6, 0, 6);
		EngineLoop.Step();
		dog.goalNo = 0;
		girl.throwedItem = ball;
		bool carried = false;
		// This is a flag and not a final check, because by the end the dog has let go of the ball
		// again.
		EngineLoop.Run(30, () => carried |= ball.transform.parent == dog.transform);
		Assert.True(carried);
		// A dropped ball has no parent and is not kinematic, so the loop's floor rule holds it at
		// y = 0.
		Assert.True(ball.transform.parent == null && !ball.GetComponent<Rigidbody>().isKinematic);
		Assert.True(girl.throwedItem == null);
		Assert.InRange(Vector3.Distance(ball.transform.position, girl.transform.position), 0f, 2.5f);
	}

	[Fact]
	public void PetEatsFoodThatCharacterDrops()
	{
		Scene scene = new Scene(1, 1);
		animal goat = scene.pets[0];
		Character girl = scene.characters[0];
		GameObject bread = new GameObject("bread");
		EngineLoop.Step();
		goat.goalNo = 0;
		girl.itemEquipRightHand(bread);
		girl.holdItem = bread;
		girl.ItemDrop();
		scene.Run(20);
		Assert.True(bread == null, "eaten food is destroyed");
		Assert.Contains(scene.main.se24, goat.audioSource.played);
	}

	[Fact]
	public void CarriedPetMovesWithCharacterAndWalksAgainWhenDropped()
	{
		Scene scene = new Scene(1, 0);
		animal cat = scene.pets[0];
		Character girl = scene.characters[0];
		EngineLoop.Step();
		cat.carry(0);
		Assert.True(girl.dakkoAnimal == cat && girl.isDakko == 100);
		// The girl has no goal set, so she never turns, and the held offset below is added without
		// rotation.
		girl.transform.position += new Vector3(3, 0, 0);
		scene.Run(5);
		Assert.InRange(Vector3.Distance(cat.transform.position, girl.transform.position + new Vector3(0.172f, 1.134f, 0.093f)), 0f, 0.01f);
		cat.drop(0);
		// A dropped cat is unparented at the girl's x.
		Assert.True(cat.transform.parent == null && cat.transform.position.x == girl.transform.position.x);
		float farthest = 0;
		EngineLoop.Run(20, () => farthest = System.Math.Max(farthest, Vector3.Distance(cat.transform.position, girl.transform.position)));
		Assert.True(farthest > 2, "the cat wanders off again");
	}
}
