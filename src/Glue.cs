using UnityEngine;

/// <summary>
/// The scene's shared references, set in the scene and found like the other scene singletons.
/// </summary>
public class Glue : MonoBehaviour
{
	private static Glue m_Instance = null;

	public GameObject m_Warehouse;
	public GameObject m_GameStateObject;
	public GameObject m_MapStateObject;
	public GameObject m_MainMenuStateObject;
	public GameObject m_MapBkgContainer;
	public GameObject m_UIPopUps;
	public GameObject m_TokenDestroyerAnimation;
	public GameObject m_ShopButtonLightRays;

	public static Glue Instance
	{
		get
		{
			if (m_Instance == null)
				m_Instance = FindObjectOfType<Glue>();

			return m_Instance;
		}
	}
}
