/*
 * Coroutines that run a character's timed behaviour states: buying and eating food, queuing for
 * and using one of two toilet stalls, and staying near another character. Each sets goal or calls
 * calcPath, clears isGoal and isGoal2, then polls each frame until isGoal turns true, so the
 * walking itself is not done inside these coroutines. They share the character's fields (state,
 * goal, holdItem, hungry, money, emotion) and finish by writing a next state and setting
 * newGoalTanomu to true. Two of them also quit when state no longer holds their own value. Most
 * waits are divided by Main.speed4, so larger values shorten them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Yandere
{
	public partial class Character : MonoBehaviour
	{
		/// <summary>
		/// Food-buying state. It eats any food already held. Otherwise it needs at least 120 money
		/// and hungry of 15 or more, then either hands over to stateCafe or walks to the shop, pays
		/// the shopper 120 and carries the food to a seat to eat it.
		/// </summary>
		public IEnumerator stateMonemoney()
		{
			// Food already in hand is eaten first; if eatFood leaves the character dead, state is
			// left as it is.
			if (holdItem != null && isFoods(holdItem))
			{
				yield return eatFood();
				if (!isDead)
				{
					if (Main.English)
					{
						showTalkText("Gochisosama!");
					}
					else
					{
						showTalkText("ごちそうさま！");
					}
					holdItem = null;
					state = 0;
					newGoalTanomu = true;
				}
				yield break;
			}
			if (money < 120)
			{
				if (Main.English)
				{
					showTalkText("金钱不足.");
				}
				else
				{
					showTalkText("お金がない");
				}
				state = 0;
				newGoalTanomu = true;
				yield break;
			}
			if (hungry < 15f)
			{
				if (Main.English)
				{
					showTalkText("我不饿.");
				}
				else
				{
					showTalkText("お腹すいてない");
				}
				state = 0;
				newGoalTanomu = true;
				yield break;
			}
			// Only the random part is divided: with speed4 at 2 and a draw of 6 the wait is 1 + 3
			// = 4 seconds.
			yield return new WaitForSeconds(1f + UnityEngine.Random.Range(0f, 8f) / Main.speed4);
			// Range(0, 10000) < 4000 is a 40% chance, and it also needs 150 money, more than the
			// 120 checked above; stateCafe runs to completion under state 34 before state returns
			// to 0.
			if (UnityEngine.Random.Range(0, 10000) < 4000 && money >= 150)
			{
				state = 34;
				yield return StartCoroutine(stateCafe());
				state = 0;
				newGoalTanomu = true;
			}
			else
			{
				emotion += 10f;
				anim.SetBool("SitDown", false);
				anim.SetBool("SitDown2", false);
				// Standing up must finish before the walk to the shop begins.
				while (isAnime("SitDown"))
				{
					yield return null;
				}
				isGoal = (isGoal2 = false);
				if (Main.English)
				{
					showTalkText("我需要\n快点到商店");
				}
				else
				{
					showTalkText("購買に急げ");
				}
				// Hunger dropping under 15 during the walk cancels the purchase.
				while (!isGoal)
				{
					if (hungry < 15f)
					{
						state = 0;
						newGoalTanomu = true;
						yield break;
					}
					yield return null;
				}
				base.transform.rotation = goal.transform.rotation;
				personalSpace();
				// A dead shopper ends the state without a purchase.
				if (Main.chcc[Main.shopperNo].isDead)
				{
					state = 0;
					newGoalTanomu = true;
				}
				else
				{
					float timer = 0f;
					// Waits for the shopper to be within 2 units of the shop, giving up after 120
					// seconds of summed frame time or if the shopper dies.
					while (Vector3.Distance(Main.ch[Main.shopperNo].transform.position, shop.transform.position) > 2f)
					{
						yield return null;
						timer += Time.deltaTime;
						if (timer > 120f || Main.chcc[Main.shopperNo].isDead)
						{
							state = 0;
							newGoalTanomu = true;
							yield break;
						}
					}
					// The right hand is emptied before the bought food is equipped into it.
					if (holdItem != null)
					{
						ItemDrop();
					}
					LookAtNow(Main.shopperNo);
					while (Main.chcc[Main.shopperNo].isAnime("Greet"))
					{
						yield return null;
					}
					if (Main.English)
					{
						showTalkText("我要这个.");
					}
					else
					{
						showTalkText("これください");
					}
					emotion += 10f;
					Main.chcc[Main.shopperNo].emotion += 10f;
					Main.chcc[Main.shopperNo].anim.SetTrigger("Greet");
					yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f) / Main.speed4);
					playSound(main.se11);
					// Money moves from buyer to shopper, so the sum of the two stays the same.
					Main.chcc[Main.shopperNo].money += 120;
					money -= 120;
					int foodNo = 0;
					// Draws random indices into foods until isBuyFood accepts one.
					do
					{
						foodNo = UnityEngine.Random.Range(0, foods.Length);
					}
					while (!isBuyFood(foodNo));
					GameObject o = UnityEngine.Object.Instantiate((GameObject)Resources.Load("foods/" + foods[foodNo]), shop.transform.position + Vector3.up * 0.5f, Quaternion.identity);
					// Unity adds a (Clone) suffix to instantiated copies; stripping it leaves the
					// resource name taken from foods.
					o.name = o.name.Replace("(Clone)", string.Empty);
					itemEquipRightHand(o);
					holdItem = o;
					// getSeat and calcPath set the new goal before isGoal is reset, so the next
					// walk heads to the seat.
					getSeat();
					calcPath();
					isGoal = (isGoal2 = false);
					while (!isGoal)
					{
						yield return null;
					}
					base.transform.position = goal.transform.position;
					base.transform.rotation = goal.transform.rotation;
					anim.SetBool("SitDown", true);
					isSitdown = true;
					while (isAnime("SitDown"))
					{
						yield return null;
					}
					yield return new WaitForSeconds(10f);
					if (Main.English)
					{
						showTalkText("Itadakimasu!");
					}
					else
					{
						showTalkText("いただきます！");
					}
					yield return new WaitForSeconds(2f);
					anim.SetTrigger("Eat");
					yield return new WaitForSeconds(2f);
					EatOrDrinkSound();
					yield return new WaitForSeconds(5f);
					emotion += 30f;
					// Hunger is clamped at 0, so 30 becomes -20 and then 0; power is capped at 100
					// and hp at hpMax.
					hungry -= 50f;
					if (hungry < 0f)
					{
						hungry = 0f;
					}
					pointText("-50hungry", Color.white);
					power += 30f;
					if (power > 100f)
					{
						power = 100f;
					}
					hp += 30f;
					if (hp > hpMax)
					{
						hp = hpMax;
					}
					yield return new WaitForSeconds(5f);
					// The food object is destroyed and holdItem cleared together, so holdItem
					// never refers to the destroyed object.
					UnityEngine.Object.Destroy(o);
					holdItem = null;
					yield return new WaitForSeconds(10f);
					if (Main.English)
					{
						showTalkText("Gochisosama!");
					}
					else
					{
						showTalkText("ごちそうさま！");
					}
					state = 0;
					newGoalTanomu = true;
				}
			}
		}

		/// <summary>
		/// Food state that returns to state 24 instead of 0 and pays no shopper. It checks hunger
		/// before money and buys at the shop for 120. It then either eats on the spot or walks to a
		/// fixed point chosen by no.
		/// </summary>
		public IEnumerator stateC2501()
		{
			if (holdItem != null && isFoods(holdItem))
			{
				yield return eatFood();
				if (!isDead)
				{
					if (Main.English)
					{
						showTalkText("Gochisosama!");
					}
					else
					{
						showTalkText("ごちそうさま！");
					}
					holdItem = null;
					state = 24;
					newGoalTanomu = true;
				}
				yield break;
			}
			if (hungry < 15f)
			{
				if (Main.English)
				{
					showTalkText("我不饿.");
				}
				else
				{
					showTalkText("お腹すいてない");
				}
				state = 24;
				newGoalTanomu = true;
			}
			else if (money < 120)
			{
				if (Main.English)
				{
					showTalkText("金钱不足.");
				}
				else
				{
					showTalkText("お金がない");
				}
				state = 24;
				newGoalTanomu = true;
			}
			else
			{
				emotion += 10f;
				anim.SetBool("SitDown", false);
				anim.SetBool("SitDown2", false);
				while (isAnime("SitDown"))
				{
					yield return null;
				}
				isGoal = (isGoal2 = false);
				if (Main.English)
				{
					showTalkText("快点去商店");
				}
				else
				{
					showTalkText("お店に急げ");
				}
				while (!isGoal)
				{
					if (hungry < 15f)
					{
						state = 24;
						newGoalTanomu = true;
						yield break;
					}
					yield return null;
				}
				base.transform.rotation = goal.transform.rotation;
				personalSpace();
				if (holdItem != null)
				{
					ItemDrop();
				}
				if (Main.English)
				{
					showTalkText("我要这个.");
				}
				else
				{
					showTalkText("これください");
				}
				emotion += 10f;
				yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f) / Main.speed4);
				playSound(main.se11);
				// Unlike stateMonemoney, the 120 is only deducted and shown as a red cost label.
				money -= 120;
				if (Main.English)
				{
					pointText("-$1.2", Color.red);
				}
				else
				{
					pointText("-120円", Color.red);
				}
				int foodNo = 0;
				do
				{
					foodNo = UnityEngine.Random.Range(0, foods.Length);
				}
				while (!isBuyFood(foodNo));
				GameObject o = UnityEngine.Object.Instantiate((GameObject)Resources.Load("foods/" + foods[foodNo]), shop.transform.position + Vector3.up * 0.5f, Quaternion.identity);
				o.name = o.name.Replace("(Clone)", string.Empty);
				itemEquipRightHand(o);
				holdItem = o;
				// Characters with type 45, or with no of 4 or more, eat at the shop; afterwards
				// type 45 goes to state 0 and the rest go to state 24.
				if (type == 45 || no >= 4)
				{
					if (Main.English)
					{
						showTalkText("Itadakimasu!");
					}
					else
					{
						showTalkText("いただきます！");
					}
					yield return new WaitForSeconds(2f);
					anim.SetTrigger("Eat");
					yield return new WaitForSeconds(2f);
					EatOrDrinkSound();
					yield return new WaitForSeconds(5f);
					emotion += 30f;
					hungry -= 50f;
					if (hungry < 0f)
					{
						hungry = 0f;
					}
					pointText("-50hungry", Color.white);
					power += 30f;
					if (power > 100f)
					{
						power = 100f;
					}
					hp += 30f;
					if (hp > hpMax)
					{
						hp = hpMax;
					}
					yield return new WaitForSeconds(5f);
					UnityEngine.Object.Destroy(o);
					holdItem = null;
					yield return new WaitForSeconds(10f);
					if (Main.English)
					{
						showTalkText("Gochisosama!");
					}
					else
					{
						showTalkText("ごちそうさま！");
					}
					state = ((type != 45) ? 24 : 0);
					newGoalTanomu = true;
					yield break;
				}
				// no values 0, 1 and 2 map to points 7, 12 and 2; any other no below 4 goes to
				// point 15.
				if (no == 0)
				{
					goal = main.points[7];
				}
				else if (no == 1)
				{
					goal = main.points[12];
				}
				else if (no == 2)
				{
					goal = main.points[2];
				}
				else
				{
					goal = main.points[15];
				}
				calcPath();
				isGoal = (isGoal2 = false);
				while (!isGoal)
				{
					yield return null;
				}
				// Eating happens only if the reached goal's name contains sofa. Otherwise the
				// character moves on to state 24 still holding the food, which the held-food check
				// at the top of this coroutine or of stateMonemoney eats when either runs again.
				if (goal && goal.name.IndexOf("sofa") >= 0)
				{
					base.transform.position = goal.transform.position;
					base.transform.rotation = goal.transform.rotation;
					anim.SetBool("SitDown", true);
					isSitdown = true;
					// There is no wait here for the SitDown animation, only a fixed 2-second pause
					// scaled by speed4.
					yield return new WaitForSeconds(2f / Main.speed4);
					if (Main.English)
					{
						showTalkText("Itadakimasu!");
					}
					else
					{
						showTalkText("いただきます！");
					}
					yield return new WaitForSeconds(2f);
					anim.SetTrigger("Eat");
					yield return new WaitForSeconds(2f);
					EatOrDrinkSound();
					yield return new WaitForSeconds(5f);
					emotion += 30f;
					hungry -= 50f;
					if (hungry < 0f)
					{
						hungry = 0f;
					}
					pointText("-50hungry", Color.white);
					power += 30f;
					if (power > 100f)
					{
						power = 100f;
					}
					hp += 30f;
					if (hp > hpMax)
					{
						hp = hpMax;
					}
					yield return new WaitForSeconds(5f);
					UnityEngine.Object.Destroy(o);
					holdItem = null;
					yield return new WaitForSeconds(10f);
					if (Main.English)
					{
						showTalkText("Gochisosama!");
					}
					else
					{
						showTalkText("ごちそうさま！");
					}
				}
				state = 24;
				newGoalTanomu = true;
			}
		}

		/// <summary>
		/// Toilet state. It needs urine of 80 or more, walks to the current goal and waits for a
		/// free stall. It then uses the stall, releases it and walks to toilet03 before returning
		/// to state 0.
		/// </summary>
		public IEnumerator stateC2502()
		{
			if (urine < 80f)
			{
				state = 0;
				newGoalTanomu = true;
			}
			else
			{
				yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 3f) / Main.speed4);
				anim.SetBool("SitDown", false);
				anim.SetBool("SitDown2", false);
				isGoal = (isGoal2 = false);
				// Urine falling under 80 on the way cancels the visit.
				while (!isGoal)
				{
					yield return null;
					if (urine < 80f)
					{
						state = 0;
						newGoalTanomu = true;
						yield break;
					}
				}
				personalSpace();
				// The hurry line is shown only when both stalls are taken on arrival.
				if (Main.Toilet01 != -1 && Main.Toilet02 != -1)
				{
					if (Main.English)
					{
						showTalkText("赶快");
					}
					else
					{
						showTalkText("早く出ろー");
					}
				}
				// Main.Toilet01 and Toilet02 hold the owner's no, with -1 meaning free; claiming
				// writes no here, and leaving the stall writes -1 back.
				while (!isDead)
				{
					if (Main.Toilet01 == -1)
					{
						Main.Toilet01 = no;
						goal = Main.Toilet01Pos;
						break;
					}
					if (Main.Toilet02 == -1)
					{
						Main.Toilet02 = no;
						goal = Main.Toilet02Pos;
						break;
					}
					if (urine < 80f)
					{
						state = 0;
						newGoalTanomu = true;
						yield break;
					}
					// If state is changed away from 18 while queuing, the coroutine quits without
					// writing state, leaving that new state in place.
					if (state != 18)
					{
						yield break;
					}
					yield return null;
				}
				goalBias = Vector3.zero;
				calcPath();
				isGoal = (isGoal2 = false);
				while (!isGoal)
				{
					yield return null;
				}
				if (urine < 80f)
				{
					state = 0;
					newGoalTanomu = true;
				}
				else
				{
					showTalkText(string.Empty);
					anim.SetFloat("speed", 0f);
					base.transform.rotation = goal.transform.rotation;
					base.transform.position = goal.transform.position;
					anim.SetBool("SitDown", true);
					isSitdown = true;
					yield return new WaitForSeconds(UnityEngine.Random.Range(6f, 12f) / Main.speed4);
					// The label shows urine before the reset, formatted with no decimals; for
					// example 86.4 shows as -86.
					pointText("-" + urine.ToString("0"), Color.white);
					urine = 0f;
					playSound(main.se12);
					anim.SetBool("SitDown", false);
					anim.SetBool("SitDown2", false);
					if (Main.English)
					{
						showTalkText("我感觉好多了");
					}
					else
					{
						showTalkText("すっきり");
					}
					emotion += 10f;
					// Both slots are checked so that whichever one holds this no is freed.
					if (Main.Toilet01 == no)
					{
						Main.Toilet01 = -1;
					}
					if (Main.Toilet02 == no)
					{
						Main.Toilet02 = -1;
					}
					goal = toilet03;
					calcPath();
					isGoal = (isGoal2 = false);
					while (!isGoal)
					{
						yield return null;
					}
					base.transform.rotation = goal.transform.rotation;
					// A random sideways shift of up to 0.1 units in either direction is applied,
					// then personalSpace runs.
					base.transform.position += UnityEngine.Random.Range(-0.1f, 0.1f) * base.transform.right;
					personalSpace();
					yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 4f) / Main.speed4);
					state = 0;
					newGoalTanomu = true;
				}
			}
		}

		/// <summary>
		/// Stays with the character indexed by goalNo for a random 30 to 60 second budget. It
		/// approaches at a distance-based speed, lingers while within 2 units and re-paths when the
		/// target moves off. It ends in state 0 when the budget runs out, goalNo goes negative,
		/// state leaves 20 or the character dies.
		/// </summary>
		public IEnumerator stateCommunicate()
		{
			// Budget in seconds, spent by the approach and close-range loops; for example, 30
			// lasts 150 approach passes of 0.2 s.
			float communicateTimer = UnityEngine.Random.Range(30f, 60f);
			showTalkText("OK");
			if (anim)
			{
				anim.SetBool("SitDown", false);
			}
			if (anim)
			{
				anim.SetBool("SitDown2", false);
			}
			LookAtTarget(goalNo);
			// goal is cleared before calcPath so no fixed point remains the goal.
			goal = null;
			calcPath();
			isGoal2 = (isGoal = false);
			while (!isDead)
			{
				while (wait)
				{
					yield return null;
				}
				while (!isGoal && !isGoal2)
				{
					if (goalNo < 0)
					{
						break;
					}
					// Crouching copies the target's crouch state on each pass.
					if (Main.chcc[goalNo].isCrouch)
					{
						isCrouch = true;
					}
					else
					{
						isCrouch = false;
					}
					// Each pass takes off the 0.2 s that it waits.
					communicateTimer -= 0.2f;
					if (communicateTimer <= 0f)
					{
						break;
					}
					yield return new WaitForSeconds(0.2f);
					if (state != 20)
					{
						break;
					}
					// Speed tiers by distance: over 20 gives 4, over 10 gives 3, over 5 gives 2,
					// otherwise 1.5; isMobile doubles it, so at 12 units the speed is 6.
					float distance = getDistance(goalNo);
					if (distance > 20f)
					{
						speed = 4f;
					}
					else if (distance > 10f)
					{
						speed = 3f;
					}
					else if (distance > 5f)
					{
						speed = 2f;
					}
					else
					{
						speed = 1.5f;
					}
					if (isMobile)
					{
						speed *= 2f;
					}
				}
				// An ongoing conversation holds the loop until isCommunicate clears.
				while (isCommunicate)
				{
					yield return null;
				}
				if (goalNo < 0 || state != 20)
				{
					break;
				}
				showTalkText(string.Empty);
				anim.SetFloat("speed", 0f);
				LookAtNow(goalNo);
				// Lingers while within 2 units, spending 0.3 s of the budget per pass.
				while (getDistance(goalNo) < 2f)
				{
					if (Main.chcc[goalNo].isCrouch)
					{
						isCrouch = true;
					}
					else
					{
						isCrouch = false;
					}
					communicateTimer -= 0.3f;
					if (communicateTimer <= 0f)
					{
						break;
					}
					yield return new WaitForSeconds(0.3f);
					if (state != 20)
					{
						break;
					}
				}
				while (isCommunicate)
				{
					yield return null;
				}
				if (goalNo < 0 || communicateTimer <= 0f || state != 20)
				{
					break;
				}
				// The target is now 2 or more units away, so the character re-paths toward it with
				// lookWeight reset to 0 and calls out if it is over 8 units away.
				LookAtNow(goalNo);
				yield return null;
				goal = null;
				calcPath();
				isGoal2 = (isGoal = false);
				LookAtTarget(goalNo);
				lookWeight = 0f;
				if (getDistance(goalNo) > 8f)
				{
					if (Main.English)
					{
						showTalkText("请等\n一下");
					}
					else
					{
						showTalkText("待ってよ");
					}
				}
			}
			// Every break from the loop and a death both land here, so the state always ends at 0.
			state = 0;
			newGoalTanomu = true;
		}
	}
}
