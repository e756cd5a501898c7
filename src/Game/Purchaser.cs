/*
 * An empty component; Boot attaches one under GC and stores it in purchaser.
 */
using UnityEngine;

namespace Game {
	public class Purchaser : MonoBehaviour {
	}
}
