/*
 * Each LateUpdate, checks LookObj's mesh materials. Once any material's _TintColor red is 0.9 or
 * more, every mesh renderer under this object's children is switched to the Particles/Additive
 * shader with a red tint. LateUpdate resets lastkey to false when no material qualifies.
 */
using UnityEngine;
using System.Collections.Generic;

public class TintColorChangeEvent : MonoBehaviour {

    public string AnimationObj;
    public GameObject LookObj;
    public Color SetColors = new Color(0f, 0f, 0f);
	private List<Renderer[]> renderers = new List<Renderer[]>();
	private Renderer[] renders;
	private bool lastkey = false;
	void Start () {
		// LookObj's renderers are gathered once, so renderers added later are not watched.
		renders =  LookObj.GetComponentsInChildren<MeshRenderer>();
	}
	
	void LateUpdate()
	{
		 
	
		if (renders != null)
		{
           
			// shader is rendering when error   render._tintColor is null
			for (int i = 0; i < renders.Length; i++)
			{
				for (int j = 0; j < renders[i].materials.Length; j++)
				{
					// LookObj's own materials are also given the Additive shader, every frame,
					// before their tint is read.
					renders[i].materials[j].shader = Shader.Find("Particles/Additive");
					// The first material that qualifies ends the scan for that frame.
					if (renders[i].materials[j].GetColor("_TintColor").r >= 0.9f)
					{
						SetColor(true);
						return;
					}
				}
			}

			lastkey = false;
		}
    }

    public void SetColor(bool key)
    {
		// Unity's overloaded == makes this true for a destroyed component, so nothing runs on an
		// object that has already been destroyed.
		if (null == this)
		{
			return;
		}
		// The switch is skipped only when key equals lastkey.
		if (key == lastkey)
		{
			return;
		}
        // One renderer array is gathered for each direct child, so renderers[i] lines up with
        // child i below.
        for (int i = 0; i < transform.childCount; i++)
        {
            renderers.Add(transform.GetChild(i).GetComponentsInChildren<MeshRenderer>());
        }
		if (renders == null)
		{
			return;
		}
		//设置shader 为Particles/Additive
		for (int i = 0; i < transform.childCount; i++)
		{
            for (int j = 0; j < renderers[i].Length; j++)
            {
                for (int k = 0; k < renderers[i][j].materials.Length; k++)
                {
                    renderers[i][j].materials[k].shader = Shader.Find("Particles/Additive");
                    // The tint is set to opaque red, with red 1, green 0, blue 0 and alpha 1.
                    renderers[i][j].materials[k].SetColor("_TintColor", new Color(1f, 0,0, 1f));
                }
            }
		}

        // The list is emptied so that the next call builds it again from the current children.
        renderers.Clear();
    }
}
