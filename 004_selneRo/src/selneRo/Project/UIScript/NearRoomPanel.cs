/*
 * Lists the characters that NearFieldServer reports nearby, with one slot per character, and
 * switches between the Start and Ready buttons depending on whether the local character holds the
 * proxy id. The first Show runs Initialize once: it finds the child objects, wires the click
 * handlers and subscribes UpdateNearInfo to list changes. Every Show then refreshes the buttons
 * and the list. If the proxy id is nonzero but belongs to no listed character, the local character
 * takes it over. OnDestroy removes the subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.UIScript;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
    public class NearRoomPanel : NGUIBasePanel
    {
        /// <summary>
        /// Guards Initialize so the lookups, handlers and the list callback are set up only once
        /// across repeated Show calls. Subscribing twice would run UpdateNearInfo twice for each
        /// change.
        /// </summary>
        private bool _init;
        private GameObject _exitButton;
        private GameObject _startButton;
        private GameObject _readyButton;
        private GameObject _cancelReadyButton;
        private GameObject _itemPrefab;
        private Transform _itemRoot;

        public NearRoomPanel()
            : base()
        {
        }

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
            if (!_init)
            {
                // InitOther also calls UpdateNearInfo, so the first Show refreshes the list twice.
                Initialize();
            }
            UpdateHost();
            UpdateNearInfo(NearFieldServer.GetInstance().GetNearCharList());
        }

        public override bool Hide()
        {
            return base.Hide();
        }

        /// <summary>
        /// init
        /// </summary>
        protected override void Initialize()
        {
            _init = true;
            InitComponent();
            InitButtonMessage();
            InitListeners();
            InitOther();
        }

        private void InitComponent()
        {
            Transform tran = transform;
            // These paths are fixed. If a child is missing, Find returns null and .gameObject
            // throws.
            _exitButton = tran.Find("ComPanel/CommonButtons/CloseButton").gameObject;
            _startButton = tran.Find("ComPanel/CommonButtons/StartButton").gameObject;
            _readyButton = tran.Find("ComPanel/CommonButtons/ReadyButton").gameObject;
            _cancelReadyButton = tran.Find("ComPanel/CommonButtons/CancelReadyButton").gameObject;
            // Cancel starts hidden and appears only after OnClickReady.
            _cancelReadyButton.SetActive(false);
            _itemRoot = tran.Find("ComPanel/RoomSeat");
            // Loaded once and then reused as the template that PreparePrefab clones.
            _itemPrefab = (GameObject)FS.LoadUI("UIPrefab/Near/NearSlot", typeof(GameObject));

        }

        private void InitButtonMessage()
        {
            UIEventListener.Get(_exitButton).onClick = OnClickClose;
            UIEventListener.Get(_startButton).onClick = OnClickStart;
            UIEventListener.Get(_readyButton).onClick = OnClickReady;
            UIEventListener.Get(_cancelReadyButton).onClick = OnClickCancelReady;
        }

        private void InitListeners()
        {
            NearFieldServer.GetInstance().AddNearListChangedCallback(UpdateNearInfo);
        }

        private void RemoveListeners()
        {
            NearFieldServer.GetInstance().RemoveNearListChangedCallback(UpdateNearInfo);
        }

        private void InitOther()
        {
            UpdateNearInfo(NearFieldServer.GetInstance().GetNearCharList());
        }

        private void UpdateNearInfo(IList<NearCharInfo> nears)
        {
            Debug.Log("NearChar Count"+nears.Count);
            // Skipped while the panel is hidden; Show refreshes the list when the panel appears.
            // The log line above already reads nears.Count, so a null list throws there.
            if (!IsShow)
                return;

            bool any = false;
            UIHelper.PreparePrefab(_itemRoot, nears.Count, _itemPrefab);
            for (int i = 0; i < nears.Count; i++)
            {
                // Guards against PreparePrefab leaving fewer children than there are characters.
                if (_itemRoot.childCount <= i)
                    break;
                Transform item = _itemRoot.GetChild(i);
                // Zero-padded to four digits, for example index 7 becomes "0007".
                item.name = string.Format("{0:D4}", i);
                item.FindChild("Name").GetComponent<UILabel>().text = nears[i].charName;
                CharData chatIcon = null;
                // If headId is not in the dictionary, chatIcon stays null and the sprite is left
                // unchanged.
                CharManager.GetInstance().ChatIconDic.TryGetValue(nears[i].headId,out chatIcon);
                if (chatIcon != null)
                {
                    item.FindChild("CharIcon").GetComponent<UISprite>().spriteName = chatIcon.icon;
                }
                if (nears[i].ready)
                {
                    item.FindChild("State").GetComponent<UILabel>().text = UIHelper.getString(145);
                }
                else
                {
                    item.FindChild("State").GetComponent<UILabel>().text =UIHelper.getString(346);
                }

                if (NearFieldServer.GetInstance().GetProxyCharId() == nears[i].charId)
                {
                    any = true;
                }
            }
            // Proxy id 0 means no host is set. A nonzero id that matches no listed character makes
            // the local character the proxy, and the buttons are updated to match.
            if (!any && NearFieldServer.GetInstance().GetProxyCharId() != 0)
            {
                NearFieldServer.GetInstance().SetProxyCharId(UserData.GetInstance().charId);
                UpdateHost();
            }
        }

        private void UpdateHost()
        {
            // Cancel is always hidden here. The host sees Start and every other player sees Ready.
            _cancelReadyButton.SetActive(false);
            if (NearFieldServer.GetInstance().GetProxyCharId() == UserData.GetInstance().charId)
            {
                _readyButton.SetActive(false);
                _startButton.SetActive(true);
            }
            else
            {
                _startButton.SetActive(false);
                _readyButton.SetActive(true);
            }
        }

        /// <summary>
        /// remove listeners
        /// </summary>
        protected override void OnDestroy()
        {
            // Unsubscribes before base cleanup so the server stops calling UpdateNearInfo on a
            // destroyed panel.
            RemoveListeners();
            base.OnDestroy();
        }

        private void OnClickClose(GameObject go)
        {
            // Clears the proxy id to 0 when the panel is closed.
            NearFieldServer.GetInstance().SetProxyCharId(0);
            Hide();
        }

        private void OnClickStart(GameObject go)
        {
            // The host marks itself ready through SetReady instead of SendReady, then starts the
            // game.
            NearFieldServer.GetInstance().SetReady(UserData.GetInstance().charId, true);
            NearFieldServer.GetInstance().StartGame();
        }

        private void OnClickReady(GameObject go)
        {
            NearFieldServer.GetInstance().SendReady(true);
            // The buttons swap right after sending, without waiting for any reply.
            _readyButton.SetActive(false);
            _cancelReadyButton.SetActive(true);
        }

        private void OnClickCancelReady(GameObject go)
        {
            NearFieldServer.GetInstance().SendReady(false);
            _cancelReadyButton.SetActive(false);
            _readyButton.SetActive(true);
        }
    }
}
