using UnityEngine;

namespace Game {
	// the external alpha texture of the sprite on this object
	public class AlphaTexHolder : MonoBehaviour {
		public Texture2D t2dAlpha;
	}
}
