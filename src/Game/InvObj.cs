/*
 * A component carrying only one public Transform reference, APCI.
 */
using UnityEngine;

namespace Game {
	public class InvObj : MonoBehaviour {
		public Transform APCI;
	}
}
