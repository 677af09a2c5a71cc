/*
 * Widget references for one corps ranking row: icon, name, type, member rate, level, score and
 * rank, three top-rank marker objects, and a separate bjName label and bjIcon texture. Awake binds
 * the GameObject under its type name.
 */
using UnityEngine;

public class XDataCorpsRankItem : MonoBehaviour
{
	public UITexture icon;
	public UILabel name;
	public UILabel type;
	public UILabel memberRate;
	public UISprite level;
	public UILabel score;
	public UILabel rank;
	public GameObject background;
	public GameObject firstRankObj;
	public GameObject secondRankObj;
	public GameObject thirdRankObj;

	public UILabel bjName;
	public UITexture bjIcon;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
