/*
 * Resizes an NGUI widget after snapping it to pixel-perfect size, choosing each axis from its
 * FillType. Simple keeps the source size, and Fill uses the max size. Auto keeps the source size
 * unless it exceeds the max or is a large enough fraction of it. Runs once in Start or from the
 * context menu.
 */
using UnityEngine;

public class UIWidgetSize : MonoBehaviour {
    public enum FillType{    	
    	Simple = 0,
		Fill = 1, //指定最大
		Auto = 2,
	}

    private const int PIXEL_VALUE = 256;
    private const float HALF_RATIO = 0.5f;

    public UIWidget target;
    public int maxWidth = 2;
    public int maxHeight = 2;

    public FillType widthFill;
    public FillType heightFill;

    private Vector2 mShowSize = Vector2.zero;

    void Start () {
        AdjustSize();
    }

    [ContextMenu("Adjust Size")]
    public void AdjustSize () {
        if (target == null) {
            target = GetComponent<UIWidget>();
        }

        if (target != null) {
            // Snapping first makes width and height the widget's native size, so the fill rules
            // work from that size and not from an earlier adjustment.
            target.MakePixelPerfect();
            Vector2 showSize = GetShowSize(target.width, target.height);
            target.width = Mathf.FloorToInt(showSize.x);
            target.height = Mathf.FloorToInt(showSize.y);
            target.MarkAsChanged();
        }
        
    }


    /// <summary>
    /// A zero source dimension yields (0,0), and a zero max on either axis yields the max values
    /// unchanged. Vector2 is a struct, so callers get a copy of mShowSize.
    /// </summary>
    public Vector2 GetShowSize(int width, int height){
        if(width == 0 || height == 0){
            mShowSize.x = 0;
            mShowSize.y = 0;
            return mShowSize;
        }

        if(maxWidth == 0 || maxHeight == 0){
            mShowSize.x = maxWidth;
            mShowSize.y = maxHeight;
            return mShowSize;
        }

        mShowSize.x = GetFillSize(widthFill, width, maxWidth);
        mShowSize.y = GetFillSize(heightFill, height, maxHeight);
        return mShowSize;
    }

    public int GetFillSize(FillType type , int sourceSize, int maxSize){
    	if(type == FillType.Simple){
    		return sourceSize;
		}else if(type == FillType.Fill){
    		return maxSize;
		}else if(type == FillType.Auto){
    		// With maxSize 128 the threshold is 128/256 = 0.5. A source of 100 gives 0.78 and
    		// becomes 128, while a source of 50 gives 0.39 and stays 50.
    		if(sourceSize > maxSize){
    			return maxSize;
			}else{
				if(maxSize > 0){
					float sizeRatio = sourceSize * 1f / maxSize;
					if(sizeRatio > GetFillRatio(maxSize)){
						return maxSize;
					}else{
						return sourceSize;
					}
				}else{
					return sourceSize;
				}
			}
		}else{
			return sourceSize;
		}
	}

	/// <summary>
	/// The threshold is the smaller of max/256 and 256/max, so it peaks at 1 when max is 256. For
	/// max 512 it is 0.5.
	/// </summary>
	private float GetFillRatio(int max){
    	if(max == 0){
    		return HALF_RATIO;
		}else if(max > PIXEL_VALUE){
    		return PIXEL_VALUE * 1f / max;
		}else{
    		return max * 1f / PIXEL_VALUE;
		}
	}

}
