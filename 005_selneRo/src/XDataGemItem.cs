/*
 * Gem list entry with icon, frame, count, choose marker and attribute labels; registered with
 * CodeUpdateManager during Awake.
 */
using UnityEngine;

public class XDataGemItem : MonoBehaviour
{
    public UITexture icon;

    public UITexture frame;

    public UILabel count;

    public GameObject ChooseObj;

    public UILabel AttrValue;

    public UILabel AttrDesc;
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
