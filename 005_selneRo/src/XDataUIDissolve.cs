/*
 * Holds a dissolve texture, three colors defaulting to white and a DissolvePower of 0.75, and
 * binds to CodeUpdateManager in Awake. ExecuteInEditMode makes Awake run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class XDataUIDissolve:MonoBehaviour {

    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
    void Start()
    {
    }
    public Texture2D disTex;
    public Color Color1  = Color.white;
    public Color Color2 = Color.white;
    public Color Color3 = Color.white;
    public float DissolvePower = 0.75f;
}
