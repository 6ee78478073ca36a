using UnityEngine;

public class GameFieldTokenHelper
{
	public enum VisualState { ST_NORMAL, ST_FLAT }

	/// <summary>
	/// The flat look hides the "TokenBkg" child, which GameFieldPool switches on for every token it
	/// hands out.
	/// </summary>
	public static void setupTokenChilds(GameObject token, VisualState state)
	{
		Transform bkg = token.transform.FindChild("TokenBkg");
		if (bkg != null)
			bkg.gameObject.SetActive(state != VisualState.ST_FLAT);
	}
}
