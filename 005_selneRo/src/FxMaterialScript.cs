/*
 * Drives an effect material's shaders and UV animation from inspector values. Awake finds or
 * creates the material, picking a shader by blend mode, then pushes textures, color, UV transforms
 * and render queue into it. Start decides which of three animations are in use: sprite-sheet
 * tiles, flow-map distortion and main UV scrolling. If none is in use, it disables the component.
 * Each Update then advances only those animations and writes their vectors to the material.
 * ResetEffectMaterialScript rewinds the shared timers (startTime, tile, flow window) for replay,
 * and Pause shifts startTime.
 */
using UnityEngine;
using System;
using System.Security;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;

/// <summary>
/// Public fields are the authored settings; private ones hold per-play timing state that Start,
/// ResetEffectMaterialScript and Pause reset or shift.
/// </summary>
public class FxMaterialScript : MonoBehaviour	{
    #region Enumerator types
    /// <summary>
    /// Blending mode enumerator for Shader UI
    /// </summary>
    public enum FxBlendMode {
        /// <summary>
        /// Each value selects one of the six shader fields when Awake has to create a new material;
        /// it also fills the last byte of the EncodePropertyLess buffer.
        /// </summary>
        AlphaBlend,
        Additive,
        AlphaBlendZTestOff,
        AdditiveZTestOff,
        AlphaBlendZWriteOn,
        AdditiveZWriteOn,
    }

    /// <summary>
    /// Layer mode for render order
    /// </summary>
    public enum FxLayerMode {
        /// <summary>
        /// RefreshParameter maps these to render queues 2999, 3000 and 3001, or 2399, 2400 and 2401
        /// for the Offset values, so Front draws before Middle and Back within each group.
        /// </summary>
        Front,
        Middle,
        Back,
        FrontOffset,
        MiddleOffset,
        BackOffset,
    }

    public enum FxSeqType {
        /// <summary>
        /// TimeSequence steps to the next tile every seqValue seconds, TimeRandom jumps to a random
        /// tile on the same interval, and FixedFrame shows tile (int)seqValue.
        /// </summary>
        TimeSequence,
        TimeRandom,
        FixedFrame,
    }

    #endregion Enumerator types

    #region Static Parameters

    /// <summary>
    /// Substituted for a non-positive seqValue in UpdateUVTile so the tile interval stays above
    /// zero.
    /// </summary>
    private const float EPSILON = 0.00001f;

    /// <summary>
    /// Any of these left unassigned is looked up by shader name in Awake before a material is
    /// created.
    /// </summary>
    public Shader AlphaBlendShader;
    public Shader AdditiveShader;
    public Shader AlphaBlendShaderZTestOff;
    public Shader AdditiveShaderZTestOff;
    public Shader AlphaBlendShaderZWriteOn;
    public Shader AdditiveShaderZWriteOn;

    #endregion Static Parameters

    #region Memer Variables : shared if not marked as another group

    /// <summary>
    /// The material every update writes to; in play mode with a renderer, Awake replaces it with
    /// the renderer's material.
    /// </summary>
    public UnityEngine.Material material;
    public FxBlendMode blend = FxBlendMode.AlphaBlend;
    public FxLayerMode layer = FxLayerMode.Middle;
    public UnityEngine.Color color = UnityEngine.Color.white;
    public float brightness = 1.0f;
    public FxSeqType seqType = FxSeqType.TimeSequence;

    public UnityEngine.Texture mainTex;
    /// <summary>
    /// uoffset and voffset grow by uspeed and vspeed per second while main UV scrolling runs;
    /// uoffsetOrg and voffsetOrg keep the values from the last RefreshParameter so OnEnable can
    /// rewind them.
    /// </summary>
    public float uoffset = 0.0f;
    public float voffset = 0.0f;
    public float uscale = 1.0f;
    public float vscale = 1.0f;
    private float uoffsetOrg = 0.0f;
    private float voffsetOrg = 0.0f;
    public float uvrotate = 0.0f;
    public float uspeed = 0.0f;
    public float vspeed = 0.0f;
    public bool resetOffsetOnEnable = false;

