/*
 * Mirrors a referenced object's local position, rotation and scale onto this object, once at Start
 * and again every frame.
 */
using UnityEngine;

public class TransformGetter : MonoBehaviour
{
    public GameObject m_ReferencedObject;

    ///////////////////////////////////////////////////////
    void Start()
    {
      UpdateTransform();
    }
    ///////////////////////////////////////////////////////
    void Update()
    {
       UpdateTransform();
    }
    ///////////////////////////////////////////////////////
    void UpdateTransform()
    {
        if( m_ReferencedObject != null)
        {
            // Local values are copied, so world placement matches only when both objects have
            // equivalent parent transforms.
            transform.localPosition = m_ReferencedObject.transform.localPosition;
            transform.localRotation = m_ReferencedObject.transform.localRotation;
            transform.localScale = m_ReferencedObject.transform.localScale;
        }    
    }
}
