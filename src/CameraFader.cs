using UnityEngine;

/// <summary>
/// Fades a camera's view; flow states add it to the camera of their last visual.
/// </summary>
public class CameraFader : MonoBehaviour
{
    /// <summary>
    /// How the fade is drawn.
    /// </summary>
    public enum Type
    {
        GUI,
    }

    /// <summary>
    /// How this fader draws its fade.
    /// </summary>
    public Type FadeType;
}
