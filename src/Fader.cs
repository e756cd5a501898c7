/*
 * Fades the alpha of several objects together, each through the one color source it carries: text,
 * sliced sprite, particle start color, mesh material or sprite renderer. Setup runs on Awake, or
 * on the first Fade if it has not run yet. It fills objs with this object if empty, then
 * SetupArrays picks each object's source. Fade records the alphas, duration, curve and end
 * behavior. LateUpdate then steps the alpha each frame and applies the end behavior when time
 * reaches the duration. SetupArrays must run again whenever objs is replaced.
 */
using UnityEngine;
using TMPro;
using FluffyUnderware.DevTools.Extensions;
using Game;

public class Fader : MonoBehaviour {
	public  GameObject[] objs;
	/// <summary>
	/// FCMODEs[i] says which parallel array holds the color source for objs[i]; only that array's
	/// slot is filled.
	/// </summary>
	FCMODE[] FCMODEs;
	private SpriteRenderer[] SRs;
	private DKSlicedSprite[] SSs;
	private TextMeshPro[] TMPTs;
	private ParticleSystem[] PSs;
	private MeshRenderer[] MRs;
	public enum FadeMode { FM_LINEAR, FM_SMOOTHSTEP };
	public bool fading = false;
	float sAlpha;
	float eAlpha = 1.0f;
	float duration;
	float time;
	float gptimer;
	Color[] curColors;
	float curAlpha;
	FadeMode mode;
	SAEB saeb;
	int numobjs;
	bool setup = false;
	/// <summary>
	/// -1 idle, 0 fading, 10 waiting out a start delay.
	/// </summary>
	int phase = -1;

	void Awake() {
		Setup();
	}

	// Update is called once per frame
	void LateUpdate() {
		            
		if (phase == -1) return;
		if (phase == 0) {
			time += GC.dt;
			// The end alpha is set exactly here, so a frame step that overshoots the duration
			// never leaves the fade short of its target.
			if (time >= duration) {
				SetAlphas(eAlpha);
				if (saeb == SAEB.SAEB_DISABLE) {
					for (int i = 0; i < numobjs; ++i) {
						objs[i].GetComponent<Renderer>().enabled = false;
					}
					fading = false;
					phase = -1;
				} else if (saeb == SAEB.SAEB_DEACTIVATE) {
					gameObject.SetActive(false);
					fading = false;
					phase = -1;
				} else if (saeb == SAEB.SAEB_PINGPONG) {
					// PINGPONG swaps start and end and restarts, bouncing until StopFade.
					// PINGPONG1 bounces back once and then disables the renderers. PINGPONG1STAY
					// bounces back once and then stops.
					Fade(eAlpha, sAlpha, duration, mode, SAEB.SAEB_PINGPONG);
				} else if (saeb == SAEB.SAEB_PINGPONG1) {
					Fade(eAlpha, sAlpha, duration, mode, SAEB.SAEB_DISABLE);
				} else if (saeb == SAEB.SAEB_PINGPONG1STAY) {
					Fade(eAlpha, sAlpha, duration, mode, SAEB.SAEB_STOP);
				} else {
					// SAEB_STOP and any other value just end the fade at the end alpha.
					fading = false;
					phase = -1;
				}
			} else {
				// From 1 to 0 over 0.5, at time 0.25 linear gives 0.5, while smoothstep gives 1 -
				// (3·0.25² - 2·0.25³) = 0.84375.
				if (mode == FadeMode.FM_LINEAR) {
					curAlpha = Mathf.Lerp(sAlpha, eAlpha, time / duration);
				} else if (mode == FadeMode.FM_SMOOTHSTEP) {
					curAlpha = Mathf.SmoothStep(sAlpha, eAlpha, time / duration);
				}
				SetAlphas(curAlpha);
			}
		} else if (phase == 10) {
			// Fading begins on the frame the delay reaches zero or below.
			gptimer -= GC.dt;
			if (gptimer <= 0) {
				phase = 0;
			}
		}
	}
	
