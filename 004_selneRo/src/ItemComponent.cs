/*
 * Gives an item view typed access to its optional child widgets. Awake copies enabled and type
 * from an XDataItemComponent if one is attached, resets InstanceID to 0 and looks up children by
 * fixed names; each missing child leaves its field null. The properties then read and write the
 * sprite names, label texts and visibility of those widgets.
 */
using UnityEngine;

public class ItemComponent : MonoBehaviour
{
    private UISprite        _icon = null;
    private UISprite        _qulityIcon = null;
    private UILabel           _num = null;
    private UILabel           _name = null;
    private UILabel           _level = null;
    private UILabel            _fight = null;
    private GameObject            _equip = null;
    private GameObject _unEquip = null;
    private UILabel            _heroName = null;
    /// <summary>
    /// Taken from XDataItemComponent in Awake when that component exists; otherwise it keeps the
    /// inspector value.
    /// </summary>
    public XDataItemComponent.ItemType type;

    #region external get & set.

    /// <summary>
    /// The setter ignores a missing Icon child, but the getter reads the field directly and needs
    /// the child present.
    /// </summary>
    public string Icon
    {
        get
        {
            return _icon.spriteName;
        }
        set
        {
            if (_icon != null)
            {
                _icon.spriteName = value;
            }
        }
    }
    /// <summary>
    /// Both accessors use _level directly, so the Level child must exist before either one is used.
    /// </summary>
    public string Level
    {
        get
        {
            return _level.text;
        }
        set
        {
            _level.text = value;
        }
    }
    /// <summary>
    /// Neither accessor checks _icon, so the Icon child must exist.
    /// </summary>
    public bool IconEnable
    {
        get
        {
            return _icon.enabled;
        }
        set
        {
            _icon.enabled = value;
        }
    }
    /// <summary>
    /// Backed by the LightBg child.
    /// </summary>
    public string QulityIcon
    {
        get
        {
            return _qulityIcon.spriteName;
        }
        set
        {
            if (_qulityIcon != null)
            {
                _qulityIcon.spriteName = value;
            }
        }
    }
    public bool QulityIconEnable
    {
        get
        {
            return _qulityIcon.enabled;
        }
        set
        {
            if (_qulityIcon != null)
            {
                _qulityIcon.enabled = value;
            }
        }
    }
    public string Num
    {
        get
        {
            return _num.text;
        }
        set
        {
            if (_num != null)
            {
                _num.text = value;
            }
        }
    }
    public string Fight
    {
        get
        {
            return _fight.text;
        }
        set
        {
            if (_fight != null)
            {
                _fight.text = value;
            }
        }
    }
    public string Name
    {
        get
        {
            return _name.text;
        }
        set
        {
            if (_name != null)
            {
                _name.text = value;
            }
        }
    }
    /// <summary>
    /// Unlike Name, neither accessor here checks for a missing Name child.
    /// </summary>
    public Color NameColor
    {
        get
        {
            return _name.color;
        }
        set
        {
            _name.color = value;
        }
    }
    public GameObject Equip
    {
        get
        {
            return _equip;
        }
    }
    /// <summary>
    /// Returns the Equiped child, which is stored in _unEquip.
    /// </summary>
    public GameObject Equiped
    {
        get
        {
            return _unEquip;
        }
    }
    /// <summary>
    /// Both accessors need the Hero child, since _heroName is not checked.
    /// </summary>
    public string HeroName
    {
        get
        {
            return _heroName.text;
        }
        set
        {
            _heroName.text = value;
        }
    }
    /// <summary>
    /// Reset to 0 in Awake, so any value must be set after the component has woken.
    /// </summary>
    public int InstanceID
    {
        get;
        set;
    }
    #endregion.

    private void Awake()
    {
        XDataItemComponent dataItem = GetComponent<XDataItemComponent>();
        if (dataItem != null)
        {
            enabled = dataItem.enabled;
            type = dataItem.type;
        }

        InstanceID = 0;
        // Each lookup first tests that the named child exists. A child that lacks the requested
        // component still leaves the field null.
        if (transform.Find("Icon"))
        {
            _icon = transform.Find("Icon").GetComponent<UISprite>();
        }
        if (transform.Find("LightBg"))
        {
            _qulityIcon = transform.Find("LightBg").GetComponent<UISprite>();
        }
        if (transform.Find("Name"))
        {
            _name = transform.Find("Name").GetComponent<UILabel>();
        }
        if (transform.Find("Level"))
        {
            _level = transform.Find("Level").GetComponent<UILabel>();
        }
        if (transform.Find("Fight"))
        {
            _fight = transform.Find("Fight").GetComponent<UILabel>();
        }
        if (transform.Find("Equip"))
        {
            _equip = transform.Find("Equip").gameObject;
        }
        if (transform.Find("Equiped"))
        {
            _unEquip = transform.Find("Equiped").gameObject;
        }
        if (transform.Find("Hero"))
        {
            _heroName = transform.Find("Hero").GetComponent<UILabel>();
        }
    }
}
