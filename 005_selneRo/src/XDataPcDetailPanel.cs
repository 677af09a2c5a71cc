/*
 * Holds four kill, death and assist labels, and binds its runtime type name and GameObject on
 * Awake.
 */
using UnityEngine;

public class XDataPcDetailPanel : MonoBehaviour
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    public UILabel killSoliderNum;
    public UILabel killHeroNum;
    public UILabel deathNum;
    public UILabel assistNum;
}
