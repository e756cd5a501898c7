// Stand-in for the Sprite Mask asset: a mask and the masking component that points at its owner.
// updateSprites only notes the transforms whose sprites it was asked to update; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class SpriteMask : MonoBehaviour {
	public List<Transform> updated = new List<Transform>();

	public void updateSprites(Transform t) {
		updated.Add(t);
	}
}

public class SpriteMaskingComponent : MonoBehaviour {
	public SpriteMask owner;
}