    public UnityEngine.Texture maskTex;
    public float maskuoffset = 0.0f;
    public float maskvoffset = 0.0f;
    public float maskuscale = 1.0f;
    public float maskvscale = 1.0f;
    public float maskuvrotate = 0.0f;

    public UnityEngine.Texture flowTex;
    public float flowuspeed = 0.0f;
    public float flowvspeed = 0.0f;
    /// <summary>
    /// A duration in seconds, not an absolute time: flow runs for this long starting flowDelayTime
    /// after Start or a reset. It also divides the elapsed time to give the curve input.
    /// </summary>
    public float flowStopTime = 999.0f;
    public float flowDelayTime = 0.0f;
    /// <summary>
    /// Passed unchanged as the w component of _FlowUVParam.
    /// </summary>
    public float flowOffset = -0.5f;
    public float flowStrengthValue = 0.1f;
    public float flowRotate = 0.0f;
    /// <summary>
    /// Evaluated on the elapsed fraction of the flow window, then multiplied by flowStrengthValue.
    /// </summary>
    public AnimationCurve flowStrengthCurve = new AnimationCurve();
    private float flowElapsedTime = 0.0f;
    private float flowStartTimeAbs = 0.0f;
    private float flowStopTimeAbs = 0.0f;
    private float flowElapsedRate = 0.0f;
    private float flowuoffset = 0.0f;
    private float flowvoffset = 0.0f;
    private float flowStrength = 0.0f;
    /// <summary>
    /// Packed as (u scroll, v scroll, strength, flowOffset) for the _FlowUVParam shader vector.
    /// </summary>
    private Vector4 flowParam = new Vector4();

    /// <summary>
    /// Seconds per tile for the time-based sequence types, or the tile index for FixedFrame.
    /// </summary>
    public float seqValue = 0.0f;
    /// <summary>
    /// A 1×1 grid means no tile animation; see UseTileAnim.
    /// </summary>
    public int tileCol = 1;
    public int tileRow = 1;

    /// <summary>
    /// With tile animation on, a positive delay keeps the material fully transparent until that
    /// many seconds pass; once stops and hides the effect after the last tile.
    /// </summary>
    public float delay = 0.0f;
    public bool once = false;
    #endregion Memer Variables : shared if not marked as another group

    #region Memer Variables : privately managed
    /// <summary>
    /// bDelayStart turns true when the delay has elapsed; begintime holds the seconds waited so
    /// far.
    /// </summary>
    private bool bDelayStart = false;
    private float begintime = 0.0f;
    /// <summary>
    /// Set when a once-only sequence has shown its last tile; it blocks tile updates until
    /// ResetEffectMaterialScript.
    /// </summary>
    private bool bUvAnimEnd = false;
    /// <summary>
    /// Reference time for both the delay wait and the tile interval; reset whenever either elapses,
    /// and moved forward by Pause.
    /// </summary>
    private float startTime = 0.0f;
    private int tile = 0;

    //FxMaker now use this to determine fx play or not.
    private bool m_bInFxMaker = false;
    private bool m_bUseUVTile = true;
    private bool m_bUseUVFlow = true;
    /// <summary>
    /// Lets a 1×1 grid write _UVTile only once.
    /// </summary>
    private bool m_bUVInitialized = false;
    private bool m_bUseUVMain = false;
    #endregion Memer Variables : privately managed

    /// <summary>
    /// Managed Render queue for sorting transparent object
    /// </summary>
    public int renderQueue {
        // Reads and writes go straight to the material; with none, the getter reports 0 and the
        // setter does nothing.
        get {
            if(material != null) {
                return material.renderQueue;
            }
            return 0;
        }
        set {
            if(material != null) {
                material.renderQueue = value;
            }
        }
    }

