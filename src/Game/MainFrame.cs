/*
 * An empty component; Boot adds two under GC, as MFH and MFV.
 */
using UnityEngine;

namespace Game {
	public class MainFrame : MonoBehaviour {
	}
}
