/*
 * Serializable asset holding a list of integer X/Y vertex pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CFogMeshVertex
{
	public int iX;
	public int iY;
};

public class CFogMeshInfo : ScriptableObject
{
	[SerializeField]
	public List<CFogMeshVertex> m_listclips = new List<CFogMeshVertex>();
}
