/*
 * Drives the battle marker for one target character: a head-icon object, a line and line tail
 * pointing at it, and a click highlight. SetTargeter binds a character, loads its skin head icon,
 * names ButtonObj after the character's instance ID and tints the line by role key type. ShowLine
 * sets what is visible. A dead target keeps its icon, shown grayed, and its line is hidden.
 * LineLockState freezes all of this. SetTranform passes a Transform to TargetLine and enables
 * Update, which each frame switches the click highlight on when the cell is shown and is Master's
 * current enemy.
 */
namespace Assets.GameScripts.UIScript.BattleStage
{
    using System;
    using UnityEngine;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.DataManager.Combat;
    using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
    using selneRo.Project.Assets.Scripts.GameLogic.Helper;
    using selneRo.Project.Assets.Scripts.UIDataManager;
    using selneRo.Project.UIScript;
    using evvaRa.Charactor;
    using galvaTra.Audio;
    using galvaTra.Charactor;
    using cybeZo;

    public class TargeterCell
    {
        public GameObject HeroObj;
        public GameObject LineObj;
        public GameObject LineTail;
        public TargetLine TargetLine;
        /// <summary>
        /// The character this cell points at. It is set only through SetTargeter, which rejects
        /// characters that CharactorHelper.IsValid refuses.
        /// </summary>
        public DynamicCharactor Targeter;
        public DynamicCharactor TargeterChild;
        public DynamicCharactor Master;
        /// <summary>
        /// Whether the marker counts as shown. Update reads it to decide whether the click
        /// highlight may be on.
        /// </summary>
        public bool ShowState;
        /// <summary>
        /// While true, ShowLine returns without touching any visibility, so the current on-screen
        /// state is kept.
        /// </summary>
        public bool LineLockState;

        public GameObject ButtonObj;
        public UISprite Icon;
        public HeroData heroData;
        public SimpleNotifier InSelectRange;
        public GameObject ClickAnim;
        /// <summary>
        /// Stays false until SetTranform has handed a target transform to TargetLine. Until then
        /// Update does nothing.
        /// </summary>
        private bool Enable;
        /// <summary>
        /// The ClickAnim state last applied by SetClick. It lets repeated per-frame calls skip
        /// SetActive.
        /// </summary>
        private bool lastflags;

        public TargeterCell()
        {
            // Created here so that TargetInRange has a notifier to write to from the start.
            this.InSelectRange = new SimpleNotifier(false);
        }

        public Vector3 Postion
        {
            get
            {
                // Without a HeroObj the position reads as Vector3.zero rather than throwing.
                if (this.HeroObj != null)
                {
                    return this.HeroObj.transform.position;
                }
                return Vector3.zero;
            }
            set
            {
                // Writes the transform only when the value differs, so setting the same position
                // every frame costs no transform update.
                if ((this.HeroObj != null) && (this.HeroObj.transform.position != value))
                {
                    this.HeroObj.transform.position = value;
                }
            }
        }

        public bool State
        {
            get
            {
                // True only when the target passes CharactorHelper.IsValid and both LineObj and
                // TargetLine are assigned.
                if (!CharactorHelper.IsValid(Targeter))
                {
                    return false;
                }
                if (null == this.LineObj)
                {
                    return false;
                }
                if (null == this.TargetLine)
                {
                    return false;
                }
                return true;
            }
        }

        public void ShowLine(bool f, bool lf, bool bforce = false)
        {
            // f asks for the head marker, lf asks for the line and tail. Nothing happens without
            // both LineObj and HeroObj.
            if ((null == this.LineObj) || (null == this.HeroObj))
            {
                return;
            }
            if (!this.LineLockState)
            {
                // A dead target forces the marker on even when f is false, so its grayed icon
                // stays visible.
                this.SetAvtivef((f || ((this.Targeter != null) && !this.Targeter.Alive.Value)), this.HeroObj);
                if (this.HeroObj != null
                    && this.HeroObj.activeSelf
                    && this.Targeter != null)
                {
                    // The icon is grayed only while the marker is active, and its gray state
                    // follows the target's Alive value.
                    if (!this.Targeter.Alive.Value)
                    {
                        if (this.Icon != null)
                        {
                            this.Icon.Gray = true;
                        }
                    }
                    else
                    {
                        if (this.Icon != null)
                        {
                            this.Icon.Gray = false;
                        }
                    }
                }
                // The line and tail need lf and a living target. For example, ShowLine(true, true)
                // on a dead target shows the grayed icon but hides the line.
                this.SetAvtivef(lf && (this.Targeter != null) && this.Targeter.Alive.Value, this.LineObj);
                this.SetAvtivef(lf && (this.Targeter != null) && this.Targeter.Alive.Value, this.LineTail);
                // ShowState changes only when both flags agree. ShowLine(true, false) leaves the
                // previous ShowState in place.
                if (f == lf)
                {
                    this.ShowState = f || ((this.Targeter != null) && !this.Targeter.Alive.Value);
                }
            }
        }

