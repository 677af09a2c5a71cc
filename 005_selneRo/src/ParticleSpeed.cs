/*
 * Changes an effect's playback speed. It divides the start lifetime and start delay of up to five
 * particle systems by a factor, passes the factor to curve animations, and scales one particle's
 * spin. Awake records the original lifetimes and delays, so each SetSpeed call scales from them
 * rather than from the previous call's result. SetSpeed only stores the new spin and raises a
 * flag; LateUpdate then writes it onto the live particles.
 */
using UnityEngine;

public class ParticleSpeed : MonoBehaviour
{
    public ParticleSystem[] particles;  //记得将你想要修改播放速度的粒子组件加入以下数组，不可每帧查找进行修改。内存分配操作可能会造成卡顿。
    public NcCurveAnimation[] ncCurve;  //程序化动画曲线动画
    public ParticleSystem angularParticle;  //以下是为了实现粒子的自转角度速度变速的，需要知道你需要变速的那个粒子组件，需要自己Update方法里面实现每个粒子的自转角度。变化速率和系统的播放速度比例不同。 
    public float angularVelocity;   //原始的自转角度速度

    /// <summary>
    /// There are five slots. Systems past the fifth keep their own timing, and -1 stays in slots
    /// whose entry was null in Awake.
    /// </summary>
    float[] particlesLife = new float[] { -1f, -1f, -1f, -1f, -1f };//原始生存周期
    float[] particlesDelay = new float[] { -1f, -1f, -1f, -1f, -1f };//原始播放延迟

    bool needChangeAV = false;
    float runAV = 0;
    ParticleSystem.Particle[] ps;

    void Awake()
    {
        for (int i = 0; i < particles.Length; ++i)
        {
            if (i < particlesLife.Length && particles[i])
            {
                // Only the values present at Awake count as originals. Later edits to these
                // systems are overwritten by SetSpeed.
                particlesLife[i] = particles[i].startLifetime;
            }
            if (i < particlesDelay.Length && particles[i])
            {
                particlesDelay[i] = particles[i].startDelay;
            }
        }
        if (angularParticle)
        {
            // A buffer for every particle, so none are lost when written back; only the first particle's spin is ever changed.
            ps = new ParticleSystem.Particle[angularParticle.maxParticles];
        }
    }
    void SetSpeed(float speed)
    {
        // Zero or negative factors are ignored, which also avoids dividing by zero.
        if (speed <= 0)
        {
            return;
        }
        for (int i = 0; i < particles.Length; ++i)
        {
            if (particles[i])
            {
                if (i < particlesLife.Length)
                {
                    // For example, an original lifetime of 2 at speed 2 becomes 1; at speed 0.5 it
                    // becomes 4.
                    particles[i].startLifetime = particlesLife[i] * 1.0f / speed;
                }
                if (i < particlesDelay.Length)
                {
                    particles[i].startDelay = particlesDelay[i] * 1.0f / speed;
                }
            }
        }
        for (int i = 0; i < ncCurve.Length; ++i)
        {
            if (ncCurve[i])
            {
                ncCurve[i].OnUpdateEffectSpeed(speed, true);
            }
        }
        if (angularParticle)
        {
            needChangeAV = true;
            // The spin is multiplied while the timing is divided. With angularVelocity 90 and
            // speed 2, runAV is 180.
            runAV = angularVelocity * speed;
        }
    }
    void LateUpdate()
    {
        if (needChangeAV)
        {
            // The flag is cleared first, so the spin is written once for each SetSpeed call rather
            // than every frame.
            needChangeAV = false;
            //修改角度
            int particleCount = angularParticle.GetParticles(ps);
            for (int i = 0; i < particleCount; i++)
            {
                if (i < 1)
                {
                    ps[i].angularVelocity = runAV;
                }
            }
            angularParticle.SetParticles(ps, particleCount);
        }
    }
}
