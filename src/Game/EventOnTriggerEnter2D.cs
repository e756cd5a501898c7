/*
 * Forwards each 2D trigger entry to OnTrigEnter, passing the entering collider's object name.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Game {
	public class EventOnTriggerEnter2D : MonoBehaviour {
		[System.Serializable]
		public class MyStringEvent : UnityEvent<string>{};    	
	    
	    public MyStringEvent OnTrigEnter;
 
		void OnTriggerEnter2D( Collider2D c2d) {
			OnTrigEnter.Invoke(c2d.name);
		}
	}
}
