/*
 * Sends one particle trail along a Curvy spline from its start at speed 600, and stops its
 * emission when OnPathEnd is called.
 */
using UnityEngine;
using Game;
using FluffyUnderware.Curvy.Controllers;

public class FX_TrailSpline : MonoBehaviour{
	const float TRAILSPEED = 600f;
	public SplineController CurvyCtrl;
	public ParticleSystem psTrail;

	public void Go() {
		CurvyCtrl.Speed = TRAILSPEED;
		CurvyCtrl.Position = 0;
		CurvyCtrl.Prepare();
		CurvyCtrl.Play();
		psTrail.Play();
	}

	public void OnPathEnd() {
		psTrail.Stop(false, ParticleSystemStopBehavior.StopEmitting);
	}
}
