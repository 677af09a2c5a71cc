/*
 * Keeps the everyday task panel's activity slider and labels, its award, chip-exchange, tips and
 * return objects, and an Animation; bound to CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataEverydayTaskPanel : XDataNGUIBasePanel
{
    public UISlider activeNumSlider;
    public UILabel lbNowActiveNum;
    public UILabel lbNeedActiveNum;

    public GameObject objGainAward;
    public GameObject objExchangeChip;
    public GameObject objGainTips;
    public GameObject objReturnButton;
    public UnityEngine.Animation mAnim;

    private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
