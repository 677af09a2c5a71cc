/*
 * Server list entry: name label, icon, state label, tag object and title, selection marker and
 * background texture. It binds on Awake.
 */
using UnityEngine;

public class XDataServerItem : MonoBehaviour {
    public UILabel ServerName;
    public UITexture ServerIcon;    
    public UILabel ServerState;
	public GameObject tags;
	public GameObject selected;
	public UILabel tagTitle;
	public UITexture background;
    void Awake()    
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name,this.gameObject);
    }
}
