using UnityEngine;

namespace Game {
	// Waits for its sprite renderer to get a sprite, hands it to the external alpha setup, then
	// removes itself.
	public class SRUpdaterForExtAlpha : MonoBehaviour {
		void Update() {
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr.sprite != null) {
				GC.Instance.SetExtAlphaMPBOnSR(sr);
				Destroy(this);
			}
		}
	}
}
