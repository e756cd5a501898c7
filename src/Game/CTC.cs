/*
 * Declares an empty component: attaching it runs no code of its own.
 */
using UnityEngine;

namespace Game {
	public class CTC : MonoBehaviour {
	}
}
