/*
 * Keeps every object under this one, inactive ones included, on this object's layer, even in edit
 * mode. It reapplies the layer on enable and whenever the number of direct children changes.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class AdjustLayer : MonoBehaviour
{
	GameObject			mRootObj;
	Transform			mRootTrans;
	int					mChildCount;
	
    void OnEnable()
    { 
		if (mRootObj==null)
		{
			mRootObj = gameObject;
			mRootTrans=transform;			
		}
		if(mRootObj)
        	SetLayerRecursively(mRootObj, mRootObj.layer);
    }
    
	void LateUpdate()
	{	
		if ( mRootTrans != null )
		{					
			int		iCount = mRootTrans.childCount;
			if ( iCount != mChildCount )
			{
				// A drop to zero children needs no pass, but the new count is still stored.
				if ( iCount > 0 )
				{
		        	SetLayerRecursively(mRootObj, mRootObj.layer);
				}
				mChildCount=iCount;
			}			
		}
    }
	
    public static void SetLayerRecursively(GameObject go, int layerNumber)
    {
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true)) 
        {
            trans.gameObject.layer = layerNumber;
        }
    }
}
