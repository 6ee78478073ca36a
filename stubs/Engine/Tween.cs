// Stands in for the Auto/Ease tween helpers: easing curves and coroutines that move or scale a transform over time.
using System.Collections;
using UnityEngine;

/// <summary>Maps the elapsed fraction 0..1 to the eased fraction.</summary>
public delegate float Easer(float t);

public static class Ease
{
	public static readonly Easer QuadIn = t => t * t;
	public static readonly Easer QuadOut = t => 1 - (1 - t) * (1 - t);
	public static readonly Easer CubeOut = t => 1 - (1 - t) * (1 - t) * (1 - t);

	/// <summary>Overshoots the target a little before settling on it.</summary>
	public static readonly Easer BackOut = t =>
	{
		const float s = 1.70158f;
		float u = t - 1;
		return 1 + (s + 1) * u * u * u + s * u * u;
	};
}

public static class Auto
{
	/// <summary>Moves the local position to target over duration seconds, one step each frame, ending exactly on it.</summary>
	public static IEnumerator MoveTo(Transform transform, Vector3 target, float duration, Easer ease)
	{
		Vector3 start = transform.localPosition;
		float elapsed = 0;
		while (elapsed < duration)
		{
			elapsed = Mathf.MoveTowards(elapsed, duration, Time.deltaTime);
			transform.localPosition = start + (target - start) * ease(elapsed / duration);
			yield return 0;
		}
		transform.localPosition = target;
	}

	/// <summary>Scales the local scale to target over duration seconds, one step each frame, ending exactly on it.</summary>
	public static IEnumerator ScaleTo(Transform transform, Vector3 target, float duration, Easer ease)
	{
		Vector3 start = transform.localScale;
		float elapsed = 0;
		while (elapsed < duration)
		{
			elapsed = Mathf.MoveTowards(elapsed, duration, Time.deltaTime);
			transform.localScale = start + (target - start) * ease(elapsed / duration);
			yield return 0;
		}
		transform.localScale = target;
	}
}
