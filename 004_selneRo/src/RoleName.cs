using UnityEngine;
using selneRo.Service;
using selneRo.SvrCmd;
using selneRo;
using selneRo.Procotol;
using cybeZo;
using selneRo.Project.PackageScript;
using galvaTra.GameObjectController.AnimationController;
using selneRo.Project.Assets.Scripts.CharacterScript;

/// <summary>
/// Start and Update have empty bodies.
/// </summary>
public class RoleName : MonoBehaviour
{
	
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
