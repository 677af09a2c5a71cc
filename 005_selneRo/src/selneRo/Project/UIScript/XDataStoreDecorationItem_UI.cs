/*
 * Holds a decoration entry's name, head frame texture, effect root, price widget, countdown
 * object, owned mark, three tags and move-in animation. Awake binds the GameObject to
 * CodeUpdateManager.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataStoreDecorationItem_UI : MonoBehaviour {
	public UILabel lbDecorationName;//装扮名称。
	
	public UITexture texHeadFrame;//头像框
	public GameObject objEffectRoot;
	
	public XDataStoreItemPriceInfo priceDisplay;
	
	public GameObject discountTime;//倒计时的对象如果非空表示有倒计时。空表示无倒计时
	
	public GameObject objOwnedMark;//已经拥有的标志
	
	public GameObject objDiscountTag;
	public GameObject objNewTag;
	public GameObject objTimeTag;
	
	public Animation moveInAnim;
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}	
}
}
