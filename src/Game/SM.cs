using UnityEngine;
using System.Collections.Generic;

namespace Game {
	// Lookups made at run time, each an object that pools its items as children.
	public static class SM {
		public static List<GameObject> lookups = new List<GameObject>();

		// empties every lookup's pool
		public static void Clear() {
			foreach (GameObject lookup in lookups) {
				foreach (Transform item in lookup.GetComponentsInChildren<Transform>(true)) {
					if (item != lookup.transform) Object.Destroy(item.gameObject);
				}
			}
		}

		// destroys every lookup
		public static void Purge() {
			foreach (GameObject lookup in lookups) {
				Object.Destroy(lookup);
			}
			lookups.Clear();
		}
	}
}
