/*
 * Runs once in Awake and adapts each listed transform to the screen. The extra width is the screen
 * width scaled to a height of 640, minus 960. Widgets are widened by it, and transforms are
 * shifted or rescaled by it.
 */
using UnityEngine;

public class AdjustScreenSize : MonoBehaviour {

	public Transform[] adjustTrans;
	public Transform[] adjustHalfSizeTrans;
	public Transform[] adjustPosTrans;
	public Transform[] adjustHalfPosTrans;
	public Transform[] adjustFourThreePosTrans;
	public Transform[] adjustFourPosTrans;
	
	private static int defaultScreenWidth = 960;

	// Use this for initialization
	void Awake () {
		foreach(Transform trans in adjustTrans )
		{
			AdjustToScreenSize(trans);
		}
		
		
		foreach(Transform trans in adjustHalfPosTrans)
		{
			AdjustHalfPosition(trans);
		}
		foreach(Transform trans in adjustPosTrans)
		{
			AdjustLocalPostion(trans);
		}						
		
		foreach(Transform trans in adjustHalfSizeTrans )
		{
			AdjustHalfToScreenSize(trans);
		}
		
		foreach(Transform trans in adjustFourThreePosTrans )
		{
			AdjustPosition(trans, 0.75f);
		}

		
		foreach(Transform trans in adjustFourPosTrans )
		{
			AdjustPosition(trans, 0.25f);
		}		
	}
	
	void AdjustToScreenSize(Transform trans)
	{
		// The math is integer and multiplies before dividing, so 1136x640 gives 640*1136/640-960 =
		// 176 extra units. 1024x768 gives 853-960 = -107, which narrows the widget.
		trans.GetComponent<UIWidget>().width = trans.GetComponent<UIWidget>().width + 640 * Screen.width  / Screen.height  - defaultScreenWidth;
	}
	
	void AdjustHalfPosition(Transform trans)
	{
		// Moves left by half the extra width, e.g. 88 for the 176 case.
		trans.localPosition = new Vector3( trans.localPosition.x - (640 * Screen.width  / Screen.height  - defaultScreenWidth)/2 
											, trans.localPosition.y, trans.localPosition.z );
	}
	
	void AdjustLocalPostion(Transform trans)
	{
		// Moves left by the full extra width, so the object keeps its distance from the right
		// edge.
		trans.localPosition = new Vector3( trans.localPosition.x - 640 * Screen.width  / Screen.height  + defaultScreenWidth
											, trans.localPosition.y, trans.localPosition.z );
	}
	
	void AdjustHalfToScreenSize(Transform trans)
	{
		// Grows the x scale by half the extra width, integer-divided, and forces z to 1.
		trans.localScale = new Vector3( trans.localScale.x + (640 * Screen.width  / Screen.height  - defaultScreenWidth)/2 , trans.localScale.y, 1 );
	}
	
	void AdjustPosition(Transform trans, float bs)
	{
		// bs is the fraction of the extra width to shift by. With 176 extra, 0.75 moves 132 and
		// 0.25 moves 44.
		trans.localPosition = new Vector3( trans.localPosition.x - (640 * Screen.width  / Screen.height  - defaultScreenWidth)*bs 
											, trans.localPosition.y, trans.localPosition.z );
	}
}