        public void TargetInRange(bool b)
        {
            if (InSelectRange != null)
                InSelectRange.ValueBool = b;
        }

        /// <summary>
        /// Repeated calls with the current value return at once. Otherwise the new value takes
        /// effect on the next ShowLine call.
        /// </summary>
        public void LockLineState(bool flock)
        {
            if (flock == this.LineLockState)
            {
                return;
            }
            this.LineLockState = flock;
        }

        public void OnClick()
        {
            // The sound plays only for cells that have a click highlight object.
            if (this.ClickAnim != null)
            {
                TSingleton<AudioController>.GetInstance().PlayAudio(6009);
            }
        }

        public void SetDisappear(bool f)
        {
            if (null != this.HeroObj)
            {
                this.HeroObj.SetActive(false);
            }
        }

        public void SetActiveObj(bool f)
        {
            if (null != this.LineObj)
            {
                LineObj.SetActive(f);
            }
        }

        public void SetTranform(Transform t)
        {
            if (this.TargetLine != null)
            {
                // NOTE: 传递给线段，交由线段控制
                this.TargetLine.SetTargetTranform(t);
                Enable = true;
            }
        }

        public void Update()
        {
            if (this.Master == null)
            {
                return;
            }
            // Both guards must pass: a Master to compare against, and a target transform already
            // set through SetTranform.
            if (!Enable)
            {
                return;
            }
            if (ShowState && this.Master.CurrentEnemy != null)
            {
                // The highlight is on when HeroObj's name equals the decimal text of Master's
                // current enemy instance ID. In every other case, including a hidden cell, it is
                // off.
                if (this.HeroObj.name.Equals(Master.CurrentEnemy.InstanceID.ToString()))
                {
                    SetClick(true);
                }
                else
                {
                    SetClick(false);
                }
            }
            else
            {
                SetClick(false);
            }
        }

        public void SetTargeter(DynamicCharactor actor)
        {
            // Invalid characters and cells without a ButtonObj are ignored, and the previous
            // target is kept.
            if (!CharactorHelper.IsValid(actor))
            {
                return;
            }
            if (null == this.ButtonObj)
            {
                return;
            }
            this.Targeter = actor;
            // Looks up the head sprite through the instance ID rather than through the actor
            // object.
            this._SetHeroIcon(this.Icon, this._GetHeadIconByInstanceID(this.Targeter.InstanceID));

            if (null != heroData)
                heroData.InitInfo(actor);

            // ButtonObj is renamed to the instance ID so that it can be matched by name against a
            // character.
            this.ButtonObj.name = actor.InstanceID.ToString();
            // Needs LineObj and LineTail to be assigned, since the tinting reads components from
            // both.
            _SelectUISprite(this.Targeter.staticData.RoleKeyType);
        }

        public void SetTargeterChild(DynamicCharactor actor)
        {
            this.TargeterChild = actor;
        }

        #region chache

        /// <summary>
        /// Calls SetActive only when the state actually changes.
        /// </summary>
        private void SetAvtivef(bool f, GameObject obj)
        {
            if ((obj != null) && (obj.activeSelf != f))
            {
                obj.SetActive(f);
            }
        }

        private string _GetHeadIconByInstanceID(int instanceId)
        {
            string skinHeadName = string.Empty;
            DynamicCharactor charactor = DynamicCharactorMgr.GetInstance().FindCharactor(instanceId);
            // A skin head name is produced only for characters with RoleType 0 that also have a
            // combat entry. Otherwise string.Empty is returned.
            if ((charactor != null) && (charactor.staticData.RoleType == 0))
            {
                CombatCharInfo combatCharByHeroInstanceID = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatCharByHeroInstanceID(instanceId);
                if (combatCharByHeroInstanceID != null)
                {
                    skinHeadName = HeroPictureManager.GetSkinHeadName(combatCharByHeroInstanceID.combatHero.heroSkin_id);
                }
            }
            return skinHeadName;
        }

        private void SetClick(bool f)
        {
            // Only state changes reach ClickAnim. With no ClickAnim, lastflags is left unchanged.
            if (lastflags == f)
            {
                return;
            }

            if (this.ClickAnim == null)
            {
                return;
            }
            this.ClickAnim.SetActive(f);
            lastflags = f;
        }

