/*
 * Drives a simulated Scene of numbered characters through requests and checks what they say, their
 * money, hunger, urine, state and position afterwards. Each test builds a fresh Scene, sets fields
 * on its characters, queues a request with Scene.Request, advances time with scene.Run, then
 * asserts on scene.lines and the characters. Main.shopperNo, Main.Toilet01 and the Random seed are
 * static, so their values carry from one test to the next unless a test sets them.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Yandere;

public class CharacterTests
{
	/// <summary>
	/// Matches by suffix because recorded lines carry a speaker prefix such as "character1: ", so
	/// passing only ": text" accepts any speaker.
	/// </summary>
	private static void AssertSaid(Scene scene, string line) => Assert.Contains(scene.lines, l => l.EndsWith(line));

	/// <summary>
	/// Hunger 60 is enough to buy, while the refusal case shows 10 is not; money is left to the
	/// caller.
	/// </summary>
	private static Character Hungry(Scene scene, int no, int money)
	{
		Character c = scene.characters[no];
		c.money = money;
		c.hungry = 60;
		return c;
	}

	[Fact]
	public void BuysFromShopkeeperAndEatsAtASeat()
	{
		Scene scene = new Scene(2);
		scene.characters[0].transform.position = new Vector3(6, 0, 1);
		Main.shopperNo = 0;
		Character buyer = Hungry(scene, 1, 130);
		// Money falls from 130 to 10, so the purchase costs 120, and hunger falls from 60 to 10.
		Scene.Request(buyer, 17);
		scene.Run(90);
		AssertSaid(scene, "character1: これください");
		AssertSaid(scene, "character1: ごちそうさま！");
		Assert.Equal(10, buyer.money);
		Assert.Equal(120, scene.characters[0].money);
		Assert.Equal(10, buyer.hungry);
		Assert.Equal(0, buyer.state);
		// The buyer ends on a seat's x coordinate, which shows it ate seated rather than where it
		// bought the food.
		Assert.Contains(scene.main.points, p => p.name.StartsWith("seat") && p.transform.position.x == buyer.transform.position.x);
	}

	/// <summary>
	/// In the first case, 100 is below the 120 price, so the buyer lacks money; in the second, the
	/// money is there but hunger is only 10.
	/// </summary>
	[Theory]
	[InlineData(100, 60, "お金がない")]
	[InlineData(130, 10, "お腹すいてない")]
	public void RefusesToBuyWithoutMoneyOrHunger(int money, float hungry, string line)
	{
		Scene scene = new Scene(2);
		Character buyer = scene.characters[1];
		buyer.money = money;
		buyer.hungry = hungry;
		Scene.Request(buyer, 17);
		scene.Run(30);
		AssertSaid(scene, "character1: " + line);
		Assert.Equal(money, buyer.money);
		Assert.Equal(0, buyer.state);
	}

	[Fact]
	public void EatsFoodInHandInsteadOfBuying()
	{
		Scene scene = new Scene(2);
		Character buyer = Hungry(scene, 1, 130);
		GameObject bread = new GameObject("bread");
		EngineLoop.Step();
		buyer.itemEquipRightHand(bread);
		buyer.holdItem = bread;
		Scene.Request(buyer, 17);
		scene.Run(30);
		AssertSaid(scene, "character1: ごちそうさま！");
		// The bread comparison relies on Unity's overloaded equality, which reports a destroyed
		// object as null, so the held food was consumed.
		Assert.True(bread == null && buyer.holdItem == null);
		Assert.Equal(130, buyer.money);
		Assert.Equal(10, buyer.hungry);
	}

	[Fact]
	public void MayGoToTheCafeWith150OrMore()
	{
		Scene scene = new Scene(2);
		Character buyer = Hungry(scene, 1, 200);
		Random.InitState(5);  // a seed that takes the 40% café branch
		Scene.Request(buyer, 17);
		scene.Run(60);
		// From 200 the café charges 150, leaving 50.
		AssertSaid(scene, "character1: -150円");
		Assert.Equal(50, buyer.money);
		Assert.Equal(10, buyer.hungry);
		Assert.Equal(0, buyer.state);
		Assert.InRange(Vector3.Distance(buyer.transform.position, GameObject.Find("cafe").transform.position), 0f, 0.5f);
	}

	[Fact]
	public void BuysAtTheStoreAndEatsOnTheSofa()
	{
		Scene scene = new Scene(1);
		Character buyer = Hungry(scene, 0, 130);
		Scene.Request(buyer, 25);
		scene.Run(90);
		AssertSaid(scene, "character0: -120円");
		AssertSaid(scene, "character0: ごちそうさま！");
		Assert.Equal(10, buyer.money);
		Assert.Equal(10, buyer.hungry);
		// State 24 and the z of point 7 show the buyer stays where it ate instead of returning to
		// state 0.
		Assert.Equal(24, buyer.state);
		Assert.Equal(scene.main.points[7].transform.position.z, buyer.transform.position.z);
	}

	[Fact]
	public void StoreBuyerOfType45EatsAtTheCounterAndOthersKeepFoodAwayFromASofa()
	{
		Scene scene = new Scene(2);
		Character counter = Hungry(scene, 0, 130), carrier = Hungry(scene, 1, 130);
		counter.type = 45;
		Scene.Request(counter, 25);
		Scene.Request(carrier, 25);
		scene.Run(90);
		Assert.Equal(0, counter.state);
		Assert.Equal(10, counter.hungry);
		Assert.InRange(Vector3.Distance(counter.transform.position, GameObject.Find("shop").transform.position), 0f, 1f);
		Assert.Equal(24, carrier.state);
		// Hunger stays at 60 and food stays in hand, so the carrier has not eaten yet.
		Assert.Equal(60, carrier.hungry);
		Assert.True(carrier.holdItem && carrier.isFoods(carrier.holdItem));
	}

	[Fact]
	public void UsesTheToiletAndWalksBack()
	{
		Scene scene = new Scene(1);
		Character c = scene.characters[0];
		c.urine = 90;
		Scene.Request(c, 18);
		scene.Run(40);
		AssertSaid(scene, "character0: すっきり");
		Assert.Equal(0, c.urine);
		Assert.Equal(0, c.state);
		Assert.InRange(Vector3.Distance(c.transform.position, GameObject.Find("toilet03").transform.position), 0f, 1.2f);
		// Toilet01 back at -1 shows the stall was released after use.
		Assert.Equal(-1, Main.Toilet01);
	}

	[Fact]
	public void VisitorsWaitForAFreedStallAndOnlyWithUrine80OrMore()
	{
		Scene scene = new Scene(5);
		foreach (Character c in scene.characters)
		{
			// Four visitors at 90 compete for the stalls; the fifth, at 50, is below the 80
			// threshold and must not go.
			c.urine = c.no < 4 ? 90 : 50;
			Scene.Request(c, 18);
		}
		scene.Run(80);
		AssertSaid(scene, ": 早く出ろー");
		Assert.All(scene.characters.Take(4), c => Assert.True(c.urine == 0 && c.state == 0));
		Assert.Equal(50, scene.characters[4].urine);
		Assert.Equal(4, scene.lines.Count(l => l.EndsWith("すっきり")));
	}

	[Fact]
	public void GoesAlongWithACharacterAndCallsAfterIt()
	{
		Scene scene = new Scene(2);
		Character leader = scene.characters[0], follower = scene.characters[1];
		leader.transform.position = new Vector3(8, 0, -1);
		Scene.Request(follower, 20, 0);
		scene.Run(10);
		// The follower keeps a gap of one to two units from character 0.
		Assert.InRange(follower.getDistance(0), 1f, 2f);
		leader.transform.position = new Vector3(-8, 0, -1);
		scene.Run(15);
		AssertSaid(scene, "character1: 待ってよ");
		Assert.InRange(follower.getDistance(0), 1f, 2f);
		Assert.Equal(20, follower.state);
		// The scene's seed draws a follow of under 40 s; time spent chasing a partner who keeps
		// moving off counts as much as time beside it, so all is over by 45 s.
		for (int i = 0; i < 4; i++)
		{
			// The leader jumps between the two ends every 5 s, so the follower keeps chasing until
			// its follow time runs out.
			leader.transform.position = new Vector3(i % 2 == 0 ? 8 : -8, 0, -1);
			scene.Run(5);
		}
		Assert.Equal(0, follower.state);
	}
}
