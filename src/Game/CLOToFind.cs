/*
 * A component type with no fields or methods; it adds no behaviour.
 */
using UnityEngine;

namespace Game {
	public class CLOToFind : MonoBehaviour {
	}
}
