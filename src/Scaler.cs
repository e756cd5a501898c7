/*
 * Another empty global-namespace component: no state, no Update, no other messages.
 */
using UnityEngine;

public class Scaler : MonoBehaviour {
}
