/*
 * Four particle trails travel around a loop at one shared speed, and each trail stops emitting
 * when its mover halts. Go sends each Mover to the next one's starting spot: left to top, top to
 * right, right to bottom and bottom to left. It then starts all four particle systems. While phase
 * is 0, Update polls the movers and goes idle once all four have stopped.
 */
using UnityEngine;

public class FX_PhotoSilhouette : MonoBehaviour{
	const float TRAILSPEED = 700;
	public Mover mTrailLeft;
	public Mover mTrailTop;
	public Mover mTrailRight;
	public Mover mTrailBottom;
	public ParticleSystem psTrailLeft;
	public ParticleSystem psTrailTop;
	public ParticleSystem psTrailRight;
	public ParticleSystem psTrailBottom;
	/// <summary>
	/// -1 is idle; 0 means Go has started the trails and Update is polling them.
	/// </summary>
	int phase = -1;
	/// <summary>
	/// The done flags let each trail decrement this only once, so it falls from 4 to 0 once per
	/// run.
	/// </summary>
	int trailsleft = 4;
	bool leftdone = false;
	bool topdone = false;
	bool rightdone = false;
	bool bottomdone = false;
	
	void Update() {
		if (phase == 0) {
			if (!leftdone && !mTrailLeft.moving) {
				psTrailLeft.Stop(false, ParticleSystemStopBehavior.StopEmitting);
				leftdone = true;
				trailsleft--;
			}
			if (!topdone && !mTrailTop.moving) {
				psTrailTop.Stop(false, ParticleSystemStopBehavior.StopEmitting);
				topdone = true;
				trailsleft--;
			}
			if (!rightdone && !mTrailRight.moving) {
				psTrailRight.Stop(false, ParticleSystemStopBehavior.StopEmitting);
				rightdone = true;
				trailsleft--;
			}
			if (!bottomdone && !mTrailBottom.moving) {
				psTrailBottom.Stop(false, ParticleSystemStopBehavior.StopEmitting);
				bottomdone = true;
				trailsleft--;
			}
			if (trailsleft == 0) {
				phase = -1;
			}
		}
	}

	public void Go() {
		// calc timings
		Vector3 posleft = mTrailLeft.transform.localPosition;
		// All four positions are read before any MoveTo call, so every target is a position from
		// before this run.
		Vector3 postop = mTrailTop.transform.localPosition;
		Vector3 posright = mTrailRight.transform.localPosition;
		Vector3 posbottom = mTrailBottom.transform.localPosition;
		// Duration is edge length over TRAILSPEED, so all trails move at the same rate; a 350-unit
		// edge takes 350 / 700 = 0.5.
		mTrailLeft.MoveTo(postop, (postop - posleft).magnitude / TRAILSPEED, Mover.MoveMode.MM_LINEAR, Game.SAEB.SAEB_STOP, 0, true);
		mTrailTop.MoveTo(posright, (posright - postop).magnitude / TRAILSPEED, Mover.MoveMode.MM_LINEAR, Game.SAEB.SAEB_STOP, 0, true);
		mTrailRight.MoveTo(posbottom, (posbottom - posright).magnitude / TRAILSPEED, Mover.MoveMode.MM_LINEAR, Game.SAEB.SAEB_STOP, 0, true);
		mTrailBottom.MoveTo(posleft, (posleft - posbottom).magnitude / TRAILSPEED, Mover.MoveMode.MM_LINEAR, Game.SAEB.SAEB_STOP, 0, true);
		psTrailLeft.Play();
		psTrailTop.Play();
		psTrailRight.Play();
		psTrailBottom.Play();
		// a new run counts all four trails again
		leftdone = topdone = rightdone = bottomdone = false;
		trailsleft = 4;
		phase = 0;
	}
}
