using UnityEngine;
using selneRo;
using cybeZo;
using galvaTra.GameObjectController.AnimationController;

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