	/// <summary>
	/// Every object is activated, its renderer enabled and the start alpha applied at once, so the
	/// objects show at sa during any delay. A delay of zero or less starts fading immediately.
	/// </summary>
	public void Fade(float sa, float ea, float dur, FadeMode fm = FadeMode.FM_LINEAR, SAEB saeb = SAEB.SAEB_STOP, float delay = 0) {
		if(!setup){
			Setup();
		}
		sAlpha = sa;
		eAlpha = ea;
		duration = dur;
		mode = fm;
		this.saeb = saeb;
		time = 0;
		for(int i = 0; i < numobjs; ++i){
			objs[i].SetActive(true);
			objs[i].GetComponent<Renderer>().enabled = true;
		}
		SetAlphas(sa);
		if (delay > 0) {
			gptimer = delay;
			phase = 10;
		} else {
			phase = 0;
		}
		fading = true;
	}

	public void StopFade() {
		SetAlphas(eAlpha);
		fading = false;
		phase = -1;
	}
	
	public void FadeIn(float dur, FadeMode fm, SAEB saeb, float delay = 0) {
		Fade(0f, 1f, dur, fm, saeb, delay);
	}
	
	public void FadeInFromCurrent(float dur, FadeMode fm, SAEB saeb, float delay = 0) {
		Fade(curAlpha, 1f, dur, fm, saeb, delay);
	}

	public void FadeOut(float dur, FadeMode fm, SAEB saeb, float delay = 0) {
		Fade(1f, 0f, dur, fm, saeb, delay);
	}
	
	public void FadeOutFromCurrent(float dur, FadeMode fm, SAEB saeb, float delay = 0) {
		Fade(curAlpha, 0f, dur, fm, saeb, delay);
	}

	/// <summary>
	/// Starts from the first object's alpha; the other objects jump to it.
	/// </summary>
	public void FadeTo(float ea, float dur, FadeMode fm, SAEB saeb, float delay = 0) {
		Fade(GetColor(0).a, ea, dur, fm, saeb, delay);
	}

	/// <summary>
	/// Sliced sprites keep their color in the material's _TintColor property. Objects not matched
	/// above read the sprite renderer.
	/// </summary>
	public Color GetColor(int ind){
		if(FCMODEs[ind] == FCMODE.FCMODE_SLICEDSPRITE){
			return objs[ind].GetComponent<Renderer>().material.GetColor("_TintColor");
		} else if(FCMODEs[ind] == FCMODE.FCMODE_TMPT){
			return TMPTs[ind].color;
		} else if(FCMODEs[ind] == FCMODE.FCMODE_PS){
			return PSs[ind].main.startColor.color;
		} else if(FCMODEs[ind] == FCMODE.FCMODE_MESH){
			return MRs[ind].material.color;
		}
		return SRs[ind].color;
	}
	

	private void SetColor(int ind, Color col){
		if(FCMODEs[ind] == FCMODE.FCMODE_SLICEDSPRITE){
			objs[ind].GetComponent<Renderer>().material.SetColor("_TintColor", col);
		} else if(FCMODEs[ind] == FCMODE.FCMODE_TMPT){
			TMPTs[ind].color = col;
		} else if(FCMODEs[ind] == FCMODE.FCMODE_PS){
			// MainModule is a struct, so it is copied to a local before startColor is assigned.
			ParticleSystem.MainModule main = PSs[ind].main;
			main.startColor = col;
		} else if(FCMODEs[ind] == FCMODE.FCMODE_MESH){
			MRs[ind].material.color = col;
		} else {
			SRs[ind].color = col;
		}				
	}

	public void SetColors(Color col) {
		for(int i = 0; i < numobjs; ++i){
			SetColor(i, col);
		}
	}

	private void SetAlpha(int ind, float alpha) {
		Color col = GetColor(ind);
		col.a = alpha;
		SetColor(ind, col);
	}

	public void SetAlphas(float alpha) {
		for (int i = 0; i < numobjs; ++i) {
			SetAlpha(i, alpha);
		}
	}
	
