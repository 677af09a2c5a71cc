/*
 * Keeps a size, a line colour and two endpoints as fields, and finds the UIRoot above this object
 * through the root property.
 */
using UnityEngine;



public class DrawLineTest : MonoBehaviour 
{	
	private UIRoot mRoot = null;
    private bool mRootSet = false;
    private UIRect mParent = null;
    public bool isplayShow = true;

    public int widthNum = 640;
    public int heightNum = 320;
    public Color lineColor = Color.red;

    Vector2 startPoint = new Vector2(0, 0);
    Vector2 endPoint = new Vector2(0, 0);

    protected UIRoot root
    {
        get
        {
            // mRootSet is set even when no UIRoot is found, so a null result is cached and the
            // parent search runs only once.
            if (!mRootSet)
            {
                mRootSet = true;
                mRoot = NGUITools.FindInParents<UIRoot>(transform);
            }
            return mRoot;         
        }
    }

	// Use this for initialization
	void Awake () 
	{        
	}
	

}
