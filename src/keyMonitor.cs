/*
 * Singleton that passes Escape to the GameObject set as CurrentReceiver by calling its onKeyCode
 * through SendMessage, ignoring other keys.
 */
using UnityEngine;

public class keyMonitor  {

	GameObject currentReceiver;
	
	private keyMonitor ()
	{
	}



	private static keyMonitor km = new keyMonitor ();
	
	public static keyMonitor getInstance ()
	{
		return km;
	}
	
	public void receiverKeyCode (KeyCode kc){
		if(kc == KeyCode.Escape){
			if(currentReceiver){
				currentReceiver.SendMessage("onKeyCode",kc);					
			}
		}
	}
	

	public GameObject CurrentReceiver {
		get {
			return this.currentReceiver;
		}
		set {
			currentReceiver = value;
		}
	}
}
