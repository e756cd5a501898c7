// The host's part: what the game's scene files would hold, built with the engine stand-in, and the
// frames run from the boot scene to the start screen.
using System;
using UnityEngine;
using UnityEngine.Audio;
using TMPro;
using Game;
using GC = Game.GC;

public static class Scenes {
	public const int MAXFRAMES = 600;

	public static void Register() {
		Host.RegisterScene("Boot", Boot);
		Host.RegisterScene("StartScreen", StartScreen);
	}

	// Runs frames of 1/60 s from the boot scene until GC waits for input on the start screen,
	// printing each change of scene, gs, ss and phase.
	public static bool RunToStartScreen(Action<string> print) {
		Host.Reset();
		Register();
		Host.LoadFirstScene("Boot");
		string last = "";
		for (int frame = 1; frame <= MAXFRAMES; frame++) {
			Host.Step(1f / 60);
			GC gc = GC.Instance;
			string state = "scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", " + gc.gs + ", " + gc.ss + ", phase " + gc.phase;
			if (state != last) {
				print("frame " + frame + ": " + state);
				last = state;
			}
			if (gc.gs == GS.GS_MENU && gc.phase == 2 && !gc.goDimGame.activeSelf) return true;
		}
		return false;
	}

	// GC's object is kept (GC.Awake), and with it what GC still uses after a scene load: the sound
	// controllers and the main menu canvas. The cameras, anchors and dims are roots that GC keeps.
	public static void Boot() {
		GameObject gcgo = new GameObject("GC");
		GC gc = gcgo.AddComponent<GC>();
		gc.camMain = Cam("Main Camera");
		gc.camUI = Cam("UI Camera");
		gc.AnchorTLG = new GameObject("AnchorTLG").transform;
		gc.AnchorTLS = new GameObject("AnchorTLS").transform;
		gc.AnchorTCS = new GameObject("AnchorTCS").transform;
		gc.AnchorTRS = new GameObject("AnchorTRS").transform;
		gc.AnchorBLS = new GameObject("AnchorBLS").transform;
		gc.AnchorBCS = new GameObject("AnchorBCS").transform;
		gc.AnchorBRS = new GameObject("AnchorBRS").transform;
		// the game starts dimmed
		gc.goDimGame = Dim("DimGame", 1, out gc.faderDimGame);
		gc.goDimLoc = Dim("DimLoc", 0, out gc.faderDimLoc);
		gc.goDimLoc.SetActive(false);

		gc.tmptDebugMsgs = Child(gcgo, "DebugMsgs").AddComponent<TextMeshPro>();
		gc.purchaser = Child(gcgo, "Purchaser").AddComponent<Purchaser>();
		gc.MFH = Child(gcgo, "MainFrameH").AddComponent<MainFrame>();
		gc.MFV = Child(gcgo, "MainFrameV").AddComponent<MainFrame>();
		Child(gcgo, "TextureDB").AddComponent<TTextureDB>();
		Child(gcgo, "Tutorials").AddComponent<TutorialController>();
		gc.matExtAlpha = new Material(new Shader { name = "Sprites/ExtAlpha" });
		gc.AMixer = new AudioMixer();
		gc.mus = Child(gcgo, "Music").AddComponent<SoundController>();
		gc.amb = Child(gcgo, "Ambience").AddComponent<SoundController>();
		gc.aswl = Child(gcgo, "AmbienceLoops").AddComponent<SoundController>();
		gc.sfx = Child(gcgo, "Sfx").AddComponent<SoundController>();

		GameObject menu = Child(gcgo, "Canvas MainMenu");
		menu.AddComponent<Canvas>();
		gc.cvsmgrMainMenu = menu.AddComponent<CvsManager_MainMenu>();
		gc.cvsmgrMainMenu.goStartScreenButtons = Child(menu, "StartScreenButtons");
		gc.cvsmgrMainMenu.goGameButtons = Child(menu, "GameButtons");
	}

	static void StartScreen() {
		GameObject cvs = new GameObject("Canvas StartScreen");
		cvs.AddComponent<Canvas>();
		CvsManager_StartScreen mgr = cvs.AddComponent<CvsManager_StartScreen>();
		mgr.AnchorTLS = Child(cvs, "AnchorTL").transform;
		mgr.AnchorTRS = Child(cvs, "AnchorTR").transform;
		mgr.AnchorBLS = Child(cvs, "AnchorBL").transform;
		mgr.AnchorBRS = Child(cvs, "AnchorBR").transform;
		GameObject buttons = Child(cvs, "MainButtons");
		mgr.faderMainButtons = buttons.AddComponent<Fader>();
		mgr.faderMainButtons.objs = new GameObject[] { Sprite(Child(buttons, "BtnPlay"), "buttons").gameObject, Sprite(Child(buttons, "BtnMoreGames"), "buttons").gameObject };
	}

	static Camera Cam(string name) {
		Camera cam = new GameObject(name).AddComponent<Camera>();
		cam.transform.localPosition = new Vector3(0, 0, -10);
		cam.orthographicSize = 576;
		return cam;
	}

	static GameObject Dim(string name, float alpha, out Fader fader) {
		GameObject go = new GameObject(name);
		Sprite(go, "dim").color = new Color(0, 0, 0, alpha);
		fader = go.AddComponent<Fader>();
		return go;
	}

	public static GameObject Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	// a sprite renderer showing a sprite of the named texture
	public static SpriteRenderer Sprite(GameObject go, string texture) {
		SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
		sr.sharedMaterial = new Material(new Shader { name = "Sprites/Default" });
		sr.sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4) { name = texture }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		return sr;
	}
}
