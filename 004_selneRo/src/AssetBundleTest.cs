/*
 * Test button that loads a hero bundle: Start loads the manager's hashtable first, each press
 * requests the same bundle ten times, and the handler spawns the bundle's "character" object at
 * the origin.
 */
using UnityEngine;
using cybeZo.ResourcePackage;

public class AssetBundleTest : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		AssetBundleManager.Instance.LoadHashtable();
	}
	
	void OnGUI () {
		if(GUI.Button(new Rect(0,100,100,20),"test"))
		{
			for(int i=0;i<10;++i)
			{
				AssetBundlePkg thiscase = AssetBundleManager.Instance.Load("hero/hero_aixi.unity3d");
				
				thiscase.assetBundleResponds += AssetBundlePkgRespond;
			}
		}
	}
	
	void AssetBundlePkgRespond(AssetBundlePkg pkg)
	{
		if(pkg.Key=="hero/hero_aixi.unity3d")
		{
			GameObject gameobject = pkg.Bundle.Load("character") as GameObject;
			GameObject.Instantiate(gameobject, new Vector3(0,0,0), Quaternion.identity);
		}
		// Removes one subscription from this package whatever its key.
		pkg.assetBundleResponds -= AssetBundlePkgRespond;
	}
	
	void Update () {
	
	}
	
}
