/*
 * Stretches and turns this UI sprite each frame so it runs from its own spot toward a world point
 * seen by the game camera. Update maps the target into the parent's local space, sets the sprite
 * width to the distance and turns the sprite's x axis onto that direction. SetTargetWorldPos and
 * ResetWorldPos only change the target, and Instance holds whichever LinkLine started last.
 */
using UnityEngine;

public class LinkLine : MonoBehaviour 
{
    private Vector3 targetWorldPos;
    private Vector3 targetLocalPos;

    private Camera gameCamera;
    private Camera uiCamera;

    private UISprite ui;
    public static LinkLine Instance;

	// Use this for initialization
	void Start () 
    {
        if (null == gameCamera )
            gameCamera = Camera.main;
        

        if ( null == uiCamera )
        {
            uiCamera = NGUITools.FindCameraForLayer( gameObject.layer );
        }

        Instance = this;
        
        ui = GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        targetLocalPos = GetLocalPosition( targetWorldPos );
        targetLocalPos.z = gameObject.transform.localPosition.z;

        Vector3 tmpDisVector = targetLocalPos - gameObject.transform.localPosition;

        ui.width = (int)tmpDisVector.magnitude; 

        gameObject.transform.rotation = Quaternion.FromToRotation(new Vector3(1, 0, 0), tmpDisVector.normalized);
    }
    
    public void SetTargetWorldPos( Vector3 worldPos )
    {
        targetWorldPos = worldPos;
        
    }

    public void ResetWorldPos()
    {
        targetWorldPos = Vector3.zero;
    }
    Vector3 GetLocalPosition( Vector3 pos )
    {
        pos = gameCamera.WorldToViewportPoint( pos );
        // Negative depth means the point is behind the game camera; negating the whole vector
        // gives the UI camera a positive depth to work with.
        if ( pos.z < 0f ) pos *= -1f;
        pos = uiCamera.ViewportToWorldPoint( pos );
        Vector3 localPos = gameObject.transform.parent.InverseTransformPoint( pos );
        return localPos;
    }
}
