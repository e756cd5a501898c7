using UnityEngine;

namespace Game {
	// The main menu canvas, kept across scenes; the start screen and the game show other buttons.
	public class CvsManager_MainMenu : MonoBehaviour {
		public GameObject goStartScreenButtons,
		                  goGameButtons;

		public void Init() {
			goStartScreenButtons.SetActive(false);
			goGameButtons.SetActive(false);
		}

		public void SetupForStartScreen() {
			goStartScreenButtons.SetActive(true);
			goGameButtons.SetActive(false);
		}
	}
}
