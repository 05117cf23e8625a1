/*
 * Declares two enums: ADALIGN with four placements and ADSTATE with six states.
 */
using UnityEngine;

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