	public void SetTransparent() {
		StopFade();
		SetAlphas(0f);
	}
	
	public void SetOpaque() {
		StopFade();
		SetAlphas(1f);
	}
	
	public void Reset() {
		StopFade();
		SetOpaque();
	}
	
	/// <summary>
	/// Only a component on go itself counts; matches on children are skipped, and inactive
	/// components are included.
	/// </summary>
	TextMeshPro GetTMPT(GameObject go) {
		TextMeshPro[]tmpts = go.GetComponentsInChildren<TextMeshPro>(true);
		foreach (TextMeshPro tmpt in tmpts) {
			if (tmpt.gameObject == go) {
				return tmpt;
			}
		}
		return null;
	}
	
	DKSlicedSprite GetSS(GameObject go) {
		DKSlicedSprite[] dkss = go.GetComponentsInChildren<DKSlicedSprite>(true);
		foreach (DKSlicedSprite ss in dkss) {
			if (ss.gameObject == go) {
				return ss;
			}
		}
		return null;
	}
	
	ParticleSystem GetPS(GameObject go) {
		ParticleSystem[] pss = go.GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem ps in pss) {
			if (ps.gameObject == go) {
				return ps;
			}
		}
		return null;
	}
	
	MeshRenderer GetMR(GameObject go) {
		MeshRenderer[] mrs = go.GetComponentsInChildren<MeshRenderer>(true);
		foreach (MeshRenderer mr in mrs) {
			if (mr.gameObject == go) {
				return mr;
			}
		}
		return null;
	}
	
	SpriteRenderer GetSR(GameObject go) {
		SpriteRenderer[] srs = go.GetComponentsInChildren<SpriteRenderer>(true);
		foreach (SpriteRenderer sr in srs) {
			if (sr.gameObject == go) {
				return sr;
			}
		}
		return null;
	}
	private void Setup() {
		
		// With no objs assigned, the fader drives this GameObject alone.
		if(objs == null || objs.Length == 0){
			objs = new GameObject[1];
			objs[0] = gameObject;
		}
		SetupArrays();
	}
	
	public void SetupArrays(){
		numobjs = objs.Length;
		FCMODEs = new FCMODE[numobjs];
		curColors = new Color[numobjs];
		SRs = new SpriteRenderer[numobjs];
		SSs = new DKSlicedSprite[numobjs];
		TMPTs = new TextMeshPro[numobjs];
		PSs = new ParticleSystem[numobjs];
		MRs = new MeshRenderer[numobjs];
		// Sources are tried in a fixed order (text, sliced sprite, particle system, mesh renderer,
		// sprite renderer), and the first one found wins.
		for(int i = 0; i < numobjs; ++i){
			TextMeshPro tmpt = GetTMPT(objs[i]);
			if(tmpt != null){
				FCMODEs[i] = FCMODE.FCMODE_TMPT;
				TMPTs[i] = tmpt;
				curColors[i] = GetColor(i);
			}else{
				DKSlicedSprite ss = GetSS(objs[i]);
				if(ss != null){
					FCMODEs[i] = FCMODE.FCMODE_SLICEDSPRITE;
					SSs[i] = ss;
					curColors[i] = GetColor(i);
				}else{
					ParticleSystem ps = GetPS(objs[i]);
					if(ps != null){
						FCMODEs[i] = FCMODE.FCMODE_PS;
						PSs[i] = ps;
						curColors[i] = GetColor(i);
					} else{
						MeshRenderer mr = GetMR(objs[i]);
						if(mr != null){
							FCMODEs[i] = FCMODE.FCMODE_MESH;
							MRs[i] = mr;
							curColors[i] = GetColor(i);
						} else{
							SpriteRenderer sr = GetSR(objs[i]);
							if(sr != null){
								FCMODEs[i] = FCMODE.FCMODE_SPRITERENDERER;
								SRs[i] = sr;
								curColors[i] = GetColor(i);
							}
						}
					}
				}
			}
		}
		setup = true;
	}
}
