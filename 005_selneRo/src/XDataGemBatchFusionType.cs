/*
 * Batch-fusion entry for one gem level, Iron unless a serialized value says otherwise; bound in
 * Awake.
 */
using UnityEngine;

public class XDataGemBatchFusionType : MonoBehaviour
{

    public GemLevelType level = GemLevelType.Iron;

    public UILabel newCount;

    public GameObject batchBtn;


	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
