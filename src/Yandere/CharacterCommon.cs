using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

namespace Yandere
{
	/// <summary>
	/// キャラクター: the fields and helpers that the request states use.
	/// </summary>
	public partial class Character : MonoBehaviour
	{
		public int no;                          //番号, index into Main.ch and Main.chcc
		public int type;
		public int state;                       //ステート
		public int money;
		public int isDakko;
		public int goalNo = -1;                 //ゴールキャラクター, -1 = nobody
		public float hungry;
		public float urine;
		public float emotion;
		public float power;
		public float hp;
		public float hpMax = 100;
		public float speed = 1;
		public float lookWeight;
		public int lookTarget = -1;             //the character its head looks at
		public bool isDead;
		public bool newGoalTanomu;              //a request: start the state set in state
		public bool isGoal = true;              //stands still until a state sets off
		public bool isGoal2;                    //the path ran out before the goal
		public bool isSitdown;
		public bool wait;
		public bool isCrouch;
		public bool isMobile;
		public bool isCommunicate;
		public GameObject holdItem;             //右手に持ったアイテム
		public GameObject goal;
		public GameObject shop;
		public GameObject cafe;
		public GameObject toilet03;
		public GameObject throwedItem;          //投げたアイテム, fetched by a following animal
		public Vector3 goalBias;
		public Animator anim;
		public animal dakkoAnimal;              //抱っこしている動物
		public string[] foods = { "bread", "onigiri", "juice" };  //prefabs under Resources foods/
		public Text talkLabel;                  //吹き出し
		public Text pointLabel;
		private Main main;
		private AudioSource audioSource;
		private NavMeshPath path = new NavMeshPath();
		private int index;

		private void Start()
		{
			main = GameObject.Find("/Main").GetComponent<Main>();
			shop = GameObject.Find("shop");
			cafe = GameObject.Find("cafe");
			toilet03 = GameObject.Find("toilet03");
			anim = GetComponent<Animator>();
			audioSource = GetComponent<AudioSource>();
			talkLabel = makeLabel("talk");
			pointLabel = makeLabel("point");
		}

		private Text makeLabel(string name)
		{
			GameObject o = new GameObject(name);
			o.transform.SetParent(transform);
			o.transform.localPosition = Vector3.up * 2f;
			return o.AddComponent<Text>();
		}

