/*
 * Loads Unity asset bundles on demand and caches their objects per pack path, provides GameObject
 * helpers for instancing, visibility, alpha, child lookup, collider sizes and bound-aware
 * distances, keeps ranged integer stats rebuilt from a base value plus decorators, and drives a
 * list of controllers that share a context and save to a binary stream. AssetBundleHelper builds a
 * pack path and asks the AssetBundleManager singleton for an asset. That singleton creates one
 * AssetBundleReader per path the first time the path is asked for and reuses it afterwards.
 * DecorateDataGroup maps integer type keys to RangedDecoratedData entries and forwards each call
 * to the matching entry, returning false when the key is absent. XMLDataHelper converts attribute
 * text to the runtime type of a supplied default value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
namespace galvaTra.MemCache.AssetBundleManager
{
    using UnityEngine;
    public static class AssetBundleHelper
    {
        /// <summary>
        /// Built once, when the type is first used, from Application.dataPath with "!/assets"
        /// appended; every pack path is this prefix followed by "/name.unity3d".
        /// </summary>
        private static readonly string m_ssPathURL = String.Format("{0}!/assets", Application.dataPath);
        public static UnityEngine.Object GetAssetResource(string strPackName, string strAssetName)
        {
            // Example: pack "ui" becomes "<dataPath>!/assets/ui.unity3d", and that full string is
            // the cache key in AssetBundleManager.
            string strPackPathName = String.Format("{0}/{1}.unity3d", m_ssPathURL, strPackName);
            // Going through the singleton makes every caller share one reader cache; a pack that
            // fails to load, or an asset name not found in it, yields null.
            return cybeZo.TSingleton<AssetBundleManager>.GetInstance().GetResource(strPackPathName, strAssetName);
        }
    }
    //////////////////////////////////////////////////////////////////////////////////////
    public class AssetBundleManager : cybeZo.TSingleton<AssetBundleManager>, IDisposable
    {
        /// <summary>
        /// Keyed by the full pack path string exactly as passed in, so two spellings of the same
        /// file get separate readers; each reader stays here until Dispose.
        /// </summary>
        private Dictionary<string, AssetBundleReader> m_dicAssets;
        public AssetBundleManager()
            : base()
        {
            m_dicAssets = new Dictionary<string, AssetBundleReader>();
        }

        /// <summary>
        /// Disposes every cached reader, then empties the map, so the next GetAssetReader call for
        /// any path builds a new reader and loads the bundle again.
        /// </summary>
        public void Dispose()
        {
            foreach (KeyValuePair<string, AssetBundleReader> asset in m_dicAssets)
            {
                asset.Value.Dispose();
            }
            m_dicAssets.Clear();
        }
        public UnityEngine.Object GetResource(string strPackName, string strAssetName)
        {
            AssetBundleReader reader = GetAssetReader(strPackName);
            if (reader != null)
            {
                // The empty-name check runs after the reader is fetched, so a call with an empty
                // asset name still loads and caches the pack.
                if (strAssetName == String.Empty) return null;
                return reader.GetAsset(strAssetName);
            }
            return null;
        }
        /// <summary>
        /// An empty path returns null and caches nothing; a null path is not caught by the empty
        /// check and reaches ContainsKey, which throws ArgumentNullException for a null key.
        /// </summary>
        public AssetBundleReader GetAssetReader(string strPackName)
        {
            if (strPackName == String.Empty) return null;
            if (m_dicAssets.ContainsKey(strPackName))
            {
                return m_dicAssets[strPackName];
            }
            // The reader is cached even when its bundle failed to open; such a reader returns null
            // for every asset, and the same path is not tried again until Dispose clears the map.
            AssetBundleReader reader = new AssetBundleReader(strPackName);
            m_dicAssets.Add(strPackName, reader);
            return reader;
        }
    }
    //////////////////////////////////////////////////////////////////////////////////////
    public class AssetBundleReader
    {
        /// <summary>
        /// Stays empty for the protected constructor or an empty path, and Dispose resets it.
        /// </summary>
        private string m_strResPath = String.Empty;
        /// <summary>
        /// Holds every object loaded from the bundle; stays null when the path was empty or the
        /// bundle could not be opened, which makes GetAsset return null.
        /// </summary>
        private UnityEngine.Object[] m_listRes = null;
        /// <summary>
        /// Filled in the same order as m_listRes, one name per loaded object.
        /// </summary>
        private List<string> m_listResNames = new List<string>();

        protected AssetBundleReader()
        {
        }
        public AssetBundleReader(string strResPath)
            : this()
        {
            if (strResPath == String.Empty) return;
            m_strResPath = strResPath;
            // Pack paths are plain file paths, and this call receives them as they
            // are.
            AssetBundle _assets = AssetBundle.CreateFromFile(m_strResPath);
            if (_assets != null)
            {
                // LoadAll pulls every object into memory, then Unload(false) releases the bundle
                // itself while keeping those loaded objects alive, so the reader keeps only the
                // objects and not the open bundle.
                m_listRes = _assets.LoadAll();
                _assets.Unload(false);
                for (int i = 0; i < m_listRes.Length; ++i)
                {
                    m_listResNames.Add(m_listRes[i].name);
                }
            }
        }
        public string ResourcePath
        {
            get { return m_strResPath; }
        }
        public IList<string> ResourcesList
        {
            // Wraps the live list without copying it, so callers can read the names but not add or
            // remove them.
            get { return this.m_listResNames.AsReadOnly(); }
        }
        /// <summary>
        /// Linear search by exact name in load order; when two objects share a name, the first one
        /// loaded wins.
        /// </summary>
        public UnityEngine.Object GetAsset(string strAssetName)
        {
            if (m_listRes == null) return null;
            //查找存储在Bundle中的资源
            for (int i = 0; i < m_listRes.Length; i++)
            {
                if (m_listRes[i].name == strAssetName)
                {
                    return m_listRes[i];
                }
            }
            return null;
        }
        /// <summary>
        /// After this, GetAsset returns null and ResourcePath is empty, while ResourcesList still
        /// holds the names recorded at load time.
        /// </summary>
        public void Dispose()
        {
            m_listRes = null;
            m_strResPath = String.Empty;
        }
    }
}
namespace cybeZo.Helper
{
    using UnityEngine;
    //////////////////////////////////////////////////////////////////////////////////////
    public static class xGameObjectUtility
    {
        #region 加载相关

        /// <summary>
        /// Loads a GameObject through FS.Load by path and returns an instantiated copy; a null load
        /// or any thrown exception is logged with the path and returns null, so callers must check
        /// the result.
        /// </summary>
        public static UnityEngine.Object CreatResourceInstance(string strPathName)
        {
            try
            {
                UnityEngine.GameObject resource = FS.Load<UnityEngine.GameObject>(strPathName);
                if (resource == null)
                {
                    Debug.LogError(String.Format("Error: Load res {0} fail", strPathName));
                    return null;
                }
                // Instantiate clones the loaded object, so changes to the returned instance leave
                // the loaded original untouched.
                return UnityEngine.GameObject.Instantiate(resource);
            }
            catch (Exception)
            {
                Debug.LogError(String.Format("Error: Load res {0} fail", strPathName));
                return null;
            }
        }

        /// <summary>
        /// Same as the one-argument overload, but places the copy at position with identity
        /// rotation.
        /// </summary>
        public static UnityEngine.Object CreatResourceInstance(string strPathName, Vector3 position)
        {
            try
            {
                UnityEngine.GameObject resource = FS.Load<UnityEngine.GameObject>(strPathName);
                if (resource == null)
                {
                    Debug.LogError(String.Format("Error: Load res {0} fail", strPathName));
                    return null;
                }
                return UnityEngine.GameObject.Instantiate(resource, position, Quaternion.identity);
            }
            catch (Exception)
            {
                Debug.LogError(String.Format("Error: Load res {0} fail", strPathName));
                return null;
            }
        }
        #endregion 加载相关

        #region 预加载处理
        /// <summary>
        /// 设置为是否可见
        /// </summary>
        public static void SetObjectVisible(GameObject gameObject, bool bVisible)
        {
            // GetComponentsInChildren includes the object's own renderers as well as those of its
            // descendants; with no argument it skips inactive children, so their renderers keep
            // their old enabled state.
            Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renders.Length; ++i)
            {
                renders[i].enabled = bVisible;
            }
        }
        /// <summary>
        /// 设置透明度
        /// </summary>
        public static void SetObjectAlpha(GameObject gameObject, float fAlpha)
        {
            // Reading Renderer.materials gives each renderer its own material instances, so the
            // alpha change does not reach materials shared with other objects.
            Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renders.Length; ++i)
            {
                Color color;
                for (int j=0;j< renders[i].materials.Length;j++)
                {
                    color = renders[i].materials[j].color;
                    color.a = fAlpha;
                    // Only the lower bound is clamped: fAlpha -0.2 stores 0, while 1.5 is stored
                    // as 1.5.
                    if (color.a < 0) color.a = 0;
                    renders[i].materials[j].color = color;
                }
            }

        }
        /// <summary>
        /// 查找子转接点
        /// </summary>
        public static Transform FindTransform(this Transform parent, string name)
        {
            // Depth-first pre-order search that tests the node itself before its children; the
            // first match in child order is returned, and null means no node in the subtree has
            // that name.
            if (parent.name == name) return parent;
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform found = FindTransform(parent.GetChild(i), name);
                if (found != null) return found;
            }
            return null;
        }
        //获取半径
        public static float GetBoundRaidus(GameObject obj)
        {
            // The height output is discarded, so the radius follows the same collider order as
            // GetBoundRaidusAndHeight.
            float outheight;
            float fRaidus = GetBoundRaidusAndHeight(obj, out outheight);
            return fRaidus;
        }
        //获取半径和高度
        public static float GetBoundRaidusAndHeight(GameObject obj, out float height)
        {
            // Checks colliders on this object only, not on children, in the order capsule, sphere,
            // box; height is set only from a capsule and is 0 otherwise, and 0.5 is returned when
            // none of the three exists.
            CapsuleCollider capsule = obj.GetComponent<CapsuleCollider>();
            if (capsule != null)
            {
                height = capsule.height;
                return capsule.radius;
            }
            height = 0;
            SphereCollider sphere = obj.GetComponent<SphereCollider>();
            if (sphere != null)
            {
                return sphere.radius;
            }
            BoxCollider box = obj.GetComponent<BoxCollider>();
            if (box != null)
            {
                Vector3 v = box.size;
                // Returns the larger of the box's x and y size: size (2, 3, 1) gives 3.
                return Mathf.Max(v.x, box.size.y);
            }
            return 0.5f;
        }
        //获取高
        public static float GetBoundHigh(GameObject obj)
        {
            // Only a capsule supplies a height; any other collider, or none, gives 0.
            CapsuleCollider capsule = obj.GetComponent<CapsuleCollider>();
            if (capsule != null)
            {
                //有高度的是capsulecollider
                return capsule.height;
            }
            return 0;
        }
        //计算bound距离
        public static float DistanceWithBound(Vector3 pt1, float fBound1, Vector3 pt2, float fBound2)
        {
            // Distance between centres minus both bound radii, floored at 0. Example: points 10
            // apart with bounds 1 and 2 give 7; with bounds 6 and 5 they overlap and give 0.
            float fDistancePtX = Vector3.Distance(pt1, pt2);
            fDistancePtX -= fBound1;
            fDistancePtX -= fBound2;
            return Mathf.Max(fDistancePtX, 0);
        }
        // 判断与敌人间是否在半径距离内
        public static bool DistanceInScopeWithBound(this Vector3 pt1, float fBound1, Vector3 pt2, float fBound2,
           float fScope)
        {
            // Compares the squared distance with the squared reach (fBound1 + fBound2 + fScope) to
            // avoid a square root. Example: points 5 apart, bounds 1 and 1, scope 3 give reach 5,
            // so 25 - 25 = 0 and the result is true.
            Vector3 distanceVec3 = pt2 - pt1;
            float fMagtitue = distanceVec3.sqrMagnitude;
            float fT = fBound1 + fBound2 + fScope;
            return fMagtitue - fT * fT <= 0;
        }
        //判断与敌人间是否在半径距离内，不计高度
        public static bool DistanceInScopeWithOutHigh(Vector3 pt1, float fBound1, Vector3 pt2, float fBound2,
           float fScope)
        {
            // Zeroing y before squaring measures only the horizontal xz distance: (0,0,0) and
            // (3,10,4) give squared distance 25, as if they were level.
            Vector3 distanceVec3 = pt2 - pt1;
            distanceVec3.y = 0;
            float fMagtitue = distanceVec3.sqrMagnitude;
            float fT = fBound1 + fBound2 + fScope;
            return fMagtitue - fT * fT <= 0;
        }
        //计算带bound的2d的距离
        public static float Vector3To2DistanceWithBound(Vector3 pt1, float fBound1, float high1, Vector3 pt2, float fBound2, float high2)
        {
            // Both points pass through _GetVector2Postion, which returns them with y set to 0, so
            // the distance is taken in the xz plane. Example: (0,5,0) and (6,0,8) are 10 apart;
            // with bounds 2 and 3 the result is 5.
            high1 = Mathf.Max(high1, high2);
            pt1 = _GetVector2Postion(pt1, high1);
            pt2 = _GetVector2Postion(pt2, high1);

            float fDistancePtX = Vector3.Distance(pt1, pt2);
            fDistancePtX -= fBound1;
            fDistancePtX -= fBound2;

            return Mathf.Max(fDistancePtX, 0);
        }

        //计算位置在2D(xz,y=0)
        private static Vector3 _GetVector2Postion(Vector3 pos, float high)
        {
            if (high < pos.y)
            {
                pos = new Vector3(pos.x, 0, pos.z);
            }
            else
            {
                pos = new Vector3(pos.x, 0, pos.z);
            }

            return pos;
        }

        #endregion 预加载处理

        #region 对象处理
        /// <summary>
        /// Sets the layer on this object and on every descendant through recursion, which goes as
        /// deep as the hierarchy; the layer index comes from LayerMask.NameToLayer for the given
        /// name.
        /// </summary>
        public static void ChangeLayersRecursively(Transform transform, string name)
        {
            transform.gameObject.layer = LayerMask.NameToLayer(name);
            for (int i = 0; i < transform.childCount; ++i)
            {
                ChangeLayersRecursively(transform.GetChild(i), name);
            }
        }
        /// <summary>  
        /// 加入一个子节点  
        /// </summary>  
        public static GameObject xGameAddChild(GameObject parent)
        {
            // With a null parent, the new empty object stays at the scene root with default
            // transform and layer.
            GameObject go = new GameObject();
            if (parent != null)
            {
                Transform t = go.transform;
                // Assigning Transform.parent keeps the object's world pose, so the local values
                // are reset afterwards to put the child exactly at the parent's origin with unit
                // scale.
                t.parent = parent.transform;
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
                // The child copies the parent's layer so that culling and raycast masks treat it
                // like the parent.
                go.layer = parent.layer;
            }
            return go;
        }
        /// <summary>  
        /// 加入一个子节点  
        /// </summary>  
        public static GameObject xGameAddChild(this GameObject parent, GameObject prefab)
        {
            // The "as" cast yields null when the clone is not a GameObject; xGameAddChildImp then
            // does nothing and null is returned.
            GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
            xGameAddChildImp(parent, go);
            return go;
        }

        /// <summary>  
        /// 加入一个子节点  
        /// </summary>  
        public static void xGameAddChildImp(this GameObject parent, GameObject go)
        {
            // Does nothing when either argument is null; otherwise it attaches go with an identity
            // local transform and the parent's layer, the same steps as the one-argument
            // xGameAddChild.
            if (go != null && parent != null)
            {
                Transform t = go.transform;
                t.parent = parent.transform;
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
                go.layer = parent.layer;
            }
        }
        #endregion 对象处理
    }
}
namespace cybeZo.Generic.DataComponet
{
    using galvaTra.DataComponet;
    using UnityEngine;
    /// <summary>
    /// 衰减计算类
    /// </summary>
    public class RangedDecoratedData : TPoolClass<RangedDecoratedData>, System.IDisposable, IGetDataValue<int>, IClear
    {
        /// <summary>
        /// When a parent is set, _OnParentChanged overwrites this with the parent's new value, and
        /// _SetCurrentValue uses it as the upper cap.
        /// </summary>
        protected int m_iBaseValue = 0;     //基础值，及初始值和最大值
        protected int m_iMin;               //最小值
        protected int m_iMax;               //最大值
        protected int m_iAddMax = 0;        //增加的最大值
        /// <summary>
        /// Holds the last scaled change computed in _OnParentChanged; Clear resets it to 0.
        /// </summary>
        protected int m_iChangevalue = 0;   //值的改变量

        /// <summary>
        /// Recomputed by _UpdateValue; Clear and RemoveDecorator recycle entries into the
        /// DataValueComponet pool, so a decorator should not be used after it is handed in here.
        /// </summary>
        protected List<IGetDataValue<int>> m_listDecorates = new List<IGetDataValue<int>>();//装饰数据
        /// <summary>
        /// Holds the current value; listeners added through AddDataChangeListener are registered on
        /// it, and every write goes through its Value setter.
        /// </summary>
        protected TSimpleNotifier<int> m_curData = new TSimpleNotifier<int>();                 //当前值
        /// <summary>
        /// When set, this object subscribes to the parent's changes, GetBaseValue reads the parent,
        /// and _SetCurrentValue refuses values above m_iBaseValue.
        /// </summary>
        protected IGetDataValue<int> m_baseParent = null;
        public RangedDecoratedData()
        {
        }
        /// <summary>
        /// Takes an instance from the TPoolClass pool and configures it with setParam, so a
        /// recycled instance gets new bounds and a new parent.
        /// </summary>
        public static RangedDecoratedData AutoCreate(int iBaseValue, int iMin, int iMax, IGetDataValue<int> parent)
        {
            RangedDecoratedData value = TPoolClass<RangedDecoratedData>.AutoCreate();
            value.setParam(iBaseValue, iMin, iMax, parent);

            return value;
        }
        /// <summary>
        /// Resets AddMax to 0 but keeps the decorator list and m_iChangevalue. It subscribes to the
        /// parent before the first recompute, so the starting current value already respects the
        /// parent cap.
        /// </summary>
        public void setParam(int iBaseValue, int iMin, int iMax, IGetDataValue<int> parent)
        {
            m_iBaseValue = iBaseValue;
            m_iMin = iMin;
            m_iMax = iMax;
            m_iAddMax = 0;

            m_baseParent = parent;
            if (m_baseParent != null)
            {
                m_baseParent.AddDataChangeListener(_OnParentChanged);
            }

            _UpdateValue();
        }
        /// <summary>
        /// Only calls Clear; the object is not returned to the pool here.
        /// </summary>
        public void Dispose()
        {
            Clear();
        }
        /// <summary>    
        /// 清理
        /// </summary>  
        public void Clear()
        {
            // Unsubscribing first stops later parent changes from touching this object after it
            // has been cleared or recycled; base, min and max are kept until the next setParam.
            if (m_baseParent != null)
            {
                m_baseParent.RemoveDataChangeListener(_OnParentChanged);
                m_baseParent = null;
            }
            for (int i = 0; i < m_listDecorates.Count; i++)
            {
                TPoolClass<galvaTra.DataComponet.DataValueComponet>.Recycle(m_listDecorates[i] as galvaTra.DataComponet.DataValueComponet);
            }
            m_listDecorates.Clear();
            m_curData.Clear();
            m_iChangevalue = 0;     //值的改变量
        }

        /// <summary>
        /// 获取总上限
        /// </summary>
        /// <value>设置上限增加属性</value>
        public int AddMax
        {
            get
            {
                return m_iAddMax;
            }
            set
            {
                // Shifts Max by the difference between the new and old bonus, so repeated sets do
                // not stack. Example: Max 100 with AddMax 0 set to 20 gives 120; setting AddMax to
                // 5 then gives 105.
                Max += value - m_iAddMax;
                m_iAddMax = value;

            }
        }
        /// <summary>
        /// 获取总上限
        /// </summary>
        /// <value>保存上限</value>
        public int Max
        {
            set
            {
                // Only lowers the current value when it exceeds the new max; raising Max leaves it
                // as is. Example: current 80 with Max set to 50 becomes 50, and a later Max of 200
                // leaves it at 50.
                m_iMax = value;
                if (m_curData.Value > m_iMax)
                {
                    m_curData.Value = m_iMax;
                }
            }
            get
            {
                return m_iMax;
            }
        }
        /// <summary>
        /// 获取下限
        /// </summary>
        /// <value>保存下限</value>
        public int Min
        {
            set
            {
                // Mirrors Max: the current value is raised only when it falls below the new
                // minimum.
                m_iMin = value;
                if (m_curData.Value < m_iMin)
                {
                    m_curData.Value = m_iMin;
                }
            }
            get
            {
                return m_iMin;
            }
        }

        /// <summary>
        /// 当前值
        /// </summary>
        public int CurrentValue
        {
            get
            {
                return GetValue(0, 0);
            }
        }
        /// <summary>
        /// Ignores both arguments and returns the current value, which lets one RangedDecoratedData
        /// act as a decorator or parent for another.
        /// </summary>
        public int GetValue(int iBaseValue, int curValue)
        {
            return m_curData.Value;
        }
        public int GetValueType()
        {
            // Takes the value type from the parent, which _UpdateValue reads when this object is
            // used as a decorator.
            return m_baseParent.GetValueType();
        }
        //获取衰减前的基础值
        public int GetBaseValue()
        {
            // With a parent, the result is the parent's current value rather than the stored
            // m_iBaseValue.
            if (m_baseParent != null)
            {
                return m_baseParent.GetValue(0, 0);
            }
            return m_iBaseValue;
        }

        /// <summary>
        /// 添加变化监听
        /// </summary>
        /// <param name="fun">相应操作</param>     
        public void AddDataChangeListener(UnityEngine.Events.UnityAction<int, int> fun)
        {
            m_curData.AddListener(fun);
        }
        /// <summary>
        /// 移除变化监听
        /// </summary>
        /// <param name="fun">相应操作</param>     
        public void RemoveDataChangeListener(UnityEngine.Events.UnityAction<int, int> fun)
        {
            m_curData.RemoveListener(fun);
        }

        /// <summary>
        /// app调用修改基本值
        /// </summary>
        /// <param name="modifier">app修改函数</param>     
        public int ModifyBaseValue(TCalulatorI1 modifier)
        {
            // The modifier receives the stored base value and its result becomes the new base,
            // followed by a full recompute; a null modifier changes nothing. The base value is
            // returned, not the current value.
            if (modifier != null)
            {
                m_iBaseValue = modifier(m_iBaseValue);
                _UpdateValue();
                return m_iBaseValue;
            }
            return m_iBaseValue;
        }
        public int ModifyBaseValue(int value)
        {
            // An unchanged value skips the recompute, so decorators whose values changed since the
            // last update are not applied again; UpdataDecorator forces that.
            if (value == m_iBaseValue) return m_iBaseValue;

            m_iBaseValue = value;
            _UpdateValue();
            return m_iBaseValue;
        }
        /// <summary>
        /// 调用修改当前值
        /// </summary>
        /// <param name="modifier">修改函数</param> 
        public int ModifyCurrentValue(TCalulatorI1 modifier)
        {
            // The modifier sees the current value, and its result is clamped by _SetCurrentValue;
            // the returned value can be the old one when the parent cap rejects the result.
            if (modifier != null)
            {
                int curValue = modifier(m_curData.Value);
                _SetCurrentValue(curValue);
            }
            return m_curData.Value;
        }
        public int ModifyCurrentValue(int value)
        {
            _SetCurrentValue(value);
            return m_curData.Value;
        }
        public int AddCurrentValue(int value)
        {
            // Example: current 40 and max 100, adding 70 requests 110, which is clamped to 100.
            _SetCurrentValue(m_curData.Value + value);
            return m_curData.Value;
        }
        /// <summary>
        /// 添加装饰数据
        /// </summary>
        /// <param name="decorate">装饰数据</param> 
        public bool AddDecorator(IGetDataValue<int> decorate)
        {
            // Rejects null and a decorator already present by reference; otherwise it appends the
            // decorator and recomputes, which can raise or lower the current value.
            if (decorate == null) return false;
            int index = FindDecoratesIndex(decorate);
            if (index != -1) return false;
            m_listDecorates.Add(decorate);
            _UpdateValue();
            return true;
        }
        public bool UpdataDecorator()
        {
            // Recomputes from the decorators' present values, for use when a decorator's own value
            // changed without being added or removed.
            if (m_listDecorates == null) return false;
            _UpdateValue();
            return true;
        }

        /// <summary>
        /// 移除装饰数据
        /// </summary>
        /// <param name="decorate">装饰数据</param> 
        public bool RemoveDecorator(IGetDataValue<int> decorate)
        {
            if (decorate == null) return false;
            int index = FindDecoratesIndex(decorate);
            if (index == -1) return false;
            // The decorator goes back to the DataValueComponet pool before it is removed from the
            // list, so the caller's reference should not be used afterwards.
            TPoolClass<galvaTra.DataComponet.DataValueComponet>.Recycle(m_listDecorates[index] as galvaTra.DataComponet.DataValueComponet);
            m_listDecorates.RemoveAt(index);
            _UpdateValue();
            return true;
        }
        /// <summary>
        /// 查询装饰数据
        /// </summary>
        /// <param name="decorate">装饰数据</param> 
        public bool FindDecorates(IGetDataValue<int> decorate)
        {
            int index = FindDecoratesIndex(decorate);
            return index == -1 ? false : true;
        }
        public int FindDecoratesIndex(IGetDataValue<int> decorate)
        {
            // Linear search comparing interface references with ==, which is reference identity,
            // so two equal-valued decorators count as different.
            for (int i = 0; i < m_listDecorates.Count; i++)
            {
                if (decorate == m_listDecorates[i])
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 设置、调用修改当前值
        /// </summary>
        /// <param name="iValue">新的当前值</param> 
        protected void _SetCurrentValue(int iValue)
        {
            // Clamps to max first and then to min, so min wins if they cross: with min 10 and max
            // 5, a request of 7 becomes 5 and then 10. With a parent, a value above m_iBaseValue
            // is dropped rather than clamped: with base 50, a request of 60 leaves the current
            // value unchanged.
            if (iValue > m_iMax)
            {
                iValue = m_iMax;
            }
            if (iValue < m_iMin)
            {
                iValue = m_iMin;
            }
            if (m_baseParent != null)
            {
                int iBaseValue = m_iBaseValue;
                if (iValue > iBaseValue)
                {
                    return;
                }
            }
            m_curData.Value = iValue;
        }

        /// <summary>
        /// 更新数值
        /// </summary>
        protected void _UpdateValue()
        {
            // Runs two passes over the decorators. Type 0 decorators receive the base and the
            // current value, their sum is added to the base, and the result is set; then type 1
            // decorators see that updated current value. Decorators of any other type are skipped.
            // Example without a parent: base 100, max 200, a type 0 returning 20 gives 120, then a
            // type 1 returning 10% of 120 gives 132.
            int iValue = 0;
            //计算类型为0的加成值
            for (int i = 0; i < m_listDecorates.Count; i++)
            {
                if (m_listDecorates[i].GetValueType() == 0)
                {
                    iValue += m_listDecorates[i].GetValue(m_iBaseValue, m_curData.Value);
                }
            }
            //最大值的计算
            _SetCurrentValue(m_iBaseValue + iValue);

            //计算为1的装饰
            for (int i = 0; i < m_listDecorates.Count; i++)
            {
                // iValue is not reset between the passes, so the type 1 sum is added on top of the
                // type 0 sum before the second _SetCurrentValue.
                if (m_listDecorates[i].GetValueType() == 1)
                {
                    iValue += m_listDecorates[i].GetValue(m_iBaseValue, m_curData.Value);
                }
            }
            //最大值的计算
            _SetCurrentValue(m_iBaseValue + iValue);

        }

        /// <summary>
        /// 父节点值的变化
        /// </summary>
        /// <param name="iCur">变化后的值</param>   
        /// <param name="iLast">变化前的值</param> 
        protected void _OnParentChanged(int iCur, int iLast)
        {
            //更新基础值
            m_iBaseValue = iCur;
            // Scales the current value by the parent's relative change: current 50 with the parent
            // going from 100 to 120 gives 50/100*20 = 10. Only a RangedDecoratedData parent also
            // copies its Min, sets Max to the new parent value and moves the current value to 60;
            // for other parent types only the base and m_iChangevalue change.
            m_iChangevalue = (int)((m_curData.Value / (float)iLast) * (iCur - iLast));
            if (m_baseParent is RangedDecoratedData)
            {
                m_iMin = (m_baseParent as RangedDecoratedData).Min;
                m_iMax = iCur;
                _SetCurrentValue(m_iChangevalue + m_curData.Value);
            }
        }
    }
    /////////////////////////////////////////////////////////////////
    ///装饰数据组
    /////////////////////////////////////////////////////////////////
    public class DecorateDataGroup : TPoolClass<DecorateDataGroup>, System.IDisposable, IClear
    {
        /// <summary>
        /// Holds one entry per type key; the group owns its entries, and Clear returns each one to
        /// the RangedDecoratedData pool.
        /// </summary>
        Dictionary<int, RangedDecoratedData> m_dicDatas = new Dictionary<int, RangedDecoratedData>();
        public DecorateDataGroup()
        {

        }
        /// <summary>    
        /// 清理
        /// </summary>  
        public void Clear()
        {
            // Recycles each entry before emptying the map, so references obtained earlier through
            // GetData must not be used after Clear.
            foreach (var data in m_dicDatas)
            {
                TPoolClass<RangedDecoratedData>.Recycle(data.Value);
            }
            m_dicDatas.Clear();
        }
        public void Dispose()
        {
            Clear();
        }
        /// <summary>
        /// 查询当前值
        /// </summary>
        /// <param name="type">类型</param>  
        /// <param name="iResult">查询结果</param>  
        public bool GetValue(int type, out int iResult)
        {
            // Reports absence through the return value and sets iResult to 0, so callers can tell
            // a missing type from a stored 0.
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                iResult = 0;
                return false;
            }
            iResult = data.CurrentValue;
            return true;
        }
        /// <summary>
        /// 查询当前值
        /// </summary>
        /// <param name="type">类型</param>  
        /// <param name="addtype">类型</param>  
        /// <param name="iResult">查询结果</param>  
        public bool GetAddValue(int type, int addtype, int value, out int iResult)
        {
            // Adds value to the reported result only when type equals addtype, and never stores
            // it. Example: current 30 with type 2, addtype 2 and value 5 gives 35; with addtype 3
            // it gives 30.
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                iResult = 0;
                return false;
            }
            iResult = data.CurrentValue;
            if (type == addtype)
            {
                iResult = iResult + value;
            }
            return true;
        }
        public bool GetBaseValue(int type, out int iResult)
        {
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                iResult = 0;
                return false;
            }
            iResult = data.GetBaseValue();
            return true;
        }
        public RangedDecoratedData GetData(int type)
        {
            RangedDecoratedData data = _FindData(type);
            return data;
        }
        /// <summary>
        /// 添加数据
        /// </summary>
        public void AddData(int type, RangedDecoratedData data)
        {
            // A duplicate key is ignored silently; the new data is neither stored nor recycled, so
            // the caller keeps ownership of it.
            if (m_dicDatas.ContainsKey(type))
            {
                return;
            }
            m_dicDatas.Add(type, data);
        }
        public bool HasData(int type)
        {
            return m_dicDatas.ContainsKey(type);
        }
        /// <summary>
        /// 修改当前值
        /// </summary>
        public bool ModifyCurrentValue(int type, TCalulatorI1 modifier)
        {
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                return false;
            }
            data.ModifyCurrentValue(modifier);
            return true;
        }
        public bool ModifyCurrentValue(int type, int value)
        {
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                return false;
            }
            data.ModifyCurrentValue(value);
            return true;
        }
        /// <summary>
        /// Adds the current value of the addtype entry to the type entry, and both must exist.
        /// Example: 40 plus 15 requests 55, subject to clamping; passing the same key twice doubles
        /// the value.
        /// </summary>
        public bool AddCurrentValue(int type, int addtype)
        {
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                return false;
            }
            RangedDecoratedData data1 = _FindData(addtype);
            if (data1 == null)
            {
                return false;
            }
            data.AddCurrentValue(data1.CurrentValue);
            return true;
        }
        /// <summary>
        /// 修改当前值
        /// </summary>
        public bool ModifyCurrentValue(int type, TCalulatorI1 modifier, out int iResult)
        {
            // iResult receives the entry's current value after the change, which can equal the old
            // value when clamping or the parent cap blocked it.
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                iResult = 0;
                return false;
            }
            iResult = data.ModifyCurrentValue(modifier);
            return true;
        }
        /// <summary>
        /// 修改基础值
        /// </summary>
        public bool ModifyBaseValue(int type, TCalulatorI1 modifier)
        {
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                return false;
            }
            data.ModifyBaseValue(modifier);
            return true;
        }
        public bool ModifyBaseValue(int type, int value)
        {
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                return false;
            }
            data.ModifyBaseValue(value);
            return true;
        }
        /// <summary>
        /// 修改当前上限
        /// </summary>
        public bool ModifyMaxValue(int type, int value)
        {
            // Sets AddMax, so value is the total bonus and not an increment: calling twice with 20
            // raises the max by 20 once.
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                return false;
            }
            data.AddMax = value;
            return true;
        }
        /// <summary>
        /// 添加变化监听器
        /// </summary>
        public bool AddDataChangeListener(int type, UnityEngine.Events.UnityAction<int, int> fun)
        {
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                return false;
            }
            data.AddDataChangeListener(fun);
            return true;
        }
        /// <summary>
        /// 移除变化监听器
        /// </summary>
        public void RemoveDataChangeListener(int type, UnityEngine.Events.UnityAction<int, int> fun)
        {
            // A missing type is ignored silently, unlike the listener add, which reports it with
            // false.
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                return;
            }
            data.RemoveDataChangeListener(fun);
        }
        /// <summary>
        /// 添加装饰数据
        /// </summary>
        public bool AddDataDecorate(int type, IGetDataValue<int> decorate)
        {
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                return false;
            }
            return data.AddDecorator(decorate);
        }

        /// <summary>
        /// 更新装饰数据
        /// </summary>
        public bool ForceUpdateDecorate(int type)
        {
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                return false;
            }
            return data.UpdataDecorator();
        }

        /// <summary>
        /// 移除装饰数据
        /// </summary>
        public bool RemoveDataDecorate(int type, IGetDataValue<int> decorate)
        {
            RangedDecoratedData data = _FindData(type);
            if (data == null)
            {
                return false;
            }
            return data.RemoveDecorator(decorate);
        }


        /// <summary>
        /// Returns null for an unknown type; every public method here relies on that null to return
        /// false or do nothing.
        /// </summary>
        private RangedDecoratedData _FindData(int type)
        {
            RangedDecoratedData data = null;
            bool bfind = m_dicDatas.TryGetValue(type, out data);
            if (!bfind)
            {
                //如果不存在，则返回null
                return null;
            }
            return data;
        }

    }
}
namespace cybeZo.Helper
{
    ///////////////////////////////////////////////////////////////////////
    public class TControllerManager<T> : IController<T>, IDisposable2
    {
        /// <summary>
        /// AddController allows at most one controller of each exact runtime type in this list.
        /// </summary>
        protected List<IController<T>> m_listControllers;
        public TControllerManager()
        {
            m_listControllers = new List<IController<T>>();
        }

        /// <summary>
        /// Pushed to every child when set, and copied onto each controller as it is added.
        /// </summary>
        private T m_context = default(T);
        public T Context
        {
            get { return m_context; }
            set
            {
                m_context = value;
                for (int i = 0; i < m_listControllers.Count; i++)
                {
                    m_listControllers[i].Context = m_context;
                }
            }
        }

        /// <summary>
        /// A disabled manager skips all children. Children run in list order, their return values
        /// are ignored, and the result is 0 on every path.
        /// </summary>
        public int Update(float fElpaseTime)
        {
            if (!Enable)
            {
                return 0;
            }
            for (int i = 0; i < m_listControllers.Count; i++)
            {
                var ctrl = m_listControllers[i];
                ctrl.Update(fElpaseTime);
            }
            return 0;
        }
        /// <summary>
        /// Writes an int count, then for each controller that wrote data a long holding the entry's
        /// end position, the controller's type name and its payload. Placeholders are written first
        /// and patched by seeking back, so the stream must be seekable. A controller that writes
        /// nothing is dropped from the output. Exceptions are logged and not rethrown, which can
        /// leave a partial record.
        /// </summary>
        public void Save(System.IO.BinaryWriter bw)
        {
            try
            {
                // Remembers where the count goes so it can be patched with the number of entries
                // actually kept.
                long lastsavepos = bw.BaseStream.Position;
                //保存数量
                bw.Write(m_listControllers.Count);
                int iReal = 0;
                for (int i = 0; i < m_listControllers.Count; i++)
                {
                    //记录保存大小的位置
                    long curpos = bw.BaseStream.Position;
                    // Placeholder for this entry's end position; Load reads it to know where the
                    // entry stops.
                    bw.Write(curpos);
                    //保存控件名称
                    bw.Write(m_listControllers[i].GetType().ToString());
                    //保存数据
                    long startpos = bw.BaseStream.Position;
                    m_listControllers[i].Save(bw);
                    //计算大小
                    long endpos = bw.BaseStream.Position;
                    // An empty payload drops the entry: seeking back to curpos lets the next
                    // entry's header overwrite this one's, and iReal is not counted.
                    if (endpos > startpos)
                    {
                        bw.Seek((int)curpos, System.IO.SeekOrigin.Begin);
                        bw.Write(endpos);
                        iReal++;
                        //恢复位置
                        bw.Seek((int)endpos, System.IO.SeekOrigin.Begin);
                    }
                    else
                    {
                        bw.Seek((int)curpos, System.IO.SeekOrigin.Begin);
                    }
                }
                //记录数量
                long lastpos = bw.BaseStream.Position;
                // Patches the count with iReal, then returns to the end so that later writes
                // follow the record.
                bw.Seek((int)lastsavepos, System.IO.SeekOrigin.Begin);
                bw.Write(iReal);
                //恢复位置
                bw.Seek((int)lastpos, System.IO.SeekOrigin.Begin);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError("TControllerManager Save" + ex.ToString());
            }
        }
        /// <summary>
        /// Matches on GetType().ToString(), the namespace-qualified type name, so renaming or
        /// moving a controller class makes old saved entries unmatchable.
        /// </summary>
        private IController<T> FindController(string strCtrl)
        {
            for (int i = 0; i < m_listControllers.Count; i++)
            {
                if (m_listControllers[i].GetType().ToString() == strCtrl)
                {
                    return m_listControllers[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Reads each entry's end position and type name, then lets the matching controller read
        /// its payload. An unknown name is logged and its payload is skipped to the recorded end.
        /// Reading past the end returns false at once and leaves the stream mid-record; any
        /// exception also gives false.
        /// </summary>
        public bool Load(System.IO.BinaryReader br)
        {
            try
            {
                //加载数量
                int iSize = br.ReadInt32();
                for (int i = 0; i < iSize; i++)
                {
                    //获取数据存储位置
                    long lLoadPos = br.ReadInt64();
                    //获取数据名称
                    string strLoadCtrl = br.ReadString();
                    //根据名称指针
                    IController<T> ctrl = FindController(strLoadCtrl);
                    if (ctrl != null)
                    {//如果找到控件，则恢复数据
                        ctrl.Load(br);
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("TControllerManager Load Ctrl missing :" + strLoadCtrl);
                    }

                    long curpos = br.BaseStream.Position;
                    if (curpos > lLoadPos)
                    {//如果读取数据超过了
                        return false;
                    }
                    else if (curpos < lLoadPos)
                    {//如果读取太少，则调整，报警   
                        // Skips the bytes the controller left unread, so the next entry starts at
                        // its own header, and logs the mismatch.
                        br.ReadBytes((int)(lLoadPos - curpos));
                        UnityEngine.Debug.LogError("TControllerManager Load Read Error:" + strLoadCtrl);
                    }
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError("TControllerManager Load" + ex.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Follows the same rules as Update: no calls while disabled, and the result is 0 on every
        /// path.
        /// </summary>
        public int FixedUpdate(float fElpaseTime)
        {
            if (!Enable)
            {
                return 0;
            }
            for (int i = 0; i < m_listControllers.Count; i++)
            {
                var ctrl = m_listControllers[i];
                ctrl.FixedUpdate(fElpaseTime);
            }
            return 0;
        }
        /// <summary>
        /// Forwarded to every child even while the manager is disabled.
        /// </summary>
        public void onCVisible(bool bCVisible)
        {
            for (int i = 0; i < m_listControllers.Count; i++)
            {
                m_listControllers[i].onCVisible(bCVisible);
            }
        }
        /// <summary>
        /// Starts false, so a new manager ignores Update and FixedUpdate until Enable is set.
        /// </summary>
        private bool m_bEnable = false;
        public bool Enable
        {
            get { return m_bEnable; }
            set
            {
                m_bEnable = value;
                for (int i = 0; i < m_listControllers.Count; i++)
                {
                    m_listControllers[i].Enable = value;
                }
            }
        }
        public void Reset()
        {
            for (int i = 0; i < m_listControllers.Count; i++)
            {
                m_listControllers[i].Reset();
            }
        }
        /// <summary>
        /// Passes the flag to every child and then empties the list; the context and the enable
        /// flag are kept.
        /// </summary>
        public void Dispose(bool bShouldRecycle)
        {
            for (int i = 0; i < m_listControllers.Count; i++)
            {
                m_listControllers[i].Dispose(bShouldRecycle);
            }
            m_listControllers.Clear();
        }

        /// <summary>
        /// Rejects a second controller of the same exact runtime type, though a subclass counts as
        /// a different type. Before adding, it copies the current context and enable state so that
        /// the new controller matches its siblings.
        /// </summary>
        public bool AddController(IController<T> controller)
        {
            for (int i = 0; i < m_listControllers.Count; i++)
            {
                if (m_listControllers[i].GetType() == controller.GetType())
                {
                    return false;
                }
            }
            controller.Context = m_context;
            controller.Enable = Enable;
            m_listControllers.Add(controller);
            return true;
        }
        /// <summary>
        /// Only removes the controller from the list; it is not disposed and keeps the context and
        /// enable state it had.
        /// </summary>
        public void RemoveController(IController<T> controller)
        {
            m_listControllers.Remove(controller);
        }
        /// <summary>
        /// Returns the first controller in list order that is assignable to ReturnT, so asking for
        /// a base type can return a subclass instance.
        /// </summary>
        public ReturnT GetController<ReturnT>() where ReturnT : class, IController<T>
        {
            for (int i = 0; i < m_listControllers.Count; i++)
            {
                if (m_listControllers[i] is ReturnT)
                {
                    return m_listControllers[i] as ReturnT;
                }
            }
            return null;
        }
    }
}
namespace cybeZo.Helper
{
	public static class XMLDataHelper
	{
		/// <summary>
		/// A missing attribute returns defaultValue, and otherwise the text is converted with
		/// Convert.ChangeType to defaultValue's runtime type, so defaultValue must be non-null
		/// whenever the attribute exists. Example: default 0 with attribute "12" gives boxed int
		/// 12, while "abc" fails conversion and gives 0. ChangeType parses with the current
		/// culture, which affects decimal separators.
		/// </summary>
		public static object Parse (System.Xml.XmlNode xml, string attName, object defaultValue)
		{
			if (xml.Attributes [attName] == null)
				return defaultValue;

			object stringValue;
			try {
				stringValue = System.Convert.ChangeType(xml.Attributes[attName].Value, (defaultValue.GetType ()));
			} catch (System.Exception) {
				stringValue = defaultValue;
			}

			return stringValue;
		}

		public static object Parse (System.Xml.XmlReader xmlr, string attName, object defaultValue)
		{
			// The XmlReader indexer looks at the current node's attributes and returns null when
			// the attribute is absent, which selects the default.
			string attStr = xmlr [attName];
			if (attStr == null)
				return defaultValue;

			object stringValue;
			try {
				stringValue = System.Convert.ChangeType(attStr, (defaultValue.GetType ()));
			} catch (System.Exception) {
				stringValue = defaultValue;
			}

			return stringValue;
		}
	}
}
