/*
 * Keeps four labels in step with the ChipSystem singleton's hero, skin, weapon and talent-stone
 * chip counts. Awake binds the labels from XDataUserChipCountDisplay, subscribes to
 * onChipCountChanged and fills the labels at once; OnDestroy unsubscribes. Each change redraws all
 * four labels, whatever ChipType the event reports.
 */
using UnityEngine;
using selneRo.DataManager;
using selneRo.GameLogic.GameHallLogic.Chip;

public class UserChipCountDisplay : MonoBehaviour
{
    private UILabel mHeroChipLb;
    private UILabel mSkinChipLb;
    private UILabel mWeaponChipLb;
    private UILabel mTalentStoneChipLb;

    private void Awake()
    {
        var dataScript = this.GetComponent<XDataUserChipCountDisplay>();
        if (null != dataScript)
        {
            this.enabled = dataScript.enabled;

            mHeroChipLb = dataScript.heroChip;
            mSkinChipLb = dataScript.skinChip;
            mWeaponChipLb = dataScript.weaponChip;
            mTalentStoneChipLb = dataScript.talentStoneChip;
        }
        // Init runs even without the XData component; the labels then stay null and are skipped,
        // but the subscription is still made.
        Init();
    }

    private void OnDestroy()
    {
        cybeZo.TSingleton<ChipSystem>.GetInstance().onChipCountChanged -= OnChipCountChanged;
    }

    void Init()
    {
        cybeZo.TSingleton<ChipSystem>.GetInstance().onChipCountChanged += OnChipCountChanged;
        UpdateChipCount();
    }

    void OnChipCountChanged(ChipType type)
    {
        UpdateChipCount();
    }

    void UpdateChipCount()
    {
        // Each missing label is skipped on its own, so the others still update.
        if(mHeroChipLb)
        {
            mHeroChipLb.text = cybeZo.TSingleton<ChipSystem>.GetInstance().GetChipCount(ChipType.Hero).ToString();
        }
        if (mSkinChipLb)
        {
            mSkinChipLb.text = cybeZo.TSingleton<ChipSystem>.GetInstance().GetChipCount(ChipType.Skin).ToString();
        }
        if (mWeaponChipLb)
        {
            mWeaponChipLb.text = cybeZo.TSingleton<ChipSystem>.GetInstance().GetChipCount(ChipType.Weapon2).ToString();
        }
        if (mTalentStoneChipLb)
        {
            mTalentStoneChipLb.text = cybeZo.TSingleton<ChipSystem>.GetInstance().GetChipCount(ChipType.TalentStone).ToString();
        }
    }
}
