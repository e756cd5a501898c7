using UnityEngine;
using System.Collections.Generic;

namespace Game {
	/// <summary>
	/// Moves an object through its points over a time. Normalized, it goes at an even speed;
	/// otherwise each segment takes the same time. Autodestruct removes the spline at the end.
	/// </summary>
	public class DKSpline : MonoBehaviour {
		Transform obj;
		List<Vector3> points;
		float[] dists;
		float duration;
		float time;
		bool localpos;
		bool autodestruct;
		int phase = -1;

		public void Init(Transform obj, List<Vector3> points, float time, bool normalize, bool localpos, bool autodestruct) {
			this.obj = obj;
			this.points = points;
			duration = time;
			this.localpos = localpos;
			this.autodestruct = autodestruct;
			// distance along the path at each point
			dists = new float[points.Count];
			for (int i = 1; i < points.Count; i++) {
				dists[i] = dists[i - 1] + (normalize ? (points[i] - points[i - 1]).magnitude : 1);
			}
			this.time = 0;
			SetPos(points[0]);
			phase = 0;
		}

		void Update() {
			if (phase == 0) {
				time += GC.dt;
				int last = points.Count - 1;
				float d = Mathf.Clamp01(time / duration) * dists[last];
				int i = 1;
				while (i < last && dists[i] < d) i++;
				float seg = dists[i] - dists[i - 1];
				SetPos(Vector3.Lerp(points[i - 1], points[i], seg > 0 ? (d - dists[i - 1]) / seg : 1));
				if (time >= duration) {
					phase = -1;
					if (autodestruct) Destroy(gameObject);
				}
			}
		}

		void SetPos(Vector3 p) {
			if (localpos) {
				obj.localPosition = p;
			} else {
				obj.position = p;
			}
		}
	}
}
