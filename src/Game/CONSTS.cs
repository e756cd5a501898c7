/*
 * Static game-wide values; until assigned, NUMLEVELS is 0 and the floats and vectors are zero.
 */
using UnityEngine;

namespace Game {
	public static class CONSTS {
		public static int NUMLEVELS;

		// set by the screen setup
		public static float CAMORTSIZEZOOMOUT,
		                    CAMORTSIZEZOOMIN;
		public static Vector3 ZOOMPOS,
		                      IOOFFSET,
		                      CLOOFFSET;
	}
}
