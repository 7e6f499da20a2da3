using UnityEngine;

/// <summary>
/// Penner's easing curves over time t from 0 to duration d: b at the start, b + c at the end.
/// </summary>
public class Easing {

	public static double Linear(double t, double b, double c, double d) {
		return c * t / d + b;
	}

	public static double QuadEaseInOut(double t, double b, double c, double d) {
		// Accelerates through the first half, decelerates through the second.
		if((t /= d / 2) < 1) {
			return c / 2 * t * t + b;
		}
		return -c / 2 * ((--t) * (t - 2) - 1) + b;
	}

	public static double QuartEaseIn(double t, double b, double c, double d) {
		return c * (t /= d) * t * t * t + b;
	}

	public static double CubicEaseIn(double t, double b, double c, double d) {
		return c * (t /= d) * t * t + b;
	}

	public static double CubicEaseOut(double t, double b, double c, double d) {
		return c * ((t = t / d - 1) * t * t + 1) + b;
	}
}
