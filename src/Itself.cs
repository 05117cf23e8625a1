using UnityEngine;

/// <summary>
/// Keeps this object alive across scene loads.
/// </summary>
public class Itself : MonoBehaviour
{
	void Start() {
		DontDestroyOnLoad (this);
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
