/*
 * Renders one room slot by swapping in a child built from one of five shared prefabs. When enabled
 * it binds to the room member whose Position equals SlotPosition and listens for MemberID changes;
 * each change picks a state from whether the ID is 0, whether the position is 0 and whether
 * UserIsRoomHost() is true. _ChangeState destroys the previous child and drops its listener, then
 * instantiates the new prefab, fills the name and subscribes to ready or open-state changes, whose
 * handlers toggle cached child objects. The host-view guest states also wire kick and open/close
 * buttons that send requests to RoomManager.
 */
using UnityEngine;
using cybeZo;
using selneRo.GameLogic.Others;

namespace selneRo.Project.UIScript
{
public class RoomSlot_UI : MonoBehaviour
{
    /// <summary>
    /// Must match a RoomMember.Position in the current room; position 0 is drawn with the host
    /// prefab whenever it holds a member.
    /// </summary>
    public int SlotPosition;

    // GameLogic
    private RoomMember _curRoomSlot = null;

    // UI
    private RoomSlotUIStateType _curSlotState = RoomSlotUIStateType.None;
    /// <summary>
    /// Child instantiated for _curSlotState; destroyed when the state changes away from it.
    /// </summary>
    private GameObject _curSlotObject = null;
    
    // Host Slot
    private static GameObject HostSlot_Prefab = null;

    // Host Mode On
    private static GameObject HostMode_GuestSlot_NoPlayer_Prefab = null;
    /// <summary>
    /// These prefabs are static, so all slot instances share one copy: the first Awake that finds a
    /// field null loads it, and any instance's OnDestroy clears it for a later Awake to reload.
    /// </summary>
    private static GameObject HostMode_GuestSlot_HasPlayer_Prefab = null;

    // Host Mode Off
    private static GameObject GuestMode_GuestSlot_NoPlayer_Prefab = null;
    private static GameObject GuestMode_GuestSlot_HasPlayer_Prefab = null;


    /// <summary>
    /// _objReady and _objUnReady point into the has-player child, _objOpenState and _objCloseState
    /// into the no-player child; the toggle handlers skip any that are null.
    /// </summary>
    private GameObject _objReady;
    private GameObject _objUnReady;
    private GameObject _objOpenState;
    private GameObject _objCloseState;


    private void Awake()
    {
        if (HostSlot_Prefab == null)
        {
            HostSlot_Prefab = FS.LoadUI("UIPrefab/Room/RoomSlotState/HostSlot", typeof(GameObject)) as GameObject;
        }

        if (HostMode_GuestSlot_NoPlayer_Prefab == null)
        {
            HostMode_GuestSlot_NoPlayer_Prefab = FS.LoadUI("UIPrefab/Room/RoomSlotState/HostMode_GuestSlot_NoPlayer", typeof(GameObject)) as GameObject;
        }

        if (HostMode_GuestSlot_HasPlayer_Prefab == null)
        {
            HostMode_GuestSlot_HasPlayer_Prefab = FS.LoadUI("UIPrefab/Room/RoomSlotState/HostMode_GuestSlot_HasPlayer", typeof(GameObject)) as GameObject;
        }

        if (GuestMode_GuestSlot_NoPlayer_Prefab == null)
        {
            GuestMode_GuestSlot_NoPlayer_Prefab = FS.LoadUI("UIPrefab/Room/RoomSlotState/GuestMode_GuestSlot_NoPlayer", typeof(GameObject)) as GameObject;
        }

        if (GuestMode_GuestSlot_HasPlayer_Prefab == null)
        {
            GuestMode_GuestSlot_HasPlayer_Prefab = FS.LoadUI("UIPrefab/Room/RoomSlotState/GuestMode_GuestSlot_HasPlayer", typeof(GameObject)) as GameObject;
        }
    }

