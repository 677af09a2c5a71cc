/*
 * Shows a list of nearby rooms by name, and links it to the near-field server and manager.
 * Initialize runs on the first Show: it finds the buttons, loads the room item prefab and wires
 * the click handlers. The room handlers keep _roomList free of duplicates and rebuild the item
 * rows after each change. Joining stores the chosen room name in _joinName and shows the loading
 * panel. OnConnected later compares the connected name with _joinName to decide whether to open
 * the room panel, and each connect, disconnect or join-failure path hides the loading panel again.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.Project.UIScript;

namespace selneRo.Project.UIScript
{
	public class NearPanel : NGUIBasePanel
	{
        private GameObject _exitButton; 
        private GameObject _createButton; 
        private GameObject _searchButton; 
        private GameObject _itemPrefab;
        private Transform _itemRoot;
        /// <summary>
        /// Room names in display order; row i of _itemRoot shows entry i, so adding or removing a
        /// name must be followed by UpdateRoomList.
        /// </summary>
        private List<string> _roomList;         // 房间列表
        /// <summary>
        /// Set only by Initialize and checked in Show, so component lookup and handler wiring
        /// happen once for each panel instance.
        /// </summary>
        private bool _init = false;
        /// <summary>
        /// Name of the room the user last asked to join; OnConnected opens the room panel only for
        /// this name.
        /// </summary>
        private string _joinName = string.Empty;

	    public NearPanel () {}

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// _roomList must exist before UpdateRoomList runs. InitComponent must also run before
        /// InitButtonMessage, because the handlers are attached to the buttons it finds.
        /// </summary>
        protected override void Initialize()
        {
            _init = true;
            _roomList = new List<string>();
            InitComponent ();
            InitButtonMessage ();
            UpdateRoomList();
        }

        private void InitComponent()
        {
            Transform root = this.transform;
            _exitButton = root.Find ("ComPanel/Buttons/ReturnButton").gameObject;
            _createButton = root.Find ("ComPanel/Buttons/CreateButton").gameObject;
            _searchButton = root.Find ("ComPanel/Buttons/SearchButton").gameObject;
            _itemRoot = root.Find ("ComPanel/RoomRoot");
            // The row template that UIHelper.PreparePrefab uses to fill _itemRoot with children.
            _itemPrefab = (GameObject)FS.LoadUI ("UIPrefab/Near/RoomItem", typeof(GameObject));
        }

        private void InitButtonMessage()
        {
            UIEventListener.Get (_exitButton).onClick = OnClickClose;
            UIEventListener.Get (_createButton).onClick = OnCreate;
            UIEventListener.Get(_searchButton).onClick = OnSearch;
        }

        public override void Show ()
        {
            base.Show ();
            // Initialization is deferred until the panel is first shown.
            if (!_init)
                Initialize ();
        }

        private void OnClickClose(GameObject go)
        {
        }

        /// <summary>
        /// Registers the local character's id, name and head with the near-field server as the
        /// proxy, then opens the room panel, so the user hosts a room.
        /// </summary>
        private void OnCreate(GameObject go)
        {
            NearFieldServer.GetInstance().SetProxyCharId(UserData.GetInstance().charId);
            NearFieldServer.GetInstance().AddProxyNearCharInfo(UserData.GetInstance().charName, UserData.GetInstance().charHead);

            NearRoomPanel nearRoomPanel = PlayerUIManager.UIManager.Instance.GetPanel<NearRoomPanel>("UIPrefab/Near/NearRoomPanel", true);
            nearRoomPanel.Show();
        }

        private void OnSearch(GameObject go)
        {
        }

        /// <summary>
        /// Builds rows from _roomList by index. If _itemRoot ends up with fewer children than
        /// entries, the loop stops at the last child that exists. Each row is renamed with four
        /// digits, for example index 7 becomes "0007", and its JoinBtn click is rebound to OnJoin.
        /// </summary>
        private void UpdateRoomList()
        {
            UIHelper.PreparePrefab (_itemRoot, _roomList.Count, _itemPrefab);
            for (int i = 0; i < _roomList.Count; ++i)
            {
                if (_itemRoot.childCount <= i)
                    break;
                Transform child = _itemRoot.GetChild(i);
                child.name = string.Format ("{0:D4}", i);
                child.FindChild("Name").GetComponent<UILabel>().text = _roomList[i];
                Transform joinBtn = child.FindChild("JoinBtn");
                UIEventListener.Get(joinBtn.gameObject).onClick = OnJoin;
            }
        }


        /// <summary>
        /// The button's parent is the row, so the room name is read back from that row's Name label
        /// rather than from _roomList.
        /// </summary>
        private void OnJoin(GameObject go)
        {
            Transform root = go.transform.parent;
            if (root != null)
            {
                string name = root.FindChild("Name").GetComponent<UILabel>().text;
                _joinName = name;
                LoadingPanel loadingPanel = PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true);
                loadingPanel.Show();
            }
        }

        // Room operation below.
        private void AddRoom(string name)
        {
            for (int i = 0; i < _roomList.Count; ++i)
            {
                if (_roomList[i] == name)
                    return;
            }
            _roomList.Add(name);
            UpdateRoomList();
        }

        private void OnJoinFailed(string name)
        {
            LoadingPanel loadingPanel = PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true);
            loadingPanel.Hide();
        }

        /// <summary>
        /// Removes the row and then tells NearFieldManager that the peer has gone.
        /// </summary>
        private void LostRoom(string name)
        {
            _roomList.Remove(name);
            UpdateRoomList();

            NearFieldManager.GetInstance().on_PeerDisconnect(name);
        }

        /// <summary>
        /// Any successful connection is passed on to NearFieldManager, but only a connection to
        /// _joinName opens the room panel.
        /// </summary>
        private void OnConnected(string name)
        {
            if (name == _joinName)
            {
                NearRoomPanel nearRoomPanel = PlayerUIManager.UIManager.Instance.GetPanel<NearRoomPanel>("UIPrefab/Near/NearRoomPanel", true);    
                nearRoomPanel.Show();
            }
            NearFieldManager.GetInstance().on_PeerConnect(name);
            
            LoadingPanel loadingPanel = PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true);
            loadingPanel.Hide();
        }
        /// <summary>
        /// Rebuilds rows from the unchanged _roomList and clears the loading panel, so a pending
        /// join ends on disconnect.
        /// </summary>
        private void OnDisConnected(string name)
        {
            NearFieldManager.GetInstance().on_PeerDisconnect(name);
            UpdateRoomList();
            LoadingPanel loadingPanel = PlayerUIManager.UIManager.Instance.GetPanel<LoadingPanel>(UIPrefabManager.UIDefine["LoadingPanel"], true);
            loadingPanel.Hide();
        }
    }
}
