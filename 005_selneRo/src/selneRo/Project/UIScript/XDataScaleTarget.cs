/*
 * Picks a scale, and optionally a position, for a transform from the screen aspect ratio when
 * Awake runs. Scale() divides width by height and walks descending thresholds (1.7, 1.595, 1.49,
 * 1.42, 1.3, 1.25), taking the first bucket the ratio reaches and applying that bucket's Inspector
 * values. GetScale repeats the same walk at call time but only returns the factor.
 * SelectItemDefine only declares an item-type enum.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class SelectItemDefine
    {
        public enum ItemType
        {
            /// <summary>
            /// Explicit numbers keep each member's value fixed if members are reordered.
            /// </summary>
            Default = 0,
            BattleShopItem = 1,
            BattleShop_ItemTag = 2,
        }
    }
    
    public  class ScaleTarget : MonoBehaviour
    {
        /// <summary>
        /// The thresholds are checked from high to low, so each bucket covers the ratios from its
        /// own value up to the next higher one, e.g. 1.595 to 1.7 for 16:10.
        /// </summary>
        private const float Ratio_16_9 = 1.7f;
        private const float Ratio_16_10=1.595f;
        private const float Ratio_3_2=1.49f;
        private const float Ratio_4_3 = 1.3f;
        private const float Ratio_5_4 = 1.25f;
        private const float Ratio_14_10 = 1.42f;

        /// <summary>
        /// The aspect ratio measured by the last Scale() run; GetScale does not update it.
        /// </summary>
        public float screenRatio
        {
            get;
            private set;
        }
        /// <summary>
        /// In the named buckets, set to that bucket's threshold constant rather than to the applied
        /// factor.
        /// </summary>
        public float scaleRatio
        {
            get;
            private set;
        }
        
        /// <summary>
        /// When left empty, Scale and GetScale fall back to this component's own transform and
        /// store it here.
        /// </summary>
        public Transform target;

        /// <summary>
        /// When false, the z scale stays at 1 and only x and y take the factor.
        /// </summary>
        public bool scaleZ = true;
        public float scaleIn_16_9 = 1.0f;
        public float scaleIn_16_10 = 1.0f;
        public float scaleIn_3_2 = 1.0f;
        public float scaleIn_14_10 = 1.0f;
        public float scaleIn_4_3 = 1.0f;
        public float scaleIn_5_4 = 1.0f;
        public float scaleInOther = 1.0f;

        /// <summary>
        /// Each flag lets its bucket overwrite localPosition; with the flag off, the position is
        /// left as it is.
        /// </summary>
        public bool BP_16_9, BP_16_10, BP_3_2, BP_14_10, BP_4_3, BP_5_4, BP_Other;
        /// <summary>
        /// Only consulted for ratios from 1.42 up to 1.49; when false, those screens use the 4:3
        /// scale and position.
        /// </summary>
        public bool Use14_10;

        /// <summary>
        /// Positions default to (1,1,1), so turning on a BP flag without editing its position moves
        /// the target there.
        /// </summary>
        public Vector3 Pos_16_9 = Vector3.one;
        public Vector3 Pos_16_10 = Vector3.one;
        public Vector3 Pos_3_2 = Vector3.one;
        public Vector3 Pos_14_10 = Vector3.one;
        public Vector3 Pos_4_3 = Vector3.one;
        public Vector3 Pos_5_4 = Vector3.one;
        public Vector3 Pos_Other = Vector3.one;

        void Awake()
        {
            // Called only from Awake here, so a later resolution change does not rescale the
            // target.
            Scale();
        }

            
        void Scale()
        {
            // Adding 0.0f makes the division float; integer division would give 1 for 1920x1080
            // instead of about 1.78. A zero height gives infinity, which lands in the 16:9 bucket;
            // if the width is zero too, the result is NaN, which fails every test and lands in the
            // last branch.
            float ratio = (Screen.width + 0.0f) / Screen.height;
            this.screenRatio = ratio;
              //ratio < 1.25 表示其他任意一种屏幕尺寸.
            if (target== null)
                target = transform;

            if (target)
            {
                // E.g. 1920x1080 gives 1.78, the first test passes, and scaleIn_16_9 is applied.
                if (ratio >= Ratio_16_9)//16:9
                {
                    target.localScale = Scale(scaleIn_16_9, scaleZ);
                    if (BP_16_9)
                        target.localPosition = Pos_16_9;
                    scaleRatio = Ratio_16_9;
                }
                else if (ratio >= Ratio_16_10)
                {
                    // E.g. 1280x800 gives 1.6, which is below 1.7 but at least 1.595.
                    target.localScale = Scale(scaleIn_16_10, scaleZ);
                    if (BP_16_10)
                        target.localPosition = Pos_16_10;
                    this.scaleRatio = Ratio_16_10;
                }
                else if (ratio >= Ratio_3_2)
                {
                    // E.g. 960x640 gives 1.5.
                    target.localScale = Scale(scaleIn_3_2, scaleZ);
                    if (BP_3_2)
                        target.localPosition = Pos_3_2;
                    this.scaleRatio = Ratio_3_2;
                }
                else if (ratio >= Ratio_14_10)
                {
                    // E.g. a ratio of 1.45 reaches here, and the flag decides between the 14:10
                    // and 4:3 settings.
                    if (Use14_10)
                    {
                        target.localScale = Scale(scaleIn_14_10, scaleZ);
                        if (BP_14_10)
                            target.localPosition = Pos_14_10;
                        this.scaleRatio = Ratio_14_10;
                    }
                    else
                    {
                        target.localScale = Scale(scaleIn_4_3, scaleZ);
                        if (BP_4_3)
                            target.localPosition = Pos_4_3;
                        this.scaleRatio = Ratio_4_3;
                    }
                }
                else if (ratio >= Ratio_4_3)
                {
                    // E.g. 2048x1536 gives 1.333.
                    target.localScale = Scale(scaleIn_4_3, scaleZ);
                    if (BP_4_3)
                        target.localPosition = Pos_4_3;
                    this.scaleRatio = Ratio_4_3;
                }
                else if (ratio >= Ratio_5_4)
                {
                    // E.g. 1280x1024 gives exactly 1.25.
                    target.localScale = Scale(scaleIn_5_4, scaleZ);
                    if (BP_5_4)
                        target.localPosition = Pos_5_4;
                    this.scaleRatio = Ratio_5_4;
                }
                else
                {
                    // Anything under 1.25, such as a portrait screen, uses the Other settings.
                    target.localScale = Scale(scaleInOther, scaleZ);
                    if (BP_Other)
                        target.localPosition = Pos_Other;
                    this.scaleRatio = scaleInOther;
                }
            }
        }

        /// <summary>
        /// Builds a uniform vector or keeps z at 1; e.g. 0.8 with bScaleZ false gives (0.8, 0.8,
        /// 1).
        /// </summary>
        private Vector3 Scale(float ratio, bool bScaleZ)
        {
            if (bScaleZ)
            {
                return Vector3.one * ratio;
            }
            else
            {
                return new Vector3(ratio, ratio, 1.0f);
            }
        }

        /// <summary>
        /// Walks the same buckets as Scale but leaves the transform alone and reads the screen at
        /// call time, so after a resolution change it can differ from what Awake applied.
        /// </summary>
        public float GetScale()
        {
            float ratio = (Screen.width + 0.0f) / Screen.height;

            //ratio < 1.25 表示其他任意一种屏幕尺寸.
            if (target == null)
                target = transform;

            if (target)
            {
                if (ratio >= Ratio_16_9)//16:9
                {
                    return scaleIn_16_9;
                }
                else if (ratio >= Ratio_16_10)
                {
                    return scaleIn_16_10;
                }
                else if (ratio >= Ratio_3_2)
                {
                    return scaleIn_3_2;
                }
                else if (ratio >= Ratio_14_10)
                {
                    if (Use14_10)
                    {
                        return scaleIn_14_10;
                    }
                    else
                    {
                        return scaleIn_4_3;
                    }
                }
                else if (ratio >= Ratio_4_3)
                {
                    return scaleIn_4_3;
                }
                else if (ratio >= Ratio_5_4)
                {
                    return scaleIn_5_4;
                }
                else
                {
                    return scaleInOther;
                }
            }
            // Reached only if the target is still falsy after the fallback to transform.
            return 1.0f;
        }
    }
}
