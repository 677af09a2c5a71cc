/*
 * Plays a sprite-sheet animation by stepping the main texture offset through an X-by-Y grid of
 * frames. It goes row by row from the top, after a hidden delay.
 */
using UnityEngine;

public class AnimPic : MonoBehaviour {
	
	public float DelayTime;
	
	public bool Loop;

	public int X=1;
	public int Y=1;
	
	public float IntervalTime=0.033f;
	
	
	private int count=-1;
	
	private float deltaX;
	private float deltaY;
	private int countMax;
	
	private float time;
	
	private bool start;
	
	
	// Use this for initialization
	void Start () {
		renderer.enabled =false;
		
		deltaX =1.0f/X;
		deltaY =1.0f/Y;
		
		countMax = X*Y;
		
		renderer.material .SetTextureScale("_MainTex",new Vector2(deltaX,deltaY));		
		renderer.material .SetTextureOffset("_MainTex",new Vector2(0,1-deltaY));
	}
	
	// Update is called once per frame
	void Update () {
		
		time+=Time.deltaTime;
		
		if (!start )
		{
			
			if (time>= DelayTime  )
			{
				renderer.enabled =true;
				start = true;
				time =0;
			}
				
			
			return;
		}
		
		if (time>=IntervalTime   )
		{
			if ( count< countMax -1 )
			{
				count++;
				
				
				time =0;
				
				// count/X is the row and the remainder is the column. With X=4, frame 5 is row 1,
				// column 1.
				int x = count/X ;
				
				int y = count-x*X;
				
				
				Vector2 offset = renderer.material.mainTextureOffset;
				
				offset.x = y*deltaX;
				// UV offsets grow upward, so row 0 sits at 1-deltaY, which is the top cell.
				offset.y = 1-x*deltaY-deltaY;
				
				renderer.material .SetTextureOffset("_MainTex",offset);
			}
			else
			{
				if (!Loop )
				{
					renderer.enabled =false;
					// Pushing count past countMax-1 keeps every later tick in this branch, so the
					// renderer stays hidden.
					count ++;
				}
				else
				{
					count = -1;
				}
			}
		}
	}
}
