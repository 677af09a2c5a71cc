/*
 * Shows floating damage or text values as pooled NGUI labels that rise, drift sideways, fade and
 * scale over time. OnHUDTextAdd stores a left or right side in dir, then calls Add. Add takes an
 * entry from the unused pool or builds a new label, and fills in its text and color. It then
 * re-sorts the active list, spaces entries so they start moving timeHeight apart, and trims the
 * list to MaxLine. Update drives every active entry from the curves each frame and returns
 * finished entries to the pool, where their labels stay at zero alpha. Start must run first,
 * because Update does nothing until Start copies the curve keys.
 */
using UnityEngine;
using System.Collections.Generic;
using static selneRo.Project.Assets.Scripts.DataManager.GlobalDefine;

/// <summary>
/// Damage numbers -- a simple, generic way of showing damage HUD text.
/// </summary>

[AddComponentMenu("NGUI/Examples/Damage HUD Text")]
public class DamageHUDText : MonoBehaviour
{
    /// <summary>
    /// Running count of labels built, used only to give each new label its name.
    /// </summary>
    int counter = 0;

    /// <summary>
    /// Gap in seconds that Add enforces between the movement starts of neighbouring entries.
    /// </summary>
    public float timeHeight;  // 飘字间隔时间

    public int fontSize;          // 字体大小
    public UIFont[] font;   // 字体
    public UILabel.Effect effect;
    /// <summary>
    /// Effective size set in Start; the marker child label in AddLabelChildren uses twice this
    /// value.
    /// </summary>
    int _fontSize = 0;
    public int MaxLine = 3; //同时最大显示条数

