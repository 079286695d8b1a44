using UnityEngine;
using System.Linq;

namespace Yandere
{
	/// <summary>
	/// メイン: the scene object "Main", holding what characters and animals share.
	/// </summary>
	public class Main : MonoBehaviour
	{
		public static bool English;             //false: Japanese lines
		public static float speed2 = 1;         //ゲームスピード
		public static float speed4 = 1;
		public static GameObject[] ch;          //キャラクター, indexed by Character.no
		public static Character[] chcc;
		public static int shopperNo;            //店員
		public static int Toilet01;             //who holds each stall, -1 = free
		public static int Toilet02;
		public static GameObject Toilet01Pos;
		public static GameObject Toilet02Pos;

		public AudioClip se11;                  //購入
		public AudioClip se12;                  //トイレ
		public AudioClip se13;                  //食べる
		public AudioClip se14;                  //飲む
		public AudioClip se24;                  //動物の食事
		public GameObject[] points;             //way points of the scene

		private void Start()
		{
			// Sorting by no makes ch[n] and chcc[n] the character with no n, but only when the no
			// values run 0, 1, 2 … without gaps.
			chcc = FindObjectsOfType<Character>().OrderBy(c => c.no).ToArray();
			ch = chcc.Select(c => c.gameObject).ToArray();
			Toilet01Pos = GameObject.Find("toilet01");
			Toilet02Pos = GameObject.Find("toilet02");
			// Both stalls start free.
			Toilet01 = Toilet02 = -1;
		}
	}
}
