/*
 * Implements an in-game debug console: text typed into the Input widget is parsed by GetInfo, and
 * the reply is appended to the Text List widget, whether it is submitted by the button, the Space
 * key or OnSubmit. GetInfo recognizes help and summary switches, a map-loading command, a full
 * status dump for a character ID, and '@'-suffixed forms that read or overwrite one dynamic data
 * entry. The F key adds battle money to the character with ID 5, which is cached in Start. AddLog
 * lets other code push plain strings or damage records into the same list, and the close button
 * clears the list before hiding the panel.
 */
using System.Collections.Generic;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteController.FSMController;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using evvaRa.Charactor;
using cybeZo;
using UnityEngine;

public class GMPanel : NGUIBasePanel {
    /// <summary>
    /// Character with ID 5, resolved once in Start; if it did not exist at that moment it stays
    /// null and the F key does nothing.
    /// </summary>
    DynamicCharactor mainac;
    protected override void Awake()
    {
        base.Awake();
    }
	// Use this for initialization
	void Start () {
        // The submit button runs the same parse-and-append path as the Space key.
        UIHelper.Register(GetObj("Button")).onClick = OnClickSubmint;
        UIHelper.Register(GetObj("ButtonClose")).onClick = OnCloseClick;
        mainac = DynamicCharactorMgr.GetInstance().FindCharactor(5);
	}