    /// <summary>
    /// With the defaults, the offsets rise from 0 to 40 over 3 seconds, alpha fades from 1 at 1s to
    /// 0 at 3s, and scale grows from 0 to 1 in the first 0.25 seconds.
    /// </summary>
    public AnimationCurve offsetCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(3f, 40f));
    public AnimationCurve offsetCurveX = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(3f, 40f));
    public AnimationCurve alphaCurve = new AnimationCurve(new Keyframe(1f, 1f), new Keyframe(3f, 0f));
    public AnimationCurve scaleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f));

    /// <summary>
    /// Active entries, sorted by movementStart in Add; entries move between this list and mUnused,
    /// and their labels are not destroyed there.
    /// </summary>
    List<Entry> mList = new List<Entry>();
    List<Entry> mUnused = new List<Entry>();              // Filled labels that are currently unused

    // Keyframes are copied into arrays, simply because accessing them is faster than querying the animation curve directly
    Keyframe[] offsets;
    Keyframe[] alphas;
    Keyframe[] scales;

    /// <summary>
    /// One floating label: time is when it was created or reused, stay is how long it holds before
    /// moving, and movementStart is their sum.
    /// </summary>
    protected class Entry
    {
        public float time = 0f;
        public float stay = 0f;
        public float offset = 0f;
        public float offsetX = 0f;
        public float val = 0;
        public UILabel label = null;
        public int iDirX = 1;

        public float movementStart { get { return time + stay; } }
    }

    /// <summary>
    /// Sorts by ascending movementStart, so mList[0] is the entry that starts moving earliest.
    /// </summary>
    private static int Comparison(Entry a, Entry b)
    {
        if (a.movementStart < b.movementStart)
        {
            return -1;
        }

        if (a.movementStart > b.movementStart)
        {
            return 1;
        }

        return 0;
    }
    // 攻防佦控制
    private static Transform _CameraCacheTransform = null;
    /// <summary>
    /// Side of the last hit, written by OnHUDTextAdd and read by the next Add; only its sign is
    /// used.
    /// </summary>
    private float dir = 0f;
    private void OnHUDTextAdd(STGameDelegateHUDTextAddParam param)
    {
        // The camera transform is cached in a static field that all instances share.
        if(_CameraCacheTransform == null)
        {
            _CameraCacheTransform = UnityEngine.Camera.main.transform;
        }

        // Flattening the camera forward and mirroring its z gives a rotation that maps the
        // source-to-target vector toward view space; the sign of the resulting x picks the drift
        // side.
        Vector3 vecForward = _CameraCacheTransform.forward;
        vecForward.y = 0;
        vecForward.z = -vecForward.z;

        Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, vecForward);
        Vector3 dest = rotation * (param.destPos - param.srcPos);
        dir = dest.x;

        Add(param.obj, param.c, param.stayDuration, param.bOB);
    }

    /// <summary>
    /// Whether the damage values are visible.
    /// </summary>
    public bool isVisible { get { return mList.Count != 0; } }

    /// <summary>
    /// Notification called by attached effect events.
    /// </summary>
    void OnAddUIFllowTarget(Transform dummy)
    {
        // Reuses or adds a UIFollowTarget and points it at the given transform.
        UIFollowTarget follow = gameObject.GetComponent<UIFollowTarget>();

        if (null == follow)
        {
            follow = gameObject.AddComponent<UIFollowTarget>();
        }

        if (follow != null)
        {
            follow.target = dummy;
        }
    }

    Entry Create(int fontIndex)
    {
        // Pooled entries come from the end of mUnused; resetting time replays the scale-in.
        if (mUnused.Count > 0)// 重复利用一条
        {
            Entry eOld = mUnused[mUnused.Count - 1];
            mUnused.RemoveAt(mUnused.Count - 1);
            eOld.time = Time.realtimeSinceStartup;
            // Move the label to the end of the panel's draw calls
            eOld.label.depth = NGUITools.CalculateNextDepth(gameObject);

            // A fontIndex at or past font.Length falls back to font[0].
            if (fontIndex < font.Length)
            {
                if (eOld.label.bitmapFont != font[fontIndex])
                {
                    eOld.label.bitmapFont = font[fontIndex];
                }
            }
            else
            {
                if (eOld.label.bitmapFont != font[0])
                {
                    eOld.label.bitmapFont = font[0];
                }
            }

            eOld.label.fontSize = fontSize;
            eOld.label.width = 300;
            // Only offset is reset here; stay, color, val, text and iDirX are overwritten by Add.
            eOld.offset = 0f;
            mList.Add(eOld);
            return eOld;
        }

        Entry ent = new Entry();
        ent.time = Time.realtimeSinceStartup;
        // New labels get the highest depth and start at 0.01 scale until Update applies the scale
        // curve.
        ent.label = NGUITools.AddWidget<UILabel>(gameObject, int.MaxValue);
        ent.label.name = counter.ToString();
        ent.label.effectStyle = effect;

        if (fontIndex < font.Length)
        {
            if (ent.label.bitmapFont != font[fontIndex])
            {
                ent.label.bitmapFont = font[fontIndex];
            }
        }
        else
        {
            if (ent.label.bitmapFont != font[0])
            {
                ent.label.bitmapFont = font[0];
            }
        }

        ent.label.fontSize = fontSize;
        ent.label.width = 300;

        ent.label.cachedTransform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        mList.Add(ent);
        counter += 1;
        return ent;
    }

    void Delete(Entry ent)
    {
        mList.Remove(ent);
        mUnused.Add(ent);
    }

    // 发显示伤害
    /// <summary>
    /// Show the specified damage value using the specified color.
    /// </summary>
    public void Add(object obj, Color c, float stayDuration, bool bOb = false)
    {
        Add(obj, c, stayDuration, 0, bOb);
    }

    /// <summary>
    /// Show the specified damage value using the specified color.
    /// </summary>
    public void Add(object obj, Color c, float stayDuration, int fontIndex, bool bOb)
    {
        if (!enabled)
        {
            return;
        }

        float start = Time.realtimeSinceStartup;
        bool bNumber = false;
        float val = 0f;
        // Only float and int count as numbers; other objects are shown through ToString and leave
        // val at 0.
        if (obj is float)
        {
            bNumber = true;
            val = (float)obj;
        }
        else if (obj is int)
        {
            bNumber = true;
            val = (int)obj;
        }

        // Create a new entry
        Entry ent = Create(fontIndex);
        ent.stay = stayDuration;
        ent.label.color = c;
        ent.val = val;
        if (dir < 0.0f)
        {
            ent.iDirX = -1;
        }
        else
        {
            ent.iDirX = 1;
        }
        if (bNumber)
        {
            // Negative values go through GetNumeric on the rounded value; other values get a plus
            // sign, so 12.6 shows as +13 and 0 shows as +0.
            ent.label.text = (val < 0 ? 
                    Singleton<SimpleString>.GetInstance().
                    GetNumeric(Mathf.RoundToInt(ent.val)) : 
                    "+" + 
                    Mathf.RoundToInt(ent.val));           
        }
        else
        {
            ent.label.text = obj.ToString();
        }
        //如果播放表现怒气
        if (bOb)
        {
            string ret = "0";
            AddLabelChildren(ent.label, ent.label.text, out ret);

            // "0" means the text had no leading '#'.
            if (ret != "0")
            {
                ent.label.text = ret;
            }
        }
        else if (ent.label.transform.childCount > 0)
        {
            // A reused label may still hold a marker child, so that child's text is cleared.
            ent.label.transform.GetChild(0).GetComponent<UILabel>().text = string.Empty;
        }
        mList.Sort(Comparison);

        // Pulls earlier entries back so each one starts moving before the next. For example, with
        // stay 0, timeHeight 0.5 and times 1.0 and 1.2: 1.0 > 0.7, so the first entry's time
        // becomes 0.7.
        for (int i = mList.Count - 2; i >= 0; i--)
        {
            if (mList[i].movementStart > mList[i + 1].movementStart - timeHeight)
            {
                mList[i].time = mList[i + 1].time - timeHeight;
            }
        }

        // One entry, the earliest mover, goes back to the pool per call.
        if (mList.Count > MaxLine)// 超过最大后删除第一条
        {
            Delete(mList[0]);
        }
    }

    void OnDisable()
    {
        // The loop walks backwards so RemoveAt skips nothing; labels are hidden, and entries whose
        // label is gone are dropped.
        int i = mList.Count;

        while (i > 0)
        {
            Entry ent = mList[--i];

            if (ent.label != null)
            {
                ent.label.enabled = false;
            }
            else
            {
                mList.RemoveAt(i);
            }
        }
    }

    void Awake()
    {
        if (mList != null)
        {
            // Also destroys every child object, so no label that sat under this object survives.
            mList.Clear();
        }

        // 删除所有子节点
        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            Transform child = transform.GetChild(i);

            if (child)
            {
                // Immediately clear the parent so that the widget system doesn't attempt to reposition it
                child.parent = null;
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// 字体大小
    /// </summary>
    void Start()
    {
        // A fontSize of zero or less falls back to the first font's default size.
        if (fontSize > 0)
        {
            _fontSize = fontSize;
        }
        else
        {
            _fontSize = font[0].defaultSize;
        }

        offsets = offsetCurve.keys;
        alphas = alphaCurve.keys;
        scales = scaleCurve.keys;
    }

    /// <summary>
    /// Update all damage numbers.
    /// </summary>
    void Update()
    {
        float time = Time.realtimeSinceStartup;

        if (offsets == null)
        {
            return;
        }

        // Entries live until t passes the latest end among the offset, alpha and scale curves,
        // which is 3 seconds with the defaults; offsetCurveX is not counted.
        float tOffset = offsets[offsets.Length - 1].time;
        float tAlpha = alphas[alphas.Length - 1].time;
        float tScale = scales[scales.Length - 1].time;
        float elapsedTime = Mathf.Max(tScale, Mathf.Max(tOffset, tAlpha));

        int i = mList.Count;

        while (i > 0)
        {
            Entry ent = mList[--i];

            // Offset and alpha run from movementStart, but scale runs from time, so a label scales
            // in during its stay before it moves.
            float t = time - ent.movementStart;
            ent.offset = offsetCurve.Evaluate(t);
            ent.offsetX = offsetCurveX.Evaluate(t) * ent.iDirX;
            ent.label.alpha = alphaCurve.Evaluate(t);
            
            float s = scaleCurve.Evaluate(time - ent.time);
            // A scale of 0 at the curve start becomes 0.001, so the label never collapses to zero
            // scale.
            if (s < 0.001f)
            {
                s = 0.001f;
            }
            ent.label.cachedTransform.localScale = new Vector3(s, s, s);

            // Removing inside the loop works because the loop runs backwards.
            if (t > elapsedTime)
            {
                Delete(ent);
            }
            else
            {
                ent.label.enabled = true;
            }
        }

        // Pooled labels are kept but forced to zero alpha.
        for (int j = 0; j < mUnused.Count; j++)
        {
            if (mUnused[j].label.alpha > 0.0f)
            {
                mUnused[j].label.alpha = 0.0f;    
            }
        }
        float nextPos = 0;

        i = mList.Count;
        while (i > 0)
        {
            Entry ent = mList[--i];
            nextPos = ent.offset;
            ent.label.cachedTransform.localPosition = new Vector3(ent.offsetX, nextPos, 0f);
        }
    }

    /// <summary>
    /// Add child labels for a critical hit.
    /// </summary>
    void AddLabelChildren(UILabel labelRoot, string msg, out string realMsg)
    {
        Transform tranChild = null;
        UILabel labelChild = null;
        char[] chMsg = msg.ToCharArray();

        // Reuses the root's first child as the marker, or adds one using font[0] at twice
        // _fontSize.
        if (labelRoot.transform.childCount > 0)
        {
            tranChild = labelRoot.transform.GetChild(0);
        }

        if (tranChild != null)
        {
            labelChild = tranChild.GetComponent<UILabel>();
        }

        if (tranChild == null)
        {
            labelChild = NGUITools.AddChild<UILabel>(labelRoot.gameObject);
            labelChild.bitmapFont = font[0];
            labelChild.fontSize = _fontSize * 2;
            labelChild.overflowMethod = UILabel.Overflow.ResizeFreely;
        }

        // One depth above the root, so the marker draws on top of it.
        labelChild.depth = labelRoot.depth + 1;
        labelChild.text = chMsg[0].ToString();
        
        Vector3 vec3 = GetWordPositionInLabel(labelRoot, msg); 

        // Shifts the first character's position left by half the root width plus 20% of the
        // marker's printed width, and keeps the marker vertically level with the root.
        vec3.x = vec3.x - (labelRoot.width * 0.5f) - (labelChild.printedSize.x * 0.2f);
        vec3.y = 0;
        labelChild.transform.localPosition = vec3;

        // For example, "#120" gives realMsg "120" with "#" in the marker, while "120" gives "0"
        // and an empty marker.
        if (chMsg[0] != '#')
        {
            realMsg = "0";
            labelChild.text = string.Empty;
        }
        else
        {
            realMsg = msg.TrimStart(new char[] { chMsg[0] });            
        }
    }

    /// <summary>
    /// 获得一个宽字符在字符串里的位置
    /// </summary>
    Vector3 GetWordPositionInLabel(UILabel label, string text)
    {
        // A very large rectHeight keeps wrapping from dropping lines before the character
        // positions are printed.
        label.text = text;
        label.UpdateNGUIText();

        BetterList<Vector3> verts = new BetterList<Vector3>();
        BetterList<int> indexs = new BetterList<int>();

        NGUIText.Update(false);
        NGUIText.rectHeight = 1000000;
   
        string final = string.Empty;
        NGUIText.WrapText(text, out final, false);
        NGUIText.PrintExactCharacterPositions(final, verts, indexs);
        Vector3[] chs = verts.ToArray();

        // Returns the first position printed, or the zero vector if none is printed.
        if (null != chs && chs.Length > 0)
        {
            return chs[0];
        }

        return new Vector3(0, 0, 0);
    }
}
