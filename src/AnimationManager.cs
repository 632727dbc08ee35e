using UnityEngine;

/// <summary>
/// Easing curves: Tween goes from start at time 0 to start + change at time = duration.
/// </summary>
public static class AnimationManager
{
	public enum AnimationType {LinearIO, EaseIO, ElasticEaseIO, BounceEaseO, BackEaseIO, ElasticEaseO, BackEaseI};

	private const float BACK = 1.70158f;

	public static float Tween(float time, float start, float change, float duration, AnimationType type)
	{
		float t = time / duration;
		switch (type)
		{
		case AnimationType.EaseIO:
			t *= 2;
			return t < 1 ? change / 2 * t * t + start : -change / 2 * ((t - 1) * (t - 3) - 1) + start;
		case AnimationType.ElasticEaseIO:
			if (t <= 0 || t >= 1) return t <= 0 ? start : start + change;
			t = t * 2 - 1;
			float wave = Mathf.Sin((t - 0.1125f) * 2 * Mathf.PI / 0.45f);
			return t < 0 ? -0.5f * change * Mathf.Pow(2, 10 * t) * wave + start : 0.5f * change * Mathf.Pow(2, -10 * t) * wave + change + start;
		case AnimationType.BounceEaseO:
			return change * Bounce(t) + start;
		case AnimationType.BackEaseIO:
			float s = BACK * 1.525f;
			t *= 2;
			return t < 1 ? change / 2 * (t * t * ((s + 1) * t - s)) + start : change / 2 * ((t - 2) * (t - 2) * ((s + 1) * (t - 2) + s) + 2) + start;
		case AnimationType.ElasticEaseO:
			if (t <= 0 || t >= 1) return t <= 0 ? start : start + change;
			return change * Mathf.Pow(2, -10 * t) * Mathf.Sin((t - 0.075f) * 2 * Mathf.PI / 0.3f) + change + start;
		case AnimationType.BackEaseI:
			return change * t * t * ((BACK + 1) * t - BACK) + start;
		default:
			return change * t + start;
		}
	}

	private static float Bounce(float t)
	{
		if (t < 1 / 2.75f) return 7.5625f * t * t;
		if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
		if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
		return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
	}
}
