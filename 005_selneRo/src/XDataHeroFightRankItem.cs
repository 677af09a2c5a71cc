/*
 * One hero row in a fight ranking: tag objects for first, second, third and unranked, a rank
 * label, icon and frame textures, and labels for name, kda, win count and fight. Bound on Awake.
 */
using UnityEngine;

public class XDataHeroFightRankItem : MonoBehaviour
{
	public GameObject firstRankTag;
	public GameObject secondRankTag;
	public GameObject thirdRankTag;
	public GameObject noRankTag;
	public UILabel rank;
	public UITexture icon;
	public UITexture frame;
	public UILabel name;
	public UILabel kda;
	public UILabel winCount;
	public UILabel fight;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
