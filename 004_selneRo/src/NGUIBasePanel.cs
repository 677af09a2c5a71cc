using System;
using UnityEngine;
using galvaTra.Audio;

/// <summary>
/// Base of every interface panel. Awake reads the XDataNGUIBasePanel placeholder and runs
/// Initialize (Start runs it for a panel whose own Awake copies its placeholder instead);
/// Show and Hide switch the panel's object on and off and keep IsShow.
/// </summary>
public class NGUIBasePanel : MonoBehaviour
{
    protected Transform _cachedTransform;

    /// <summary>
    /// Objects switched on with the panel, from the placeholder.
    /// </summary>
    protected GameObject[] m_uiObjects;

    /// <summary>
    /// Played by Show; -1 plays nothing.
    /// </summary>
    protected int m_showSoundID = -1;

    private bool m_isShow = false;

    private bool m_initialized = false;

    /// <summary>
    /// Raised each time the panel is hidden.
    /// </summary>
    public event Action On_Hide;

    public bool IsShow
    {
        get { return m_isShow; }
    }

    public bool IsActive
    {
        get { return gameObject.activeInHierarchy; }
    }

    protected virtual void Awake()
    {
        _cachedTransform = transform;
        XDataNGUIBasePanel data = GetComponent<XDataNGUIBasePanel>();
        if (data != null)
        {
            m_uiObjects = data.UIObjects;
            m_showSoundID = data.showSoundID;
        }
        m_isShow = gameObject.activeSelf;
        m_initialized = true;
        Initialize();
    }

    void Start()
    {
        if (!m_initialized)
        {
            m_initialized = true;
            Initialize();
        }
    }

    /// <summary>
    /// Finds the panel's widgets; runs once, from Awake.
    /// </summary>
    protected virtual void Initialize()
    {
        if (_cachedTransform == null)
        {
            _cachedTransform = transform;
        }
    }

    /// <summary>
    /// Runs the panel's initialisation again from outside.
    /// </summary>
    public virtual void Init()
    {
        m_initialized = true;
        Initialize();
    }

    protected virtual void OnDestroy()
    {
        m_isShow = false;
        On_Hide = null;
    }

    public virtual void Show()
    {
        m_isShow = true;
        gameObject.SetActive(true);
        if (m_uiObjects != null)
        {
            foreach (GameObject obj in m_uiObjects)
            {
                if (obj != null)
                {
                    obj.SetActive(true);
                }
            }
        }
        if (m_showSoundID >= 0)
        {
            cybeZo.TSingleton<AudioController>.GetInstance().PlaySystemAudio(m_showSoundID);
        }
    }

    /// <summary>
    /// Switches the panel off; false when it was not shown.
    /// </summary>
    public virtual bool Hide()
    {
        bool wasShown = m_isShow;
        m_isShow = false;
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
        if (On_Hide != null)
        {
            On_Hide();
        }
        return wasShown;
    }

    /// <summary>
    /// The child object at a path below the panel, or null.
    /// </summary>
    public GameObject GetObj(string path)
    {
        Transform child = transform.Find(path);
        return child != null ? child.gameObject : null;
    }

    /// <summary>
    /// The component T of the child at a path below the panel, or null; a missing one is logged
    /// unless logMissing is false.
    /// </summary>
    public T GetWidget<T>(string path, bool logMissing = true) where T : Component
    {
        Transform child = transform.Find(path);
        T widget = child != null ? child.GetComponent<T>() : null;
        if (widget == null && logMissing)
        {
            Debug.LogWarning(string.Format("{0}: no {1} at {2}", name, typeof(T).Name, path));
        }
        return widget;
    }

    /// <summary>
    /// As GetWidget: the component T of the child at a path below the panel, or null.
    /// </summary>
    public T GetComponent<T>(string path) where T : Component
    {
        return GetWidget<T>(path);
    }
}