		/// <summary>
		/// Starts a requested state (state set with newGoalTanomu, as each state does when it
		/// ends), then walks the path toward goal, or toward character goalNo when there is none.
		/// </summary>
		private void Update()
		{
			if (newGoalTanomu)
			{
				newGoalTanomu = false;
				goalBias = Vector3.zero;
				switch (state)
				{
					case 17:
						goal = shop;
						calcPath();
						StartCoroutine(stateMonemoney());
						break;
					case 25:
						goal = shop;
						calcPath();
						StartCoroutine(stateC2501());
						break;
					case 18:
						goal = toilet03;
						// goalBias spreads visitors along the stall's right axis. With right =
						// (1,0,0), the target lands anywhere from 0.5 left to 0.5 right of
						// toilet03.
						goalBias = UnityEngine.Random.Range(-0.5f, 0.5f) * toilet03.transform.right;
						calcPath();
						StartCoroutine(stateC2502());
						break;
					// State 20 keeps whatever goal is already set. With no goal, goalNo must be a
					// valid index, because goalPosition then reads Main.ch[goalNo].
					case 20:
						calcPath();
						StartCoroutine(stateCommunicate());
						break;
					default:
						// An unknown state leaves the character standing, since Update returns
						// while isGoal is set.
						isGoal = true;
						break;
				}
			}
			if (isDead || wait || isGoal || isGoal2 || (!goal && goalNo < 0))
			{
				return;
			}
			// The arrival radius is 0.5 for an object but 1.5 for a character, so a follower stops
			// beside its partner instead of on it.
			if (Vector3.Distance(transform.position, goalPosition()) < (goal ? 0.5f : 1.5f))
			{
				isGoal = true;
				anim.SetFloat("speed", 0f);
				return;
			}
			// Update never recalculates the path. When the corners run out, or none were found,
			// the walk ends with isGoal2 instead of isGoal.
			if (index >= path.corners.Length)
			{
				isGoal2 = true;
				anim.SetFloat("speed", 0f);
				return;
			}
			Vector3 corner = path.corners[index];
			// For example, deltaTime 0.02, speed 1, speed2 2 and speed4 1 give 0.04 per frame.
			float step = Time.deltaTime * speed * Main.speed2 * Main.speed4;
			// Snapping onto the corner keeps the step from overshooting it. Movement resumes
			// toward the next corner on the following frame.
			if (Vector3.Distance(transform.position, corner) <= step)
			{
				transform.position = corner;
				index++;
				return;
			}
			Vector3 dir = (corner - transform.position).normalized;
			// The facing is flattened to y = 0, so a path that climbs or drops never tilts the
			// character.
			transform.SetPositionAndRotation(transform.position + dir * step, Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z)));
			anim.SetFloat("speed", speed);
		}

		public bool isFoods(GameObject o)
		{
			return foods.Contains(o.name);
		}

		public bool isBuyFood(int n)
		{
			return Resources.Load("foods/" + foods[n]) != null;
		}

		/// <summary>
		/// Eats holdItem where it stands, as stateMonemoney eats at its seat; the caller clears holdItem.
		/// </summary>
		public IEnumerator eatFood()
		{
			anim.SetTrigger("Eat");
			yield return new WaitForSeconds(2f);
			EatOrDrinkSound();
			yield return new WaitForSeconds(5f);
			emotion += 30f;
			// From hungry 60 this gives 10. Hunger stops at 0, and power and hp stop at their
			// maxima, but emotion has no cap.
			hungry = System.Math.Max(hungry - 50f, 0f);
			pointText("-50hungry", Color.white);
			power = System.Math.Min(power + 30f, 100f);
			hp = System.Math.Min(hp + 30f, hpMax);
			yield return new WaitForSeconds(5f);
			// holdItem is read here, after the waits, so the caller must not clear it before this
			// finishes.
			Object.Destroy(holdItem);
		}

		/// <summary>
		/// Café visit (state 34): walks to the cafe, pays 150, eats a random food sitting, thanks.
		/// </summary>
		public IEnumerator stateCafe()
		{
			goal = cafe;
			calcPath();
			// Both flags must be cleared, or Update returns before it walks.
			isGoal = (isGoal2 = false);
			while (!isGoal)
			{
				yield return null;
			}
			playSound(main.se11);
			money -= 150;
			pointText(Main.English ? "-$1.5" : "-150円", Color.red);
			int foodNo = 0;
			do
			{
				// At least one entry of foods must load, or this loop never ends.
				foodNo = UnityEngine.Random.Range(0, foods.Length);
			}
			while (!isBuyFood(foodNo));
			GameObject o = Object.Instantiate((GameObject)Resources.Load("foods/" + foods[foodNo]), cafe.transform.position + Vector3.up * 0.5f, Quaternion.identity);
			// The "(Clone)" suffix is stripped so that isFoods and EatOrDrinkSound can match the
			// item by its plain name.
			o.name = o.name.Replace("(Clone)", string.Empty);
			itemEquipRightHand(o);
			holdItem = o;
			transform.rotation = goal.transform.rotation;
			anim.SetBool("SitDown", true);
			isSitdown = true;
			yield return eatFood();
			holdItem = null;
			yield return new WaitForSeconds(10f);
			showTalkText(Main.English ? "Gochisosama!" : "ごちそうさま！");
		}

		public void showTalkText(string s)
		{
			talkLabel.text = s;
		}

		public void pointText(string s, Color color)
		{
			pointLabel.text = s;
			pointLabel.color = color;
		}

		public bool isAnime(string name)
		{
			return anim.GetCurrentAnimatorStateInfo(0).IsName(name);
		}

		public void playSound(AudioClip clip)
		{
			audioSource.PlayOneShot(clip);
		}

		public void EatOrDrinkSound()
		{
			// This must run while holdItem still exists. A missing item or any name other than
			// "juice" plays se13.
			playSound(holdItem && holdItem.name == "juice" ? main.se14 : main.se13);
		}

		/// <summary>
		/// Steps away from any other character closer than 0.5, to 0.5.
		/// </summary>
		public void personalSpace()
		{
			foreach (GameObject other in Main.ch.Where(c => c != gameObject))
			{
				Vector3 away = transform.position - other.transform.position;
				if (away.magnitude < 0.5f)
				{
					// Two characters 0.3 apart end up 0.5 apart. When they share a position,
					// transform.right picks the direction. Only this character moves, so a later
					// push may bring it back inside an earlier one.
					transform.position = other.transform.position + (away.magnitude > 0 ? away.normalized : transform.right) * 0.5f;
				}
			}
		}

		/// <summary>
		/// Lets go of holdItem; it becomes throwedItem, so an animal that follows fetches it.
		/// </summary>
		public void ItemDrop()
		{
			holdItem.transform.parent = null;
			Rigidbody body = holdItem.GetComponent<Rigidbody>();
			if (body)
			{
				// The item falls under physics once it is free; itemEquipRightHand made it
				// kinematic.
				body.isKinematic = false;
			}
			throwedItem = holdItem;
			holdItem = null;
		}

		public void itemEquipRightHand(GameObject o)
		{
			(o.GetComponent<Rigidbody>() ?? o.AddComponent<Rigidbody>()).isKinematic = true;
			o.transform.SetParent(transform);
			// This offset is in the character's local space, so the item moves and turns with the
			// character.
			o.transform.localPosition = new Vector3(0.25f, 0.9f, 0.2f);
			o.transform.localRotation = Quaternion.identity;
		}

		public void LookAtNow(int n)
		{
			Vector3 to = Main.ch[n].transform.position - transform.position;
			transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
		}

		public void LookAtTarget(int n)
		{
			lookTarget = n;
			lookWeight = 1f;
		}

		public float getDistance(int n)
		{
			return Vector3.Distance(transform.position, Main.ch[n].transform.position);
		}

		/// <summary>
		/// goal becomes a seat of main.points that no other character has as its goal.
		/// </summary>
		public void getSeat()
		{
			// goal becomes null when every seat is taken. Walking then falls back to goalNo.
			goal = main.points.FirstOrDefault(p => p.name.Contains("seat") && !Main.chcc.Any(c => c != this && c.goal == p));
		}

		/// <summary>
		/// Where the walk goes: goal + goalBias, or character goalNo when there is no goal.
		/// </summary>
		private Vector3 goalPosition()
		{
			return goal ? goal.transform.position + goalBias : Main.ch[goalNo].transform.position;
		}

		public void calcPath()
		{
			// A failed calculation leaves no corners, so Update ends the walk at once with
			// isGoal2. index restarts at the first corner.
			NavMesh.CalculatePath(transform.position, goalPosition(), NavMesh.AllAreas, path);
			index = 0;
		}
	}
}
