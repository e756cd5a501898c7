/*
 * Exercises GC's screen layouts, scene loading, dimming, skipping, focus and quit handling, mouse
 * flags and placement helpers. The layout tests set deviceaspect, call a setup method directly,
 * and check rects, aspects, orthographic sizes and anchors against numbers worked from the target
 * aspect. The scene tests register small scenes with the host and count frames until the load
 * completes. Throughout those frames gc.gs must stay GS_LOADSCENE.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Game;
using Xunit;
using GC = Game.GC;

public class ScreenTests {
	static void Rect(Camera cam, float x, float y, float w, float h) {
		// The rects are quotients of aspects, so their four fields are compared within 0.001.
		Assert.Equal(new[] { x, y, w, h }, new[] { cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height }, new Near(0.001f));
	}

	[Fact]
	public void StartScreenKeepsTheAspectBetweenFourThirdsAndSixteenNinths() {
		GC gc = Booted.Game();
		// 2.0 is wider than 16:9, so the view keeps 1.7778: width 1.7778 / 2 = 0.8889, centred at
		// x = 0.0556.
		gc.deviceaspect = 2.0f;
		gc.SetupScreenStartScreen();
		Assert.Equal(1.7778f, gc.camUI.aspect, 0.001f);
		Rect(gc.camMain, 0.0556f, 0, 0.8889f, 1);
		// −1024 = −576 × 16/9, the left edge at orthographic size 576.
		Assert.Equal(-1024f, gc.AnchorTLS.position.x, 0.1f);
		// 1.25 is narrower than 4:3, so the height is 1.25 / 1.3333 = 0.9375, centred at y =
		// 0.03125.
		gc.deviceaspect = 1.25f;
		gc.SetupScreenStartScreen();
		Assert.Equal(1.3333f, gc.camMain.aspect, 0.001f);
		Rect(gc.camUI, 0, 0.03125f, 1, 0.9375f);
		Assert.Equal(576f, gc.camMain.orthographicSize);
	}

	[Fact]
	public void IntroOutroFixesItsAspect() {
		GC gc = Booted.Game();
		gc.deviceaspect = 16f / 9;
		gc.camMain.transform.position = new Vector3(50, 50, -10);
		gc.SetupScreenIntroOutro();
		// At 16:9 the fixed 1.6302 takes 1.6302 / 1.7778 = 0.917 of the width, leaving x = 0.0415.
		Assert.Equal(1.6302f, gc.camMain.aspect, 0.001f);
		Rect(gc.camMain, 0.0415f, 0, 0.917f, 1);
		Assert.Equal(gc.CAMORG.x, gc.camMain.transform.position.x);
		Assert.Equal(939f, gc.AnchorBRS.position.x, 0.5f);
		Assert.Equal(-939f, gc.AnchorTLG.position.x);
	}

	[Fact]
	public void LevelChoosesTheNearerLayout() {
		GC gc = Booted.Game();
		// 1.5 is nearer 4:3 (0.167 off) than 16:9 (0.278 off), so the view is 4:3: 1.3333 / 1.5 =
		// 0.8889 of the width.
		gc.deviceaspect = 1.5f;
		gc.SetupScreenLevel();
		Assert.True(gc.Horizontal);
		Rect(gc.camMain, 0.0556f, 0, 0.8889f, 1);
		Assert.Equal(686f, gc.camMain.orthographicSize);
		Assert.Equal(343f, CONSTS.CAMORTSIZEZOOMIN);
		Assert.Equal(205f, CONSTS.IOOFFSET.x);
		Assert.Same(gc.MFH, gc.MF);
		Assert.False(gc.MFV.gameObject.activeSelf);
		// 1.6 is nearer 16:9 (0.178 off) than 4:3 (0.267 off), giving height 1.6 / 1.7778 = 0.9
		// and y = 0.05.
		gc.deviceaspect = 1.6f;
		gc.SetupScreenLevel();
		Assert.False(gc.Horizontal);
		Assert.Equal(1.7778f, gc.camMain.aspect, 0.001f);
		Rect(gc.camUI, 0, 0.05f, 1, 0.9f);
		Assert.Equal(576f, CONSTS.CAMORTSIZEZOOMOUT);
		Assert.Equal(201f, CONSTS.IOOFFSET.y);
		Assert.Same(gc.MFV, gc.MF);
		Assert.False(gc.MFH.gameObject.activeSelf);
	}

	// Frames until the scene is active; gs changes only then.
	static int LoadFrames(GC gc, string scene) {
		// Any frame before activation with another state fails the test; the method returns −1 if
		// the scene is not active within 199 frames.
		for (int frame = 1; frame < 200; frame++) {
			Host.Step(1f / 60);
			if (SceneManager.GetActiveScene().name != scene) {
				Assert.Equal(GS.GS_LOADSCENE, gc.gs);
			} else {
				return frame;
			}
		}
		return -1;
	}

	[Fact]
	public void SceneLoadsDimOrWaitThenSwitchState() {
		GC gc = Booted.Game();
		Host.RegisterScene("Map", () => new GameObject("MapRoot"));
		Host.RegisterScene("GameIntro", () => new GameObject("IntroRoot"));
		gc.camMain.transform.localPosition = new Vector3(100, 0, -10);
		gc.dimgameDur = 1f;
		gc.LoadScene("Map");
		// With a 1 s dim the Map load takes 62 to 66 frames; afterwards the camera's x is back at
		// 0 and dimgameDur is 0.
		Assert.InRange(LoadFrames(gc, "Map"), 62, 66);
		Assert.Equal(new object[] { GS.GS_MAP, SS.SS_MAP_NORMAL, 0, 0f }, new object[] { gc.gs, gc.ss, gc.phase, gc.camMain.transform.localPosition.x });
		Assert.Equal(0f, gc.dimgameDur);
		Assert.Null(GameObject.Find("Canvas StartScreen"));

		gc.LoadScene("GameIntro");
		Assert.InRange(LoadFrames(gc, "GameIntro"), 20, 24);
		Assert.Equal(new object[] { GS.GS_PLAYING, SS.SS_PLAYING_NORMAL }, new object[] { gc.gs, gc.ss });

		gc.UnDimGame(0);
		Booted.Frames(1);
		gc.LoadScene("Map", false, 0.2f);
		// A 0.2 s load (12 frames) finishes within 13 to 16 frames and leaves the dim object off.
		Assert.InRange(LoadFrames(gc, "Map"), 13, 16);
		Assert.False(gc.goDimGame.activeSelf);
	}

	[Fact]
	public void SkipEndsACinematicOrSkipsTheIntro() {
		GC gc = Booted.Game();
		Host.RegisterScene("Map", () => new GameObject("MapRoot"));
		// With no GameIntro or Cinematics present, skip goes to the menu.
		gc.OnClickSkip();
		Assert.Equal(GS.GS_MENU, gc.gs);

		new GameObject("Intro").AddComponent<GameIntro>();
		gc.OnClickSkip();
		Assert.Equal(GS.GS_LOADSCENE, gc.gs);
		Assert.InRange(LoadFrames(gc, "Map"), 1, 30);
		Assert.Equal(GS.GS_MAP, gc.gs);

		Cinematics cin = new GameObject("Cinematics").AddComponent<Cinematics>();
		new GameObject("Intro").AddComponent<GameIntro>();
		// With Cinematics present, skip sets its phase to 50, the load begins a frame later, and
		// the cinematics object is destroyed by the time the map is back.
		gc.OnClickSkip();
		Assert.Equal(50, cin.phase);
		Assert.Equal(GS.GS_MAP, gc.gs);
		Booted.Frames(1);
		Assert.Equal(GS.GS_LOADSCENE, gc.gs);
		Booted.Frames(30);
		Assert.Equal(GS.GS_MAP, gc.gs);
		Assert.True(cin == null);
	}

	[Fact]
	public void DimsFadeInAndOutThenSwitchOff() {
		GC gc = Booted.Game();
		gc.DimGame(0.2f);
		// Six frames (0.1 s) give half alpha, and 13 frames give full alpha.
		Booted.Frames(6);
		Assert.Equal(0.5f, gc.faderDimGame.GetColor(0).a, 0.01f);
		Booted.Frames(7);
		Assert.Equal(1f, gc.faderDimGame.GetColor(0).a);
		gc.UnDimGame(0.2f);
		Booted.Frames(13);
		Assert.Equal(0f, gc.faderDimGame.GetColor(0).a);
		Assert.False(gc.goDimGame.activeSelf);

		// The location dim turns on at once, tops out at 0.7, is at 0.35 halfway out, then
		// switches off.
		gc.DimLoc(0.2f);
		Assert.True(gc.goDimLoc.activeSelf);
		Booted.Frames(13);
		Assert.Equal(0.7f, gc.faderDimLoc.GetColor(0).a);
		gc.UnDimLoc(0.2f);
		Booted.Frames(6);
		Assert.Equal(0.35f, gc.faderDimLoc.GetColor(0).a, 0.01f);
		Booted.Frames(7);
		Assert.False(gc.goDimLoc.activeSelf);
	}

	[Fact]
	public void FocusLossPausesAndQuitCleansUp() {
		GC gc = Booted.Game();
		AudioSource music = gc.mus.Sounds[SND.MUS_MAINMENU].source;
		Host.SendAll("OnApplicationFocus", false);
		Assert.False(music.isPlaying);
		Assert.Equal(0f, Time.timeScale);
		// Two losses in a row need only one regain to restore music and time scale.
		Host.SendAll("OnApplicationFocus", false);
		Host.SendAll("OnApplicationFocus", true);
		Assert.True(music.isPlaying);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0.01f, GC.dt);

		GameObject lookup = new GameObject("Lookup");
		Scenes.Child(lookup, "Pooled");
		// Quitting must destroy the registered lookup and its child after a frame, and empty the
		// list.
		SM.lookups.Add(lookup);
		Host.SendAll("OnApplicationQuit");
		Booted.Frames(1);
		Assert.Null(GameObject.Find("Lookup"));
		Assert.Null(GameObject.Find("Pooled"));
		Assert.Empty(SM.lookups);
	}

	[Fact]
	public void IndestructibleTransformMouseAndInventoryPoint() {
		GC gc = Booted.Game();
		Transform t = gc.GetADestroy();
		Assert.Same(t, gc.GetADestroy());
		GameObject go = new GameObject("Piece");
		go.transform.position = new Vector3(5, 5);
		gc.ChildToIndestructibleTransform(go, t);
		Assert.Same(t, go.transform.parent);

		gc.deviceaspect = 2.0f;
		gc.SetupScreenStartScreen();
		// The mouse is at camMain's right edge, three quarters up: x = 576 × 16/9 = 1024, y = 576
		// × (2 × 0.75 − 1) = 288.
		Input.mousePosition = new Vector3(1920 * (0.0556f + 0.8889f), 1080 * 0.75f);
		Vector3 w = gc.UpdateMPosW();
		Assert.Equal(1024f, w.x, 1f);
		Assert.Equal(288f, w.y, 0.5f);
		// the button flags are edges of one frame
		Input.SetMouseButton(0, true);
		// lmbpressed holds on the first frame down only, and lmbreleased on the frame after
		// release.
		Booted.Frames(1);
		Assert.True(gc.lmbpressed && gc.lmbisdown);
		Booted.Frames(1);
		Assert.False(gc.lmbpressed);
		Input.SetMouseButton(0, false);
		Booted.Frames(1);
		Assert.True(gc.lmbreleased && !gc.lmbisdown);
		Assert.Equal(1024f, GC.mposw.x, 1f);

		GameObject room = new GameObject("Room");
		room.transform.position = new Vector3(300, -40);
		Level level = Scenes.Child(room, "Level").AddComponent<Level>();
		level.ALBG = Scenes.Child(room, "ALBG");
		level.ALBG.transform.localPosition = new Vector3(-20, 10);
		InvObj io = new GameObject("Inv").AddComponent<InvObj>();
		io.transform.position = new Vector3(700, 200);
		io.APCI = Scenes.Child(io.gameObject, "APCI").transform;
		// ALBG sits at (300, −40) + (−20, 10) = (280, −30); adding (15, 25) gives (295, −5), and
		// the inventory object's position plays no part.
		gc.SetAPCIPos2ALBG(io, new Vector3(15, 25));
		Assert.Equal(new[] { 295f, -5f }, new[] { io.APCI.position.x, io.APCI.position.y });
	}
}

/// <summary>
/// Floats within the tolerance count as equal.
/// </summary>
class Near : System.Collections.Generic.IEqualityComparer<float> {
	float tolerance;
	public Near(float tolerance) { this.tolerance = tolerance; }
	public bool Equals(float a, float b) { return System.Math.Abs(a - b) <= tolerance; }
	/// <summary>
	/// A constant hash, since values within the tolerance must hash alike.
	/// </summary>
	public int GetHashCode(float f) { return 0; }
}
