using UnityEngine;

namespace Game {
	public class Cinematics : MonoBehaviour {
		public int phase = -1;

		void Update() {
			// Phase 50 ends the cinematic and goes on to the map.
			if (phase == 50) {
				GC.Instance.LoadScene("Map");
				phase = -1;
			}
		}
	}
}