    /// <summary>
    /// Builds a 1025-byte buffer of four 256-byte slots: the UTF-8 names of the main, mask and flow
    /// textures, then the keyword string, with the blend mode in the last byte. Unset slots stay
    /// zero. Returns the buffer's MD5 as 32 uppercase hex characters, so equal textures, keywords
    /// and blend give an equal string.
    /// </summary>
    private string EncodePropertyLess() {
        const int TEXTURE_BUF_SIZE = 256;
        const int PROPERTY_BUF_SIZE = TEXTURE_BUF_SIZE * 4 + 1;
        var bytes = new byte[PROPERTY_BUF_SIZE];

        for(var ii = 0; ii < PROPERTY_BUF_SIZE; ii++) { bytes[ii] = 0; }

        if(mainTex != null) {
            var buf = Encoding.UTF8.GetBytes(mainTex.name);
            buf.CopyTo(bytes, TEXTURE_BUF_SIZE * 0);
        }
        if(maskTex != null) {
            var buf = Encoding.UTF8.GetBytes(maskTex.name);
            buf.CopyTo(bytes, TEXTURE_BUF_SIZE * 1);
        }
        if(flowTex != null) {
            var buf = Encoding.UTF8.GetBytes(flowTex.name);
            buf.CopyTo(bytes, TEXTURE_BUF_SIZE * 2);
        }

        var keywords = "";
        keywords += (maskTex != null) ? "MASK_ON" : "MASK_OFF";
        keywords += (flowTex != null) ? "_FLOW_ON" : "_FLOW_OFF";
        Encoding.UTF8.GetBytes(keywords).CopyTo(bytes, TEXTURE_BUF_SIZE * 3);

        bytes[PROPERTY_BUF_SIZE - 1] = (byte)blend;
        MD5 md5 = new MD5CryptoServiceProvider();
        var hash = md5.ComputeHash(bytes);
        return BitConverter.ToString(hash).Replace("-", string.Empty);
    }


    #region MonoBehaviour Methods

    /// <summary>
    /// Order matters: shaders must be resolved before a material can be made from them, and the
    /// material must be settled before textures and parameters are pushed.
    /// </summary>
    void Awake() {
        bUvAnimEnd = false;
        tile = 0;

        if(AlphaBlendShader == null) {
            AlphaBlendShader = Shader.Find("Unlit/Alpha Blend");
        }
        if(AdditiveShader == null) {
            AdditiveShader = Shader.Find("Unlit/Additive");
        }
        if (AlphaBlendShaderZTestOff == null) {
            AlphaBlendShaderZTestOff = Shader.Find("Unlit/Alpha Blend ZTestOff");
        }
        if (AdditiveShaderZTestOff == null) {
            AdditiveShaderZTestOff = Shader.Find("Unlit/Additive ZTestOff");
        }
        if (AlphaBlendShaderZWriteOn == null) {
            AlphaBlendShaderZWriteOn = Shader.Find("Unlit/Alpha Blend ZWriteOn");
        }
        if(AdditiveShaderZWriteOn == null) {
            AdditiveShaderZWriteOn = Shader.Find("Unlit/Additive ZWriteOn");
        }

        // Renderer.material returns this renderer's own instance, so later SetVector calls affect
        // only this object; without a renderer Awake stops here and nothing is pushed.
        if(Application.isPlaying) {
            var r = gameObject.GetComponent<UnityEngine.Renderer>();
            if(!m_bInFxMaker && (r == null)) {
                return;
            }
            if(!m_bInFxMaker) {
                material = r.material;
            }
        }

        //material = null이면 새로 생산
        if(material == null) {
            // Creates a material from the shader matching blend and gives it to the renderer;
            // reading it back stores the instance the renderer holds.
            switch(blend) {
            case FxBlendMode.AlphaBlend:
                gameObject.renderer.material = new UnityEngine.Material(AlphaBlendShader);
                break;
            case FxBlendMode.Additive:
                gameObject.renderer.material = new UnityEngine.Material(AdditiveShader);
                break;
            case FxBlendMode.AlphaBlendZTestOff:
                gameObject.renderer.material = new UnityEngine.Material(AlphaBlendShaderZTestOff);
                break;
            case FxBlendMode.AdditiveZTestOff:
                gameObject.renderer.material = new UnityEngine.Material(AdditiveShaderZTestOff);
                break;
            case FxBlendMode.AlphaBlendZWriteOn:
                gameObject.renderer.material = new UnityEngine.Material(AlphaBlendShaderZWriteOn);
                break;
            case FxBlendMode.AdditiveZWriteOn:
                gameObject.renderer.material = new UnityEngine.Material(AdditiveShaderZWriteOn);
                break;
            }
            material = gameObject.renderer.material;
            startTime = Time.time;

            RefreshTexture();	//텍스쳐는 항상 새로 설정한다.
            RefreshParameter();
        }
        else {
            // An existing material keeps its textures and only parameters are re-applied; outside
            // play mode it is first taken from the renderer.
            if(!Application.isPlaying && !m_bInFxMaker) {
                material = gameObject.renderer.material;
            }
            if(material.name.ToLower().Contains("diffuse")) {
            }
            startTime = Time.time;
            RefreshParameter(this.material, false);
        }
    }

