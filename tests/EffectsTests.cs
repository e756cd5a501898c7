/*
 * Exercises the game's effect components: Fader, the photo silhouette and spline trails, trigger
 * events, the FB bubble, splines and ballistics, and sprites given an external alpha texture. Each
 * test boots the game, or builds its own Boot scene, then creates its objects and wires the fields
 * each component reads. It then steps the host frame by frame and asserts colours, positions and
 * flags. Alphas are read through Fader.GetColor by index, with one index per faded object.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using FluffyUnderware.Curvy.Controllers;
using Game;
using Xunit;
using GC = Game.GC;

public class EffectsTests {
	/// <summary>
	/// Each call makes a new material, so no two renderers share one.
	/// </summary>
	static Material Mat() {
		return new Material(new Shader());
	}

	// one object of each kind a Fader fades
	static GameObject[] Kinds() {
		GameObject tmp = new GameObject("Text");
		tmp.AddComponent<TextMeshPro>();
		tmp.AddComponent<MeshRenderer>();
		GameObject ss = new GameObject("Sliced");
		ss.AddComponent<DKSlicedSprite>();
		ss.AddComponent<MeshRenderer>().sharedMaterial = Mat();
		GameObject ps = new GameObject("Particles");
		ps.AddComponent<ParticleSystem>();
		ps.AddComponent<ParticleSystemRenderer>();
		GameObject mr = new GameObject("Mesh");
		mr.AddComponent<MeshRenderer>().sharedMaterial = Mat();
		// Objects 0 to 2 are read back below by position: text, sliced sprite, particles.
		return new[] { tmp, ss, ps, mr, Scenes.Sprite(new GameObject("Sprite"), "s").gameObject };
	}

	static void Alphas(Fader f, float a) {
		// All five objects must be within 0.01 of a, which absorbs the error of summing 1/60 s
		// frames.
		for (int i = 0; i < 5; i++) Assert.Equal(a, f.GetColor(i).a, 0.01f);
	}

	[Fact]
	public void FaderFadesEveryKindLinearlyOrSmoothly() {
		Booted.Game();
		GameObject[] objs = Kinds();
		Fader f = new GameObject("Fader").AddComponent<Fader>();
		f.objs = objs;
		// objs is filled before SetupArrays, so the arrays cover all five objects.
		f.SetupArrays();
		f.Fade(0, 1, 0.2f);
		// Six frames of 1/60 s make 0.1 s, half of the 0.2 s fade, so a linear fade from 0 to 1
		// reads 0.5.
		Booted.Frames(6);
		Alphas(f, 0.5f);
		Assert.Equal(0.5f, objs[0].GetComponent<TextMeshPro>().color.a, 0.01f);
		// The sliced sprite's alpha sits in its material's _TintColor, and the particles' alpha in
		// the main module's start colour.
		Assert.Equal(0.5f, objs[1].GetComponent<Renderer>().material.GetColor("_TintColor").a, 0.01f);
		Assert.Equal(0.5f, objs[2].GetComponent<ParticleSystem>().main.startColor.color.a, 0.01f);
		Booted.Frames(6);
		Alphas(f, 1);
		Assert.False(f.fading);

		// frames of 1/64 s add up exactly
		f.Fade(0, 1, 0.5f, Fader.FadeMode.FM_SMOOTHSTEP, SAEB.SAEB_STOP, 0.125f);
		Booted.Frames(8, 1f / 64);
		Alphas(f, 0);
		Booted.Frames(8, 1f / 64);
		Alphas(f, 0.156f);
		// A fade from the current colour changes nothing until a frame runs.
		f.FadeOutFromCurrent(0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
		Alphas(f, 0.156f);
		f.SetColors(new Color(1, 0, 0, 0.8f));
		Assert.Equal(0f, f.GetColor(3).g);
		// The fade goes from the 0.8 just set to 0.4 over 0.2 s, so after 0.1 s it is halfway, at
		// 0.6.
		f.FadeTo(0.4f, 0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
		Booted.Frames(6);
		Alphas(f, 0.6f);
		f.FadeInFromCurrent(0.2f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
		Alphas(f, 0.6f);
		// These jump at once, with no frame, and leave no fade running.
		f.SetTransparent();
		Alphas(f, 0);
		f.SetOpaque();
		Alphas(f, 1);
		Assert.False(f.fading);
	}

	static Fader SpriteFader() {
		// objs is left unset, and the asserts below show such a fader works on its own renderer
		// and object.
		return Scenes.Sprite(new GameObject("Sprite"), "s").gameObject.AddComponent<Fader>();
	}

	[Fact]
	public void FaderEndBehaviours() {
		Booted.Game();
		Fader disable = SpriteFader(), deactivate = SpriteFader(), pingpong = SpriteFader(), once = SpriteFader(), stay = SpriteFader();
		disable.FadeOut(0.125f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DISABLE);
		deactivate.FadeOut(0.125f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);
		pingpong.FadeIn(0.125f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_PINGPONG);
		once.FadeIn(0.125f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_PINGPONG1);
		stay.FadeIn(0.125f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_PINGPONG1STAY);
		// One 0.125 s leg takes exactly 8 frames. By then disable has switched its renderer off
		// and deactivate its object, while PINGPONG1 sits at full alpha but is still fading.
		Booted.Frames(8, 1f / 64);
		Assert.False(disable.GetComponent<Renderer>().enabled);
		Assert.False(deactivate.gameObject.activeSelf);
		Assert.Equal(1f, once.GetColor(0).a);
		Assert.True(once.fading);
		// After the second leg PINGPONG1 is at 0 with its renderer off, while PINGPONG1STAY is at
		// 0 with its renderer still on.
		Booted.Frames(8, 1f / 64);
		Assert.Equal(0f, pingpong.GetColor(0).a);
		Assert.Equal(0f, once.GetColor(0).a);
		Assert.False(once.GetComponent<Renderer>().enabled);
		Assert.Equal(0f, stay.GetColor(0).a);
		Assert.True(stay.GetComponent<Renderer>().enabled);
		// After the third leg only PINGPONG goes on: it is at 1 again and still fading.
		Booted.Frames(8, 1f / 64);
		Assert.Equal(1f, pingpong.GetColor(0).a);
		Assert.True(pingpong.fading);
		Assert.False(stay.fading);

		// a fader of other objects disables their renderers
		GameObject sprite = Scenes.Sprite(new GameObject("Sprite"), "s").gameObject;
		Fader other = new GameObject("Fader").AddComponent<Fader>();
		other.objs = new[] { sprite };
		other.SetupArrays();
		other.FadeOut(0.125f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DISABLE);
		Booted.Frames(8, 1f / 64);
		Assert.False(sprite.GetComponent<Renderer>().enabled);
		Assert.False(other.fading);
	}

	[Fact]
	public void PhotoSilhouetteTrailsRunTheEdgesThenStop() {
		Booted.Game();
		FX_PhotoSilhouette fx = new GameObject("Silhouette").AddComponent<FX_PhotoSilhouette>();
		Mover[] m = new Mover[4];
		ParticleSystem[] ps = new ParticleSystem[4];
		// These are the corners of a 350-unit square, taken as left, top, right and bottom; trail
		// i starts at corner i and must end at corner i + 1.
		Vector3[] corners = { new Vector3(0, 0), new Vector3(0, 350), new Vector3(350, 350), new Vector3(350, 0) };
		for (int i = 0; i < 4; i++) {
			GameObject go = Scenes.Child(fx.gameObject, "Trail" + i);
			go.transform.localPosition = corners[i];
			m[i] = go.AddComponent<Mover>();
			ps[i] = go.AddComponent<ParticleSystem>();
		}
		fx.mTrailLeft = m[0]; fx.mTrailTop = m[1]; fx.mTrailRight = m[2]; fx.mTrailBottom = m[3];
		fx.psTrailLeft = ps[0]; fx.psTrailTop = ps[1]; fx.psTrailRight = ps[2]; fx.psTrailBottom = ps[3];
		fx.Go();
		Booted.Frames(15);
		// After 15 frames (0.25 s) the left trail is halfway up its edge, 175 ± 1, so one edge
		// takes about 30 frames.
		Assert.Equal(175f, m[0].transform.localPosition.y, 1f);
		Assert.True(ps[0].isEmitting && m[0].moving);
		// At 32 frames each trail sits exactly on the next corner, with movement and emission
		// stopped.
		Booted.Frames(17);
		for (int i = 0; i < 4; i++) {
			Assert.Equal(corners[(i + 1) % 4].x, m[i].transform.localPosition.x);
			Assert.Equal(corners[(i + 1) % 4].y, m[i].transform.localPosition.y);
			Assert.False(ps[i].isEmitting || m[i].moving);
		}
		// a second run stops its trails too
		fx.Go();
		Booted.Frames(32);
		for (int i = 0; i < 4; i++) Assert.False(ps[i].isEmitting || m[i].moving);
	}

	[Fact]
	public void TrailSplineRestartsAndStopsEmitting() {
		Booted.Game();
		GameObject go = new GameObject("Trail");
		FX_TrailSpline fx = go.AddComponent<FX_TrailSpline>();
		fx.CurvyCtrl = go.AddComponent<SplineController>();
		// The controller starts part way along, so Go's reset to position 0 is visible.
		fx.CurvyCtrl.Position = 0.7f;
		fx.psTrail = go.AddComponent<ParticleSystem>();
		fx.Go();
		Assert.Equal(new[] { 600f, 0f }, new[] { fx.CurvyCtrl.Speed, fx.CurvyCtrl.Position });
		Assert.True(fx.CurvyCtrl.IsPlaying && fx.psTrail.isEmitting);
		fx.OnPathEnd();
		Assert.False(fx.psTrail.isEmitting);
	}

	[Fact]
	public void TriggerEntryReachesListenersWithTheColliderName() {
		Booted.Game();
		GameObject go = new GameObject("Zone");
		EventOnTriggerEnter2D ev = go.AddComponent<EventOnTriggerEnter2D>();
		// The test supplies the event object before adding a listener.
		ev.OnTrigEnter = new EventOnTriggerEnter2D.MyStringEvent();
		string got = null;
		ev.OnTrigEnter.AddListener(n => got = n);
		// The listener must receive the name of the object that carries the collider.
		Host.Send(go, "OnTriggerEnter2D", new GameObject("Mouse").AddComponent<Collider2D>());
		Assert.Equal("Mouse", got);
	}

	[Fact]
	public void FBBubbleShowsFailsLoginCancelsAndHides() {
		Booted.Game();
		GameObject root = new GameObject("FBBubble");
		FBBubble b = root.AddComponent<FBBubble>();
		b.fader = root.AddComponent<Fader>();
		b.tmptText = Scenes.Child(root, "Text").AddComponent<TextMeshPro>();
		b.tmptText.gameObject.AddComponent<MeshRenderer>();
		b.tmptFBLoginFail = Scenes.Child(root, "LoginFail").AddComponent<TextMeshPro>();
		b.rBusy = Scenes.Child(root, "Busy").AddComponent<Rotator>();
		b.goBubbleBG = Scenes.Sprite(Scenes.Child(root, "BG"), "bubble").gameObject;
		b.goBtnFBLogin = Scenes.Sprite(Scenes.Child(root, "BtnLogin"), "bubble").gameObject;
		b.goBtnFBLoginOutline = Scenes.Sprite(Scenes.Child(root, "BtnOutline"), "bubble").gameObject;
		b.goBtnFBLoginText = Scenes.Sprite(Scenes.Child(root, "BtnText"), "bubble").gameObject;
		b.goBtnClose = Scenes.Sprite(Scenes.Child(root, "BtnClose"), "bubble").gameObject;
		int hidden = 0;
		b.CB_OnHide = () => hidden++;
		b.Show("map");
		// Thirteen frames run a little past 0.2 s; by then the bubble is opaque, and neither the
		// failure text nor the busy object is shown.
		Booted.Frames(13);
		Assert.Equal(1f, b.fader.GetColor(5).a);
		Assert.False(b.tmptFBLoginFail.gameObject.activeSelf || b.rBusy.gameObject.activeSelf);

		// On this host the login fails at once: the busy object and main text are off, and the
		// failure text and login button are on.
		b.OnClickBtnFB();
		Assert.False(b.rBusy.gameObject.activeSelf || b.tmptText.gameObject.activeSelf);
		Assert.True(b.tmptFBLoginFail.gameObject.activeSelf && b.goBtnFBLogin.activeSelf);
		b.OnFBCancelLogin();
		Assert.True(b.tmptText.gameObject.activeSelf && !b.tmptFBLoginFail.gameObject.activeSelf);

		b.OnClickBtnClose();
		// After closing, the bubble is faded out and CB_OnHide has run once; five more frames must
		// not call it again.
		Booted.Frames(13);
		Assert.Equal(0f, b.fader.GetColor(0).a);
		Assert.Equal(1, hidden);
		Booted.Frames(5);
		Assert.Equal(1, hidden);
	}

	[Fact]
	public void SplinesAndBallisticsCarryTheirObject() {
		GC gc = Booted.Game();
		GameObject a = new GameObject("A"), b = new GameObject("B"), c = new GameObject("C");
		List<Vector3> pts = new List<Vector3> { new Vector3(0, 0), new Vector3(100, 0), new Vector3(100, 300) };
		// a and b share the points and the 1 s duration but get opposite flags. a is checked in
		// world position and loses its DKSpline at the end, while b is checked in local position
		// and keeps it.
		gc.CreateSpline(a.transform, pts, 1f, true, false, true);
		gc.CreateSpline(b.transform, pts, 1f, false, true, false);
		gc.CreateBallistic(c, new Vector3(0, 0), new Vector3(200, 0), 1000, 125);
		// At 0.25 s a has gone 100 of the 400 units, reaching the corner, while b reads local x
		// 50.
		Booted.Frames(15);
		Assert.Equal(100f, a.transform.position.x, 1f);
		Assert.Equal(50f, b.transform.localPosition.x, 1f);
		Booted.Frames(15);
		// At 0.5 s the ballistic object is at the midpoint x 100 and at height 125, its last
		// argument.
		Assert.Equal(100f, c.transform.position.x, 1f);
		Assert.Equal(125f, c.transform.position.y, 1f);
		// After 62 frames, past 1 s, all three rest at their end points.
		Booted.Frames(32);
		Assert.Equal(new[] { 100f, 300f, 100f, 300f, 200f, 0f }, new[] { a.transform.position.x, a.transform.position.y, b.transform.position.x, b.transform.position.y, c.transform.position.x, c.transform.position.y });
		Assert.Empty(a.GetComponentsInChildren<DKSpline>(true));
		Assert.Single(b.GetComponentsInChildren<DKSpline>(true));
		Assert.Null(c.GetComponent<DKBallistic>());
	}

	[Fact]
	public void ExternalAlphaSpritesAtBootAndOnAGameObject() {
		Host.Reset();
		Scenes.Register();
		SpriteRenderer atboot = null, later = null;
		Host.RegisterScene("Boot", () => {
			Scenes.Boot();
			// location01 and noalpha are listed in atextures; location02 is not.
			Object.FindObjectOfType<TTextureDB>().atextures.AddRange(new[] { "location01", "noalpha" });
			atboot = Scenes.Sprite(new GameObject("Location"), "location01");
			// This renderer has no sprite yet.
			later = new GameObject("Later").AddComponent<SpriteRenderer>();
		});
		Host.LoadFirstScene("Boot");
		Booted.Frames(2);
		GC gc = GC.Instance;
		// After two frames the sprite listed at boot uses the shared matExtAlpha, and its
		// _AlphaTex is the same texture its AlphaTexHolder keeps.
		Assert.Same(gc.matExtAlpha, atboot.sharedMaterial);
		MaterialPropertyBlock mpb = new MaterialPropertyBlock();
		atboot.GetPropertyBlock(mpb);
		Assert.Equal("location01", mpb.GetTexture("_AlphaTex").name);
		Assert.Same(mpb.GetTexture("_AlphaTex"), atboot.GetComponent<AlphaTexHolder>().t2dAlpha);
		// The updater stays until the renderer gets a listed sprite and a frame runs; then the
		// renderer takes matExtAlpha and the updater is gone.
		Assert.NotNull(later.GetComponent<SRUpdaterForExtAlpha>());
		later.sprite = Scenes.Sprite(new GameObject("Src"), "location01").sprite;
		Booted.Frames(1);
		Assert.Same(gc.matExtAlpha, later.sharedMaterial);
		Assert.Null(later.GetComponent<SRUpdaterForExtAlpha>());

		GameObject go = new GameObject("Room");
		SpriteRenderer plain = Scenes.Sprite(Scenes.Child(go, "Plain"), "location02");
		SpriteRenderer noalpha = Scenes.Sprite(Scenes.Child(go, "NoAlpha"), "noalpha");
		SpriteRenderer masked = Scenes.Sprite(Scenes.Child(go, "Masked"), "location01");
		SpriteMask mask = go.AddComponent<SpriteMask>();
		masked.gameObject.AddComponent<SpriteMaskingComponent>().owner = mask;
		Material before = plain.sharedMaterial;
		// The unlisted sprite keeps its material, and noalpha gets no holder though listed. The
		// masked sprite gets a holder and its own material, and its mask records its transform.
		gc.CheckForTransparentSpriteRenderersOnGameObject(go);
		Assert.Same(before, plain.sharedMaterial);
		Assert.Null(noalpha.GetComponent<AlphaTexHolder>());
		Assert.Null(plain.GetComponent<AlphaTexHolder>());
		Assert.NotSame(gc.matExtAlpha, masked.sharedMaterial);
		Assert.Equal(new[] { masked.transform }, mask.updated);
		Assert.NotNull(masked.GetComponent<AlphaTexHolder>());
	}
}
