/*
 * Lucky package store panel. It holds prior and next buttons, two buy and two buy-again buttons,
 * an already-bought button and a limit tip. It also has a bottom object, two Animation references,
 * the package item, an award root, name and tips labels, a background sprite and root, in-effect
 * and box-collider objects, and a lucky stone count label. Bound on Awake.
 */
using UnityEngine;

public class XDataStoreLuckyPackagePanel : XDataNGUIBasePanel
{
    public GameObject priorBtn;
    public GameObject nextBtn;
    public GameObject buyBtn_1;
    public GameObject buyBtn_2;
    public GameObject alreadyButBtn;
    public GameObject limitTip;
    public GameObject objButtom;
    public GameObject buyAgainBtn_1;
    public GameObject buyAgainBtn_2;
    public Animation animation;
    public Animation animationChild;
    public GameObject packageItem;
    public Transform mAwardRoots;
    public UILabel lbItemName;
    public UISprite spBg;
    public GameObject bgRoot;
    public UILabel lbTips;
    public GameObject objInEffect;
    public GameObject objBoxCollider;
	public UILabel luckyStoneCount;


    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