    /// <summary>
    /// Flow window is fixed in absolute time here: with flowDelayTime 0.5 and flowStopTime 2 at
    /// Time.time 10, flow runs from 10.5 until just before 12.5.
    /// </summary>
    void Start() {
        startTime = Time.time;
        flowElapsedTime = 0.0f;
        flowStartTimeAbs = Time.time + flowDelayTime;
        flowStopTimeAbs = flowStartTimeAbs + flowStopTime;
        flowuoffset = 0.0f;
        flowvoffset = 0.0f;
        flowStrength = 0.0f;
        flowParam = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
        if(material != null) {
            // Clears flow distortion so none shows before the window opens.
            material.SetVector("_FlowUVParam", flowParam);
        }


        m_bUseUVTile = UseTileAnim();
        m_bUseUVFlow = UseFlowAnim();
        m_bUseUVMain = UseUVAnim();

        // Hides the effect until UpdateUVTile finishes the delay and restores color.
        if((material != null) && m_bUseUVTile && (delay > 0.0f)) {
            var clr = material.color;
            clr.a = 0.0f;
            material.color = clr;
        }
        // With nothing to animate and not under FxMaker, the component disables itself so Update
        // no longer runs.
        if(!m_bUseUVFlow && !m_bUseUVTile && !m_bInFxMaker && !m_bUseUVMain) {
            enabled = false;
        }
    }

    /// <summary>
    /// Rewinds main UV scrolling to the offsets saved by the last RefreshParameter.
    /// </summary>
    void OnEnable() {
        if(resetOffsetOnEnable) {
            uoffset = uoffsetOrg;
            voffset = voffsetOrg;
        }
    }

    /// <summary>
    /// Runs one Update at once, still subject to the pause and missing-material checks.
    /// </summary>
    public void ForceUpdate() {
        Update();
    }

    void RefreshTexture() {
        if(material) {	//renderer가 없다면 texture 설정을 하지 않는다.
            RefreshTexture(material);
        }
    }
    /// <summary>
    /// Only assigned textures are set; a null field leaves the material's current texture in place.
    /// </summary>
    void RefreshTexture(UnityEngine.Material mat) {
        if(mat) {
            if(mainTex != null) {
                mat.SetTexture("_MainTex", mainTex);
            }
            if(maskTex != null) {
                mat.SetTexture("_MaskTex", maskTex);
            }

            if(flowTex != null) {
                mat.SetTexture("_FlowTex", flowTex);
            }
        }
    }

