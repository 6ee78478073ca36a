/*
 * Plays a floating reward popup. The label is set to a plus-prefixed value. Three coroutines then
 * run in parallel: one lifts the popup 100 units while the others fade its icon and text to
 * transparent over m_AnimationDuration seconds. The static tweens are reusable and share one
 * stepping scheme.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AddResourcePopUp : MonoBehaviour
{

	public float m_AnimationDuration = 1;

	void Start ()
	{
	}

	public void PlayAnimation(int value)
	{
		RectTransform rectTransform = GetComponent<RectTransform>();
		// Requires child objects named exactly Icon and Text.
		Image icon = rectTransform.FindChild("Icon").gameObject.GetComponent<Image>();
		Text text = rectTransform.FindChild("Text").gameObject.GetComponent<Text>();
		text.text = string.Format("+{0}", value);
		Vector2 target = rectTransform.anchoredPosition
			+ new Vector2(0, 100);
		StartCoroutine(MoveTo(rectTransform, target, m_AnimationDuration, Ease.QuadOut));
		StartCoroutine(AlphaTo(icon, 0, m_AnimationDuration, Ease.QuadIn));
		StartCoroutine(AlphaTo(text, 0, m_AnimationDuration, Ease.QuadIn));
	}

	public static IEnumerator MoveTo(RectTransform transform, Vector2 target, float duration, Easer ease)
	{
		float elapsed = 0;
		Vector2 start = transform.anchoredPosition;
		Vector2 range = target - start;
		while (elapsed < duration)
		{
			// MoveTowards caps elapsed at duration, so the last step evaluates ease at exactly 1.
			// With duration 1 and 0.4-second frames, elapsed runs 0.4, 0.8, 1.0. A zero duration
			// skips the loop and jumps straight to target.
			elapsed = Mathf.MoveTowards(elapsed, duration, Time.deltaTime);
			transform.anchoredPosition = start + range * ease(elapsed / duration);
			yield return 0;
		}

		transform.anchoredPosition = target;
	}

	public static IEnumerator AlphaTo(Text text, float target, float duration, Easer ease)
	{
		float elapsed = 0;
		float start = text.color.a;
		float range = target - start;
		// RGB is captured once, so only alpha changes during the fade.
		Color color = text.color;
		while (elapsed < duration)
		{
			elapsed = Mathf.MoveTowards (elapsed, duration, Time.deltaTime);
			text.color = new Color (color.r, color.g, color.b, start + range * ease (elapsed / duration));
			yield return 0;
		}
		
		text.color = new Color (color.r, color.g, color.b, target);
	}

	public static IEnumerator AlphaTo(Image image, float target, float duration, Easer ease)
	{
		float elapsed = 0;
		float start = image.color.a;
		float range = target - start;
		Color color = image.color;
		while (elapsed < duration)
		{
			elapsed = Mathf.MoveTowards (elapsed, duration, Time.deltaTime);
			image.color = new Color (color.r, color.g, color.b, start + range * ease (elapsed / duration));
			yield return 0;
		}
		
		image.color = new Color (color.r, color.g, color.b, target);
	}

}
