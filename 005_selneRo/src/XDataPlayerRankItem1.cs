/*
 * Holds a medal texture, an array of star textures, a character icon, a number label and a
 * rank-name sprite. Awake passes its class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataPlayerRankItem1 : MonoBehaviour
{
	public UITexture MedalTexture;
	public UITexture[] StarTextures;
	public UITexture CharIcon;
	public UILabel Num;
	public UISprite RankName;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}

	private void Start()
	{
            
	}
}