    void RefreshParameter() {
        if(material) {	//renderer가 없다면 texture 설정을 하지 않는다.
            RefreshParameter(material, false);
        }
    }
    /// <summary>
    /// Snapshots the offsets for OnEnable even when mat is null. It then writes color, main and
    /// mask UV transforms, brightness, flow rotation and render queue.
    /// </summary>
    void RefreshParameter(UnityEngine.Material mat, bool isRunning = false) {
        uoffsetOrg = uoffset;
        voffsetOrg = voffset;

        if(mat) {	//renderer가 없다면 texture 설정을 하지 않는다.

            //fx mode로 play될 경우만 keyword를 간단하게 설정한다. 
            if(!isRunning) {
                // Rebuilds the keywords with the mask and flow toggles first, then every other
                // existing keyword, so exactly one of each pair remains.
                List<string> Keywords = new List<string>();
                Keywords.Add((maskTex != null) ? "MASK_ON" : "MASK_OFF");
                Keywords.Add((flowTex != null) ? "_FLOW_ON" : "_FLOW_OFF");
                for(int ii = 0; ii < mat.shaderKeywords.Length; ii++) {
                    if(mat.shaderKeywords[ii] != "MASK_ON" && mat.shaderKeywords[ii] != "MASK_OFF" &&
                        mat.shaderKeywords[ii] != "_FLOW_OFF" && mat.shaderKeywords[ii] != "_FLOW_ON") {
                        Keywords.Add(mat.shaderKeywords[ii]);
                    }
                }
                mat.shaderKeywords = Keywords.ToArray();
            }

            mat.color = color;
            // _UVParam and _MaskUVParam share the layout (u offset, v offset, u scale, v scale),
            // so param is reused for both.
            Vector4 param;
            param.x = uoffset;
            param.y = voffset;
            param.z = uscale;
            param.w = vscale;
            mat.SetVector("_UVParam", param);
            mat.SetFloat("_Rotate", uvrotate);
            param.x = maskuoffset;
            param.y = maskvoffset;
            param.z = maskuscale;
            param.w = maskvscale;
            mat.SetVector("_MaskUVParam", param);
            mat.SetFloat("_MaskRotate", maskuvrotate);
            mat.SetFloat("_Brightness", brightness);
            mat.SetFloat("_FlowRotate", flowRotate);
            switch(layer) {
            case FxLayerMode.Front:
                mat.renderQueue = (3000 - 1);
                break;
            case FxLayerMode.Middle:
                mat.renderQueue = 3000;
                break;
            case FxLayerMode.Back:
                mat.renderQueue = (3000 + 1);
                break;
            case FxLayerMode.FrontOffset:
                mat.renderQueue = (2400 - 1);
                break;
            case FxLayerMode.MiddleOffset:
                mat.renderQueue = 2400;
                break;
            case FxLayerMode.BackOffset:
                mat.renderQueue = (2400 + 1);
                break;
            }
        }
    }

    void DestroyObject(UnityEngine.Object obj) {
        Destroy(obj);
    }

    void OnDestroy() {
        if(material != null && !Application.isPlaying)	//playing이 아닐 경우에만 자원을 해제한다.
		{
            Destroy(material);
            material = null;
        }
    }

