using UnityEngine;

/// <summary>
/// Zero-argument form of the generic Callback delegates.
/// </summary>
public delegate void Callback();
