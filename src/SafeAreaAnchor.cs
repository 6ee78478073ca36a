/*
 * Moves this RectTransform up or down once to clear the screen's unsafe edges. Start measures the
 * insets and scales them by 1536 over screen width; the first Update then adds the offset for the
 * chosen alignment.
 */
using UnityEngine;

[RequireComponent (typeof(RectTransform))]
public class SafeAreaAnchor : MonoBehaviour
{
	public enum Alignment
	{
		TOP,
		BOTTOM
	}

	public Alignment alignment;

	RectTransform panel;

	bool safeAreaDetected = false;
	bool needUpdate = true;

	float safeAreaTopOffset = -181;
	float safeAreaBottomOffset = 181;

	void Start ()
	{
		panel = GetComponent<RectTransform> ();

		Rect safeArea = GetSafeArea ();
		float x = safeArea.y;
		// Inset above the safe area; with a 768-pixel-wide screen, 44 pixels becomes a top offset
		// of -88.
		float y = Screen.height - (safeArea.y + safeArea.height);

		if (x != 0 || y != 0) {
			safeAreaDetected = true;
			safeAreaTopOffset = -1 * (1536f / Screen.width * y);
			safeAreaBottomOffset = 1 * (1536f / Screen.width * x);
		}
	}

	void Update ()
	{
		if (needUpdate && safeAreaDetected) {
			panel.localPosition += new Vector3 (0, getOffset (alignment), 0);
			// The offset is added to the position, so clearing this flag keeps later frames from
			// adding it again.
			needUpdate = false;
		}
	}

	float getOffset (Alignment alignment)
	{
		return alignment == Alignment.TOP ? safeAreaTopOffset : safeAreaBottomOffset;
	}

	Rect GetSafeArea ()
	{
		// Reports the whole screen as safe, with its origin at the bottom-left.
		float x = 0;
		float y = 0;
		float w = Screen.width;
		float h = Screen.height;
		return new Rect (x, y, w, h);
	}
}
