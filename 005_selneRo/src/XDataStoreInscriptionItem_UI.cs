/*
 * Holds the parts of one inscription store entry: tag objects, a move-in animation, icon and frame
 * textures, name, description and count labels, a price widget, a countdown object and a
 * background sprite. Awake binds the GameObject to CodeUpdateManager.
 */
using UnityEngine;
using selneRo.Project.UIScript;
using selneRo;



public class XDataStoreInscriptionItem_UI : MonoBehaviour
{
	
	public GameObject objDiscountTag;
	public GameObject objNewTag;
	public GameObject objTimeTag;
	
	public Animation moveInAnim;
	
	public UITexture InscriptionTexture;
	public UITexture IconFrame;
	public UILabel InscriptionName;
	public UILabel InscriptionDesc;
	public UILabel InscriptionNum;
	
	public XDataStoreItemPriceInfo priceDisplay;
	
	public GameObject discountTime;
	
	public UISprite BackSprite;
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}

	
}
