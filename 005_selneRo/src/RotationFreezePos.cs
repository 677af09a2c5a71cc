/*
 * After every frame's updates, forces the world rotation back to m_rotation.
 */
using UnityEngine;

public class RotationFreezePos : MonoBehaviour {

    public Quaternion m_rotation = new Quaternion();

    void LateUpdate()
    {
        transform.rotation = m_rotation;
    }
}
