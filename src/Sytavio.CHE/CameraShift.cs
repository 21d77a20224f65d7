/*
 * Moves the lens distortion centre on the main camera's post-process volume opposite to the
 * mouse's offset from the screen centre. When the CameraParallax setting is off, it snaps this
 * transform back to its starting local position and leaves the distortion alone.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Sytavio.Core;

namespace Sytavio.CHE
{
public class CameraShift : MonoBehaviour
{
    [SerializeField] private float m_LensDistortionIntensity = 0.3f;

    PostProcessVolume m_Volume;
    LensDistortion m_LensDistortion;

    Vector3 m_InitialCameraPosition;

    protected virtual void Start()
    {
        // The main camera must carry a PostProcessVolume. If the profile has no lens distortion,
        // TryGetSettings leaves m_LensDistortion null, and Update checks for that.
        m_Volume = Camera.main.GetComponent<PostProcessVolume>();
        m_Volume.profile.TryGetSettings(out m_LensDistortion);
        m_InitialCameraPosition = transform.localPosition;
    }

    private void Update()
    {
        if (!DataManager.Instance.SettingData.CameraParallax)
        {
            transform.localPosition = m_InitialCameraPosition;
            return;
        }

        Vector2 screenCentre = new Vector2(Screen.width / 2, Screen.height / 2);
        Vector2 offset = (Vector2)Input.mousePosition - screenCentre;
        // Each axis is scaled so the screen edge maps to 1. For example, width 1920 gives centre
        // 960, and mouse x 1440 gives 0.5, so centerX becomes 0.5 × 0.3 × -1 = -0.15.
        Vector2 offsetClamped = new Vector2(offset.x / screenCentre.x, offset.y / screenCentre.y);

        if (m_LensDistortion != null)
        {
            if (offsetClamped.x > 1)
            {
                offsetClamped.x = 1;
            }
            else if (offsetClamped.x < -1)
            {
                offsetClamped.x = -1;
            }

            if (offsetClamped.y > 1)
            {
                offsetClamped.y = 1;
            }
            else if (offsetClamped.y < -1)
            {
                offsetClamped.y = -1;
            }

            m_LensDistortion.centerX.value = offsetClamped.x * m_LensDistortionIntensity * -1;
            m_LensDistortion.centerY.value = offsetClamped.y * m_LensDistortionIntensity * -1;
        }
    }
}
}
