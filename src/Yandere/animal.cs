/*
 * Drives one animal that wanders, follows a character, fetches items thrown by that character and
 * can be carried. The state coroutine picks a goal, then waits for Update to set isGoal on arrival
 * or isGoal2 when the path runs out. Update walks the transform along the corners of a NavMeshPath
 * computed by calcPath, with the agent kept disabled so it never moves the object itself. A goalNo
 * of 0 or more means following that character from Main.ch and Main.chcc, or the item it has
 * thrown; -1 means random wandering. The wait flag, set by carry and cleared by drop, stops both
 * loops, while isEat holds the state loop during Eat.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Yandere
{
    /// <summary>
    /// 動物.
    /// </summary>
    public class animal : MonoBehaviour
    {
        /// <summary>
        /// Used here only for the eating sound se24; the character data comes from Main's static
        /// fields.
        /// </summary>
        private Main main;              //メイン
        private NavMeshPath path;       //パス
        private NavMeshAgent agent;     //エージェント
        /// <summary>
        /// Corner of path currently walked toward; calcPath resets it to 0 and Update advances it
        /// within 0.6 units of a corner.
        /// </summary>
        private int index;              //インデックス
        private Vector3 goalPos;        //ゴール地点
        /// <summary>
        /// Set by Update on arrival; the state loop waits for this or isGoal2, and Update does
        /// nothing while it is true.
        /// </summary>
        public bool isGoal;             //ゴール
        /// <summary>
        /// Set when no corner is left at index, including an empty path from a failed calculation;
        /// the state loop treats it like arrival and picks the next goal after its pause.
        /// </summary>
        public bool isGoal2;            //２つめのゴール
        /// <summary>
        /// Index of the character to follow; below 0 the animal wanders to random points, and state
        /// resets it to -1 when it starts.
        /// </summary>
        public int goalNo;              //ゴールキャラクター
        /// <summary>
        /// The state loop picks 0.7 to 1.5 for wandering, Update overrides it with 2 to 3 while
        /// following, and walkAnim shows running at 2 or more.
        /// </summary>
        private float speed = 1;        //スピード

        private GameObject obj;         //オブジェクト
        /// <summary>
        /// Picks the model and animation set in loadMesh: 0 cat and 2 dog with an Animator, 1 goat
        /// with a legacy Animation; it is read once in Start.
        /// </summary>
        public int type;                //タイプ
        private Animator anim;          //アニメーター
        private Animation anim2;        //アニメーション

        /// <summary>
        /// Random x/z offset of up to 0.3 units added to the followed character's position in
        /// Update's arrival check, rerolled by each calcPath.
        /// </summary>
        private Vector3 noise;          //ノイズ
        /// <summary>
        /// Seconds left until the path to a followed target is recomputed; it starts at 0, so the
        /// first recomputation happens at once.
        /// </summary>
        private float researchTimer;    //再検索

        public bool wait;               //待つ
        public AudioSource audioSource; //オーディオソース
        /// <summary>
        /// Non-food item picked up from a character; while it is set the animal follows the
        /// character instead of any thrown item, and releases it on arrival.
        /// </summary>
        private GameObject holdItem;    //持ったアイテム
        private bool isEat;             //食事中

        /// <summary>
        /// 最初に一度だけ呼ばれるメソッド.
        /// </summary>
        private void Start()
        {
            // Without a scene object at /Main the animal stays inert: agent, path and the state
            // coroutine are never set up, and Update is switched off.
            if (GameObject.Find("/Main")) {
                main = GameObject.Find("/Main").GetComponent<Main>();
            } else {
                enabled = false;
                return;
            }

            agent = GetComponent<NavMeshAgent>();
            path = new NavMeshPath();
            loadMesh();
            wait = false;
            holdItem = null;

            audioSource = GetComponent<AudioSource>();

            StartCoroutine(state());
        }

        /// <summary>
        /// 毎フレーム呼ばれるメソッド.
        /// </summary>
        void Update()
        {
            if (wait) {
                return;
            }

            if (isGoal) {
                return;
            }

            if (isGoal2) {
                //待機
                return;
            }

            //行先をたまに再検索する
            if (goalNo >= 0) {
                if (researchTimer > 0) {
                    researchTimer -= Time.deltaTime;
                } else {
                    calcPath();
                    researchTimer = 2;
                }
            }

            float dis = 0;
            if (goalNo >= 0) {

                Character ch = Main.chcc[goalNo];

                // A thrown item takes priority over the character, but only while the animal is
                // not already carrying one.
                if (ch.throwedItem != null && holdItem == null) {

                    goalPos = ch.throwedItem.transform.position;
                    dis = Vector3.Distance(transform.position, goalPos);

                    // Speed tiers by distance, e.g. 7 units away gives 2.5; every tier is at least
                    // 2, so walkAnim shows running for the whole chase.
                    if (dis > 10) {
                        speed = 3;
                    } else if (dis > 5) {
                        speed = 2.5f;
                    } else {
                        speed = 2;
                    }

                    //近づいたら
                    if (dis < 0.3f) {
                        isGoal = true;
                        transform.position = ch.throwedItem.transform.position;
                        if (ch.isFoods(ch.throwedItem)) {
                            // Eat destroys the item later, so throwedItem is left set until then;
                            // isEat holds the state loop meanwhile, so isGoal stays true.
                            StartCoroutine(Eat(ch.throwedItem));
                            return;
                        } else {
                            holdItem = ch.throwedItem;
                            idleAnim();
                            // A kinematic body keeps physics from pulling the item out of its
                            // parented spot 0.35 units above the animal.
                            Rigidbody rigidbody = ch.throwedItem.GetComponent<Rigidbody>();
                            if (rigidbody) {
                                ch.throwedItem.GetComponent<Rigidbody>().isKinematic = true;
                            }
                            ch.throwedItem.transform.parent = transform;
                            ch.throwedItem.transform.localPosition = Vector3.up * 0.35f;
                            // Clearing throwedItem ends the item chase, so the next pass follows
                            // the character with the item in tow.
                            ch.throwedItem = null;
                        }
                        return;
                    }

                } else {
                    //追いかけている相手の距離を計算
                    dis = Vector3.Distance(transform.position, Main.ch[goalNo].transform.position + noise);

                    if (dis > 10) {
                        speed = 3;
                    } else if (dis > 5) {
                        speed = 2.5f;
                    } else {
                        speed = 2;
                    }

                    //近づいたら
                    if (dis <= 1.5f) {
                        // Within 1.5 units of the character plus noise, a held item is detached,
                        // given back to physics where it is, and the animal stops.
                        if (holdItem != null) {
                            holdItem.transform.parent = null;
                            Rigidbody rigidbody = holdItem.GetComponent<Rigidbody>();
                            if (rigidbody) {
                                holdItem.GetComponent<Rigidbody>().isKinematic = false;
                            }
                            holdItem = null;
                        }
                        isGoal = true;
                        idleAnim();
                        return;
                    }
                }

            } else {
                // Wandering to a random point: arrival counts within 0.6 units of goalPos.
                dis = Vector3.Distance(transform.position, goalPos);
                if (dis <= 0.6f) {
                    isGoal = true;
                    idleAnim();
                    return;
                }
            }

            // No corner at index means the path is empty or used up; the state loop then
            // calculates a new one after its rest.
            if (index >= path.corners.Length) {
                isGoal2 = true;
                //待機
                return;
            }

            dis = Vector3.Distance(transform.position, path.corners[index]);

            // Passing the last corner without having arrived recomputes the path from the current
            // position instead of stopping.
            if (dis < 0.6f) {
                index++;
                if (index >= path.corners.Length) {
                    calcPath();
                    return;
                }
            }

            walkAnim();

            // Only the yaw of the look rotation is kept, so pitch and roll stay at zero.
            Quaternion rot = Quaternion.LookRotation(path.corners[index] - transform.position);
            rot = Quaternion.Euler(0, rot.eulerAngles.y, 0);

            Vector3 dir = (path.corners[index] - transform.position).normalized;
            // Step is speed times frame time times Main's static factors speed2 and speed4, e.g. 2
            // × 0.02 s × 1 × 1 = 0.04 units.
            Vector3 pos = transform.position + dir * Time.deltaTime * speed * Main.speed2 * Main.speed4;
            transform.SetPositionAndRotation(pos, rot);
        }

        /// <summary>
        /// 音発生.
        /// </summary>
        /// <param name="au">オーディオ.</param>
        public void playSound(AudioClip au)
        {
            audioSource.PlayOneShot(au);
        }

        /// <summary>
        /// ゴハンを食べる.
        /// </summary>
        private IEnumerator Eat(GameObject o)
        {
            isEat = true;
            eatAnim();
            // Both pauses of 2 to 4 seconds shrink as Main.speed4 grows, e.g. 3 s with speed4 at 2
            // becomes 1.5 s.
            yield return new WaitForSeconds(Random.Range(2f, 4f) / Main.speed4);
            // Once destroyed, Unity's overloaded null check makes the character's throwedItem
            // compare equal to null, so the item chase is not resumed.
            GameObject.Destroy(o);
            o = null;
            idleAnim();
            yield return new WaitForSeconds(Random.Range(2f, 4f) / Main.speed4);
            isEat = false;
        }

        /// <summary>
        /// 動物ステートマシーン.
        /// </summary>
        private IEnumerator state()
        {
            // Starts in wandering mode with no goal.
            goalNo = -1;
            goalPos = Vector3.zero;

            while (true) {

                // Carrying and eating both hold the loop here.
                while (wait || isEat) {
                    yield return null;
                }

                if (goalNo < 0) {
                    // Wandering rests 1 to 5 seconds, scaled down by Main.speed4, before choosing
                    // a point with getRandomPos(5).
                    yield return new WaitForSeconds(Random.Range(1f, 5f) / Main.speed4);
                    goalPos = getRandomPos(5);
                }

                // Following skips the rest and recomputes the path to the character or its thrown
                // item right away.
                calcPath();
                isGoal = isGoal2 = false;

                speed = Random.Range(0.7f, 1.5f);

                // Update ends this wait by setting isGoal on arrival or isGoal2 when the path runs
                // out.
                while (!isGoal && !isGoal2) {
                    yield return null;
                }

                yield return new WaitForSeconds(Random.Range(1f, 3f) / Main.speed4);
            }
        }

        /// <summary>
        /// 降ろす.
        /// </summary>
        /// <param name="no2">抱っこしているキャラクター.</param>
        public void drop(int no2)
        {
            // Clearing wait lets Update and the state loop resume with whatever goal and flags
            // they held when carried.
            transform.parent = null;
            wait = false;
            transform.position = Main.ch[no2].transform.position;
        }

        /// <summary>
        /// 持ち上げる.
        /// </summary>
        /// <param name="no2">抱っこしているキャラクター.</param>
        public void carry(int no2)
        {
            // Registers the animal as the character's carried one; wait freezes Update and the
            // state loop until drop.
            idleAnim();
            Main.chcc[no2].dakkoAnimal = this;
            wait = true;
            transform.SetParent(Main.ch[no2].transform);
            // Hold pose relative to the carrier per type; SetParent keeps the world pose, so any
            // other type stays where it was.
            if (type == 0) {
                transform.localPosition = new Vector3(0.172f, 1.134f, 0.093f);
                transform.localRotation = Quaternion.Euler(0, -30.386f, 0);
            }
            if (type == 1) {
                transform.localPosition = new Vector3(-0.273f, 0.62f, 0.106f);
                transform.localRotation = Quaternion.Euler(1.991f, 91.9f, 5.588f);
            }
            if (type == 2) {
                transform.localPosition = new Vector3(0.014f, 0.82f, 0.068f);
                transform.localRotation = Quaternion.Euler(-3.97f, 85.7f, 14.89f);
            }

            Main.chcc[no2].isDakko = 100;
        }

        /// <summary>
        /// 経路計算.
        /// </summary>
        private void calcPath()
        {
            //ノイズを設定
            noise = Vector3.zero;

            // When following, goalPos becomes the thrown item's or the character's position; when
            // wandering, the goalPos chosen by state is kept.
            if (goalNo >= 0) {
                if (Main.chcc[goalNo].throwedItem != null && holdItem == null) {
                    goalPos = Main.chcc[goalNo].throwedItem.transform.position; 
                } else {
                    // This offset enters only Update's arrival distance; the path itself targets
                    // the character's exact position.
                    noise = new Vector3(Random.Range(-0.3f, 0.3f), 0, Random.Range(-0.3f, 0.3f));
                    goalPos = Main.ch[goalNo].transform.position;
                }
            }

            // The agent is on only around the calculation, so it never drives the transform;
            // Update walks path.corners itself.
            agent.enabled = true;
            // A calculation that finds no path leaves no corners, which Update turns into isGoal2.
            NavMesh.CalculatePath(transform.position, goalPos, NavMesh.AllAreas, path);
            agent.enabled = false;

            // Walking restarts from the first corner, which lies at the start position and is
            // passed almost at once.
            index = 0;
        }

        /// <summary>
        /// ランダム地点を取得.
        /// </summary>
        /// <param name="dis">距離.</param>
        private Vector3 getRandomPos(float dis)
        {
            Vector3 pos = Vector3.zero;
            NavMeshHit hit = new NavMeshHit();

            var startPos = transform.position;

            // Up to 20 tries: each offsets every axis by up to dis, rejects points nearer than
            // half of dis, then snaps to the NavMesh within 3 units.
            for (int i = 0; i < 20; i++) {
                pos = transform.position;
                pos += Vector3.forward * Random.Range(-dis, dis);
                pos += Vector3.right * Random.Range(-dis, dis);
                pos += Vector3.up * Random.Range(-dis, dis);

                // E.g. with dis 5 a candidate 2 units away is skipped and one 3 units away is
                // kept.
                if (Vector3.Distance(startPos, pos) < dis * 0.5f) {
                    continue;
                }

                if (NavMesh.SamplePosition(pos, out hit, 3, NavMesh.AllAreas)) {
                    pos = hit.position;
                    return pos;
                }
            }
            // If every try fails the current position comes back, so Update counts the goal as
            // reached at once.
            return transform.position;
        }

        /// <summary>
        /// 移動アニメーション.
        /// </summary>
        private void walkAnim()
        {
            if (anim == null && anim2 == null) {
                return;
            }

            // Each type has its own controls: Walk/Run bools for type 0, legacy clips for type 1,
            // IsWalking/IsRunning with Bite cleared for type 2.
            if (type == 0) {
                if (speed >= 2) {
                    anim.SetBool("Walk", false);
                    anim.SetBool("Run", true);
                } else {
                    anim.SetBool("Walk", true);
                    anim.SetBool("Run", false);
                }
            } else if (type == 1) {
                if (speed >= 2) {
                    anim2.Play("run");
                } else {
                    anim2.Play("walk");
                }

            } else if (type == 2) {
                if (anim) {
                    anim.SetBool("Bite", false);
                }
                if (speed >= 2) {
                    anim.SetBool("IsWalking", false);
                    anim.SetBool("IsRunning", true);
                } else {
                    anim.SetBool("IsRunning", false);
                    anim.SetBool("IsWalking", true);
                }
            }
        }

        /// <summary>
        /// 待機アニメーション.
        /// </summary>
        private void idleAnim()
        {
            if (anim == null && anim2 == null) {
                return;
            }

            // Clears the movement bools, or plays the idle clip for type 1; type 2 also ends the
            // Bite pose set by eatAnim.
            if (type == 0) {
                anim.SetBool("Walk", false);
                anim.SetBool("Run", false);
            } else if (type == 1) {
                anim2.Play("Idle_1.001");
            } else if (type == 2) {
                anim.SetBool("Bite", false);
                anim.SetBool("IsWalking", false);
                anim.SetBool("IsRunning", false);
            }
        }

        /// <summary>
        /// 食事.
        /// </summary>
        private void eatAnim()
        {
            if (anim == null && anim2 == null) {
                return;
            }

            // The eating sound plays before the type branch, for any type whose animation
            // component was loaded.
            playSound(main.se24);//食事

            if (type == 0) {
                anim.SetBool("Run", false);
                anim.SetBool("Walk", false);
                // Type 0 fires a trigger, while type 2 sets Bite, which stays true until idleAnim
                // or walkAnim clears it.
                anim.SetTrigger("Eat");
            } else if (type == 1) {
                anim2.Play("eat");
            } else if (type == 2) {
                anim.SetBool("IsWalking", false);
                anim.SetBool("IsRunning", false);
                anim.SetBool("Bite", true);
            }
        }

        /// <summary>
        /// メッシュ取得.
        /// </summary>
        private void loadMesh()
        {
            // Instantiates the type's prefab from Resources as a child and keeps its Animator or
            // Animation for the animation helpers.
            if (type == 0) {
                obj = GameObject.Instantiate(Resources.Load("animal/cat") as GameObject, Vector3.zero, Quaternion.identity, transform);
                anim = obj.GetComponent<Animator>();
            } else if (type == 1) {
                obj = GameObject.Instantiate(Resources.Load("animal/goat") as GameObject, Vector3.zero, Quaternion.identity, transform);
                anim2 = obj.GetComponent<Animation>();
            } else if (type == 2) {
                obj = GameObject.Instantiate(Resources.Load("animal/dog") as GameObject, Vector3.zero, Quaternion.identity, transform);
                anim = obj.GetComponent<Animator>();
            }

            // Removing the (Clone) suffix gives the instance the prefab's plain name.
            obj.name = obj.name.Replace("(Clone)", string.Empty);

            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
        }
    }

}
