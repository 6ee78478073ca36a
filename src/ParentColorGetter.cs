/*
 * Makes a sprite follow the color of its nearest ancestor SpriteRenderer, which is found once at
 * Start and copied every frame.
 */
#region Using Statements
using UnityEngine;
#endregion

[RequireComponent(typeof(SpriteRenderer))]
public class ParentColorGetter : MonoBehaviour {
    private void Start() {
        m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        FindParentSpriteRenderer(transform.parent);
    }

    private void Update() {
        if (m_ParentSpriteRenderer != null) {
            m_SpriteRenderer.color = m_ParentSpriteRenderer.color;
        }
    }
    /// <summary>
    /// Recurses upward from the given transform and keeps the first ancestor that has a
    /// SpriteRenderer; reaching the root without one leaves the field null, so Update copies
    /// nothing.
    /// </summary>
    private void FindParentSpriteRenderer(Transform transform) {
        if (transform == null)
            return;

        SpriteRenderer spriteRenderer = transform.gameObject.GetComponent<SpriteRenderer>();

        if (spriteRenderer) {
            m_ParentSpriteRenderer = spriteRenderer;
        } else {
            FindParentSpriteRenderer(transform.parent);
        }
    }

    //This SpriteRenderer
    SpriteRenderer m_SpriteRenderer;

    //Sprite Renderer whose color is copied
    SpriteRenderer m_ParentSpriteRenderer;
}
