using UnityEngine;
using Game;

/// <summary>
/// Moves this object to dst over dur, after delay, driven by GC.dt, and lands exactly on dst.
/// </summary>
public class Mover : MonoBehaviour {
	public enum MoveMode { MM_LINEAR };
	public bool moving = false;
	Vector3 sPos;
	Vector3 ePos;
	float duration;
	float time;
	float gptimer;
	bool local;
	int phase = -1;

	void Update() {
		// Phase -1 is idle, 0 is moving, and 10 is waiting out the start delay.
		if (phase == 0) {
			time += GC.dt;
			if (time >= duration) {
				SetPos(ePos);
				moving = false;
				phase = -1;
			} else {
				SetPos(Vector3.Lerp(sPos, ePos, time / duration));
			}
		} else if (phase == 10) {
			gptimer -= GC.dt;
			if (gptimer <= 0) {
				phase = 0;
			}
		}
	}

	public void MoveTo(Vector3 dst, float dur, MoveMode mode, SAEB saeb, float delay, bool local) {
		this.local = local;
		sPos = local ? transform.localPosition : transform.position;
		ePos = dst;
		duration = dur;
		time = 0;
		gptimer = delay;
		phase = delay > 0 ? 10 : 0;
		moving = true;
	}

	void SetPos(Vector3 p) {
		if (local) {
			transform.localPosition = p;
		} else {
			transform.position = p;
		}
	}
}