    private void OnDestroy()
    {
        if (HostSlot_Prefab != null)
        {
            HostSlot_Prefab = null;
        }

        if (HostMode_GuestSlot_NoPlayer_Prefab != null)
        {
            HostMode_GuestSlot_NoPlayer_Prefab = null;
        }

        if (HostMode_GuestSlot_HasPlayer_Prefab != null)
        {
            HostMode_GuestSlot_HasPlayer_Prefab = null;
        }

        if (GuestMode_GuestSlot_NoPlayer_Prefab != null)
        {
            GuestMode_GuestSlot_NoPlayer_Prefab = null;
        }

        if (GuestMode_GuestSlot_HasPlayer_Prefab != null)
        {
            GuestMode_GuestSlot_HasPlayer_Prefab = null;
        }
    }
    
    /// <summary>
    /// Binds to the first member whose Position equals SlotPosition; if none matches, _curRoomSlot
    /// stays null and _OnSlotMemberIDChanged and _ChangeState return early. The slot child is built
    /// only through _OnSlotMemberIDChanged, not directly here.
    /// </summary>
    private void OnEnable()
    {
        RoomInof room = TSingleton<RoomManager>.GetInstance().CurrentRoom;

        if (room == null)
            return;

        for (int i = 0; i < room.Memebers.Count; ++i)
        {
            if (room.Memebers[i].Position == SlotPosition)
            {
                _curRoomSlot = room.Memebers[i];
                _curRoomSlot.MemberID.AddListener(_OnSlotMemberIDChanged);
                break;
            }
        }

    }

    /// <summary>
    /// Drops the MemberID subscription so a disabled slot stops reacting, and clears the binding so
    /// OnEnable can bind afresh, possibly to a different member.
    /// </summary>
    private void OnDisable()
    {
        if (_curRoomSlot != null)
        {
            _curRoomSlot.MemberID.RemoveListener(_OnSlotMemberIDChanged);
            _curRoomSlot = null;
        }
    }

    private void OnClickKickOutRoomMember(GameObject go)
    {
        if (_curRoomSlot == null)
            return;

        // Kicks whoever holds the slot at click time, read from MemberID.Value.
        TSingleton<RoomManager>.GetInstance().RequestKickoutRoomMember(_curRoomSlot.MemberID.Value);
    }

    private void OnClickOpenRoomSlot(GameObject go)
    {
        // Only sends the request; the open/closed visuals switch when PositionState changes and
        // _OnSlotOpenStateChanged runs.
        TSingleton<RoomManager>.GetInstance().RequestChangePositoinState(SlotPosition, RoomMember.PostionSate.Enable);
    }

    private void OnClickCloseRoomSlot(GameObject go)
    {
        TSingleton<RoomManager>.GetInstance().RequestChangePositoinState(SlotPosition, RoomMember.PostionSate.Disable);
    }

    /// <summary>
    /// Example: with the local user as host, a slot at position 2 whose ID goes from 0 to 7 moves
    /// from HostMode_GuestSlot_NoPlayer to HostMode_GuestSlot_HasPlayer.
    /// </summary>
    private void _OnSlotMemberIDChanged(uint cur, uint last)
    {
        if (_curRoomSlot == null)
            return;

        // ID 0 marks an empty slot; which empty variant is shown depends only on whether the local
        // user is host.
        if (cur == 0)
        {
            if (TSingleton<RoomManager>.GetInstance().UserIsRoomHost())
            {
                _ChangeState(RoomSlotUIStateType.HostMode_GuestSlot_NoPlayer);
            }
            else
            {
                _ChangeState(RoomSlotUIStateType.GuestMode_GuestSlot_NoPlayer);
            }
        }
        else
        {
            // Position 0 is checked before host status, so an occupied position 0 uses HostSlot
            // whoever is viewing.
            if (_curRoomSlot.Position == 0)
            {
                _ChangeState(RoomSlotUIStateType.HostSlot);
            }
            else if (TSingleton<RoomManager>.GetInstance().UserIsRoomHost())
            {
                _ChangeState(RoomSlotUIStateType.HostMode_GuestSlot_HasPlayer);
            }
            else
            {
                _ChangeState(RoomSlotUIStateType.GuestMode_GuestSlot_HasPlayer);
            }
        }
    }

