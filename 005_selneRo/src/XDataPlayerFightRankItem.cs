/*
 * One player row in a fight ranking: first, second, third and unranked tags, rank, icon, frame,
 * name and fight, plus an array of hero textures. Bound on Awake.
 */
using UnityEngine;

public class XDataPlayerFightRankItem : MonoBehaviour
{
	public GameObject firstRankTag;
	public GameObject secondRankTag;
	public GameObject thirdRankTag;
	public GameObject noRankTag;
	public UILabel rank;
	public UITexture icon;
	public UITexture frame;
	public UILabel name;
	public UILabel fight;
	public UITexture[] heros;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
