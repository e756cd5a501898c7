/*
 * An empty component type that holds no data and reacts to nothing.
 */
using UnityEngine;

namespace Game {
	public class PieceFlying : MonoBehaviour {
	}
}
