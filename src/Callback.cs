using UnityEngine;

/// <summary>
/// Zero-argument form of the generic Callback delegates.
/// </summary>
public delegate void Callback();
/// <summary>
/// Callback shapes with one to three arguments.
/// </summary>
public delegate void Callback<T>(T arg1);
public delegate void Callback<T,U>(T arg1, U arg2);
public delegate void Callback<T,U,V>(T arg1, U arg2, V arg3);
