/*
 * Shows one of three quality-tier effect objects for whichever reward its AwardItemRoot currently
 * holds. Awake copies the tier objects and the root from an XData component and marks the
 * component ready. Each OnEnable then starts a coroutine that reads the reward stored on the first
 * child's TreasureAwardItem_UI, turns it into a tier and activates the matching object. The reward
 * must already be stored there when this object is enabled, because the lookup happens only then.
 */
using UnityEngine;
using System.Collections;

public class TreasureAwardItemEffect : MonoBehaviour
{
    private GameObject Quality5;
    private GameObject Quality4;
    private GameObject Quality3;
    private Transform  AwardItemRoot;

    private bool       bInit;

    public TreasureAwardItemEffect()
    {
    }

    /// <summary>
    /// The fields are assigned only here, from XData, and _SetQuality relies on all three tier
    /// objects having been set.
    /// </summary>
    private void     Awake()
    {
        XDataTreasureAwardItemEffect data = GetComponent<XDataTreasureAwardItemEffect>();
        if (data != null){
            this.enabled = data.enabled;

            Quality5 = data.Quality5;
            Quality4 = data.Quality4;
            Quality3 = data.Quality3;
            AwardItemRoot = data.AwardItemRoot;
        }

        _Init();
    }

    private void     OnEnable()
    {
        // Started by string name, so this runs _InitWhenEnable, which reads the quality from the
        // reward data.
        StartCoroutine("_InitWhenEnable");
    }

    private void     OnDisable()
    {
        // Stops a quality update that is still waiting for the end of the frame.
        StopAllCoroutines();
    }

    private void     _Init()
    {
        bInit = true;
    }

    private IEnumerator     _InitWhenEnable()
    {
        // Awake runs before OnEnable and sets bInit, so this normally goes straight on without
        // waiting.
        if (!bInit){
            yield return new WaitForEndOfFrame();
        }

        selneRo.GameLogic.Others.TreasureSystem.TreasureResultItemData data = _GetAwardItemData(AwardItemRoot);
        if (data != null){
            // Stays 0 when the item is not found, which hides all three tiers.
            int quality = 0;
            int ItemID = data.ItemID;

            var Item = cybeZo.TSingleton<selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp.BattlePropManager>.GetInstance().GetData(ItemID);
            if (Item != null){
                selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType type = Item.ClassType;
                if (type == selneRo.Project.Assets.Scripts.Prop.GameProp.PropClassType.StuffHero){
                    // Heroes use a halved scale under integer division: Quality 1 gives 3, 2 gives
                    // 4 and 4 gives 5. A result above 5 matches no branch in _SetQuality, so the
                    // objects keep their current state.
                    quality = data.Quality / 2 + 3;
                } else {
                    quality = data.Quality;
                }
            }

            _SetQuality(quality);
        }
    }

    private IEnumerator     InitWhenEnable()
    {
        if (!bInit){
            yield return new WaitForEndOfFrame();
        }

        // Any draw below 3 hides every tier.
        int quality = NGUITools.RandomRange (1, 5);
        _SetQuality(quality);
    }

    /// <summary>
    /// 设置特效品质（3~5）
    /// </summary>
    /// <param name="quality"></param>
    private void _SetQuality(int quality)
    {
        // Below 3 hides all tiers, and 3, 4 or 5 shows only that tier. Any other value changes
        // nothing.
        if (quality < 3) {
            Quality3.SetActive (false);
            Quality4.SetActive (false);
            Quality5.SetActive (false);

        } else if (quality == 3) {
            Quality3.SetActive (true);
            Quality4.SetActive (false);
            Quality5.SetActive (false);

        } else if (quality == 4) {
            Quality3.SetActive (false);
            Quality4.SetActive (true);
            Quality5.SetActive (false);

        } else if (quality  == 5) {
            Quality3.SetActive (false);
            Quality4.SetActive (false);
            Quality5.SetActive (true);

        }
    }

    private selneRo.GameLogic.Others.TreasureSystem.TreasureResultItemData      _GetAwardItemData(Transform root)
    {
        // Only the first child is checked, and an empty or missing root yields null, so no tier
        // changes.
        if (root == null || root.childCount <= 0){
            return null;
        }

        Transform child = root.GetChild(0);
        if (child != null){
            TreasureAwardItem_UI awardItem = child.GetComponent<TreasureAwardItem_UI>();
            if (awardItem != null){
                return awardItem.CurrentAwardItemData;
            }
        }

        return null;
    }
}
