/*
 * Copies another Text component's current string into this object's Text each time the object is
 * enabled, and does nothing when no source is set.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextGetter : MonoBehaviour
{
    public Text m_SourceText;

    /////////////////////////////////////////////////////////////////////////
    private void OnEnable()
    {
        if(m_SourceText != null)
        {
            gameObject.GetComponent<Text>().text = m_SourceText.text;
        }
    }
}
