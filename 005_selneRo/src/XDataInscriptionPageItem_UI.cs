/*
 * References a page item's name label and chosen marker, and binds its GameObject to
 * CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataInscriptionPageItem_UI : MonoBehaviour
{
    public UILabel Name;
    public GameObject IsChoosed;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }

    private void Start()
    {

    }
}
