/*
 * Singleton over PlayerPrefs sound switches; the constructor sets both to 1 when they have never
 * been stored.
 */
using UnityEngine;

public class UserData {
	private UserData(){
		if (PlayerPrefs.GetInt ("effectSound", -1) == -1) {
			PlayerPrefs.SetInt ("effectSound", 1);
		}
		
		if (PlayerPrefs.GetInt ("musicSound", -1) == -1) {
			PlayerPrefs.SetInt ("musicSound", 1);
		}
	}
	
	private static UserData ud = new UserData();
	public static UserData getInstance(){
		return ud;
	}
	
	public int EffectSound{
		// The fallback of 0 only applies if the key was deleted after the constructor ran.
		get{ return PlayerPrefs.GetInt("effectSound", 0);}
        set{ PlayerPrefs.SetInt("effectSound", value);}
	}
	
	public int MusicSound{
		get{ return PlayerPrefs.GetInt ("musicSound", 0);}
        set{ PlayerPrefs.SetInt("musicSound", value);}
	}
	
}
