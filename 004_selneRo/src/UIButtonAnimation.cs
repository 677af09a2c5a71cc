using UnityEngine;

/// <summary>
/// Shrinks a button a little while it is pressed; disabled, the button keeps its size.
/// </summary>
public class UIButtonAnimation : MonoBehaviour
{
    public float pressedScale = 0.9f;

    private Vector3 m_normalScale;

    void Awake()
    {
        m_normalScale = transform.localScale;
    }

    void OnPress(bool isPressed)
    {
        if (!enabled)
        {
            return;
        }
        transform.localScale = isPressed ? m_normalScale * pressedScale : m_normalScale;
    }

    void OnDisable()
    {
        transform.localScale = m_normalScale;
    }
}
