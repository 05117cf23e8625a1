/*
 * Static geometry helpers: projecting a point onto an infinite line or onto a clamped segment, in
 * 3D and 2D, plus a smooth falloff curve.
 */
using UnityEngine;

public class Mathfx
{
	public static Vector3 NearestPoint (Vector3 lineStart, Vector3 lineEnd, Vector3 point)
	{
		Vector3 lineDirection = Vector3.Normalize (lineEnd - lineStart);
		// With a unit direction the denominator is 1, so this is the signed distance along the
		// line; for start (0,0,0), end (10,0,0) and point (3,4,0) it is 3, giving (3,0,0).
		float closestPointLength = Vector3.Dot (point - lineStart, lineDirection) / Vector3.Dot (lineDirection, lineDirection);		
		return lineStart + (closestPointLength * lineDirection);
	}
	
	public static Vector2 NearestPoint (Vector2 lineStart, Vector2 lineEnd, Vector2 point)
	{
		Vector2 lineDirection = Normalize (lineEnd - lineStart);
		float closestPointLength = Vector2.Dot (point - lineStart, lineDirection) / Vector2.Dot (lineDirection, lineDirection);		
		return lineStart + (closestPointLength * lineDirection);
		
	}
	
	public static Vector3 NearestPointStrict (Vector3 lineStart, Vector3 lineEnd, Vector3 point)
	{
		Vector3 fullDirection = lineEnd - lineStart;
		Vector3 lineDirection = Vector3.Normalize (fullDirection);
		float closestPointLength = Vector3.Dot (point - lineStart, lineDirection) / Vector3.Dot (lineDirection, lineDirection);		
		// The length is clamped to the segment, so point (12,5,0) on a segment to (10,0,0) gives
		// (10,0,0), and points behind the start give the start.
		return lineStart + (Mathf.Clamp (closestPointLength, 0.0f, Vector3.Magnitude (fullDirection)) * lineDirection);
	}
	
	public static Vector2 NearestPointStrict (Vector2 lineStart, Vector2 lineEnd, Vector2 point)
	{
		Vector2 fullDirection = lineEnd - lineStart;
		Vector2 lineDirection = Normalize (fullDirection);
		float closestPointLength = Vector2.Dot (point - lineStart, lineDirection) / Vector2.Dot (lineDirection, lineDirection);		
		return lineStart + (Mathf.Clamp (closestPointLength, 0.0f, fullDirection.magnitude) * lineDirection);		
	}
	
	public static Vector2 Normalize (Vector2 p)
	{
		float magnitude = p.magnitude;
		// A zero-length input divides 0 by 0, giving NaN components.
		return p / magnitude;
	}
	
	public static float GaussFalloff (float distance, float inRadius)
	{
		// Distance 0 gives about 0.94 (360 to the power -0.01), and distance equal to inRadius
		// gives about 0.0026, so the result falls steeply past the radius.
		return Mathf.Clamp01 (Mathf.Pow (360, -Mathf.Pow (distance / inRadius, 2.5f) - 0.01f));
	}
}
