/*
 * An empty component with no members and no per-frame work.
 */
using UnityEngine;

namespace Game {
	public class DKSlicedSprite : MonoBehaviour {
	}
}
