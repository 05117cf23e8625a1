using UnityEngine;

/// <summary>
/// This class simply ensures that the Messenger system gets cleaned up on scene changes.
/// Generally it's a good idea to add this script to all of your scenes.
/// </summary>

public sealed class MessengerHelper : MonoBehaviour
{
	/// <summary>
	/// Persist this script between scene changes.
	/// </summary>
	void Awake()
	{
		// Kept across scene loads so the cleanup below runs after every later scene load.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Clean up the event table.
	/// </summary>
	public void OnLevelWasLoaded(int unused)
	{
		Messenger.Cleanup();
	}
}
