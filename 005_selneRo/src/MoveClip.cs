/*
 * Runs in edit mode too. Each frame it converts ClipBtn's local position and SphereCollider radius
 * into the UITexture's 0..1 space. It sends them as _CenterX, _CenterY and _Radius to DynamicMat
 * only when a value changes, and sends all three again when the material instance changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MoveClip : MonoBehaviour
{
    public GameObject ClipBtn;
    //UI的Mat
    UnityEngine.Material _lastMat;
    UITexture _uiTex;
    // Use this for initialization
    void Start()
    {
        _uiTex = GetComponent<UITexture>();
    }
    

    // Update is called once per frame
    void Update()
    {
        // Axes are swapped: x comes from -y over width and y from x over height, both centered on
        // 0.5. Example: width 200 and local y = -50 give PosX = 0.75, and a collider radius of 20
        // gives 0.1.
        PosX = -ClipBtn.transform.localPosition.y / _uiTex.width + 0.5f;
        PosY = ClipBtn.transform.localPosition.x / _uiTex.height + 0.5f;
        radius = (ClipBtn.collider as SphereCollider).radius / _uiTex.width;
        if (lastRadius != radius && _uiTex.DynamicMat != null)
        {
            lastRadius = radius;
            _uiTex.DynamicMat.SetFloat("_Radius", radius);
        }
        if (lastPosX != PosX && _uiTex.DynamicMat != null)
        {
            lastPosX = PosX;
            _uiTex.DynamicMat.SetFloat("_CenterX", PosX);
        }
        if (lastPosY != PosY && _uiTex.DynamicMat != null)
        {
            lastPosY = PosY;
            _uiTex.DynamicMat.SetFloat("_CenterY", PosY);
        }
        //当外部改变uiTex的贴图的时候去刷新shader参数
        if (_uiTex.DynamicMat != _lastMat)
        {
            _lastMat = _uiTex.DynamicMat;
            _uiTex.DynamicMat.SetFloat("_Radius", radius);
            _uiTex.DynamicMat.SetFloat("_CenterX", PosX);
            _uiTex.DynamicMat.SetFloat("_CenterY", PosY);
        }
    }
    float lastRadius = 0;
    float lastPosX = 0;
    float lastPosY = 0;

    float radius = 0;
    float PosX = 0;
    float PosY = 0;
}