    /// <summary>
    /// While a positive delay is pending, begintime tracks seconds since startTime and no tile is
    /// written. Once it reaches delay, startTime restarts and full color returns. Since begintime
    /// is refreshed after the check, this happens one frame after delay is reached.
    /// </summary>
    void UpdateUVTile() {
        bool bUvUpdate = true;
        if((delay > 0.0f) && !bDelayStart) {
            if(begintime >= delay) {
                bDelayStart = true;
                startTime = Time.time;
                material.color = color;
            }
            else {
                begintime = Time.time - startTime;
                bUvUpdate = false;
            }
        }

        if(bUvUpdate && !bUvAnimEnd) {
            bool bChangedTile = true;
            Vector4 uvTile = new Vector4(0.0f, 0.0f, 1.0f, 1.0f);
            // A 1×1 grid always maps the whole texture; after the first write m_bUVInitialized
            // suppresses repeats.
            if(tileCol == 1 && tileRow == 1) {
                uvTile.x = uvTile.y = 0.0f;
                uvTile.z = uvTile.w = 1.0f;
                tile = 0;

                //한번만 setting해주면 된다.
                if(m_bUVInitialized) {
                    bChangedTile = false;
                }
            }
            else {
                int totalTileCount = tileCol * tileRow;
                if(seqType == FxSeqType.TimeSequence
                    || seqType == FxSeqType.TimeRandom) {
                    if(seqValue <= 0.0f) {
                        seqValue = EPSILON;	// 0으로 나누면 exception!!
                    }
                    //texture sequence timer
                    if(Time.time - startTime >= seqValue) {
                        if(seqType == FxSeqType.TimeSequence) {
                            tile++;
                            // Reaching the tile count hides the material and sets bUvAnimEnd,
                            // which stops the write below and all later tile updates.
                            if(once && tile >= totalTileCount) // 마지막 tile까지 출력했다면.
                            {
                                bUvAnimEnd = true;
                                var colorTemp = color;
                                colorTemp.a = 0.0f;
                                material.color = colorTemp;
                            }
                        }
                        else {
                            // Random.Range with floats can return 1.0, giving totalTileCount; the
                            // modulo below folds that to 0.
                            tile = (int)(UnityEngine.Random.Range(0.0f, 1.0f) * totalTileCount);
                        }
                        if(totalTileCount != 0) {
                            tile = tile % totalTileCount;
                        }
                        startTime = Time.time;
                    }
                }
                else {
                    // Example: seqValue 5.7 on a 2×2 grid gives tile 5, then 5 % 4 = 1.
                    tile = (int)seqValue;
                    tile = tile % totalTileCount;
                }

                // Tiles count left to right from the top row while UV v starts at the bottom,
                // hence the row flip. With 4 columns, 2 rows and tile 5: row 5/4 = 1 flips to 0,
                // column 5 % 4 = 1, so _UVTile is (0.25, 0, 0.25, 0.5).
                if(tileCol > 0) {
                    int normalizedRow = (tile / tileCol);
                    normalizedRow = tileRow - 1 - normalizedRow;
                    int normalizedCol = tile % tileCol;

                    uvTile.x = normalizedCol / (float)tileCol;
                    uvTile.y = normalizedRow / (float)tileRow;
                    uvTile.z = 1.0f / tileCol;    //Width
                    uvTile.w = 1.0f / tileRow;    //Height
                }
            }
            // FxMaker mode writes every frame regardless of change or end state.
            if(((!bUvAnimEnd) && bChangedTile) || (m_bInFxMaker)) {
                material.SetVector("_UVTile", uvTile);
                m_bUVInitialized = true;
            }
        }
    }

    /// <summary>
    /// Flow advances only inside [flowStartTimeAbs, flowStopTimeAbs); afterwards the last vector
    /// stays on the material. Example: flowStopTime 2, one second in, flowElapsedRate is 0.5 and
    /// strength is curve(0.5) times flowStrengthValue.
    /// </summary>
    void UpdateFlow() {
        if(flowStartTimeAbs <= Time.time && Time.time < flowStopTimeAbs) {
            flowElapsedTime += Time.deltaTime;
            flowuoffset += flowuspeed * Time.deltaTime;
            flowvoffset += flowvspeed * Time.deltaTime;
            flowElapsedRate = flowElapsedTime / flowStopTime;
            flowStrength = flowStrengthCurve.Evaluate(flowElapsedRate) * flowStrengthValue;

            flowParam.x = flowuoffset;
            flowParam.y = flowvoffset;
            flowParam.z = flowStrength;
            flowParam.w = flowOffset;

            material.SetVector("_FlowUVParam", flowParam);
        }
    }

    /// <summary>
    /// Only offsets move; uspeed 0.5 adds 0.5 to uoffset per second, and scale is re-sent
    /// unchanged.
    /// </summary>
    void UpdateUVAnim() {
        uoffset += uspeed * Time.deltaTime;
        voffset += vspeed * Time.deltaTime;

        Vector4 param;
        param.x = uoffset;
        param.y = voffset;
        param.z = uscale;
        param.w = vscale;
        material.SetVector("_UVParam", param);
    }

