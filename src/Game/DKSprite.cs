/*
 * A component with no members; adding it to an object changes nothing.
 */
using UnityEngine;

namespace Game {
	public class DKSprite : MonoBehaviour {
	}
}
