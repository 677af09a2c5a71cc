/*
 * Holds the hero texture, labels, time and price tags, buy button and state tag for one presell
 * entry. Awake registers the GameObject with CodeUpdateManager using the runtime class name, so a
 * subclass would register under its own name.
 */
using UnityEngine;

public class XDataPresellItem : MonoBehaviour
{
    public UITexture heroTex;
    public UILabel name;
    public GameObject presellTimeTag;
    public UILabel time;
    public GameObject priceTag;
    public GameObject price;
    public UILabel stateA;
    public GameObject buyBtn;
    public UILabel buyBtnName;
    public GameObject stateTag;
    public UILabel stateB;

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
