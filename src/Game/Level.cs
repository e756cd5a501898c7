/*
 * Awake points the static Instance at the newest Level; ALBG holds an object.
 */
using UnityEngine;

namespace Game {
	public class Level : MonoBehaviour {
		public static Level Instance = null;
		public GameObject ALBG;

		void Awake() {
			Instance = this;
		}
	}
}
