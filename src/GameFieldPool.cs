/*
 * Pools token objects for each prototype found under consecutively numbered paths, stopping at the
 * first missing index, with capacity 25 per prototype. Acquiring spawns from a prototype by index,
 * parents it under the field's token root and resets scale, colour, sorting order and background
 * child; releasing recycles it.
 */
using UnityEngine;

public class GameFieldPool
{
	Match3 m_Match3;
	GameObject m_TokenInstancesRoot;

	public GameFieldPool(Match3 match3)
	{
		int maxTokensNum = 25;
		int index = 0;
		while(true)
		{
			string tokenProtoPath = "GameState/TokenPrototypes/Token" + index;
            GameObject tokenProto = GameObject.Find(tokenProtoPath);
			if(tokenProto == null)
				break;

			tokenProto.CreatePool(maxTokensNum);
			++index;
		}
	}

	public GameObject AcquireTokenGameObject(int index)
	{
		string tokenProtoPath = "GameState/TokenPrototypes/Token" + index;
		GameObject tokenProto = GameObject.Find(tokenProtoPath);
		if(tokenProto == null)
			return null;
	
		// The root is looked up on first acquire and cached.
		if(m_TokenInstancesRoot == null)
			m_TokenInstancesRoot = Match3.Instance.m_GameFieldTokensGO;
		
		GameObject tokenInstance = tokenProto.Spawn();

        SpriteRenderer sprRenderer = tokenInstance.GetComponent<SpriteRenderer>();

		// Scale and colour are reset because a reused object may keep values set by earlier
		// animations.
		tokenInstance.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		tokenInstance.transform.parent = (m_TokenInstancesRoot != null) ? m_TokenInstancesRoot.transform : null;
        if(sprRenderer != null)
        {
            sprRenderer.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            sprRenderer.sortingOrder = 10;
        }

        Transform trBkg = tokenInstance.transform.FindChild("TokenBkg");
        if(trBkg != null)
            trBkg.gameObject.SetActive(true);

		return tokenInstance;
	}

	public void ReleaseTokenGameObject(GameObject gameobject)
	{
		if(gameobject != null)
			gameobject.Recycle();
	}
}
