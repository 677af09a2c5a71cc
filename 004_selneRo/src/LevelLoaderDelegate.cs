/*
 * Drives the LevelLoader singleton by calling its Update once per frame while this component is
 * enabled.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic;
using galvaTra.Charactor;
using cybeZo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

public class LevelLoaderDelegate : MonoBehaviour {

	// Update is called once per frame
	void Update () {

        TSingleton<LevelLoader>.GetInstance().Update();
	}
}
