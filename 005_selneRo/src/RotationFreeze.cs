using UnityEngine;

public class RotationFreeze : MonoBehaviour
{
    Quaternion m_rotation;

    // Use this for initialization
    void Start()
    {
        m_rotation = transform.rotation;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Runs in LateUpdate so the start rotation overrides any turn made during Update,
        // including one from a parent.
        transform.rotation = m_rotation;
    }
}
