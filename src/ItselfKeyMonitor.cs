/*
 * Survives scene loads and, while the screen is not locked, reports Escape or A presses to the key
 * monitor as Escape.
 */
using UnityEngine;

public class ItselfKeyMonitor : MonoBehaviour {



	void Start ()
	{
		DontDestroyOnLoad (this);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!LockScreen.getInstance ().isLocking ()) {
			
			if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.A)) {
				keyMonitor.getInstance ().receiverKeyCode (KeyCode.Escape);
			}
		}
	}

}
