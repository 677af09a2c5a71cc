// Stand-in for the Particle Scaler asset: scales the particle systems under its object.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Scales the start size and speed of child particle systems by particleScale.</summary>
public partial class ParticleScaler : MonoBehaviour
{
	public float particleScale = 1f;
	public bool alsoScaleGameobject = true;
	float mPrevScale = 1f;
	Dictionary<ParticleSystem, Vector2> mOriginal;

	void Start() { ReSet(); }

	void Update() { if (particleScale != mPrevScale) ReSet(); }

	/// <summary>Applies particleScale to the systems' original start size and speed.</summary>
	public void ReSet()
	{
		ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>(true);
		if (mOriginal == null) mOriginal = new Dictionary<ParticleSystem, Vector2>();
		for (int i = 0; i < systems.Length; ++i)
		{
			ParticleSystem ps = systems[i];
			Vector2 orig;
			if (!mOriginal.TryGetValue(ps, out orig)) { orig = new Vector2(ps.startSize, ps.startSpeed); mOriginal[ps] = orig; }
			ps.startSize = orig.x * particleScale;
			ps.startSpeed = orig.y * particleScale;
		}
		mPrevScale = particleScale;
	}
}
