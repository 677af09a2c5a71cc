/*
 * Weapon store views. The item derives from XDataTagedStoreItem and adds price info, a weapon root
 * and a name. The panel's PanelType chooses the mode. Both bind on Awake.
 */
using UnityEngine;

public class XDataStoreWeaponItem_UI : XDataTagedStoreItem
{
    public GameObject priceInfo;
    public Transform weaponRoot;
    public UILabel name;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}

public class XDataStoreWeaponPanel : XDataNGUIBasePanel
{
    /// <summary>
    /// Store is 0, and ExtraPower and HERO are both 1. A stored value of 1 can read back under
    /// either name, and a switch cannot list both as separate case labels.
    /// </summary>
    public enum PanelType
    {
        Store,
        ExtraPower,
        // The logic panel's name for the second mode: weapons by hero, owned first.
        HERO = ExtraPower
    }

    public PanelType type;
    public GameObject popupMenu;
    public UIScrollView itemRoot;
    public GameObject heroList;
    public GameObject objTipButton;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
