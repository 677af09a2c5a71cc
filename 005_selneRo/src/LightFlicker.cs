/*
 * Flickers this object's light using two position-offset sine waves, keeping intensity between 1.5
 * and 1.85.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour
{
    void Update()
    {
        float perlin =
            Mathf.Sin(transform.position.x + 15.58213f * Time.time)
          + Mathf.Sin(transform.position.y + 06.46240f * Time.time);
        perlin *= 0.25f;
        perlin += 0.5f;

        light.intensity = 1.5f + 0.35f * perlin;
    }
}