    private void _OnSlotMemberReadyStateChanged(RoomMember.MemberState cur, RoomMember.MemberState last)
    {
        // States other than Ready and UnReady leave both indicators as they were.
        if (cur == RoomMember.MemberState.Ready)
        {
            if (_objReady != null)
			{
				_objReady.SetActive(true);
			}

            if (_objUnReady != null)
			{
				_objUnReady.SetActive(false);
			}
            
        }
        else if (cur == RoomMember.MemberState.UnReady)
        {
            if (_objReady != null)
			{
				_objReady.SetActive(false);
			}

            if (_objUnReady != null)
			{
				_objUnReady.SetActive(true);
			}
            
        }

    }

    private void _OnSlotOpenStateChanged(RoomMember.PostionSate cur, RoomMember.PostionSate last)
    {
        // States other than Enable and Disable leave both open and closed objects as they were.
        if (cur == RoomMember.PostionSate.Enable)
        {
            if (_objOpenState != null)
            {
                _objOpenState.SetActive(true);
            }

            if (_objCloseState != null)
            {
                _objCloseState.SetActive(false);
            }

        }
        else if (cur == RoomMember.PostionSate.Disable)
        {
            if (_objOpenState != null)
            {
                _objOpenState.SetActive(false);
            }

            if (_objCloseState != null)
            {
                _objCloseState.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Runs in two phases keyed on different values: teardown switches on the old _curSlotState, so
    /// that field must not be overwritten until after it. Each teardown removes the listener its
    /// setup added (HostSlot adds none), so re-entering the same state, e.g. one nonzero MemberID
    /// replacing another, removes then re-adds one subscription instead of stacking two.
    /// </summary>
    private void _ChangeState(RoomSlotUIStateType nextSlotState)
    {
        if (_curRoomSlot == null)
            return;

        // Erase Current Slot
        switch (_curSlotState)
        {
            // None has no child to destroy, which is the case on the first change after the
            // component is created.
            case RoomSlotUIStateType.None:
                break;
            case RoomSlotUIStateType.HostSlot:
                if (_curSlotObject != null)
                {
                    Destroy(_curSlotObject);
                }
                break;
            case RoomSlotUIStateType.HostMode_GuestSlot_HasPlayer:
                _objReady = null;
                _objUnReady = null;
                _curRoomSlot.MemberReadyState.RemoveListener(_OnSlotMemberReadyStateChanged);
                if (_curSlotObject != null)
                {
                    Destroy(_curSlotObject);
                }
                break;
            case RoomSlotUIStateType.HostMode_GuestSlot_NoPlayer:
                _curRoomSlot.PositionState.RemoveListener(_OnSlotOpenStateChanged);
                if (_curSlotObject != null)
                {
                    Destroy(_curSlotObject);
                }
                break;
            case RoomSlotUIStateType.GuestMode_GuestSlot_HasPlayer:
                _curRoomSlot.MemberReadyState.RemoveListener(_OnSlotMemberReadyStateChanged);
                if (_curSlotObject != null)
                {
                    Destroy(_curSlotObject);
                }
                break;
            case RoomSlotUIStateType.GuestMode_GuestSlot_NoPlayer:
                _curRoomSlot.PositionState.RemoveListener(_OnSlotOpenStateChanged);
                if (_curSlotObject != null)
                {
                    Destroy(_curSlotObject);
                }
                break;
        }

        // Recorded before building so the next call tears down this state.
        _curSlotState = nextSlotState;

        switch (nextSlotState)
        {
            case RoomSlotUIStateType.None:
                break;
            case RoomSlotUIStateType.HostSlot:
                // NGUITools.AddChild instantiates the prefab under this slot's GameObject.
                _curSlotObject = NGUITools.AddChild(gameObject, HostSlot_Prefab);

                Transform hostSlot = _curSlotObject.transform;

                hostSlot.Find("Name").GetComponent<UILabel>().text = _curRoomSlot.MemberName;
                hostSlot.Find("CharIcon").GetComponent<UISprite>().spriteName = string.Empty;
                break;
            case RoomSlotUIStateType.HostMode_GuestSlot_HasPlayer:
                _curSlotObject = NGUITools.AddChild(gameObject, HostMode_GuestSlot_HasPlayer_Prefab);

                Transform hostViewPlayerSlot = _curSlotObject.transform;
                hostViewPlayerSlot.Find("Name").GetComponent<UILabel>().text = _curRoomSlot.MemberName;
                hostViewPlayerSlot.Find("CharIcon").GetComponent<UISprite>().spriteName = string.Empty;
                // The prefab must contain ReadyState/Ready and ReadyState/UnReady; a missing child
                // makes Find return null and the .gameObject access throw.
                _objReady = hostViewPlayerSlot.Find("ReadyState/Ready").gameObject;
                _objUnReady = hostViewPlayerSlot.Find("ReadyState/UnReady").gameObject;

                _curRoomSlot.MemberReadyState.AddListener(_OnSlotMemberReadyStateChanged);
                // Only the host's view of an occupied guest slot gets a kick button.
                UIEventListener.Get(hostViewPlayerSlot.Find("KickoutButton").gameObject).onClick = OnClickKickOutRoomMember;
                break;
            case RoomSlotUIStateType.HostMode_GuestSlot_NoPlayer:
                _curSlotObject = NGUITools.AddChild(gameObject, HostMode_GuestSlot_NoPlayer_Prefab);

                Transform hostViewEmptySlot = _curSlotObject.transform;
                _objOpenState = hostViewEmptySlot.Find("OpenState").gameObject;
                _objCloseState = hostViewEmptySlot.Find("CloseState").gameObject;
                // The open button lives under CloseState and the close button under OpenState, so
                // the visible button offers the opposite of the shown state.
                UIEventListener.Get(hostViewEmptySlot.Find("CloseState/OpenButton").gameObject).onClick = OnClickOpenRoomSlot;
                UIEventListener.Get(hostViewEmptySlot.Find("OpenState/CloseButton").gameObject).onClick = OnClickCloseRoomSlot;

                _curRoomSlot.PositionState.AddListener(_OnSlotOpenStateChanged);
                break;
            case RoomSlotUIStateType.GuestMode_GuestSlot_HasPlayer:
                _curSlotObject = NGUITools.AddChild(gameObject, GuestMode_GuestSlot_HasPlayer_Prefab);

                Transform guestViewPlayerSlot = _curSlotObject.transform;
                guestViewPlayerSlot.Find("Name").GetComponent<UILabel>().text = _curRoomSlot.MemberName;
                guestViewPlayerSlot.Find("CharIcon").GetComponent<UISprite>().spriteName = string.Empty;
                _objReady = guestViewPlayerSlot.Find("ReadyState/Ready").gameObject;
                _objUnReady = guestViewPlayerSlot.Find("ReadyState/UnReady").gameObject;

                // Guests see the ready indicators of other members but get no kick button.
                _curRoomSlot.MemberReadyState.AddListener(_OnSlotMemberReadyStateChanged);
                break;
            case RoomSlotUIStateType.GuestMode_GuestSlot_NoPlayer:
                _curSlotObject = NGUITools.AddChild(gameObject, GuestMode_GuestSlot_NoPlayer_Prefab);

                Transform guestViewEmptySlot = _curSlotObject.transform;
                // Guests see the open/closed state but get no buttons to change it.
                _objOpenState = guestViewEmptySlot.Find("OpenState").gameObject;
                _objCloseState = guestViewEmptySlot.Find("CloseState").gameObject;

                _curRoomSlot.PositionState.AddListener(_OnSlotOpenStateChanged);
                break;
        }
    }

}
}
