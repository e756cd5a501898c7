/*
 * Skip ends the intro by asking GC to load the Map scene.
 */
using UnityEngine;

namespace Game {
	public class GameIntro : MonoBehaviour {
		public void Skip() {
			GC.Instance.LoadScene("Map");
		}
	}
}
