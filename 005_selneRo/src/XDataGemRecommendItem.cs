/*
 * Recommended-gem row: icon, frame, name and attribute labels, owned count, and buy, upgrade and
 * full objects; registered with CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataGemRecommendItem : MonoBehaviour
{
    public UITexture icon;
    
    public UITexture frame;

    public UILabel name;

    public UILabel attrValue;

    public UILabel attrName;

    public GameObject buy;

    public GameObject upgrade;

    public GameObject full;

    public UILabel ownCount;

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
