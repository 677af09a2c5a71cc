/*
 * One decompose list row showing a gem's icon, frame, name, attribute value and attribute name,
 * and stone count; bound in Awake.
 */
using UnityEngine;

public class XDataGemDecomposeItem : MonoBehaviour
{
    public UITexture icon;
    
    public UITexture frame;

    public UILabel name;

    public UILabel attrValue;

    public UILabel attrName;

    public UILabel stoneCount;

    private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
