/*
 * Drives a sign-in prompt bubble. Show fades in the background, text and buttons through one
 * shared Fader, the sign-in button hands off to FBLogin.LogIn, and Hide fades everything out. A
 * failed sign-in swaps the prompt text for the failure text and brings the button back so the user
 * can try again. Update watches for a pending hide and calls CB_OnHide once the Fader stops
 * fading.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Generator;
using FluffyUnderware.Curvy.Controllers;
using FluffyUnderware.Curvy.Utils;

namespace Game {
	public class FBBubble : MonoBehaviour {
		public delegate void OnHide();
		public enum TBANCHOR { TBA_LEFT, TBA_TOP, TBA_RIGHT, TBA_BOTTOM };
		public TextMeshPro tmptText;
		public TextMeshPro tmptFBLoginFail;
		public float fadedur = 0.2f;
		public GameObject goBubbleBG;
		public GameObject goBtnFBLogin;
		public GameObject goBtnFBLoginOutline;
		public GameObject goBtnFBLoginText;
		public GameObject goBtnClose;
		public Fader fader;
		public Scaler scaler;
		public Rotator rBusy;
		public OnHide CB_OnHide;
		/// <summary>
		/// -1 idle, 10 waiting for the fade out to finish before calling CB_OnHide.
		/// </summary>
		public int phase = -1;
		string FBFrom;

		void Awake() {
		}
		
		// Use this for initialization
		void Start() {
			tmptFBLoginFail.gameObject.SetActive(false);
		}
		
		// Update is called once per frame
		void Update() {
			if (phase == 10) {
				if (!fader.fading) {
					phase = -1;
					if (CB_OnHide != null) {
						CB_OnHide();
					}
				}
			}
		}

		public void Show(string fbfrom) {
			FBFrom = fbfrom;
			tmptFBLoginFail.gameObject.SetActive(false);
			rBusy.gameObject.SetActive(false);
			tmptText.gameObject.SetActive(true);
			goBtnFBLogin.SetActive(true);
			
			List<GameObject> goList = new List<GameObject>();
			goList.Add(goBubbleBG);
			goList.Add(tmptText.gameObject);
			goList.Add(goBtnFBLogin);
			goList.Add(goBtnFBLoginOutline);
			goList.Add(goBtnFBLoginText);
			goList.Add(goBtnClose);

			// The fader's object list is replaced on every Show, so SetupArrays must run before
			// the fade, or its arrays would still match the old list.
			fader.objs = goList.ToArray();
			fader.SetupArrays();
			fader.FadeIn(fadedur, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
		}

		public void Hide() {
			// Update's phase 10 calls CB_OnHide once the fade out ends.
			tmptFBLoginFail.gameObject.SetActive(false);
			rBusy.gameObject.SetActive(false);
			fader.FadeOut(fadedur, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP);
			phase = 10;
		}
		
		public void OnClickBtnFB() {
			// The busy spinner turns while the sign-in service answers.
			tmptFBLoginFail.gameObject.SetActive(false);
			goBtnFBLogin.SetActive(false);
			rBusy.gameObject.SetActive(true);
			// OnFBLogin is passed as the callback that receives the sign-in result.
			FBLogin.LogIn(OnFBLogin);
		}

		void OnFBLogin(bool success) {
			rBusy.gameObject.SetActive(false);
			// On success Hide runs, so CB_OnHide fires after the fade out.
			if (success) {
				Hide();
			} else {
				tmptText.gameObject.SetActive(false);
				tmptFBLoginFail.gameObject.SetActive(true);
				goBtnFBLogin.SetActive(true);
			}
		}
		
		public void OnFBCancelLogin() {
			// back to the prompt
			tmptFBLoginFail.gameObject.SetActive(false);
			rBusy.gameObject.SetActive(false);
			tmptText.gameObject.SetActive(true);
			goBtnFBLogin.SetActive(true);
		}
		
		public void OnClickBtnClose() {
			Hide();
		}	
	}
}
