/*
 * Gem decompose confirmation with two layouts: single (icon, frame, name, attribute, stone count)
 * and group (content and stone count); bound in Awake.
 */
using UnityEngine;

public class XDataGemDecomposeConfirmPanel : XDataNGUIBasePanel
{
    public GameObject single;

    public UITexture icon;

    public UITexture frame;

    public UILabel name;

    public UILabel attrValue;

    public UILabel attrName;

    public UILabel stoneCount;

    public GameObject group;

    public UILabel groupContent;

    public UILabel groupStoneCount;

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
