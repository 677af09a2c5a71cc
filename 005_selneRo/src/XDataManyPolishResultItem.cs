/*
 * Many-polish result entry with frame, icon, attribute and name, plus selected and old tags; bound
 * in Awake.
 */
using UnityEngine;

public class XDataManyPolishResultItem : MonoBehaviour
{
    public UITexture frame;

    public UITexture icon;

    public UILabel attr;

    public UILabel name;

    public GameObject selectedTag;

    public GameObject oldTag;

	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
