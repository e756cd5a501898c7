using UnityEngine;

namespace Game {
	// The start screen canvas: its corners follow GC's screen anchors, and its main buttons fade in.
	public class CvsManager_StartScreen : MonoBehaviour {
		public Transform AnchorTLS,
		                 AnchorTRS,
		                 AnchorBLS,
		                 AnchorBRS;
		public Fader faderMainButtons;

		public void Init() {
			faderMainButtons.SetTransparent();
		}

		public void UpdateCanvasAnchors() {
			AnchorTLS.position = GC.Instance.AnchorTLS.position;
			AnchorTRS.position = GC.Instance.AnchorTRS.position;
			AnchorBLS.position = GC.Instance.AnchorBLS.position;
			AnchorBRS.position = GC.Instance.AnchorBRS.position;
		}

		public void ShowMainButtons(float delay) {
			faderMainButtons.FadeIn(0.3f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, delay);
		}
	}
}
