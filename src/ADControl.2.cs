using UnityEngine;


/// <summary>
/// Callback shapes with one to three arguments; the zero-argument Callback is declared separately.
/// </summary>
public delegate void Callback<T>(T arg1);
public delegate void Callback<T,U>(T arg1, U arg2);
public delegate void Callback<T,U,V>(T arg1, U arg2, V arg3);

public enum ADALIGN
{
	TOP ,
	BOTTOM,
	CUSTOM_TOP,
	CUSTOM_BOTTOM
}

public enum ADSTATE
{
	NONE,
	SHOW,
	FAILED,
	LOADING,
	CLOSE,
	ABANDON
}
