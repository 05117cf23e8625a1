/*
 * Tile flip and rotation flags in bits 24–26, leaving the lower bits free.
 */
using System;

[Flags]
public enum tk2dTileFlags : int {
	None = 0,
	FlipX = 1 << 24,
	FlipY = 1 << 25,
	Rot90 = 1 << 26,
}
