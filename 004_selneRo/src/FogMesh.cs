/*
 * Shows and places the fog-of-war mesh. Awake takes the near and far meshes from an attached data
 * component, if there is one, and stores this object in Instance. Start switches to the far mesh
 * in observer mode, hides the renderer and waits for the combat-start event; that event shows the
 * renderer, unsubscribes and refreshes once. Update refreshes through the fog-of-war singleton
 * whenever it exists. Each refresh locks the singleton's buffer, writes pixels into the mesh
 * filter, moves the object to the position the singleton reports, and unlocks the buffer.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using System;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using cybeZo;
using selneRo.Project.UIScript;


public class FogMesh : MonoBehaviour {
    Mesh nearMesh;
    Mesh farMesh;
    Mesh curMesh;
    MeshFilter meshFilter;
	Color[] _colors;
	
	private Vector3 m_vMeshCenter = new Vector3();
	public static FogMesh Instance;
	float frameTime = 0.033f;
	bool bStarted = false;	
	
     void Awake(){ 
		XDataFogMesh data = GetComponent<XDataFogMesh>();
		if (data != null)
		{

			nearMesh = data.nearMesh;
			farMesh = data.farMesh;
		}
         Instance = this;

         if(meshFilter != null)
         {
             meshFilter.mesh.RecalculateNormals();
         }
	}

    public void SetCenterPos(Vector2 pos)
     {
         TSingleton<SceneMgr>.GetInstance().SetCenter(pos, 6);
     }

	 private void Start()
	 {
         meshFilter = gameObject.GetComponent<MeshFilter>();
         // Observer mode uses the far mesh; otherwise the filter keeps the mesh it already had.
         if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
         {
             meshFilter.mesh = farMesh;
             if (meshFilter.mesh != null)
             {
                 meshFilter.mesh.RecalculateNormals();
             }
         }
         
         curMesh = meshFilter.mesh;

		gameObject.GetComponent<MeshRenderer>().enabled = false;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.CombatStart, _OnCombatStart);

	}

	 private void OnDestroy()
	 {
	     // Removing the listener here covers the case where combat never started, so the handler
	     // never unsubscribed itself.
	     TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.CombatStart, _OnCombatStart);
	 }
	
	public void SetBigMesh(bool b)
	{
	}

	private void _OnCombatStart(object sender, EventArgs e)
	{	
		gameObject.GetComponent<MeshRenderer>().enabled = true;
		// Unsubscribing right away makes this handler run at most once.
		TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.CombatStart, _OnCombatStart);
		SetFogMesh();
	}

	public void SetInverse(bool bIv)
	{
		if(bIv)
		{
			// Rotation is changed only when a current mesh exists; 180 degrees about Y flips the
			// fog to the opposite side.
			if(curMesh)
			{
				gameObject.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			}
		}
		else
		{
			if(curMesh)
			{
				gameObject.transform.rotation = Quaternion.identity;
			}
		}
	}	
	
	private bool SetFogMesh()
	{
	    bool bres = false;
        // The lock is held across both SetPixel and the position query; with no early return,
        // every path reaches UnLockBuff.
        GalbetecFogOfWar.GetInstance().LockBuff();
		bres = GalbetecFogOfWar.GetInstance().SetPixel(meshFilter);
		if(bres)
		{
			// y is set to the current height before the fog system fills the vector through ref,
			// and only a successful SetPixel moves the object.
			m_vMeshCenter.y = gameObject.transform.position.y;
			GalbetecFogOfWar.GetInstance().GetProcessCellFogPos(ref m_vMeshCenter);
			gameObject.transform.position = m_vMeshCenter;
		}
		
		GalbetecFogOfWar.GetInstance().UnLockBuff();
		
		return bres;
	}
	
	void Update ()
	{
		if(GalbetecFogOfWar.GetInstance() != null)
		{
			frameTime -= Time.deltaTime;
			// When the timer runs out it drops to 0 and is set back to 0.033 s only if the refresh
			// succeeded, a camera controller exists and it is not being dragged; otherwise the
			// mesh refreshes again next frame.
			if(frameTime < 0)
			{
				frameTime=0;
				if(SetFogMesh() && FreeMoveCameraController.Instance!=null && FreeMoveCameraController.Instance.cameraState!=FreeMoveCameraController.CameraState.Dragged)
				{
					frameTime = 0.033f;
				}
			}
		}
	}
}
