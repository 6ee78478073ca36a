/*
 * Keeps active only the child whose name equals the loaded language code. It applies this in
 * Start, again on every language change event, and unsubscribes on destroy.
 */
using UnityEngine;
using SmartLocalization;

public class LocalizedObject : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		LanguageManager languageManager = LanguageManager.Instance;

        // Subscribe to the change language event
        languageManager.OnChangeLanguage += OnChangeLanguage;
		// Applies the current language right away, so the children match before any change event
		// arrives.
		OnChangeLanguage(languageManager);
	}

	void OnDestroy()
	{
		// Skips unsubscribing when the manager no longer exists.
		if (!LanguageManager.HasInstance )
		{
			return;
		}
        
        LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}

    // Change the language on runtime
    void OnChangeLanguage(LanguageManager languageManager)
    {
        UpdateChildren();
    }

    private void UpdateChildren()
    { 
        // Tag that is needed for the correct loading of the object.
        string currentLanguageCode = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;

        int numChildren = gameObject.transform.childCount;
        for (int i = 0; i < numChildren; i++)
        {
            GameObject child = gameObject.transform.GetChild(i).gameObject;
            // Example: with code "de", a child named "de" is activated and one named "en" is
            // deactivated; names must match exactly, case included.
            child.SetActive(child.name.Equals(currentLanguageCode));
        }
    }
}
