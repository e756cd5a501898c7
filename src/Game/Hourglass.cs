/*
 * Declares a member-less component, so its objects get no Update calls from it.
 */
using UnityEngine;

namespace Game {
	public class Hourglass : MonoBehaviour {
	}
}
