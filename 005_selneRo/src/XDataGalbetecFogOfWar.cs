using UnityEngine;

public class XDataGalbetecFogOfWar : MonoBehaviour
{
    /// <summary>
    /// Static fields are shared by every instance, so changing one affects all of them.
    /// </summary>
    public static int sMaxVisibleDistance = 10;

    public static int sCellVisibleDataSideLength = 21;

    //the texture pixel number per axis which generate the fog of war
    public int FOWTextureQuality = 64;

    //the fog color
    public Color FogColor = Color.black;

    //decide how dark the shadow it is
    public float ShadowIntensity = 0.3f;

    //how fast the fog spreads
    public float EdgeSpread = 1;

    //the smooth feather gradualy it is
    public float GradualSpeed = 1;
 
    public int SampleHeightQuality = 5;

    public float HeightBlockThreshold = 0.3f;

    public int MaxClientsUpdatePerLoop = 10;

    //if you use the multi thread
    public bool UseMultiThread = true;

    //the UFOW shader
    public Shader shader;

    //the max area in which the UFOW works
    public BoxCollider AreaBox;

    //raytracer layermask
    public LayerMask SampleHeightLayer;

    //if you use the runtime height map
    public bool RunTimeHighMap;
    //if save the runtime height map
    public bool SaveHighMap;
    /// <summary>
    /// Must be assigned before Awake runs, or this object is never bound.
    /// </summary>
    public GameObject FogPlane;
    void Awake()
    {
        // Without a fog plane, nothing is registered with the update manager.
        if (FogPlane == null)
        {
            return;
        }
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
    }
}