    float dstime = 2.0f;
	// Update is called once per frame
	void Update () {
        // Counts down from 2 seconds each frame and wraps back to 2 once it drops below zero.
        dstime -= Time.deltaTime;
        if (dstime < 0)
        {
            dstime = 2.0f;
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Parses whatever is in the Input widget, appends the reply, then clears the field so
            // the next press starts from empty text.
            this.GetWidget<UITextList>("Text List").Add(GetInfo(this.GetWidget<UIInput>("Input").value));
            this.GetWidget<UIInput>("Input").value = string.Empty;
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            if (mainac != null)
            {
                // Goes through ModifyCurrentValue with a lambda, so each press adds 100 to
                // whatever the current battle money is rather than setting a fixed amount.
                mainac.DynamicData.ModifyCurrentValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, money => money + 100);
            }
        }
	}

    /// <summary>
    /// The text argument is not read; like the other submit paths, this one takes the value from
    /// the Input widget directly.
    /// </summary>
    void OnSubmit(string text)
    {
        this.GetWidget<UITextList>("Text List").Add(GetInfo(this.GetWidget<UIInput>("Input").value));
        this.GetWidget<UIInput>("Input").value = string.Empty;
        return;
    }

    void OnClickSubmint(GameObject go)
    {
        this.GetWidget<UITextList>("Text List").Add(GetInfo(this.GetWidget<UIInput>("Input").value));
        this.GetWidget<UIInput>("Input").value = string.Empty;
        return;
    }

    /// <summary>
    /// Builds the console reply for one input line, and an empty string means nothing to show.
    /// Checks run in order: help, summary, map command, then the character-ID forms. Any input that
    /// reaches the '@' split must start with an integer, or int.Parse throws.
    /// </summary>
    private string GetInfo(string inputStr)
    {
        if (inputStr == "-h" || inputStr == "-H")
        {
            var str = "**************************************\n";
            str += UIHelper.getString(188);
            str += UIHelper.getString(189);
            str += UIHelper.getString(190);
            str += "**************************************\n";
            return str;
        }
        else if (inputStr == "-s" || inputStr == "-S")
        {
            var str = "**************************************\n";
            str += UIHelper.getString(191);
            return str;
        }

        // Needs more than three characters so there is a map argument after the prefix; e.g. '/GM
        // 12' passes, '12' is sent with Show_MapLoadingPanel and echoed back. Exactly '/gm' falls
        // through to the numeric parse below.
        if (inputStr.Length > 3 && inputStr[0] == '/')
        {
            if (inputStr[1] == 'g' || inputStr[1] == 'G')
            {
                if (inputStr[2] == 'm' || inputStr[2] == 'M')
                {
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.Show_MapLoadingPanel
                        , inputStr.Substring(3).Trim());
                    return UIHelper.getString(432) + inputStr.Substring(3).Trim();
                }
            }
        }

        // Everything before the first '@' is the character ID; e.g. '7@s:12' gives ['7', 's:12']
        // and '7@12:300' gives ['7', '12:300'].
        var valueArray = inputStr.Split('@');
        var actor = DynamicCharactorMgr.GetInstance().FindCharactor(int.Parse(valueArray[0]));
        if (actor == null)
        {

            Debug.LogError("The HeroID Error : " + valueArray[0]);
            return string.Empty;
        }

        // The display name comes from the role's data record; if there is no record, the reply is
        // empty.
        var heroData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(actor.staticData.RoleID);
        if (heroData == null)
        {
            return string.Empty;
        }

        // A bare ID such as '7' produces the full status dump.
        if (valueArray.Length < 2)
        {
            var sendStr = "-------------------------------------------\n";
            sendStr += UIHelper.getString(192) + heroData.Name + "\n";
            sendStr += UIHelper.getString(193) + actor.TeamID + "\n";
            sendStr += "InstanceID" + actor.InstanceID + "\n";
            // Elapsed combat time; e.g. 125.7 s is cast to 125 before dividing, giving 2 minutes
            // and 5 seconds.
            var combatTime = Time.time - TSingleton<CombatDataRemoteManager>.GetInstance().combatStarteTime;
            var nMin = (int)combatTime / 60;
            var nSec = (int)combatTime - nMin * 60;
            sendStr += UIHelper.getString(194) + nMin + UIHelper.getString(284)  + nSec + UIHelper.getString(285) + "\n";

            // One int is reused for every stat read below; each localized format string receives
            // it as its single format argument.
            int value;
            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, out value);
            sendStr += UIHelper.getString(195) + value + "\n";

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_EXP, out value);
            sendStr += UIHelper.getString(196) + value + "\n";

            actor.DynamicData.GetValue(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_HP, out value);
            sendStr += string.Format(UIHelper.getString(197), value);

            actor.DynamicData.GetValue(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_MAGIC, out value);
            sendStr += string.Format(UIHelper.getString(198), value);

            actor.DynamicData.GetValue(TableCharactorDynamicDataDefines.DYNAMIC_CHARACTOR_XP, out value);
            sendStr += string.Format(UIHelper.getString(199), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_AD, out value);
            sendStr += string.Format(UIHelper.getString(200), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_AP, out value);
            sendStr += string.Format(UIHelper.getString(201), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR, out value);
            sendStr += string.Format(UIHelper.getString(202), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_SPELL_BLOCK, out value);
            sendStr += string.Format(UIHelper.getString(203), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_ATK_SPEED, out value);
            sendStr += string.Format(UIHelper.getString(204), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_MOVE_SPEED, out value);
            sendStr += string.Format(UIHelper.getString(205), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_HEALTH_STEALTH, out value);
            sendStr += string.Format(UIHelper.getString(206), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_SPELL_VAMP, out value);
            sendStr += string.Format(UIHelper.getString(207), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_CD, out value);
            sendStr += string.Format(UIHelper.getString(208), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_TOUGHNESS, out value);
            sendStr += string.Format(UIHelper.getString(209), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_CRI_PRO, out value);
            sendStr += string.Format(UIHelper.getString(210), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_CRI_DMG, out value);
            sendStr += string.Format(UIHelper.getString(211), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_ARMOR_PEN, out value);
            sendStr += string.Format(UIHelper.getString(212), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_MAGIC_PEN, out value);
            sendStr += string.Format(UIHelper.getString(213), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, out value);
            sendStr += string.Format(UIHelper.getString(214), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_DEATH_TIME, out value);
            sendStr += string.Format(UIHelper.getString(215), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_CRI_DMG, out value);
            sendStr += string.Format(UIHelper.getString(216), value);

            actor.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_TOTLE_DAMAGE_ADD, out value);
            sendStr += string.Format(UIHelper.getString(217), value);
            // The FSM controller's last and current states are cast to ActorActionStatus, so the
            // enum names are printed instead of raw numbers.
            sendStr += string.Format(UIHelper.getString(218), (ActorActionStatus)(actor.GetController<TCharactorFSMController<DynamicCharactor>>()).LastState);
            sendStr += string.Format(UIHelper.getString(219), (ActorActionStatus)(actor.GetController<TCharactorFSMController<DynamicCharactor>>()).CurrentState);

            // Lists the item names in the character's battle prop bag; if no bag is found, only
            // the heading is added.
            var bag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(actor.InstanceID, BattleBagType.BATTLE_PROP_BAG);
            sendStr += UIHelper.getString(220);
            if (bag != null)
            {
                // The predicate keeps only occupied slots; each name is right-aligned in six
                // characters and followed by a tab.
                var iter = bag.FindSlotByFun(
                    slot =>
                    {
                        if (slot.PropItem == null)
                            return false;
                        return true;
                    });
                while (iter.MoveNext())
                {
                    sendStr += string.Format("{0,6}\t", ((PlayerBagSlot)iter.Current).PropItem.Name);
                }
            }
            return sendStr;
        }

        // Splits on every 's', not just a prefix: 's:12' gives ['', ':12'], so the read path uses
        // element 1. A value with no 's' yields one element and goes to the write path.
        var valueArray1 = valueArray[1].Split('s');
        if (valueArray1.Length >= 2)
        {
            var sendStr = "**************************************\n";
            sendStr += UIHelper.getString(192) + heroData.Name + "  ";
            sendStr += UIHelper.getString(193) + actor.TeamID + "  ";
            sendStr += "InstanceID" + actor.InstanceID + "\n";

            // Reads one dynamic data entry; GetInfoData expects the text after the 's' to look
            // like ':key'.
            sendStr += GetInfoData(valueArray1[1], actor) + "\n";
            sendStr += "**************************************\n";
            return sendStr;
        }
        else
        {
            if (valueArray.Length >= 2)
            {
                // '7@12:300' lands here; SetInfoData writes base entry 12 as 300, and its result
                // picks the Ok or Error reply.
                if (SetInfoData(valueArray[1], actor))
                {
                    return "Set Ok!!!";
                }
                else
                {
                    return "Set Error!!!";
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Input is 'key:value'; e.g. '12:300' sets base entry 12 to 300, and the lambda ignores the
    /// current value. A missing ':' or a non-numeric part makes the indexing or int.Parse throw.
    /// </summary>
    private bool SetInfoData(string str, DynamicCharactor actor)
    {
        var datanum = str.Split(':');
        if (actor.DynamicData.ModifyBaseValue(int.Parse(datanum[0]), iCurrent=>int.Parse(datanum[1])))
        {
            return true;
        }       
        return false;
    }

    /// <summary>
    /// Input is the text after the 's', e.g. ':12'; only element 1 is used as the key, so anything
    /// before ':' is ignored. Fewer than two parts, or a GetValue that returns false, both give the
    /// getString(221) reply.
    /// </summary>
    private string GetInfoData(string str, DynamicCharactor actor)
    {
        var datanum = str.Split(':');
        if (datanum.Length < 2)
        {
            return UIHelper.getString(221);
        }

        var data = 0;
        var dataStr = "IntanceID = " + actor.InstanceID + UIHelper.getString(222) + datanum[1] + UIHelper.getString(223);
        if (actor.DynamicData.GetValue(int.Parse(datanum[1]), out data))
        {
            dataStr += data;
        }
        else
        {
            return UIHelper.getString(221);
        }
        
        return dataStr;
    }

    void OnCloseClick(GameObject go)
    {
        // Clears the accumulated lines before hiding, so reopening starts with an empty list.
        this.GetWidget<UITextList>("Text List").Clear();
        Hide();
        return;
    }

    /// <summary>
    /// Dispatches on runtime type. Anything other than DamageInfo goes through 'as string', so a
    /// non-string object arrives as null and only the 'Log&gt;&gt;' prefix is added.
    /// </summary>
    public void AddLog(object obj)
    {
        if (obj is DamageInfo)
        {
            AddLog(obj as DamageInfo);
        }
        else
        {
            AddLog(obj as string);
        }
    }

    void AddLog(string logs)
    {
        this.GetWidget<UITextList>("Text List").Add(  "Log>>" + logs);
    }

    /// <summary>
    /// Builds one line from the team ID and name of each looked-up character plus the damage
    /// amount. If either role data lookup returns null, the entry is dropped without logging.
    /// </summary>
    void AddLog(selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.DamageInfo info)
    {
        var DamageTarget = DynamicCharactorMgr.GetInstance().FindCharactor(info.iAttackID);
        var DamageSourceData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(DamageTarget.staticData.RoleID);
        if(DamageSourceData == null)
        {
            return;
        }

        var DamageSource = DynamicCharactorMgr.GetInstance().FindCharactor(info.iAttackID);
        var DamageTargetData = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(DamageSource.staticData.RoleID);
        if (DamageTargetData == null)
        {
            return;
        }
        AddLog(UIHelper.getString(224) + DamageTarget.TeamID + ":" + DamageSourceData.Name + UIHelper.getString(225) + 
            UIHelper.getString(224) + DamageSource.TeamID + ":" + DamageTargetData.Name + UIHelper.getString(226) + 
            info.iDamage + UIHelper.getString(227));
    }
}
