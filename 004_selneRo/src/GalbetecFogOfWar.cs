/*
 * Keeps a grid fog of war over a box-shaped area and turns it into per-vertex alpha for a fog
 * mesh. Each cell in OccupyCells stores the client pass (Frame) in which a vision client last lit
 * it, a static flag and a fading alpha. Update stamps static cells, works out the camera scope,
 * and lights cells around a batch of clients; Frame advances once the whole client list has been
 * covered. Line of sight comes either from a baked per-cell visibility bit table or, with
 * RunTimeHighMap, from a step walk over the height map. A second stage fades cell alpha into mesh
 * colour buffers, on the main thread or on a worker thread that fills double buffers and flips
 * them under a Mutex; SetPixel reads the finished buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using UnityEngine;
using selneRo;
using selneRo.GameLogic.ConcreteController.CameraController;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;


/// <summary>
/// Runs in edit mode too. The required XDataGalbetecFogOfWar component is where Awake reads its
/// settings from, through Init.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(XDataGalbetecFogOfWar))]
public class GalbetecFogOfWar : MonoBehaviour
{
    /// <summary>
    /// Set by Init and cleared in OnDestroy. The static AssignData reads the grid size through it,
    /// so Init must run before the bit table is expanded.
    /// </summary>
    protected static GalbetecFogOfWar m_instance;

    [Header("FOW Settings")]
    public Shader shader;
    /// <summary>
    /// Created on first use by the material property and destroyed in OnDestroy.
    /// </summary>
    protected Material m_Material;
    public BoxCollider AreaBox;
    public GalbetecFowClient[] Clients;
    /// <summary>
    /// Grid width in cells. The height is derived from the area's aspect ratio, so quality 64 over
    /// a 200 by 100 area gives a 64 by 32 grid.
    /// </summary>
    public int FOWTextureQuality = 64;
    public Color FogColor = Color.black;

    /// <summary>
    /// Set when the static client set changes. CalculateStaticPixels clears it after re-stamping
    /// every static cell.
    /// </summary>
    protected bool m_bStaticDirty;
    /// <summary>
    /// Lowest alpha a grid cell can fade to. Mesh vertices that fall outside the grid also get this
    /// value.
    /// </summary>
    public float ShadowIntensity = 0.3f;
    public float EdgeSpread = 1.0f;
    /// <summary>
    /// Alpha change per second in UpdateCell. At 1.0, fading from 0.3 to 1.0 takes 0.7 seconds.
    /// </summary>
    public float GradualSpeed = 1.0f;
    public LayerMask SampleHeightLayer;
    /// <summary>
    /// Each cell is sampled with this many rays per side, so 5 means 25 raycasts per cell.
    /// </summary>
    public int SampleHeightQuality = 5;
    /// <summary>
    /// Normalized height rise over the viewer's cell that blocks sight in CheckHeightVisible.
    /// </summary>
    public float HeightBlockThreshold = 0.3f;
    public bool RunTimeHighMap = false;
    public bool SaveHighMap = true;

    /// <summary>
    /// Upper bound on the clients CalculatePixels lights in one Update.
    /// </summary>
    public int MaxClientsUpdatePerLoop = 10;
    public bool UseMultiThread = true;

    public Texture2D FogOfWarMap;
    protected Texture2D HeightMap;
    protected Vector2 AreaOffset;
    protected int TextureWidth;
    protected int TextureHeight;

    /// <summary>
    /// Near-mode double buffer. When threaded, the worker writes PixelBuffExBack while bPixelBack
    /// is true and PixelBuffEx otherwise, then flips the flag. SetPixel reads the opposite buffer
    /// from the one being written.
    /// </summary>
    public Color[] PixelBuffEx;
    public Color[] PixelBuffExBack;
    public bool bPixelBack = false;

    /// <summary>
    /// Far-mode pair, with the same flip rule driven by bPixelFarBack.
    /// </summary>
    public Color[] PixelBuffExFar;
    public Color[] PixelBuffExFarBack;
    public bool bPixelFarBack = false;

    /// <summary>
    /// World units per cell along x. rpcMapScale is its reciprocal and turns a world offset into a
    /// cell index. A 200-unit area at quality 64 gives 3.125 and 0.32.
    /// </summary>
    protected float MapScale;
    protected float rpcMapScale;
    /// <summary>
    /// Position in ClientList where the next CalculatePixels call resumes.
    /// </summary>
    protected int CurUpdateIndex;
    /// <summary>
    /// Count of completed passes over ClientList. A cell lit during the current pass holds this
    /// value, so "Frame &lt; this" means not yet lit in this pass.
    /// </summary>
    protected ulong Frame;
    /// <summary>
    /// ProcessCellCenter is the scope centre cell computed each Update. ProcessCellCenterFog is the
    /// centre the worker last finished a buffer for.
    /// </summary>
    protected int[] ProcessCellCenter = new int[2] { 0, 0 };
    protected int[] ProcessCellCenterFog = new int[2] { 0, 0 };

    /// <summary>
    /// Row-major cell state with index x + z * TextureWidth. The same array is handed to SceneMgr
    /// in Init.
    /// </summary>
    protected OccupyCell[] OccupyCells;

    private bool m_bCamerNear = true;

    /// <summary>
    /// Polled by the worker loop; StopThread sets it and OnEnable resets it.
    /// </summary>
    protected bool m_ThreadAbort = false;
    protected Thread m_pixelThread = null;
    /// <summary>
    /// Guards the buffer flip and ProcessCellCenterFog. The worker takes it after filling a buffer,
    /// and LockBuff/UnLockBuff let other code take it.
    /// </summary>
    protected Mutex m_mainLoop = null;

    //Clients
    protected List<GalbetecFowClient> ClientList = new List<GalbetecFowClient> ();
    /// <summary>
    /// Static clients own fixed cell lists (staticCell) that are marked cStatic = 1. Dead clients
    /// are only polled through CheckDeadExpose at the end of Update.
    /// </summary>
    protected List<GalbetecFowClient> StaticClientList = new List<GalbetecFowClient>();
    protected List<GalbetecFowClient> DeadClientList = new List<GalbetecFowClient>();

    //Shadow Cell Visible Data
    public static int sMaxVisibleDistance = 10;
    /// <summary>
    /// Always 2 * sMaxVisibleDistance + 1, so 21 for a distance of 10. OnBitLoadFinish recomputes
    /// it from the table header.
    /// </summary>
    public static int sCellVisibleDataSideLength = 21;
    /// <summary>
    /// Flat visibility bits with side * side entries per cell, already inverted so that true means
    /// visible.
    /// </summary>
    private static BitArray sVisibleDataArray;
    /// <summary>
    /// One visibility record per grid cell, indexed like OccupyCells and built by AssignData.
    /// </summary>
    private static CellVisibleData[] sCellArray;


    protected float CAMERA_NEAR = 0.5f;
    protected float CAMERA_FAR = 50f;
    protected float CAMERA_FOV = 60f;
    protected float CAMERA_ASPECT_RATIO = 1.333333f;

    protected float frameTime = 0.04f;

    /// <summary>
    /// Set by UpdateCharactorfog. m_mianaccutdis is subtracted from the main player's radius, and
    /// m_fograte multiplies every other client's radius in GetPixels.
    /// </summary>
    private int m_mianaccutdis = 0;
    private float m_fograte = 1.0f;

    /// <summary>
    /// Cell-space rectangle of the SceneMgr scope. On frames where m_iUpdateLowPriorityFrame is
    /// above zero, GetBrightPixels only touches cells inside it.
    /// </summary>
    protected int[] m_iMinCord = new int[2];
    protected int[] m_iMaxCord = new int[2];
    protected Vector2 m_vMin = new Vector2();
    protected Vector2 m_vMax = new Vector2();

    public GameObject FogPlane;
    /// <summary>
    /// Vertex-to-cell offsets for the current near or far mesh, chosen by SwitchMode. It stays null
    /// when that mesh info failed to load.
    /// </summary>
    private List<CFogMeshVertex> m_curFogMeshInfo = null;
    public bool m_bFar = false;
    private bool m_bInverse = false;
    private static CFogMeshInfo m_FogMeshInfoFar = null, m_FogMeshInfo = null;

    private bool bEnableClip = false;

    /// <summary>
    /// Circle membership test on squared distance. GetBrightPixels can take one to test cells
    /// against a centre other than the scan centre.
    /// </summary>
    class CTestInScope
    {
        public int cx;
        public int cz;
        public int rsqrt;

        public CTestInScope()
        {
        }

        /// <summary>
        /// Inclusive test. With cx = 5, cz = 5 and rsqrt = 9, the point (8,5) gives 9 &lt;= 9 and
        /// is inside.
        /// </summary>
        public bool TestInScope(int x, int z)
        {
            int dx = x - cx;
            int dz = z - cz;
            return dx * dx + dz * dz <= rsqrt;
        }
    }

    CTestInScope m_testInScope = new CTestInScope();

    /// <summary>
    /// Slots in m_bOvlap that CheckOverlap fills. BM is the probe at cz - radius, TM at cz +
    /// radius, ML at cx - radius, MR at cx + radius, and MM the centre.
    /// </summary>
    enum eOvlapTest
    {
        eOvlapTest_TM,
        eOvlapTest_ML,
        eOvlapTest_MM,
        eOvlapTest_MR,
        eOvlapTest_BM,
        eOvlapTest_NUM,
    };
    /// <summary>
    /// Sized nine, though CheckOverlap writes only the five enum slots.
    /// </summary>
    bool[] m_bOvlap = new bool[9];

    /// <summary>
    /// Builds a throwaway instance with the given data and samples its height map, then destroys
    /// it. With a Pathfinder, cells are marked from walkability and grass instead of raycasts.
    /// SaveHighMap is forced on so the PNG is written.
    /// </summary>
    public static void GeneratorHeightMap(XDataGalbetecFogOfWar xdatafogofwar, Pathfinder pfd = null)
    {
        GameObject go = new GameObject("GeneratorHeightMap");
        GalbetecFogOfWar ftF = go.AddComponent<GalbetecFogOfWar>();
        ftF.Init(xdatafogofwar);
        ftF.SaveHighMap = true;
        ftF.SampleHeightMap(pfd);
        // DestroyImmediate is used because Destroy is not allowed outside play mode.
        DestroyImmediate(go);
    }

    /// <summary>
    /// Bails out without image effects. Otherwise it gets a height map by sampling or by loading a
    /// baked one with its visibility table, then loads mesh offsets and binds the fog texture. It
    /// then starts listening for camera changes, enters near mode, applies team inversion and
    /// publishes the wall-escape function.
    /// </summary>
    private void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        if (!shader || !shader.isSupported)
        {
            enabled = false;
        }

        CheckSupport();

        if (RunTimeHighMap)
        {
            SampleHeightMap();
        }
        else
        {
            if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.CPNM_5V5)
            {
                // The baked height map and the visibility table in PrepareLoadBitFromRaw are both
                // picked by the same 5v5 check, so they stay paired.
                HeightMap = Resources.Load("SceneData/SavedScreen5v5") as Texture2D;
            }
            else
            {
                HeightMap = Resources.Load("SceneData/SavedScreen") as Texture2D;
            }

            // The argument is not read; the table resource is chosen inside from the player-number
            // mode.
            PrepareLoadBitFromRaw(string.Empty);
        }

        LoadFogMeshInfo();

        if (null != FogPlane)
        {
            FogPlane.renderer.material.mainTexture = FogOfWarMap;
        }


        cybeZo.TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.CAMERA_ForceNear, _OnCameraNear);
        cybeZo.TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.CAMERA_ForceFar, _OnCameraFar);
        cybeZo.TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.CAMERA_LookAtActorChange, _OnLookAtActorChange);
        // Near mode matches m_bCamerNear's initial true.
        SwitchMode(false);
        // Applies the inversion for the current player team right away instead of waiting for the
        // first look-at event.
        _OnLookAtActorChange(null, null);

        cybeZo.TSingleton<CombatStrategy>.GetInstance().getPosNotInFogWallFunc = this.GetPosNotInFogWall;
    }

    /// <summary>
    /// Undoes Start and Awake: removes all four listeners, including SPAWN_ACTOR from Awake, stops
    /// the worker, empties the client lists and releases the material and height map.
    /// </summary>
    private void OnDestroy()
    {
        cybeZo.TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.CAMERA_ForceNear, _OnCameraNear);
        cybeZo.TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.CAMERA_ForceFar, _OnCameraFar);
        cybeZo.TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.CAMERA_LookAtActorChange, _OnLookAtActorChange);
        cybeZo.TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.SPAWN_ACTOR, _OnActorSpawn);
        if (UseMultiThread && (m_pixelThread != null))
        {
            StopThread();
            m_pixelThread = null;
        }

        StaticClientList.Clear();
        ClientList.Clear();
        DeadClientList.Clear();
        m_instance = null;

        if (m_Material)
        {
            Destroy(m_Material);
            m_Material = null;
        }
        if (HeightMap)
        {
            Resources.UnloadAsset(HeightMap);
            HeightMap = null;
        }
        FogOfWarMap = null;

        cybeZo.TSingleton<CombatStrategy>.GetInstance().getPosNotInFogWallFunc = null;
    }        
    /// <summary>
    /// HideAndDontSave keeps the material out of the hierarchy and out of saved scenes, so
    /// OnDestroy has to destroy it explicitly.
    /// </summary>
    protected Material material
    {
        get
        {
            if (m_Material == null)
            {
                m_Material = new Material(shader);
                m_Material.hideFlags = HideFlags.HideAndDontSave;
            }
            return m_Material;
        }
    }

    /// <summary>
    /// Stops the worker before closing the mutex it waits on each pass. OnEnable makes a fresh
    /// mutex and thread.
    /// </summary>
    private void OnDisable()
    {
        if (UseMultiThread)
        {
            StopThread();
            m_mainLoop.Close();
            m_mainLoop = null;
        }
    }

    /// <summary>
    /// Raises the abort flag and polls up to 10 times at 10 ms for the thread to leave the Running
    /// state. Interrupt then breaks any Sleep or WaitOne it is blocked in, and PixelThread's catch
    /// logs the resulting exception.
    /// </summary>
    private void StopThread()
    {
        if (m_pixelThread != null)
        {
            m_ThreadAbort = true;

            for (int i = 0; i < 10; i++)
            {
                Thread.Sleep(10);
                if (m_pixelThread.ThreadState != ThreadState.Running)
                {
                    break;
                }
            }
            m_pixelThread.Interrupt();
            m_pixelThread = null;
        }
    }


    /// <summary>
    /// Returns null until Init has run on some instance.
    /// </summary>
    public static GalbetecFogOfWar GetInstance()
    {
        if (m_instance == null)
        {
            return null;
        }
        return m_instance;
    }

    /// <summary>
    /// Copies settings from the data component when present, registers the instance, builds the fog
    /// texture, pushes shader parameters, allocates one OccupyCell per texel, derives MapScale and
    /// shares the cells with SceneMgr.
    /// </summary>
    private void Init(XDataGalbetecFogOfWar baseType)
    {
        if (baseType != null)
        {
            enabled = baseType.enabled;
            shader = baseType.shader;
            AreaBox = baseType.AreaBox;
            FOWTextureQuality = baseType.FOWTextureQuality;
            FogColor = baseType.FogColor;
            ShadowIntensity = baseType.ShadowIntensity;
            EdgeSpread = baseType.EdgeSpread;
            GradualSpeed = baseType.GradualSpeed;

            SampleHeightLayer = baseType.SampleHeightLayer;
            SampleHeightQuality = baseType.SampleHeightQuality;
            HeightBlockThreshold = baseType.HeightBlockThreshold;

            MaxClientsUpdatePerLoop = baseType.MaxClientsUpdatePerLoop;
            UseMultiThread = baseType.UseMultiThread;

            RunTimeHighMap = baseType.RunTimeHighMap;
            SaveHighMap = baseType.SaveHighMap;

            // These come from the data type's statics. OnBitLoadFinish later replaces them with
            // the baked table's header.
            sMaxVisibleDistance = XDataGalbetecFogOfWar.sMaxVisibleDistance;
            sCellVisibleDataSideLength = XDataGalbetecFogOfWar.sCellVisibleDataSideLength;

            FogPlane = baseType.FogPlane;
        }
        m_instance = this;

        CreateFOWTexture();

        material.SetColor("_FogColor", FogColor);
        
        Vector4 offset = Vector4.zero;
        offset.x = AreaOffset.x;
        offset.y = AreaOffset.y;
        material.SetVector("_AreaOffset", offset);

        Vector4 fowparams = Vector4.zero;
        // Spread in texture units. EdgeSpread 1 at quality 64 gives 0.015625, one cell.
        fowparams.x = EdgeSpread / FOWTextureQuality;
        fowparams.y = fowparams.x;
        fowparams.z = AreaBox.bounds.size.x;
        fowparams.w = AreaBox.bounds.size.z;
        material.SetVector("_FOWParams", fowparams);

        // Must match the texture size, because every cell index is computed as x + z *
        // TextureWidth.
        OccupyCells = new OccupyCell[TextureWidth * TextureHeight];

        for (int i = 0; i < OccupyCells.Length; i++)
        {
            OccupyCells[i] = new OccupyCell(0);
        }

        // Uses the x size only, so cells are square only while TextureHeight tracks the area's z
        // size.
        MapScale = AreaBox.bounds.size.x / TextureWidth;

        rpcMapScale = 1.0f / MapScale;

        cybeZo.TSingleton<SceneMgr>.GetInstance().SetFogOccupyCell(OccupyCells, AreaOffset.x, AreaOffset.y, MapScale, TextureWidth);

    }

    /// <summary>
    /// Awake runs before Start, so the grid and instance exist when Start loads the visibility
    /// table.
    /// </summary>
    private void Awake()
    {
        XDataGalbetecFogOfWar baseType = GetComponent<XDataGalbetecFogOfWar>();
        Init(baseType);
        cybeZo.TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.SPAWN_ACTOR, _OnActorSpawn);
    }

    /// <summary>
    /// Makes sure the main camera renders depth, then starts the pixel worker with a fresh mutex
    /// and a cleared abort flag.
    /// </summary>
    private void OnEnable()
    {
        if (Application.platform != RuntimePlatform.Android
            || Application.platform != RuntimePlatform.IPhonePlayer)
        {
            if (Camera.main.depthTextureMode == DepthTextureMode.None)
            {
                Camera.main.depthTextureMode = DepthTextureMode.Depth;
            }
        }

        if (UseMultiThread)
        {
            m_mainLoop = new Mutex();
            m_ThreadAbort = false;
            m_pixelThread = new Thread(new ThreadStart(PixelThread));
            m_pixelThread.Start();
        }
    }

    void CheckSupport()
    {

        // Turns the effect off when anti-aliasing is on, unless this object's camera uses deferred
        // lighting.
        if (QualitySettings.antiAliasing != 0 && camera.renderingPath != RenderingPath.DeferredLighting)
        {
            Debug.LogWarning("Fog Of War Currently is not supported with AA, please disable it or use defered lighting path!");
            enabled = false;
        }

    }

    /// <summary>
    /// Sets every texel to clear, alpha 0. Apply uploads the changes to the GPU.
    /// </summary>
    void ClearFOWTexture()
    {
        for (int y = 0; y < FogOfWarMap.height; y++)
        {
            for (int x = 0; x < FogOfWarMap.width; x++)
            {
                FogOfWarMap.SetPixel(x, y, Color.clear);
            }
        }

        FogOfWarMap.Apply();
    }

    /// <summary>
    /// Places the grid origin at the area's minimum x and z corner. The height is truncated: a 200
    /// by 130 area at quality 64 gives 41.6, stored as 41 rows.
    /// </summary>
    void CreateFOWTexture()
    {
        if (AreaBox == null)
        {
            Debug.LogError("please use box collider to identify the fog of war's area!");
            return;
        }

        this.AreaOffset = new Vector2(AreaBox.bounds.min.x, AreaBox.bounds.min.z);

        float frax = AreaBox.bounds.size.x;
        float fray = AreaBox.bounds.size.z;
        float ratio = fray / frax;

        TextureWidth = FOWTextureQuality;
        TextureHeight = (int)(ratio * TextureWidth);
        // Alpha8 holds a single alpha channel per texel.
        FogOfWarMap = new Texture2D(TextureWidth, TextureHeight, TextureFormat.Alpha8, false);
        FogOfWarMap.wrapMode = TextureWrapMode.Clamp;
        ClearFOWTexture();
    }

    /// <summary>
    /// Cancels any pending delayed near switch. It switches to far at once only when currently
    /// near.
    /// </summary>
    void _OnCameraFar(object sender, EventArgs e)
    {
        StopAllCoroutines();

        if(m_bCamerNear)
        {
            SwitchMode(true);
            m_bCamerNear = false;
        }
        

    }

    /// <summary>
    /// The switch back to near waits 3 seconds, but the flag flips now, so repeated near events do
    /// not queue more coroutines. A far event inside the delay stops the coroutine.
    /// </summary>
    void _OnCameraNear(object sender, EventArgs e)
    {
        StopAllCoroutines();

        if(!m_bCamerNear)
        {
             StartCoroutine(DlayNear(3.0f));
             m_bCamerNear = true;
        }
       
    }

    void _OnLookAtActorChange(object sender, EventArgs e)
    {
        // The mesh is mirrored for the player on team 2.
        bool bInverse = cybeZo.TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID == 2;
        SetInverse(bInverse);
    }

    /// <summary>
    /// A spawned unit becomes a fog client: its own team's units light the fog with their FogRange,
    /// the others are hidden while out of that light.
    /// </summary>
    void _OnActorSpawn(object sender, EventArgs e)
    {
        DynamicCharactor actor = sender as DynamicCharactor;
        if (actor == null || actor.gameObject == null || actor.staticData == null)
        {
            return;
        }
        // SendMessage only reaches components already on the object, so the client component is
        // added first.
        if (actor.gameObject.GetComponent<GalbetecFowClient>() == null)
        {
            actor.gameObject.AddComponent<GalbetecFowClient>();
        }
        FogClientParam param = new FogClientParam();
        param.Actor = actor;
        param.Radius = actor.staticData.FogRange;
        // Player is true for units friendly to the local team; these are the ones whose FogRange
        // lights the fog.
        param.Player = LevelInfoManager.IsFriend(actor.TeamID, cybeZo.TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID);
        actor.gameObject.SendMessage("InitFog", param);
    }

    IEnumerator DlayNear(float t)
    {
        yield return new WaitForSeconds(t);
        SwitchMode(false);
    }

    /// <summary>
    /// Stored so that SwitchMode can reapply it after changing meshes.
    /// </summary>
    public void SetInverse(bool b)
    {
        m_bInverse = b;
        FogMesh.Instance.SetInverse(m_bInverse);
    }

    /// <summary>
    /// Selects the big or small fog mesh and its offset list. If that mesh info is missing, the
    /// list stays null and DoProcessPixels writes nothing. The call ends by reapplying inversion
    /// and asking SceneMgr to recompute its scope.
    /// </summary>
    public void SwitchMode(bool bFar)
    {
        m_curFogMeshInfo = null;
        m_bFar = bFar;
        if(bFar)
        {
            FogMesh.Instance.SetBigMesh(true);
            if(m_FogMeshInfoFar!=null)
            {
                m_curFogMeshInfo = m_FogMeshInfoFar.m_listclips;
            }
        }
        else
        {
            FogMesh.Instance.SetBigMesh(false);
            if (m_FogMeshInfo != null)
            {
                m_curFogMeshInfo = m_FogMeshInfo.m_listclips;
            }
        }
        FogMesh.Instance.SetInverse(m_bInverse);
        cybeZo.TSingleton<SceneMgr>.GetInstance().CaculateScope(1.0f, 1.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// Casts straight down with no distance limit, against SampleHeightLayer only, and reports the
    /// first hit's y.
    /// </summary>
    bool SampleHeight(Vector3 pos, ref float height)
    {
        RaycastHit hit;

        if (Physics.Raycast(pos, -Vector3.up, out hit, Mathf.Infinity, (int)SampleHeightLayer))
        {
            height = hit.point.y;
            return true;
        }

        return false;
    }

    /// <summary>
    /// With a Pathfinder, unwalkable cells get 1.0 and grass cells 0.5. Others keep the caller's
    /// value (0), and the result is always true. Otherwise it averages iq by iq downward rays; any
    /// miss returns false.
    /// </summary>
    bool SampleCell(int cx, int cy, ref float height, Pathfinder pfd = null)
    {
        float bx = cx * MapScale + AreaOffset.x;
        float bz = cy * MapScale + AreaOffset.y;

        if (null != pfd)//地图编辑器生成静态高度
        {
            Vector3 checkPos = new Vector3(bx, 0, bz);
            if (!pfd.CheckPositionWalkable(checkPos))
            {
                height = 1.0f;
            }
            else if (pfd.GetPositionGrass(checkPos) > 0)
            {
                height = 0.5f;
            }
            return true;
        }

        // Samples start half a cell past the cell's corner and step backwards. With MapScale 3.125
        // and iq 5 (step 0.625), the x offsets from the corner are 1.5625, 0.9375, 0.3125, -0.3125
        // and -0.9375.
        float hx = bx + MapScale / 2;
        float hy = bz + MapScale / 2;
        int iq = SampleHeightQuality;
        float step = MapScale / iq;

        for (int i = 0; i < iq; i++)
        {
            for (int j = 0; j < iq; j++)
            {
                float tx = hx - j * step;
                float tz = hy - i * step;

                float r = 0;
                if (SampleHeight(new Vector3(tx, 9999, tz), ref r))
                {
                    height = height + r;
                }
                else
                {
                    return false;
                }
            }
        }

        height = height / (iq * iq);

        return true;
    }

    /// <summary>
    /// Two passes: the first collects raw heights and the min and max, the second normalizes them
    /// into alpha 0..1. Cells whose sampling fails keep 0 in HeightData and go through the same
    /// normalization.
    /// </summary>
    void SampleHeightMap(Pathfinder pfd = null)
    {
        HeightMap = new Texture2D(TextureWidth, TextureHeight, TextureFormat.Alpha8, false);
        HeightMap.wrapMode = TextureWrapMode.Clamp;

        float[] HeightData = new float[TextureWidth * TextureHeight];

        float beginTime = Time.realtimeSinceStartup;

        float v = 0;
        float minh = float.PositiveInfinity;
        float maxh = float.NegativeInfinity;

        for (int y = 0; y < TextureHeight; y++)
        {
            for (int x = 0; x < TextureWidth; x++)
            {
                v = 0;
                if (!SampleCell(x, y, ref v, pfd))
                {
                    continue;
                }

                if (v > maxh)
                {
                    maxh = v;
                }
                else if (v < minh)
                {
                    minh = v;
                }

                HeightData[x + y * TextureWidth] = v;
            }
        }

        for (int y = 0; y < TextureHeight; y++)
        {
            for (int x = 0; x < TextureWidth; x++)
            {
                // With min 2, max 12 and a raw value of 7, H is 0.5.
                float H = (HeightData[x + y * TextureWidth] - minh);
                H = H / (maxh - minh);

                Color c = Color.white;
                c.a = H;

                HeightMap.SetPixel(x, y, c);
            }
        }

        HeightMap.Apply();

        float totalTime = Time.realtimeSinceStartup - beginTime;

        // Only logs when sampling took over 2 seconds.
        if (totalTime > 2.0f)
        {
            Debug.Log("Fog Of War: sample height texture done, total time used: " + totalTime + " s");
        }

        if (SaveHighMap)
        {
            byte[] bytes = HeightMap.EncodeToPNG();
            // Written one folder above the data path.
            File.WriteAllBytes(Application.dataPath + "/../SavedScreen.png", bytes);
            Debug.Log("Fog Of War: sample height texture done, dir: " + Application.dataPath + "/../SavedScreen.png");
        }
    }

    /// <summary>
    /// Observer mode loads a single mesh info and no far one. Otherwise the listed map modes share
    /// the 5v5 near mesh and the others use the default. Buffers are sized to each list's count,
    /// because SetPixel and DoProcessPixels require equal lengths.
    /// </summary>
    public void LoadFogMeshInfo()
    {
        if (cybeZo.TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
        {
            m_FogMeshInfo = Resources.Load("SceneData/FogMeshInfoOB") as CFogMeshInfo;
            m_FogMeshInfoFar = null;
        }
        else
        {
            if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMM_WINTER_WORLD
                || cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMM_CATBOXER_WORLD
                || cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMM_AUSTIN_WORLD
                || cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMM_SanshengduoBao)
            {
                m_FogMeshInfo = Resources.Load("SceneData/FogMeshInfo5v5") as CFogMeshInfo;
            }
            else
            {
                m_FogMeshInfo = Resources.Load("SceneData/FogMeshInfo") as CFogMeshInfo;
            }
            
            m_FogMeshInfoFar = Resources.Load("SceneData/FogMeshInfoFar") as CFogMeshInfo;
        }
        if (m_FogMeshInfo != null)
        {
            PixelBuffEx = new Color[m_FogMeshInfo.m_listclips.Count];
            PixelBuffExBack = new Color[m_FogMeshInfo.m_listclips.Count];
        }

        if (m_FogMeshInfoFar != null)
        {
            PixelBuffExFar = new Color[m_FogMeshInfoFar.m_listclips.Count];
            PixelBuffExFarBack = new Color[m_FogMeshInfoFar.m_listclips.Count];
        }

    }

    /// <summary>
    /// Loads the baked visibility table, unpacks its bits, then slices them per cell. AssignData
    /// needs m_instance, so Init must have run.
    /// </summary>
    public static void PrepareLoadBitFromRaw(string FileName)
    {
        Byte[] bytes = null;
        TextAsset tesa = null;

        if (cybeZo.TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.CPNM_5V5)
        {
            tesa = Resources.Load("SceneData/Visible5v5") as TextAsset;
        }
        else
        {
            tesa = Resources.Load("SceneData/Visible") as TextAsset;
        }

        bytes = tesa.bytes;

        OnBitLoadFinish(bytes);
        AssignData();
    }

    static private float sfThred = 0.05f;
    /// <summary>
    /// Byte 0 is the maximum visible distance. Every later byte holds eight entries, lowest bit
    /// first, and a set bit is stored as false. Byte 0x05 yields false, true, false, true, true,
    /// true, true, true.
    /// </summary>
    private static void OnBitLoadFinish(Byte[] Bytes)
    {
        sMaxVisibleDistance = Bytes[0];
        sCellVisibleDataSideLength = sMaxVisibleDistance * 2 + 1;

        sVisibleDataArray = new BitArray((Bytes.Length - 1) * 8);

        int index = 00;
        for (int i = 1; i < Bytes.Length; i++)
        {
            byte iMark = 1;

            for (int j = 0; j < 8; j++)
            {
                if (((Bytes[i] & iMark)) > 0)
                {
                    sVisibleDataArray[index] = false;
                }
                else
                {
                    sVisibleDataArray[index] = true;
                }
                index++;
                iMark <<= 1;
            }

        }
    }

    /// <summary>
    /// Hands each cell, in row-major order, the next side * side bits. A 64 by 32 grid with side 21
    /// needs 2048 * 441 = 903168 bits. If the table runs short it warns and stops, leaving the rest
    /// of sCellArray null.
    /// </summary>
    public static void AssignData()
    {
        sCellArray = new CellVisibleData[m_instance.TextureWidth * m_instance.TextureHeight];

        int BitLength = sCellVisibleDataSideLength * sCellVisibleDataSideLength;
        BitArray tempArray = new BitArray(BitLength);

        int index = 0;
        for (int i = 0; i < sCellArray.Length; i++)
        {
            for (int j = 0; j < BitLength; j++)
            {
                if (index >= sVisibleDataArray.Length)
                {
                    Debug.LogWarning("Index is Out of Range!");
                    return;
                }

                tempArray[j] = sVisibleDataArray[index++];
            }

            sCellArray[i] = new CellVisibleData(tempArray);
        }
    }

    //////////////////////////////////////////////////////////////////////////
    //Interface
    //////////////////////////////////////////////////////////////////////////
    public void AddClient(GalbetecFowClient client)
    {
        // Duplicates are ignored.
        if (!ClientList.Contains(client))
        {
            ClientList.Add(client);
        }
    }

    public void RemoveClient(GalbetecFowClient client)
    {
        ClientList.Remove(client);
    }

    public void AddStaticClient(GalbetecFowClient client)
    {
        if (!StaticClientList.Contains(client))
        {
            StaticClientList.Add(client);
            m_bStaticDirty = true;
        }
    }

    /// <summary>
    /// Clears the removed client's stamps and marks the set dirty, so the remaining static clients
    /// re-stamp any cells they share on the next Update.
    /// </summary>
    public void RemoveStaticClient(GalbetecFowClient client)
    {
        if (client != null && StaticClientList.Remove(client))
        {
            for (int i = 0; i < client.staticCell.Count; i++)
            {
                OccupyCells[client.staticCell[i]].cStatic = 0;
            }
            m_bStaticDirty = true;
        }
    }


    public void AddDeadClient(GalbetecFowClient client)
    {
        if (!DeadClientList.Contains(client))
        {
            DeadClientList.Add(client);
        }
    }

    public void RemoveDeadClient(GalbetecFowClient client)
    {
        DeadClientList.Remove(client);
    }

    /// <summary>
    /// Stores the main-player radius cut and the radius rate, then clears every static stamp.
    /// Re-stamping on the next Update is requested only when dis is 0; otherwise static cells stay
    /// unmarked until another change sets the dirty flag.
    /// </summary>
    public void UpdateCharactorfog(int dis, float rate)
    {
        m_mianaccutdis = dis;
        m_fograte = rate;

        for (int i = 0; i < StaticClientList.Count; i++)
        {
            GalbetecFowClient client = StaticClientList[i];
            for (int j = 0; j < client.staticCell.Count; j++)
            {
                OccupyCells[client.staticCell[j]].cStatic = 0;
            }
        }
        if (0 == dis)
        {
            m_bStaticDirty = true;
        }
        
    }

    /// <summary>
    /// Visible means the cell under the client has faded in to at least 0.7. Positions whose flat
    /// index falls outside the array count as hidden.
    /// </summary>
    public bool CheckVisible(GalbetecFowClient client)
    {
        Int32 cx = (Int32)((client.transform.position.x - AreaOffset.x) * rpcMapScale);
        Int32 cz = (Int32)((client.transform.position.z - AreaOffset.y) * rpcMapScale);

        Int32 io = cx + cz * FogOfWarMap.width;
        if (io < OccupyCells.Length && io >= 0)
        {
            float a = OccupyCells[io].a;
            if (a < 0.7f)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Static cells are always visible. Otherwise the cell must have been lit in the last 13 client
    /// passes: with Frame 100, a cell at 90 (difference 10) is visible and one at 80 is not.
    /// </summary>
    public bool CheckVisibleUseFrame(GalbetecFowClient client)
    {
        Vector3 v;
        client.GetPosition(out v);
        Int32 cx = (Int32)((v.x - AreaOffset.x) * rpcMapScale);
        Int32 cz = (Int32)((v.z - AreaOffset.y) * rpcMapScale);

        Int32 io = cx + cz * FogOfWarMap.width;
        if (io < OccupyCells.Length && io >= 0)
        {
            if (OccupyCells[io].cStatic == 1)
            {
                return true;
            }
            else
            {
                return ((Frame - OccupyCells[io].Frame) < 14);
            }
        }
        return false;
    }

    /// <summary>
    /// Walks from the viewer cell toward the target one cell per step. Both axes move by their sign
    /// until one matches, so (0,0) to (3,1) visits (1,1), (2,1) and (3,1). Any visited cell,
    /// including the target, that rises more than HeightBlockThreshold above the viewer blocks the
    /// view.
    /// </summary>
    private bool CheckHeightVisible(int cx, int cz, int gx, int gz)
    {
        int sx = 0;
        int sz = 0;

        int tx = cx;
        int tz = cz;

        float cCheckHeight = HeightMap.GetPixel(cx, cz).a;

        while (!(tx == gx && tz == gz))
        {
            sx = gx - tx;
            sz = gz - tz;

            if (sx > 0) 
            {
                sx = 1;
            }
            else if (sx < 0)
            {
                sx = -1;
            }

            if (sz > 0)
            {
                sz = 1;
            }
            else if(sz < 0)
            {
                sz = -1;
            }

            tx += sx;
            tz += sz;

            if ((HeightMap.GetPixel(tx, tz).a - cCheckHeight) > HeightBlockThreshold)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Probes four points at the client's radius, clamped into the grid, plus the centre. If all
    /// were already lit this pass, the client is skipped. The centre is not clamped, so an off-grid
    /// centre index also returns true.
    /// </summary>
    private bool CheckOverlap(int cx, int cz, int iRadius, bool[] bovlap)
    {
        bool bAllOverlap = true;

        int x = 0;
        int z = 0;
        int io = 0;

        z = cz - iRadius;
        x = cx;
        ClipBounds(ref x, ref z);

        io = x + z * TextureWidth;

        if (io < 0 || io >= OccupyCells.Length)
        {
            return true;
        }

        bovlap[(int)eOvlapTest.eOvlapTest_BM] = OccupyCells[io].Frame >= Frame;

        z = cz;
        x = cx - iRadius;
        ClipBounds(ref x, ref z);

        io = x + z * TextureWidth;

        if (io < 0 || io >= OccupyCells.Length)
        {
            return true;
        }

        bovlap[(int)eOvlapTest.eOvlapTest_ML] = OccupyCells[io].Frame >= Frame;

        z = cz + iRadius;
        x = cx;
        ClipBounds(ref x, ref z);

        io = x + z * TextureWidth;

        if (io < 0 || io >= OccupyCells.Length)
        {
            return true;
        }

        bovlap[(int)eOvlapTest.eOvlapTest_TM] = OccupyCells[io].Frame >= Frame;

        z = cz;
        x = cx + iRadius;
        ClipBounds(ref x, ref z);

        io = x + z * TextureWidth;

        if (io < 0 || io >= OccupyCells.Length)
        {
            return true;
        }

        bovlap[(int)eOvlapTest.eOvlapTest_MR] = OccupyCells[io].Frame >= Frame;

        x = cx;
        z = cz;

        io = x + z * TextureWidth;

        if (io < 0 || io >= OccupyCells.Length)
        {
            return true;
        }

        bovlap[(int)eOvlapTest.eOvlapTest_MM] = OccupyCells[io].Frame >= Frame;

        bAllOverlap = bovlap[(int)eOvlapTest.eOvlapTest_BM]
            && bovlap[(int)eOvlapTest.eOvlapTest_ML]
            && bovlap[(int)eOvlapTest.eOvlapTest_TM]
            && bovlap[(int)eOvlapTest.eOvlapTest_MR]
            && bovlap[(int)eOvlapTest.eOvlapTest_MM];


        return bAllOverlap;
    }


    /// <summary>
    /// Clamps a cell coordinate into the texture.
    /// </summary>
    void ClipBounds(ref int x, ref int y)
    {
        if (x < 0)
        {
            x = 0;
        }

        if (x > FogOfWarMap.width - 1)
        {
            x = FogOfWarMap.width - 1;
        }

        if (y < 0)
        {
            y = 0;
        }

        if (y > FogOfWarMap.height - 1)
        {
            y = FogOfWarMap.height - 1;
        }
    }

    /// <summary>
    /// Resumes at CurUpdateIndex and lights up to maxClients clients. With 25 clients and a maximum
    /// of 10, three calls cover 0-9, 10-19 and 20-24; the third resets the index and advances
    /// Frame.
    /// </summary>
    protected void CalculatePixels(int maxClients)
    {
        for (int i = CurUpdateIndex; i < ClientList.Count; i++)
        {
            if (i - CurUpdateIndex >= maxClients)
            {
                CurUpdateIndex = i;
                return;
            }

            GalbetecFowClient client = ClientList[i];
            GetPixels(client);
        }

        CurUpdateIndex = 0;
        Frame++;
    }

    /// <summary>
    /// Runs only when dirty and sets cStatic on every cell of every static client.
    /// </summary>
    protected void CalculateStaticPixels()
    {
        if (m_bStaticDirty)
        {
            for (int i = 0; i < StaticClientList.Count; i++)
            {
                GalbetecFowClient client = StaticClientList[i];
                for (int j = 0; j < client.staticCell.Count; j++)
                {
                    OccupyCells[client.staticCell[j]].cStatic = 1;
                }
            }
            m_bStaticDirty = false;
        }
    }

    /// <summary>
    /// Scans the square around the centre and tests each cell not yet lit this pass and not static.
    /// Cells outside the circle are skipped. The rest are lit outright when heights are ignored,
    /// after a height walk when RunTimeHighMap is set, or after a lookup in the centre cell's baked
    /// visibility record.
    /// </summary>
    private void GetBrightPixels(int cx, int cz, int radius, bool ignoreHeight, CTestInScope ct = null)
    {
        int x = cx - radius;
        int z = cz - radius;

        int cellpos = z * TextureWidth;
        int iRadiusx2 = radius * radius;
        int tempcx = cx;
        int tempcz = cz;

        if (ct != null)
        {
            tempcx = ct.cx;
            tempcz = ct.cz;
        }

        int centerpos = tempcx + tempcz * TextureWidth;

        // cellpos advances in the loop header, so rows skipped by continue still keep it in step,
        // even when it starts negative.
        for (int i = z; i <= z + 2 * radius; i++, cellpos += TextureWidth)
        {
            if (i < 0 || i > FogOfWarMap.height - 1)
            {
                continue;
            }

            // Update counts m_iUpdateLowPriorityFrame from 10 down to 0, so only one Update in
            // eleven scans the full circle; the others clip to the scope rectangle.
            if (m_iUpdateLowPriorityFrame > 0 && (i < m_iMinCord[1] || i > m_iMaxCord[1]))
            {
                continue;
            }

            for (int j = x; j <= x + 2 * radius; j++)
            {
                if (j < 0 || j > FogOfWarMap.width - 1)
                {
                    continue;
                }

                if (m_iUpdateLowPriorityFrame > 0 && (j < m_iMinCord[0] || j > m_iMaxCord[0]))
                {
                    continue;
                }

                //判断是否选中
                int io = j + cellpos;

                if (OccupyCells[io].Frame < Frame && OccupyCells[io].cStatic == 0)
                {
                    if (ct != null)
                    {
                        int dx = j - ct.cx;
                        int dz = i - ct.cz;
                        if (dx * dx + dz * dz > ct.rsqrt)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        int dx = j - cx;
                        int dz = i - cz;
                        if (dx * dx + dz * dz > iRadiusx2)
                        {
                            continue;
                        }
                    }

                    if (ignoreHeight)
                    {
                        OccupyCells[io].Frame = Frame;
                    }
                    else if (RunTimeHighMap)
                    {
                        if (CheckHeightVisible(tempcx, tempcz, j, i))
                        {
                            OccupyCells[io].Frame = Frame;
                        }
                    }
                    else
                    {
                        // The offset is taken from the centre cell, so each coordinate lies in
                        // -radius..radius. The radius must not exceed the table's
                        // sMaxVisibleDistance.
                        if (sCellArray[centerpos].IsVisible(j - tempcx, i - tempcz))
                        {
                            OccupyCells[io].Frame = Frame;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Converts SceneMgr's scope to cell coordinates. The max side gets +1 to include a partly
    /// covered cell: with offset 0 and rpcMapScale 0.32, a max x of 50 gives 16 + 1 = 17.
    /// </summary>
    public void CaculateMinMaxCord()
    {
        cybeZo.TSingleton<SceneMgr>.GetInstance().CalScope(ref m_vMin, ref m_vMax, true);

        m_iMinCord[0] = (int)((m_vMin.x - AreaOffset.x) * rpcMapScale);
        m_iMinCord[1] = (int)((m_vMin.y - AreaOffset.y) * rpcMapScale);

        m_iMaxCord[0] = (int)((m_vMax.x - AreaOffset.x) * rpcMapScale) + 1;
        m_iMaxCord[1] = (int)((m_vMax.y - AreaOffset.y) * rpcMapScale) + 1;

        cybeZo.TSingleton<SceneMgr>.GetInstance().GetCenter(true);
        Vector2 v = cybeZo.TSingleton<SceneMgr>.GetInstance().GetCenter(true);

        ProcessCellCenter[0] = (int)((v.x - AreaOffset.x) * rpcMapScale);
        ProcessCellCenter[1] = (int)((v.y - AreaOffset.y) * rpcMapScale);
    }

    /// <summary>
    /// Returns the world position of the centre cell's minimum corner; cell 16 at MapScale 3.125
    /// and offset 0 gives 50. The y component is left untouched.
    /// </summary>
    public void GetProcessCellPos(ref Vector3 vct)
    {
        vct.x = ProcessCellCenter[0] * MapScale + AreaOffset.x;
        vct.z = ProcessCellCenter[1] * MapScale + AreaOffset.y;
    }

    public void GetProcessCellFogPos(ref Vector3 vct)
    {
        vct.x = ProcessCellCenterFog[0] * MapScale + AreaOffset.x;
        vct.z = ProcessCellCenterFog[1] * MapScale + AreaOffset.y;
    }

    /// <summary>
    /// When threaded, reports whether the worker's last finished buffer was built for the current
    /// scope centre.
    /// </summary>
    public bool CheckFogProcessCellPos(bool bRecal = false)
    {
        if (!UseMultiThread)
        {
            return true;
        }
        return (ProcessCellCenter[0] == ProcessCellCenterFog[0] && ProcessCellCenter[1] == ProcessCellCenterFog[1]);
    }

    /// <summary>
    /// Copies the finished colour buffer into the mesh. Single-threaded code always uses the main
    /// buffer; threaded code reads the one the worker is not writing. It returns false when the
    /// buffer is missing or its length differs from the vertex count. Holding LockBuff around the
    /// call keeps the worker from flipping the flag in between.
    /// </summary>
    public bool SetPixel(MeshFilter meshFilter)
    {
        if (m_bFar)
        {
            if (bPixelFarBack || !UseMultiThread)
            {
                if (PixelBuffExFar != null && PixelBuffExFar.Length == meshFilter.mesh.vertexCount)
                {
                    meshFilter.mesh.colors = PixelBuffExFar;
                    return true;
                }
            }
            else
            {
                if (PixelBuffExFarBack != null && PixelBuffExFarBack.Length == meshFilter.mesh.vertexCount)
                {
                    meshFilter.mesh.colors = PixelBuffExFarBack;
                    return true;
                }
            }
        }
        else
        {
            if (bPixelBack || !UseMultiThread)
            {
                if (PixelBuffEx != null && PixelBuffEx.Length == meshFilter.mesh.vertexCount)
                {
                    meshFilter.mesh.colors = PixelBuffEx;
                    return true;
                }
            }
            else
            {
                if (PixelBuffExBack != null && PixelBuffExBack.Length == meshFilter.mesh.vertexCount)
                {
                    meshFilter.mesh.colors = PixelBuffExBack;
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Finds the client's cell and skips it when CheckOverlap says its area is already lit. Inside
    /// tall terrain it falls back to the last valid cell, then lights with a scaled radius. A
    /// radius of 8 becomes 4 at rate 0.5 for others, or 6 for the main player with a cut of 2.
    /// </summary>
    void GetPixels(GalbetecFowClient client)
    {
        if (null == client)
        {
            return;
        }

        Vector3 v;
        client.GetPosition(out v);

        Int32 cx = (int)((v.x - AreaOffset.x) * rpcMapScale);
        Int32 cz = (int)((v.z - AreaOffset.y) * rpcMapScale);

        bool bAllOvlap = CheckOverlap(cx, cz, client.Radius, m_bOvlap);

        if (bAllOvlap)
        {
            return;
        }

        if (CheckPointValid(cx, cz))
        {
            client.LastValidX = cx;
            client.LastValidY = cz;
        }
        else
        {
            cx = client.LastValidX;
            cz = client.LastValidY;
        }

        if (!client.IsMainPlayer)
        {
            GetBrightPixels(cx, cz, (int)(client.Radius * m_fograte), client.IgnoreHeight);
        }
        else
        {
            GetBrightPixels(cx, cz, client.Radius - m_mianaccutdis, client.IgnoreHeight);
        }
    }

    /// <summary>
    /// Cells whose normalized height is above 0.55 do not count as a standing position.
    /// </summary>
    private bool CheckPointValid(int cx, int cz)
    {
        float h = HeightMap.GetPixel(cx, cz).a;

        if (h > 0.55f)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Maps each mesh vertex to centre plus its offset, or centre minus it when inverted. Vertices
    /// off the grid get ShadowIntensity; the rest take UpdateCell's alpha, or 1 in observer mode
    /// with fog disabled. Nothing is written unless the list and buffer lengths match.
    /// </summary>
    private void DoProcessPixels(int cX, int cY, List<CFogMeshVertex> meshInfo, Color[] pixelbuff, bool bInverse, float delttime, UInt64 frame)
    {
        if ((null != meshInfo) && (null != pixelbuff) && (meshInfo.Count == pixelbuff.Length))
        {
            int io = 0;
            int x, y;
            float a = 0;
            x = y = -1;
            int curFogMeshInfoCenterx = cX;
            int curFogMeshInfoCentery = cY;

            // The client-pass counter is read once here, so every vertex in this fill judges
            // "recently lit" against the same value.
            UInt64 frametemp = Frame;

            for (int i = 0; i < meshInfo.Count; i++)
            {
                if (bInverse)
                {
                    x = curFogMeshInfoCenterx - meshInfo[i].iX;
                    y = curFogMeshInfoCentery - meshInfo[i].iY;
                }
                else
                {
                    x = curFogMeshInfoCenterx + meshInfo[i].iX;
                    y = curFogMeshInfoCentery + meshInfo[i].iY;
                }
                
                if (x < 0 || x >= TextureWidth || y < 0 || y >= TextureHeight)
                {
                    pixelbuff[i].a = ShadowIntensity;
                }
                else
                {
                    io = y * TextureWidth + x;
                    if (io >= 0)
                    {
                        UpdateCell(io, out a, delttime, frame, frametemp);
                        if (cybeZo.TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
                        {
                            if (ObserverController.instance != null && ObserverController.instance.EnableFOW == false)
                            {
                                pixelbuff[i].a = 1;
                            }
                            else
                            {
                                pixelbuff[i].a = a;
                            }
                        }
                        else
                        {
                            pixelbuff[i].a = a;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Single-threaded fill, driven by Update with the frame's deltaTime and Frame as the
    /// once-per-pass guard.
    /// </summary>
    private void PixelsProcess()
    {
        if(m_bFar)
        {
            DoProcessPixels(ProcessCellCenter[0], ProcessCellCenter[1], m_curFogMeshInfo, PixelBuffExFar, m_bInverse, Time.deltaTime, Frame);
        }
        else
        {
            DoProcessPixels(ProcessCellCenter[0], ProcessCellCenter[1], m_curFogMeshInfo, PixelBuffEx, m_bInverse, Time.deltaTime, Frame);
        }
    }

    /// <summary>
    /// Each cell is updated at most once per iCurFrame, so vertices sharing a cell do not fade it
    /// twice. Static cells count as lit now. Cells lit within the last 10 passes fade in by elapsed
    /// time times GradualSpeed; others fade out and are floored at ShadowIntensity.
    /// </summary>
    private void UpdateCell(int io, out float a,float fElapseTime,UInt64 iCurFrame,UInt64 uCheckFrame)
    {
        a = 1.0f;

        if (io >= 0 )
        {
            OccupyCell c = OccupyCells[io];

            if (c.updateFrame < iCurFrame)
            {
                if (c.cStatic == 1)
                {
                    c.Frame = uCheckFrame;
                }

                if (c.Frame >= (uCheckFrame - 10))
                {
                    c.a += fElapseTime * GradualSpeed;
                    c.a = Mathf.Clamp(c.a, 0f, 1f);
                }
                else 
                {
                    //如果这里变成黑暗区域，而且又不是静态阴影，那么直接变成阴影
                    if(c.Frame < (uCheckFrame - 10))
                    {
                        c.a -= fElapseTime * GradualSpeed;
                        if(c.Frame>1 &&c.a<ShadowIntensity)
                        {
                            c.a = ShadowIntensity;
                        }
                        c.a = Mathf.Clamp(c.a, 0f, 1f);
                    }
                   
                }
                if (c.a < ShadowIntensity)
                {
                    c.a = ShadowIntensity;
                }
                c.updateFrame = iCurFrame;
            }
            a = c.a;
        }
    }

    /// <summary>
    /// Worker loop, run about every 8 ms. It measures elapsed time, snapshots the scope centre,
    /// fills the buffer not being shown, then under the mutex publishes the centre and flips the
    /// flag. tempFrame is UpdateCell's once-per-pass guard for this thread.
    /// </summary>
    private void _PixelsProcess()
    {
        long oldtime = 0;
        double elapsedSecs = 0;
        ulong tempFrame = 0;

        DateTime t = System.DateTime.Now;
        oldtime = t.Ticks;
        while (!m_ThreadAbort)
        {
            Thread.Sleep(8);
            int nCenterX;
            int nCenterY;

            DateTime nowtime = System.DateTime.Now;
            // DateTime ticks are 100 ns, so 85000 ticks gives 0.0085 seconds.
            elapsedSecs = (nowtime.Ticks - oldtime) / 1e7f;

            t = System.DateTime.Now;
            oldtime = t.Ticks;
            nCenterX = ProcessCellCenter[0];
            nCenterY = ProcessCellCenter[1];

            if (m_bFar)
            {
                if (bPixelFarBack)
                {
                    DoProcessPixels(nCenterX, nCenterY, m_curFogMeshInfo, PixelBuffExFarBack, m_bInverse, (float)elapsedSecs, tempFrame);
                }
                else
                {
                    DoProcessPixels(nCenterX, nCenterY, m_curFogMeshInfo, PixelBuffExFar, m_bInverse, (float)elapsedSecs, tempFrame);
                }
            }
            else
            {
                if (bPixelBack)
                {
                    DoProcessPixels(nCenterX, nCenterY, m_curFogMeshInfo, PixelBuffExBack, m_bInverse, (float)elapsedSecs, tempFrame);
                }
                else
                {
                    DoProcessPixels(nCenterX, nCenterY, m_curFogMeshInfo, PixelBuffEx, m_bInverse, (float)elapsedSecs, tempFrame);
                }
            }
            if (m_mainLoop != null)
            {
                m_mainLoop.WaitOne();
            }

            ProcessCellCenterFog[0] = nCenterX;
            ProcessCellCenterFog[1] = nCenterY;
            if (m_bFar)
            {
                bPixelFarBack = !bPixelFarBack;
            }
            else
            {
                bPixelBack = !bPixelBack;
            }
            
            if (m_mainLoop != null)
            {
                m_mainLoop.ReleaseMutex();
            }
            tempFrame++;
        }
    }

    /// <summary>
    /// Any exception ends the worker and is logged, including the one Interrupt raises from
    /// StopThread.
    /// </summary>
    void PixelThread()
    {
        try
        {
            _PixelsProcess();
        }
        catch (Exception e)
        {
            Debug.LogError("Unexpected Death: " + e.ToString());
        }
    }

    /// <summary>
    /// Returns the flat indices of cells within the client's radius that pass the height-map walk.
    /// Unlike GetBrightPixels, it ignores Frame, static flags and the baked table.
    /// </summary>
    public List<int> GetBrightCell(GalbetecFowClient client)
    {
        int cx = (int)((client.transform.position.x - AreaOffset.x) * rpcMapScale);
        int cz = (int)((client.transform.position.z - AreaOffset.y) * rpcMapScale);

        return GetBrightCell(cx, cz, client);
    }        
        
    private List<int> GetBrightCell(int cx, int cz, GalbetecFowClient client)
    {
        List<int> bright = new List<int>();

        int radius = client.Radius;

        int x = cx - radius;
        int z = cz - radius;

        for (int i = z; i <= z + 2 * radius; i++)
        {
            for (int j = x; j <= x + 2 * radius; j++)
            {
                if (j < 0 || j > FogOfWarMap.width - 1 || i < 0 || i > FogOfWarMap.height - 1)
                {
                    continue;
                }
                int dx = j - cx;
                int dz = i - cz;

                if (dx * dx + dz * dz > radius * radius)
                {
                    continue;
                }

                int io = j + i * TextureWidth;
                if (CheckHeightVisible(cx, cz, j, i))
                {
                    bright.Add(io);
                }
            }
        }
        return bright;
    }    

    /// <summary>
    /// If the position's cell is at or above 0.70, it searches square rings of radius 1 to 9 for
    /// the first cell below that height and returns that cell's minimum corner, keeping y. Ring
    /// cells are tried by ascending x offset, then z. Without a match, pos comes back unchanged.
    /// </summary>
    private Vector3 GetPosNotInFogWall(Vector3 pos)
    {
        int cellx = (int)((pos.x - AreaOffset.x) * rpcMapScale);
        int cellz = (int)((pos.z - AreaOffset.y) * rpcMapScale);

        float curheight = HeightMap.GetPixel(cellx, cellz).a;
        float fWallThreshold = 0.70f;//与编辑器选择地表高度一致
        //如果在山体内
        if(curheight>= fWallThreshold)
        {
             for (int i = 1; i < 10; i++)
             {
                 for (int j = -i; j <= i; j++)
                 {
                     for (int k = -i; k <= i; k++)
                     {
                         if (Mathf.Max(Mathf.Abs(j), Mathf.Abs(k)) == i)
                         {
                             // Only the low side is clamped; the height map's clamp wrap mode
                             // handles reads past the far edge.
                             int x = Mathf.Max(0, cellx + j);
                             int z = Mathf.Max(0, cellz + k);

                             float height = HeightMap.GetPixel(x, z).a;

                             if (height < fWallThreshold)
                             {
                                 pos.x = x / rpcMapScale + AreaOffset.x;
                                 pos.z = z / rpcMapScale + AreaOffset.y;
                                 return pos;
                             }

                         }
                     }
                 }
             }
        }


        return pos;
    }
    /// <summary>
    /// Stops the worker on quit. Abort covers a thread still referenced after StopThread.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (UseMultiThread && (m_pixelThread != null))
        {
            StopThread();
            if (m_pixelThread != null)
            {
                m_pixelThread.Abort();
            }
        }
    }

    /// <summary>
    /// Takes the same mutex the worker holds while flipping buffers. A mutex must be released by
    /// the thread that took it, so UnLockBuff has to be called from the same thread.
    /// </summary>
    public void LockBuff()
    {
        if (UseMultiThread && m_mainLoop != null)
        {
            m_mainLoop.WaitOne();
        }
    }

    public void UnLockBuff()
    {
        if (UseMultiThread && m_mainLoop != null)
        {
            m_mainLoop.ReleaseMutex();
        }
    }

    /// <summary>
    /// Countdown that decides which Updates clip GetBrightPixels to the scope rectangle.
    /// </summary>
    private int m_iUpdateLowPriorityFrame = 0;

    /// <summary>
    /// Order matters: static stamps come first so the client pass skips static cells, and the scope
    /// is computed before lighting uses it. The single-threaded fill runs after lighting, then the
    /// low-priority countdown advances and dead clients are polled.
    /// </summary>
    void Update()
    {
        CalculateStaticPixels();
        CaculateMinMaxCord();
        CalculatePixels(MaxClientsUpdatePerLoop);
        if (!UseMultiThread)
        {
            PixelsProcess();
        }

        if(m_iUpdateLowPriorityFrame>0)
        {
            m_iUpdateLowPriorityFrame--;
        }
        else
        {
            m_iUpdateLowPriorityFrame = 10;
        }

        for (int i = 0; i < DeadClientList.Count; i++)
        {
            DeadClientList[i].CheckDeadExpose();
        }
    }
}
