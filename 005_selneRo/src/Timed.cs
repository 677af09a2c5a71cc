/*
 * Raises the material's _Amount value from 0 toward 1.5 at m_fDestruktionSpeed per second, then
 * starts again at 0.
 */
using UnityEngine;

public class Timed : MonoBehaviour {

    public Material m_Mat;
    public float m_fTime;
    public float m_fDestruktionSpeed = 0.1f;
  void Start()
    {
        // renderer.material gives this object its own material copy, so other users of the asset
        // are unaffected.
        m_Mat = renderer.material;
    }
  void Update()
    {
        m_fTime = m_fTime + Time.deltaTime * m_fDestruktionSpeed;
        // At the default speed of 0.1, one cycle takes about 15 seconds.
        if (m_fTime >= 1.5f)
        {
            m_fTime = 0;
        }
        m_Mat.SetFloat("_Amount", m_fTime);
    }
}
