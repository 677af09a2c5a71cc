/*
 * Drives the stacked recommended-equipment slots in the battle UI with legacy Animation clips.
 * Slot objects move between two lists: animList is the idle pool and _animList the shown slots,
 * newest at index 0, with at most two kept shown by AddItem. Add and Remove start coroutines that
 * wait for running clips to end, then shift slots and play forward or reversed clips on the slots,
 * the close button and the background. A click on a shown slot, or the auto-buy timer, reports
 * that slot's index through _onBuy. BuyEquip takes a shown slot by index back to the pool and
 * plays its buy clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager;

using cybeZo;


public class RecommendAniamtion : MonoBehaviour {

    public delegate void BuyHandler(int i);
    /// <summary>
    /// Idle slot pool, set in the inspector or copied from XDataRecommendAniamtion in Awake. Its
    /// first entry is the next slot shown, and slots leaving view are appended at its end.
    /// </summary>
    public List<Animation> animList;

    private delegate void Fun();

    /// <summary>
    /// Shown slots, newest at index 0; the index passed to _onBuy and BuyEquip counts positions in
    /// this list.
    /// </summary>
    private List<Animation> _animList;

    /// <summary>
    /// Called with a shown-slot index by OnClickBuy and DelayClick, both of which skip the call
    /// when it is null.
    /// </summary>
    public BuyHandler _onBuy;
    /// <summary>
    /// Show clips for positions 1 to 3 from the top; Start appends _teach in the Teaching scene, so
    /// AddItem plays the teaching variants there.
    /// </summary>
    private string mAnimaShowStr1 = "EquipShow1";
    private string mAnimaShowStr2 = "EquipShow2";
    private string mAnimaShowStr3 = "EquipShow3";
	
	//Auto Click Event;
    private float _AutoBuyItemCD = 5f;

	//横版3v3版本的模型相关
	public GameObject ModelBuy;//购买出的光效挂载位置
	private Animation buttonClose;//关闭按钮携程时取消推荐
	/// <summary>
	/// Set only in Awake from XDataRecommendAniamtion, like buttonClose; when they stay null every
	/// clip call on them is skipped by its null check.
	/// </summary>
	private Animation animationBG;

	// Use this for initialization
	void Start () {
        _animList = new List<Animation>();
        for (int i = 0; i < animList.Count; i++)
        {
            // Handlers are bound once to the pool's initial slots; slots only move between the two
            // lists, so each keeps its handler.
            UIEventListener.Get(animList[i].gameObject).onClick = OnClickBuy;
        }
		
		// UpEquip and DownEquip rebuild the suffixed names with their own scene check instead of
		// reading these fields.
		if(Application.loadedLevelName == "Teaching")
		{
			mAnimaShowStr1 = mAnimaShowStr1+"_teach";
            mAnimaShowStr2 = mAnimaShowStr2 + "_teach";
            mAnimaShowStr3 = mAnimaShowStr3 + "_teach";
		}
	}

	private void OnClickBuy(GameObject go)
    {
        if (_onBuy != null)
        {
            for (int i = 0; i < _animList.Count; i++)
            {
                // Matched by the Animation component on the clicked object; a click on a pooled
                // slot finds no match and does nothing.
                if (_animList[i] == go.animation)
                {
                    _onBuy(i);
                    break;
                }
            }
        }
    }

    public void Add(string iconStr)
    {
        // While the object is inactive the request is dropped, not deferred.
        if (gameObject.activeSelf)
            StartCoroutine(AddEquip(iconStr));
    }

    IEnumerator AddEquip(string iconStr)
    {
        // Waits until no shown slot is playing, then until no pooled slot is; the i < Count
        // recheck guards against a list shrinking during a yielded frame.
        for(int i = 0; i < _animList.Count; i++)
        {
            while(i < _animList.Count&&_animList[i].isPlaying)
                yield return null;
        }
        
        for(int i = 0; i < animList.Count; i++)
        {
            while(i < animList.Count&&animList[i].isPlaying)
                yield return null;
        }

        // The returned slot is the new top slot; its Icon child sprite is set to the recommended
        // item.
        GameObject go = AddItem();
        UISprite icon = go.transform.FindChild("Icon").GetComponent<UISprite>();
        UIHelper.SetSprite(icon, iconStr);

        // Auto-buy applies only in map modes whose value is at most NEW_TEACHING, excluding
        // UNKNOWN, or in GUILD_BATTLE, and fires after _AutoBuyItemCD seconds.
        if (DefaultSettingDefine.IsAutoBuyEquip)
        {
            if ((TSingleton<CombatDataRemoteManager>.GetInstance().MapMode <= CombatMapMode.NEW_TEACHING
                && TSingleton<CombatDataRemoteManager>.GetInstance().MapMode != CombatMapMode.UNKNOWN)
                || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.GUILD_BATTLE)
                StartCoroutine(DelayClick(_AutoBuyItemCD));
        }

    }

    /// <summary>
    /// Moves the first pooled slot to the top and replays each shown slot's clip for its new
    /// position. Example with two shown: the new slot plays Show1, the old top Show2, the old
    /// second Show3 and then goes back to the pool end, so two stay shown. Returns null when the
    /// pool is empty or three are already shown.
    /// </summary>
    GameObject AddItem()
    {
        if (_animList.Count == 0)
        {
            if (animList.Count > 0)
            {

                _animList.Add(animList[0]);
                    // Speed is reset to 1 because UpEquip leaves show clips running at -1.
                    _animList[0].animation[mAnimaShowStr1].speed = 1;
                    _PlayAnim(_animList[0],mAnimaShowStr1);
                if (buttonClose != null)
                {
                    // Close-button and background clips are optional and skipped when the clip is
                    // missing.
                    if (buttonClose.animation["ButtonColse1_5V5"] != null)
                    {
                        buttonClose.animation["ButtonColse1_5V5"].speed = 1;
                        _PlayAnim(buttonClose, "ButtonColse1_5V5");
                    }

                }
                if (animationBG != null)
                {
                    if (animationBG.animation["EquipBG1_5V5"] != null)
                    {
                            animationBG.animation["EquipBG1_5V5"].speed = 1;
                            _PlayAnim(animationBG ,"EquipBG1_5V5");
                    }

                }
                animList.Remove(animList[0]);
                return _animList[0].gameObject;

            }
        }
        else if (_animList.Count == 1)
        {
            if (animList.Count > 0)
            {
                // Inserting at 0 keeps newest first; the former top moves to index 1 and slides
                // down with Show2.
                _animList.Insert(0, animList[0]);
                _animList[0].animation[mAnimaShowStr1].speed = 1;
                    _PlayAnim(_animList[0] , mAnimaShowStr1);

                _animList[1].animation[mAnimaShowStr2].speed = 1;
                    _PlayAnim(_animList[1] , mAnimaShowStr2);

                if (buttonClose != null)
                {
                    if (buttonClose.animation["ButtonColse2_5V5"] != null)
                    {
                          buttonClose.animation["ButtonColse2_5V5"].speed = 1;
                            _PlayAnim(buttonClose, "ButtonColse2_5V5");
                    }

                }

                if (animationBG != null)
                {
                    if (animationBG.animation["EquipBG2_5V5"] != null)
                    {
                            animationBG.animation["EquipBG2_5V5"].speed = 1;
                            _PlayAnim(animationBG , "EquipBG2_5V5");
                    }
                }
                animList.Remove(animList[0]);
                return _animList[0].gameObject;
            }
        }
        else if (_animList.Count == 2)
        {
            if (animList.Count > 0)
            {
                _animList.Insert(0, animList[0]);
                _animList[0].animation[mAnimaShowStr1].speed = 1;
                    _PlayAnim(_animList[0] , mAnimaShowStr1);
                 _animList[1].animation[mAnimaShowStr2].speed = 1;
                    _PlayAnim(_animList[1] , mAnimaShowStr2);
                _animList[2].animation[mAnimaShowStr3].speed = 1;
                    _PlayAnim(_animList[2] , mAnimaShowStr3);
                if (buttonClose != null)
                {
                    if (buttonClose.animation["ButtonColse2_5V5"] != null)
                    {
                       buttonClose.animation["ButtonColse2_5V5"].speed = 1;
                            _PlayAnim(buttonClose, "ButtonColse2_5V5");
                    }

                }

                if (animationBG != null)
                {
                    if (animationBG.animation["EquipBG2_5V5"] != null)
                    {
                            animationBG.animation["EquipBG2_5V5"].speed = 1;
                            _PlayAnim(animationBG ,"EquipBG2_5V5");
                    }
                }
                // The pushed-out third slot returns to the pool end and the new slot leaves the
                // pool front; for example pool [new] becomes [new, old] and then [old].
                animList.Add(_animList[2]);
                animList.Remove(animList[0]);
                _animList.Remove(_animList[2]);
                return _animList[0].gameObject;
            }
        }
        return null;
    }

    public void Remove()
    {
        // Requires activeInHierarchy; otherwise the removal is dropped.
        if (gameObject.activeInHierarchy)
            StartCoroutine(RemoveEquip());
    }

     IEnumerator RemoveEquip()
    {
        // Only pooled slots are waited on, whereas AddEquip also waits on shown ones.
        for(int i = 0; i < animList.Count; i++)
        {
            while(i < animList.Count&&animList[i].isPlaying)
                yield return null;
        }
        // Reverses Show1 on the top slot, returns it to the pool, then reverses Show2 on the slot
        // that has become the top, each with the close-button and background clips for that
        // position.
        UpEquip(0, 1);
        RemoveItem(0);
        UpEquip(0, 2);
    }

    /// <summary>
    /// An index outside the shown slots is ignored.
    /// </summary>
    void RemoveItem(int i)
    {
        if (i < _animList.Count)
        {
            animList.Add(_animList[i]);
            _animList.Remove(_animList[i]);
        }
    }

    /// <summary>
    /// Returns shown slot i to the pool and plays its EquipBuy clip numbered from 1, so i = 1 plays
    /// EquipBuy2; this name gets no _teach variant.
    /// </summary>
    public void BuyEquip(int i, string icon, int type)
    {
        if (i < _animList.Count)
        {
            animList.Add(_animList[i]);
            string buyEquipAnimName = "EquipBuy" + (i + 1);

            _animList[i].animation[buyEquipAnimName].speed = 1;
            _PlayAnim(_animList[i] ,buyEquipAnimName);
            _animList.Remove(_animList[i]);

            // True when the bought slot was the last shown one. Example: with two shown, i = 1
            // leaves one, so the close button reverses from its end and then restarts forward;
            // buying the only slot (i = 0) leaves the close button and background reversed.
            if (i == _animList.Count)
            {
                if (buttonClose != null)
                {
                    if (buttonClose.animation["ButtonColse1_5V5"] != null)
                    {
                        buttonClose.animation["ButtonColse1_5V5"].time = buttonClose.animation["ButtonColse1_5V5"].length;
                        buttonClose.animation["ButtonColse1_5V5"].speed = -1;
                        buttonClose.Play("ButtonColse1_5V5");
                        if (i >= 1)
                        {
                            buttonClose.animation["ButtonColse1_5V5"].time = 0;
                            buttonClose.animation["ButtonColse1_5V5"].speed = 1;
                            buttonClose.Play("ButtonColse1_5V5");
                        }

                    }

                }
                if (animationBG != null)
                {
                    if (animationBG.animation["EquipBG1_5V5"] != null)
                    {
                        animationBG.animation["EquipBG1_5V5"].time = animationBG.animation["EquipBG1_5V5"].length;
                        animationBG.animation["EquipBG1_5V5"].speed = -1;
                        animationBG.Play("EquipBG1_5V5");
                    }

                }
            }

            // Buying the top slot with another below it reverses Show2 on that one, now at index
            // 0; with none left, UpEquip finds no slot and does nothing.
            if (i == 0)
            {
                UpEquip(0, 2);
            }
        }
    }

    /// <summary>
    /// Plays position j's show clip backwards on slot i, plus the matching close-button and
    /// background clips; does nothing if slot i is not shown.
    /// </summary>
    void UpEquip(int i, int j)
    {
        if (i < _animList.Count)
        {
            string anim = "EquipShow" + j;
            if (Application.loadedLevelName == "Teaching")
            {
                anim = "EquipShow" + j + "_teach";
            }
            
            // Setting time to the clip length before speed -1 makes the clip run from its last
            // frame back to its first.
            _animList[i].animation[anim].time = _animList[i].animation[anim].length;
            _animList[i].animation[anim].speed = -1;
            _animList[i].Play(anim);
            if (buttonClose != null)
            {
                if (buttonClose.animation["ButtonColse" + j + "_5V5"] != null)
                {
                    buttonClose.animation["ButtonColse" + j + "_5V5"].time = buttonClose.animation["ButtonColse" + j + "_5V5"].length;
                    buttonClose.animation["ButtonColse" + j + "_5V5"].speed = -1;
                    buttonClose.Play("ButtonColse" + j + "_5V5");
                }

            }
            if (animationBG != null)
            {
                if (animationBG.animation["EquipBG" + j + "_5V5"] != null)
                {
                    animationBG.animation["EquipBG" + j + "_5V5"].time = animationBG.animation["EquipBG" + j + "_5V5"].length;
                    animationBG.animation["EquipBG" + j + "_5V5"].speed = -1;
                    animationBG.Play("EquipBG" + j + "_5V5");
                }


            }
        }


    }

    /// <summary>
    /// Forward counterpart of UpEquip for slot i only, starting position j's show clip from frame
    /// 0.
    /// </summary>
    void DownEquip(int i, int j)
    {
        string anim = "EquipShow" + j;
        if (Application.loadedLevelName == "Teaching")
        {
            anim = "EquipShow" + j + "_teach";
        }
        if (i < _animList.Count)
        {
            _animList[i].animation[anim].time = 0;
            _animList[i].animation[anim].speed = 1;
            _animList[i].Play(anim);
        }

    }

    /// <summary>
    /// Starts the swap clips, then swaps the top two entries so indices follow the new visual
    /// order.
    /// </summary>
    void Swap()
    {
        if (_animList.Count >= 2)
        {
            _animList[0].Play("EquipSwap1");
            _animList[1].Play("EquipSwap2");
            Animation temp = _animList[0];
            _animList[0] = _animList[1];
            _animList[1] = temp;
        }
    }

    void up()
    {

    }


	//横版3v3版本，延时出光效
	IEnumerator DelayEffect( float time,int i){

		yield return new WaitForSeconds(time);

		if(ModelBuy != null)
		{
			// The clip number is i + 1, matching BuyEquip's EquipBuy naming; nothing plays when
			// ModelBuy is unset.
			ModelBuy.animation.Play("EquipBuy"+(i+1));
		}

	}
	
	#region Contorl Hero Shopping
	/// <summary>
	/// 自动购买装备CD
	/// </summary>
	/// <param name="time"></param>
	/// <returns></returns>
	IEnumerator DelayClick(float time)
    {
        yield return new WaitForSeconds(time);
        if (_onBuy != null)
        {
            // Buys the first non-null shown slot, normally index 0, the newest recommendation;
            // with no slot shown by then nothing happens.
            for (int i = 0; i < _animList.Count; i++)
            {
                if (_animList[i] != null)
                {
                    _onBuy(i);
                    break;
                }
            }
        }

    }
	#endregion
	
	/// <summary>
	/// 延时调用
	/// </summary>
	/// <param name="fun"></param>
	/// <param name="time"></param>
	/// <returns></returns>
	IEnumerator DelayFun(Fun fun, float time)
    {
        yield return new WaitForSeconds(time);
        fun();
    }

    /// <summary>
    /// Reactivates a hidden slot before playing its clip; a null anim is ignored.
    /// </summary>
    static void _PlayAnim(Animation anim ,string clipName)
    {
        if (anim != null)
        {
            if(!anim.gameObject.activeSelf)
            {
                anim.gameObject.SetActive(true);
            }
            anim.Play(clipName);
        }
    }

    /// <summary>
    /// Runs before Start, so the animList copied here is the one Start binds click handlers to; the
    /// component's enabled state mirrors the data component's.
    /// </summary>
    void Awake()
	{
		XDataRecommendAniamtion com =	GetComponent<XDataRecommendAniamtion>();
		if(com != null)
		{
			//gameObject
			this.enabled = com.enabled;
			
			// other variable.
			animList = com.animList;
			ModelBuy = com.ModelBuy;
			buttonClose = com.buttonClose;
			animationBG = com.animationBG;
		}
		
		int timeout = 0;
        // The global parameter is in milliseconds, so 3000 gives 3 seconds; when it cannot be read
        // the delay stays at 5 seconds.
        if (!TSingleton<LevelInfoManager>.GetInstance().GetCombatGloableParam(GlobalDefine.LUA_PARAM_AUTOBUYITEM_TIME, ref timeout))
            _AutoBuyItemCD = 5.0f;
        else
            _AutoBuyItemCD = timeout / 1000.0f;
	}
}
