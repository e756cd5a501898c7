// Stand-in for the Curvy spline package: the controller's members that FX_TrailSpline sets; it
// does not move along a spline. The other Curvy namespaces are only named in using directives.
using UnityEngine;

namespace FluffyUnderware.Curvy.Controllers {
	public class SplineController : MonoBehaviour {
		public float Speed;
		public float Position;
		public bool IsPlaying { get; private set; }

		public void Prepare() {
		}

		public void Play() {
			IsPlaying = true;
		}
	}
}

namespace FluffyUnderware.Curvy {
}

namespace FluffyUnderware.Curvy.Generator {
}

namespace FluffyUnderware.Curvy.Utils {
}

namespace FluffyUnderware.DevTools.Extensions {
}
