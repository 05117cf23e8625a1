using UnityEngine;

/// <summary>
/// Singleton that blocks input by enabling a collider on the object tagged "locker".
/// </summary>
public class LockScreen
{

	GameObject locker;

	private LockScreen ()
	{
		// Looked up only once, when the class is first used; if no "locker" exists then, locking
		// does nothing for the whole run.
		locker = GameObject.FindGameObjectWithTag ("locker");
	}


	private static LockScreen ls = new LockScreen ();

	public static LockScreen getInstance ()
	{
		return ls;
	}

	public void lockAll ()
	{
		if (locker != null) {
			locker.GetComponent<BoxCollider> ().enabled = true;
			
		}
	}
	
	public void unlockAll ()
	{
		if (locker != null) {
			locker.GetComponent<BoxCollider> ().enabled = false;
		}
		
	}

	public bool isLocking(){
		// Unlike lockAll, this has no null check, so it needs the locker object to exist.
		if (locker.GetComponent<BoxCollider> ().enabled) {
			return true;
		} else {
			return false;
		}
		
	}
}
