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
		// Without a locker (none when the class was first used, or destroyed since) nothing is locked.
		if (locker != null && locker.GetComponent<BoxCollider> ().enabled) {
			return true;
		} else {
			return false;
		}
		
	}
}
