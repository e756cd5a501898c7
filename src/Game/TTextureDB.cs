using UnityEngine;
using System.Collections.Generic;

namespace Game {
	public class TTextureDB : MonoBehaviour {
		public static TTextureDB Instance = null;
		// names of the textures that have an external alpha texture
		public List<string> atextures = new List<string>();

		void Awake() {
			Instance = this;
		}
	}
}
