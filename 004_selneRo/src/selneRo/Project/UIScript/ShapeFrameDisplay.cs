/*
 * Static helpers for a head-frame display described by Param. ShowFrameInfo looks up the
 * BattleProp for a frame id and sets the name, frame texture, effect prefab and description.
 * SetFrameScale resizes the frame texture and scales the effect particles in step with it.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.UIDataManager;
using cybeZo;

namespace selneRo.Project.UIScript
{
	public static class ShapeFrameDisplay
	{
		public struct Param
		{
			public UILabel lbDecorationName;

			public UITexture texHeadFrame;

			public GameObject objEffectRoot;

			public UILabel lbDecorationDesc;
		}

		public static Param CurrentParam;

		public static void ShowFrameInfo(Param param, int frameID)
		{
			selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattleProp battleProp = null;
			// Ids of 0 or less skip the lookup, so the name and description go empty and texture
			// id 0 is requested.
			if (frameID > 0)
			{
				battleProp = TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(frameID);
			}
			if (param.lbDecorationName)
			{
				param.lbDecorationName.text = ((battleProp != null) ? battleProp.Name : string.Empty);
			}
			Texture2D shapeFrameTex = TextureResMgr.Instance.GetShapeFrameTex((battleProp != null) ? battleProp.ID : 0);
			if (param.texHeadFrame)
			{
				param.texHeadFrame.mainTexture = shapeFrameTex;
			}
			if (param.objEffectRoot != null)
			{
				// Iterates from the last index down because DestroyImmediate removes each child at
				// once, shifting later indices.
				for (int i = param.objEffectRoot.transform.childCount - 1; i >= 0; i--)
				{
					Transform child = param.objEffectRoot.transform.GetChild(i);
					UnityEngine.Object.DestroyImmediate(child.gameObject);
				}
				// The path is built from strMdl, e.g. "abc" gives "UIPrefab/Prefab/abc"; no prop
				// means no prefab.
				GameObject prefab = (battleProp == null) ? null : FS.LoadUI(string.Format("UIPrefab/Prefab/{0}", battleProp.strMdl));
				if (prefab != null)
				{
					GameObject instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
					if (instance != null)
					{
						Transform effectTransform = instance.transform;
						effectTransform.parent = param.objEffectRoot.transform;
						effectTransform.localPosition = Vector3.zero;
						effectTransform.localRotation = Quaternion.identity;
						// Keeps the prefab's own scale rather than inheriting one from the
						// reparenting.
						effectTransform.localScale = prefab.transform.localScale;
						ParticleScaler scaler = param.objEffectRoot.GetComponent<ParticleScaler>();
						if (scaler != null)
						{
							scaler.ReSet();
						}
						// Pushes the root's layer onto the new effect so it renders with the rest
						// of the root.
						AdjustLayer.SetLayerRecursively(param.objEffectRoot, param.objEffectRoot.layer);
					}
				}
			}
			if (param.lbDecorationDesc != null)
			{
				param.lbDecorationDesc.text = ((battleProp != null) ? battleProp.Description : string.Empty);
			}
		}

		public static void SetFrameScale(Param param, Vector3 scale)
		{
			UITexture texHeadFrame = param.texHeadFrame;
			float frameRatio = 1f;
			if (texHeadFrame)
			{
				// Ratio to a 256-wide frame, e.g. width 128 gives 0.5; with no texture it stays 1.
				frameRatio = texHeadFrame.width / 256f;
				Transform cachedTransform = texHeadFrame.cachedTransform;
				if (cachedTransform != null)
				{
					cachedTransform.localScale = scale;
				}
			}
			if (param.objEffectRoot != null)
			{
				ParticleScaler scaler = param.objEffectRoot.GetComponent<ParticleScaler>();
				if (scaler != null)
				{
					float particleScale = scale.x;
					// Only scale.x is used; for example, scale.x 2 with width 128 gives particle
					// scale 2 and object scale 1.
					float objectScale = scale.x * frameRatio;
					scaler.particleScale = particleScale;
					scaler.ReSet();
					if (scaler.alsoScaleGameobject)
					{
						param.objEffectRoot.transform.localScale = new Vector3(objectScale, objectScale, objectScale);
					}
				}
			}
		}
	}
}
