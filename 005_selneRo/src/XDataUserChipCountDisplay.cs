/*
 * Four labels for hero, skin, weapon and talent stone chip counts; Awake binds this GameObject to
 * CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;

public class XDataUserChipCountDisplay : MonoBehaviour
{

    // heroChip skinChip weaponChip talentStoneChip
    public UILabel heroChip;
    public UILabel skinChip;
    public UILabel weaponChip;
    public UILabel talentStoneChip;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
