/*
 * Maps a value linearly from one range onto another, clamping at both ends, for floats and for
 * ints.
 */
using UnityEngine;

public static class Utils
{
	public static float MapInterval(float val, float srcMin, float srcMax, float dstMin, float dstMax)
    {
        // The srcMax check runs first, so an empty or reversed source range returns an end value
        // and never divides by zero. For example, MapInterval(5, 0, 10, 0, 100) gives 50.
        if (val >= srcMax) return dstMax;
        if (val <= srcMin) return dstMin;
        return dstMin + (val - srcMin) / (srcMax - srcMin) * (dstMax - dstMin);
    }
	
	public static int MapInterval(int val, int srcMin, int srcMax, int dstMin, int dstMax)
    {
        if (val >= srcMax) return dstMax;
        if (val <= srcMin) return dstMin;

		float fraction = 1f * (val - srcMin) / (srcMax - srcMin);

		// Rounds the float result: mapping 1 from 0..3 onto 0..10 gives 3.33, which is returned as
		// 3.
		return Mathf.RoundToInt(Mathf.Lerp(dstMin, dstMax, fraction));
    }
}
