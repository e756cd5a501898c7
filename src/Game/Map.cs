/*
 * A component type with no members, holding no state and running no code.
 */
using UnityEngine;

namespace Game {
	public class Map : MonoBehaviour {
	}
}
