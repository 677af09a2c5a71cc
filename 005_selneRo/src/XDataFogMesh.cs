/*
 * Holds near and far meshes and binds its GameObject to CodeUpdateManager under its runtime type
 * name.
 */
using UnityEngine;
public class XDataFogMesh : MonoBehaviour
{
	public Mesh nearMesh, farMesh;
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
