using UnityEngine;

public static class MathUtil
{
	/// <summary>
	/// True when a and b differ by no more than tolerance.
	/// </summary>
	public static bool Approx(float a, float b, float tolerance)
	{
		return Mathf.Abs(a - b) <= tolerance;
	}

	/// <summary>
	/// True when every component is within tolerance.
	/// </summary>
	public static bool Approx(Vector3 a, Vector3 b, float tolerance)
	{
		return Approx(a.x, b.x, tolerance) && Approx(a.y, b.y, tolerance) && Approx(a.z, b.z, tolerance);
	}
}
