using UnityEngine;

/// <summary>
/// Root of the battle's HP bars: the bar prefabs for heroes, soldiers and other units, and
/// whether the bars are drawn grey (copied into every bar widget as it is set up).
/// </summary>
public class HPRoot : MonoBehaviour
{
    public static bool Gray = false;

    public GameObject heroGo;
    public GameObject soliderGo;
    public GameObject otherGo;

    void Awake()
    {
        XDataHPRoot data = GetComponent<XDataHPRoot>();
        if (data != null)
        {
            enabled = data.enabled;
            heroGo = data.heroGo;
            soliderGo = data.soliderGo;
            otherGo = data.otherGo;
        }
    }
}
