/*
 * Runs one slot of a pre-battle bag: it holds an item template id and a SelectItemParam, and shows
 * the item's icon from BattlePropManager. Awake finds the child widgets and wires the handlers, so
 * it must run before InitEquipment, SwitchEquipment, AddEquipment or DeleteEquipment touch the
 * icon or flags. An Id of 0 makes click, delete and drag handlers return at once. In any state
 * other than Normal, dragging moves the slot to the pointer and raises its widget depths; drag end
 * calls onPressUp and restores position, scale and depths.
 */
using UnityEngine;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using cybeZo;

public class PrepareBatttleBagItem : MonoBehaviour
{
    private UISprite m_equitmentIcon;
    private GameObject m_selectFlag;
    private GameObject m_editFlag;
    private GameObject m_deleteButton;
    /// <summary>
    /// Gates dragging (ignored in Normal) and deleting (only in Del).
    /// </summary>
    private PrepareBattleBagStatues curStatues;
    public BattleShopDefines.SelectItemParam m_param;
    /// <summary>
    /// Tracks whether an icon is shown, separately from Id: switchToDel reads it to decide whether
    /// the edit flag appears.
    /// </summary>
    public bool IsEmpty = true;
    public int Id;
    public System.Action<GameObject> onPressUp;
    /// <summary>
    /// Captured once in Awake; onDragEnd snaps the slot back here.
    /// </summary>
    Vector3 originalPosition;
    /// <summary>
    /// The setter only stores the state; SwitchStatues is the path that also updates the flags.
    /// </summary>
    public PrepareBattleBagStatues Statues
    {
        get
        {
            return curStatues; 
        }
        set
        {
            curStatues = value;
        }
    }

    void Awake()
    {
        initData();
        // initComponent must precede initEvent, which registers a listener on m_deleteButton found
        // here.
        initComponent();
        initEvent();

    }
    void Start()
    {
        
    }
    void Update()
    {
      
    }

    void initData()
    {
        originalPosition = transform.localPosition; 
        curStatues = PrepareBattleBagStatues.Normal;
    }
    void initComponent()
    {
        m_equitmentIcon = transform.Find("Component/EquipIcon").GetComponent<UISprite>();
        m_selectFlag = transform.Find("Component/HighLight").gameObject;
        m_editFlag = transform.Find("Component/editflag").gameObject;
        // The delete button and the edit flag are the same object, so clicking the visible edit
        // flag in Del state clears the slot.
        m_deleteButton = m_editFlag;
    }
    void initEvent()
    {
        UIEventListener.Get(m_deleteButton).onClick = onclickDeleteButton;
        UIEventListener.Get(gameObject).onClick = onclickEquitmentButton;
        UIEventListener.Get(gameObject).onDrag = onDrag;
        UIEventListener.Get(gameObject).onDragEnd = onDragEnd;
    }

    void onDragEnd(GameObject go)
    {
        if (Id==0)
        {
            return;
        }
        // Invoked for any non-zero Id in either state, before the slot is reset.
        onPressUp(go);
        go.transform.localPosition = originalPosition;
        go.transform.localScale = Vector3.one;
        // Resting order puts highlight (6) under icon (8) under edit flag (10); onDrag lifts them
        // to 9, 11 and 12, keeping that order above neighbouring slots.
        m_equitmentIcon.depth = 8;
        m_editFlag.GetComponent<UIWidget>().depth = 10;
        m_selectFlag.GetComponent<UIWidget>().depth = 6;
    }
    void onDrag(GameObject go,Vector2 delta)
    {
        if (Id == 0)
        {
            return;
        }
        if (curStatues==PrepareBattleBagStatues.Normal)
        {
            return;
        }
        print(Input.mousePosition);
        // Screen-space mouse position goes through the UI camera into world space, so the slot is
        // placed with transform.position rather than localPosition.
        Vector3 mouseWorldPosition= UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
        transform.position = mouseWorldPosition;
        go.transform.localScale = Vector3.one*1.2f;
        m_equitmentIcon.depth = 11;
        m_editFlag.GetComponent<UIWidget>().depth = 12;
        m_selectFlag.GetComponent<UIWidget>().depth = 9;
    }


