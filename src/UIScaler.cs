/*
 * Scales this object each frame, in the editor too, by the canvas scale divided by the camera-fit
 * scale.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIScaler : MonoBehaviour
{
    public CanvasScalerExt m_CanvasScalerExt;
    public CameraFit m_CameraFit;

    //////////////////////////////////////////////////////////////
    private void Update()
    {
        if (m_CanvasScalerExt != null && m_CameraFit != null )
        {
            Vector2 l_Scale = m_CanvasScalerExt.GetScale();
            float l_Zoom = m_CameraFit.GetScale();

            // Example: a canvas scale of (2, 2) and a zoom of 0.5 give (4, 4, 1).
            gameObject.transform.localScale = new Vector3(l_Scale.x / l_Zoom, l_Scale.y / l_Zoom, 1.0f);
        }
        
    }
}
