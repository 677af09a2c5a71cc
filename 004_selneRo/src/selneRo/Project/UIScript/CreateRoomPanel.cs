/*
 * Lets the player choose a combat mode, room name and password, and hands them to RoomSystem's
 * RoomCreator to create a room. Initialize wires every button by its child path. Show registers
 * the panel for back-key handling with ThirdPtfMgr, resets the mode to 3v3 and refills the inputs,
 * and Hide releases that registration. Each mode button only records its mode on RoomCreator, so
 * the one pressed last is the one used when Create is clicked.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.GameLogic.GameHallLogic.RoomSystem;
using selneRo.GameLogic.UILogic;

namespace selneRo.Project.UIScript
{
    public class CreateRoomPanel : NGUIBasePanel
    {
        /// <summary>
        /// Must stay in step with SetDefaultMode, which highlights the Button_3V3 widget for this
        /// mode.
        /// </summary>
        const CombatPlayerNumberMode DEFAULT_ROOM_MODE = CombatPlayerNumberMode.PN_3v3;

        public UIInput nameInput;
        public UIInput passwordInput;

        #region Mono Method
        protected override void Awake()
        {
            XDataCreateRoomPanel dataComponent = base.GetComponent<XDataCreateRoomPanel>();
            if (dataComponent != null)
            {
                base.enabled = dataComponent.enabled;
                this.nameInput = dataComponent.nameInput;
                this.passwordInput = dataComponent.passwordInput;
            }
            base.Awake();
        }

        public override bool Hide()
        {
            // Releases the back-key registration made in Show; both calls are keyed by this
            // instance id and the object name.
            ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), this.gameObject.name);
            return base.Hide();
        }

        void Update()
        {
            // Escape is handled only while ThirdPtfMgr reports back-key support for this instance,
            // and it acts like the return button.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }
        #endregion

        #region Init Self Data

        protected override void Initialize()
        {
            base.Initialize();

            InitButtonEvent();
        }

        public override void Show()
        {
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), this.gameObject.name);
            base.Show();
            
            // Each opening starts from 3v3, dropping any mode chosen while the panel was last
            // open.
            SetDefaultMode();
            
            if(nameInput)
            {
                // Each Show refills the name field with RoomCreator's default name and clears the
                // password.
                nameInput.value = RoomSystem.GetInstance().RoomCreator.DefaultRoomName;
            }
            if(passwordInput)
            {
                passwordInput.value = string.Empty;
            }
        }

        void SetDefaultMode()
        {
            // Found by its path under the cached transform, so renaming the button in the prefab
            // breaks this lookup.
            UIItemHighLight highLight = _cachedTransform.Find("Animation/Center/Button_3V3").GetComponent<UIItemHighLight>();
            if(highLight)
            {
                highLight.IsSelected = true;
            }

            RoomSystem.GetInstance().RoomCreator.SetRoomMode(DEFAULT_ROOM_MODE);
        }
        #endregion

        #region Button Register

        private void InitButtonEvent()
        {
            // Each handler is found by its path in the prefab, so these strings must match the
            // hierarchy.
            UIEventListener.Get(_cachedTransform.Find("Animation/Center/TopRight/Button_Return").gameObject).onClick = OnClickReturn;

            UIEventListener.Get(_cachedTransform.Find("Animation/Center/Button_solo").gameObject).onClick = OnClickMode_1v1;

            UIEventListener.Get(_cachedTransform.Find("Animation/Center/Button_2V2").gameObject).onClick = OnClickMode_2v2;

            UIEventListener.Get(_cachedTransform.Find("Animation/Center/Button_3V3").gameObject).onClick = OnClickMode_3v3;

            UIEventListener.Get(_cachedTransform.Find("Animation/Center/Button_5V5").gameObject).onClick = OnClickMode_5v5;

            UIEventListener.Get(_cachedTransform.Find("Animation/Center/Button_TianTi").gameObject).onClick = OnClickMode_TianTi;
            
            UIEventListener.Get(_cachedTransform.Find("Animation/Center/Button_TianTi_5V5").gameObject).onClick = OnClickMode_5v5TianTi;
            
            UIEventListener.Get(_cachedTransform.Find("Animation/Center/Button_yisite").gameObject).onClick = OnClickMode_5v5Relax;

            UIEventListener.Get(_cachedTransform.Find("Animation/Center/CreatButton").gameObject).onClick = OnClickCreate;
        }
        
        private void OnClickReturn(GameObject go)
        {
            // Leaves the panel by switching the game state to SelectMode; the clicked object is
            // ignored, which lets Update pass null.
            GameStateManager.GetInstance().ChangeState(GameState.SelectMode);
        }
        
        private void OnClickMode_1v1(GameObject go)
        {
            RoomSystem.GetInstance().RoomCreator.SetRoomMode(CombatPlayerNumberMode.PN_1v1);
        }
        
        private void OnClickMode_2v2(GameObject go)
        {
            RoomSystem.GetInstance().RoomCreator.SetRoomMode(CombatPlayerNumberMode.PN_2v2);
        }
        
        private void OnClickMode_3v3(GameObject go)
        {
            RoomSystem.GetInstance().RoomCreator.SetRoomMode(CombatPlayerNumberMode.PN_3v3);
        }
        
        private void OnClickMode_5v5(GameObject go)
        {
            RoomSystem.GetInstance().RoomCreator.SetRoomMode(CombatPlayerNumberMode.PN_5v5);
        }
        
        private void OnClickMode_5v5TianTi(GameObject go)
        {
            RoomSystem.GetInstance().RoomCreator.SetRoomMode(CombatPlayerNumberMode.PN_5v5_TIANTI);
        }
        
        private void OnClickMode_5v5Relax(GameObject go)
        {
            RoomSystem.GetInstance().RoomCreator.SetRoomMode(CombatPlayerNumberMode.PN_5v5_RELAX);
        }
        
        private void OnClickMode_TianTi(GameObject go)
        {
            RoomSystem.GetInstance().RoomCreator.SetRoomMode(CombatPlayerNumberMode.PN_TIANTI);
        }

        private void OnClickCreate(GameObject go)
        {
            // Nothing is sent unless both inputs are assigned.
            if (null == nameInput || null == passwordInput)
            {
                return ;
            }
            // All spaces are removed from the name, e.g. " My Room " becomes "MyRoom"; the
            // password is passed as typed, even when empty.
            string roomName = nameInput.value.Replace(" ",string.Empty);
            string password = passwordInput.value;
            // Name and password are stored on RoomCreator before the request, which goes out with
            // the last mode set.
            RoomSystem.GetInstance().RoomCreator.SetRoomName(roomName);
            RoomSystem.GetInstance().RoomCreator.SetPassword(password);
            RoomSystem.GetInstance().RoomCreator.RequestCreateRoom();
        }
        #endregion
    }
}