    // Update is called once per frame
    void Update() {
        // Pause stops every animation; FxMaker mode runs all three regardless of the use flags.
        if(isPaused) {
            return;
        }

        if(material == null) {
            return;
        }
        if(m_bInFxMaker) {
            EditorUpdate();
        }
        else {
            RuntimeUpdate();
        }

    }
    void EditorUpdate() {
        //FxMaker로 사용될때만 Flag와 관계없이 호출된다.
        UpdateUVTile();
        UpdateFlow();
        UpdateUVAnim();
    }

    void RuntimeUpdate() {
        if(m_bUseUVTile) {
            UpdateUVTile();
        }
        if(m_bUseUVFlow) {
            UpdateFlow();
        }
        if(m_bUseUVMain) {
            UpdateUVAnim();
        }
    }

    /// <summary>
    /// 타일 데이터 사용 여부.
    /// </summary>
    public bool UseTileAnim() {
        // Any grid other than 1×1 counts as tile animation.
        return (tileCol != 1) || (tileRow != 1);
    }

    /// <summary>
    /// Flow Map 타일 데이터 사용 여부.
    /// </summary>
    public bool UseFlowAnim() {
        // A squared speed of at least 0.01 means a flow speed of at least 0.1 in magnitude; a flow
        // texture alone also enables flow.
        return ((flowuspeed * flowuspeed >= 0.01f)
              || (flowvspeed * flowvspeed >= 0.01f)
              || (flowTex != null));
    }

    public bool UseUVAnim() {
        // The threshold here is 0.01 in magnitude, ten times smaller than the flow test.
        return ((Math.Abs(uspeed) >= 0.01f)
              || (Math.Abs(vspeed) >= 0.01f));
    }


    /// <summary>
    /// Effect State Reset 함수.
    /// </summary>
    public void ResetEffectMaterialScript() {
        //Start()에서 호출되는 것이다.
        m_bUseUVTile = UseTileAnim();
        // Flags are recomputed from current fields, so inspector changes take effect on replay.
        m_bUseUVFlow = UseFlowAnim();
        m_bUseUVMain = UseUVAnim();

        //PreStart 부분만 Start()부분에서 따로 뺌..
        bDelayStart = false;
        bUvAnimEnd = false;
        begintime = 0.0f;
        tile = 0;
        startTime = Time.time;
        flowElapsedTime = 0.0f;
        // Flow window restarts relative to now, as in Start.
        flowStartTimeAbs = Time.time + flowDelayTime;
        flowStopTimeAbs = flowStartTimeAbs + flowStopTime;
        flowuoffset = 0.0f;
        flowvoffset = 0.0f;
        flowStrength = 0.0f;

        //playback 될때는 m_bUseUVTile 여부가 중요하다.
        if(material != null) {
            var clr = color;
            if(m_bUseUVTile && (delay > 0.0f)) {
                clr.a = 0.0f;
            }
            // Restores full color, or alpha zero when a delayed tile animation must wait again.
            material.color = clr;
        }

        // Also clears any pause, so a paused effect resumes on reset.
        pauseTime = 0;
        isPaused = false;
    }


    /// <summary>
    /// Resuming moves startTime forward by the paused span so the delay and tile timers continue
    /// where they stopped; paused at 4 s and resumed at 7 s adds 3 s.
    /// </summary>
    public void Pause(bool pause) {
        if(pause) {
            pauseTime = Time.time;
            isPaused = true;
        }
        else {
            // Shifts only when actually paused, so a redundant unpause leaves startTime alone.
            if(isPaused) {
                startTime += (Time.time - pauseTime);
            }
            isPaused = false;
        }
    }

    /// <summary>
    /// Time.time of the last Pause(true), used to measure the paused span.
    /// </summary>
    private float pauseTime;
    private bool isPaused;
    #endregion MonoBehaviour Methods
}