        private void _SetHeroIcon(UISprite spr, string sprName)
        {
            // Uses Unity's object truth test, so a destroyed sprite is skipped as well as a null
            // one.
            if (!spr)
            {
                return;
            }
            // A sprite without an atlas gets the battle dynamic atlas first, so that the sprite
            // name can resolve in it.
            if (null == spr.atlas)
            {
                spr.atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
            }
            spr.spriteName = string.Format("{0}", sprName);
        }

        private void _Setline(UISprite spr, string sprName)
        {
            // The sprite name is set only when an atlas is already present. Nothing is assigned
            // here.
            if ((spr != null) && (spr.atlas != null))
            {
                spr.spriteName = sprName;
            }
        }
        private void _SelectUISprite(CharactorDataDefine.KeyType keyclass)
        {
            // Expects LineTail to have children named ForceColor, Sprite and Sprite_1. It stops
            // early only if LineObj or ForceColor lacks a UISprite.
            UISprite line = this.LineObj.GetComponent<UISprite>();
            UISprite mline =  LineTail.transform.FindChild("ForceColor").GetComponent<UISprite>();
            if ((null == line) || (null == mline))
            {
                return;
            }
            // Each role key type gets its own tint, applied to both the line and ForceColor, and
            // its own tail-point sprite for both tail children. Color components are 0–255 values
            // divided by 255, so 244f / 255f is about 0.957.
            switch (keyclass)
            {
                case CharactorDataDefine.KeyType.STRIKE:
                    _Setline(line, "PointLine");
                    line.color = new Color(244f / 255f, 246f / 255f, 1f);
                    mline.color = new Color(244f / 255f, 246f / 255f, 1f);
                    _Setline(LineTail.transform.FindChild("Sprite").GetComponent<UISprite>(), "PinkPoint_1");
                    _Setline(LineTail.transform.FindChild("Sprite_1").GetComponent<UISprite>(), "PinkPoint_1");
                    break;

                case CharactorDataDefine.KeyType.CONTROLLER:
                    _Setline(line, "PointLine");
                    line.color = new Color(136f / 255f, 1f, 157f / 255f);
                    mline.color = new Color(136f / 255f, 1f, 157f / 255f);
                    _Setline(LineTail.transform.FindChild("Sprite").GetComponent<UISprite>(), "GreenPoint_1");
                    _Setline(LineTail.transform.FindChild("Sprite_1").GetComponent<UISprite>(), "GreenPoint_1");
                    break;

                case CharactorDataDefine.KeyType.SHOOTER:
                    _Setline(line, "PointLine");
                    line.color = new Color(110f / 255f, 190f / 255f, 1f);
                    mline.color = new Color(110f / 255f, 190f / 255f, 1f);
                    _Setline(LineTail.transform.FindChild("Sprite").GetComponent<UISprite>(), "BluePoint_1");
                    _Setline(LineTail.transform.FindChild("Sprite_1").GetComponent<UISprite>(), "BluePoint_1");
                    break;

                case CharactorDataDefine.KeyType.SUPPORTER:
                    _Setline(line, "PointLine");
                    line.color = new Color(1f, 246f / 255f, 162f / 255f);
                    mline.color = new Color(1f, 246f / 255f, 162f / 255f);
                    _Setline(LineTail.transform.FindChild("Sprite").GetComponent<UISprite>(), "YellowPoint_1");
                    _Setline(LineTail.transform.FindChild("Sprite_1").GetComponent<UISprite>(), "YellowPoint_1");
                    break;

                case CharactorDataDefine.KeyType.ASSASSIN:
                    _Setline(line, "PointLine");
                    line.color = new Color(1f, 125f / 255f, 127f / 255f);
                    mline.color = new Color(1f, 125f / 255f, 127f / 255f);
                    _Setline(LineTail.transform.FindChild("Sprite").GetComponent<UISprite>(), "RedPoint_1");
                    _Setline(LineTail.transform.FindChild("Sprite_1").GetComponent<UISprite>(), "RedPoint_1");
                    break;

                // Unlisted key types keep whatever colors the sprites already have and get the
                // white tail-point sprite.
                default:
                    _Setline(line, "PointLine");
                    _Setline(LineTail.transform.FindChild("Sprite").GetComponent<UISprite>(), "WhitePoint_1");
                    _Setline(LineTail.transform.FindChild("Sprite_1").GetComponent<UISprite>(), "WhitePoint_1");
                    break;
            }
        }

        #endregion
    }
}