    /// <summary>
    /// Resets Id to 0, so clicks and drags on this slot are ignored until it is filled again.
    /// </summary>
    public void DeleteEquipment()
    {
        m_equitmentIcon.spriteName = string.Empty;
        m_selectFlag.SetActive(false);
        m_equitmentIcon.gameObject.SetActive(false);
        m_editFlag.SetActive(false);
        Id = 0;
        m_param = null;
        IsEmpty = true;
    }

    public void AddEquipment(BattleShopDefines.SelectItemParam param)
    {
        m_param = param;
        BattleProp data = TSingleton<BattlePropManager>.GetInstance().GetData(param.ItemTemplateID);
        // Id is set before the lookup, so an unknown template leaves Id non-zero while the icon
        // and IsEmpty keep their previous values.
        Id = param.ItemTemplateID;
        if (null == data)
        {
            return;
        }
        m_equitmentIcon.gameObject.SetActive(true);
        m_equitmentIcon.spriteName = data.Icon;
        m_editFlag.SetActive(true);
        IsEmpty = false;
    }

    /// <summary>
    /// Reuses the existing m_param object when present, and always ends with the edit and select
    /// flags hidden.
    /// </summary>
    public void InitEquipment(int EquitmentId,int EquitmentOrder)
    {
        if (m_param == null)
        {
            m_param = new BattleShopDefines.SelectItemParam();
        }
        Id = EquitmentId;
        m_param.ItemTemplateID = EquitmentId;
        m_param.BagSlotIndex = EquitmentOrder;
        BattleProp data = TSingleton<BattlePropManager>.GetInstance().GetData(EquitmentId);
        if (null != data)
        {
            if (!m_equitmentIcon.gameObject.activeSelf)
            {
                m_equitmentIcon.gameObject.SetActive(true);
            }
            m_equitmentIcon.spriteName = data.Icon;
            IsEmpty = false;
        }
        else
        {
            m_equitmentIcon.spriteName = string.Empty;
            m_equitmentIcon.gameObject.SetActive(false);
            IsEmpty = true;
        }

        m_editFlag.SetActive(false);
        m_selectFlag.SetActive(false);
    }

    /// <summary>
    /// Same fill as InitEquipment but leaves the edit and select flags untouched, so a slot in Del
    /// state keeps its edit flag after a swap.
    /// </summary>
    public void SwitchEquipment(int EquitmentId, int EquitmentOrder)
    {
        if (m_param == null)
        {
            m_param = new BattleShopDefines.SelectItemParam();
        }
        Id = EquitmentId;
        m_param.ItemTemplateID = EquitmentId;
        m_param.BagSlotIndex = EquitmentOrder;
        BattleProp data = TSingleton<BattlePropManager>.GetInstance().GetData(EquitmentId);
        if (null != data)
        {
            if (!m_equitmentIcon.gameObject.activeSelf)
            {
                m_equitmentIcon.gameObject.SetActive(true);
            }
            m_equitmentIcon.spriteName = data.Icon;
            IsEmpty = false;
        }
        else
        {
            m_equitmentIcon.spriteName = string.Empty;
            m_equitmentIcon.gameObject.SetActive(false);
            IsEmpty = true;
        }
    }


    /// <summary>
    /// States other than Normal and Del are stored but change no flags.
    /// </summary>
    public void SwitchStatues(PrepareBattleBagStatues statues)
    {
        curStatues = statues;
        switch (statues)
        {
            case PrepareBattleBagStatues.Normal:switchToNormal();
                break;
            case PrepareBattleBagStatues.Del: switchToDel();
                break;
        }
    }

    void switchToNormal()
    {
        m_editFlag.SetActive(false);
        m_selectFlag.SetActive(false);
    }

    void switchToDel()
    {
        // Only slots showing an item get the delete/edit marker.
        m_editFlag.SetActive(!IsEmpty);
        m_selectFlag.SetActive(false);
    }

    void onclickDeleteButton(GameObject obj)
    {
        if (Id == 0)
        {
            return;
        }
        if (curStatues == PrepareBattleBagStatues.Del)
        {
            DeleteEquipment();
        }
    }

    void onclickEquitmentButton(GameObject obj)
    {
        if (Id == 0)
        {
            return;
        }
        // Listeners receive this slot's m_param object itself, so changes made to it later by this
        // slot are visible through it.
        UIEventManager.Instance.RaiseEvent(UIEventDefine.NormalEvent.PrepareBattleBag_OnSelectItem, m_param); 
    }

    public void SetSelectFlag(bool isSelect)
    {
        m_selectFlag.SetActive(isSelect);
    }
}
