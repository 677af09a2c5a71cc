/*
 * Applies a uniform scale factor to an effect. Start multiplies the object's local scale by Scale
 * relative to the last factor applied. It then scales each child particle system's start speed,
 * size and gravity, and each trail's start and end widths, by how much that component's average
 * world scale changed. Each component's reference scale starts at 1, so the first pass treats its
 * current world scale as a change from 1.
 */
using UnityEngine;

public class UniformScale : MonoBehaviour
{
    public float Scale = 1.0f;
    /// <summary>
    /// This is the last factor applied to the local scale. It starts at 1, so the first factor is
    /// taken as relative to the scale set in the editor.
    /// </summary>
    float preScale = 1.0f;
    float[] particlesScale;
    float[] trailsScale;
    ParticleSystem[] particles;
    TrailRenderer[] trails;

    void Awake()
    {
        // The child components are gathered only once. Inactive children are left out because
        // GetComponentsInChildren skips them by default.
        if (particles == null)
        {
            particles = GetComponentsInChildren<ParticleSystem>();
            // When there are no particle systems, particlesScale stays null. The scaling loop then
            // runs over an empty array and never reads it.
            if (particles != null && particles.Length > 0)
            {
                particlesScale = new float[particles.Length];
                for (int i = 0; i < particlesScale.Length; i++)
                {
                    particlesScale[i] = 1f;
                }
            }
        }
        if (trails == null)
        {
            trails = GetComponentsInChildren<TrailRenderer>();
            if (trails != null && trails.Length > 0)
            {
                trailsScale = new float[trails.Length];
                for (int i = 0; i < trailsScale.Length; i++)
                {
                    trailsScale[i] = 1f;
                }
            }
        }
    }

    void Start()
    {
        SetScale(Scale);
    }

    void SetScale(float scale)
    {
        //解决Backface.cs 组件崩溃
        if (scale < 0)
        {
            // Negative values are clamped to 0.001. Zero is allowed, but it sets preScale to 0,
            // and after that the guard below stops any further rescale.
            scale = 0.001f;
        }

        if (preScale > 0f && preScale != scale)
        {
            // For example, going from 1 to 2 doubles the local scale, and a later change to 3
            // multiplies it by 1.5.
            float len = scale / preScale;
            preScale = scale;
            transform.localScale *= len;
        }
        ScaleShurikenSystems();
        ScaleTrailRenderers();
    }

    void ScaleShurikenSystems()
    {
        int i = 0;
        foreach (ParticleSystem particle in particles)
        {
            if (particle != null)
            {
                // The world scale is averaged over x, y and z. Scales of (2, 2, 2) against a
                // stored 1 give a factor of 2, which doubles speed, size and gravity.
                float scale = (particle.transform.lossyScale.x + particle.transform.lossyScale.y + particle.transform.lossyScale.z) / 3;
                // When the scale has not changed, the component is skipped, so repeated calls do
                // not compound.
                if (particlesScale[i] > 0f && particlesScale[i] != scale)
                {
                    float len = scale / particlesScale[i];
                    particlesScale[i] = scale;
                    particle.startSpeed *= len;
                    particle.startSize *= len;
                    particle.gravityModifier *= len;
                }
            }
            // The index moves on even for null entries, which keeps it aligned with
            // particlesScale.
            i++;
        }
    }

    void ScaleTrailRenderers()
    {
        int i = 0;
        foreach (TrailRenderer trail in trails)
        {
            if (trail != null)
            {
                // The same averaging is used here. Halving the average world scale halves both
                // trail widths.
                float scale = (trail.transform.lossyScale.x + trail.transform.lossyScale.y + trail.transform.lossyScale.z) / 3;
                if (trailsScale[i] > 0f && trailsScale[i] != scale)
                {
                    float len = scale / trailsScale[i];
                    trailsScale[i] = scale;
                    trail.startWidth *= len;
                    trail.endWidth *= len;
                }
            }
            // The index advances for null trails too, keeping trailsScale aligned with trails.
            i++;
        }
    }
}
