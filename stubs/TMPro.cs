// Stand-in for TextMeshPro: a text component with the colour that the game fades.
using UnityEngine;

namespace TMPro {
	public class TextMeshPro : MonoBehaviour {
		public Color color = Color.white;
	}
}
