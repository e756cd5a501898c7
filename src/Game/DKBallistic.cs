using UnityEngine;

namespace Game {
	/// <summary>
	/// Throws its object from src up to the apex height apexy and down onto dst under gravity g,
	/// then removes itself.
	/// </summary>
	public class DKBallistic : MonoBehaviour {
		Vector3 src;
		Vector3 dst;
		float g;
		float vy;
		float duration;
		float time;
		bool uselocal;
		int phase = -1;

		public void Init(Vector3 src, Vector3 dst, float g, float apexy, bool uselocal) {
			this.src = src;
			this.dst = dst;
			this.g = g;
			this.uselocal = uselocal;
			// the time up to the apex and the time down from it
			float tup = Mathf.Sqrt(2 * (apexy - src.y) / g);
			float tdown = Mathf.Sqrt(2 * (apexy - dst.y) / g);
			duration = tup + tdown;
			vy = g * tup;
			time = 0;
			SetPos(src);
			phase = 0;
		}

		void Update() {
			if (phase == 0) {
				time += GC.dt;
				if (time >= duration) {
					SetPos(dst);
					phase = -1;
					Destroy(this);
				} else {
					Vector3 p = Vector3.Lerp(src, dst, time / duration);
					p.y = src.y + vy * time - g * time * time / 2;
					SetPos(p);
				}
			}
		}

		void SetPos(Vector3 p) {
			if (uselocal) {
				transform.localPosition = p;
			} else {
				transform.position = p;
			}
		}
	}
}
