using UnityEngine;

/// <summary>
/// On the main camera: while the banner is enabled the camera's view leaves the banner's strip at
/// the bottom of the screen free; otherwise it fills the screen.
/// </summary>
public class FullScreen : MonoBehaviour
{
    public bool EnableBanner = true;
    public float bannerHeight = 0.1f;

    private void Update()
    {
        GetComponent<Camera>().rect = EnableBanner ? new Rect(0f, bannerHeight, 1f, 1f - bannerHeight) : new Rect(0f, 0f, 1f, 1f);
    }
}
