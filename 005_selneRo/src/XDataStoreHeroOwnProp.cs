/*
 * Shows weapon and skin counts for one hero. Callers refresh it through OnUpdate, which records
 * the hero, shows or hides the GameObject, and notifies the onUpdate listener.
 */
using UnityEngine;
using UnityEngine.Events;

public class XDataStoreHeroOwnProp : MonoBehaviour
{
    public UILabel weaponNum;
    public UILabel skinNum;
    public UnityAction onUpdate;

    public int heroID { get; private set; }

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }

    /// <summary>
    /// heroID is stored even when bOwn is false. The listener runs only after activation, so it
    /// sees heroID set. OnUpdate(12, false) hides the object, sets heroID to 12 and calls nothing.
    /// </summary>
    public void OnUpdate(int heroId, bool bOwn)
    {
        heroID = heroId;
        gameObject.SetActive(bOwn);
        if (bOwn && onUpdate != null)
        {
            onUpdate.Invoke();
        }
    }
}
