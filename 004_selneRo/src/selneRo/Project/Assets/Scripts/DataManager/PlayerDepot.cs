using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataRev;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The player's depot (bag): the prop instances the server says the player holds. The server
    /// sends the whole depot and each changed item; a sale is only asked for, and the items leave
    /// the depot when the server answers. Every change raises UserData's "UPDATE_ITEM" event with
    /// an UpdatePlayerDepotArg.
    /// </summary>
    public class PlayerDepot : TSingleton<PlayerDepot>, IDisposable
    {
        public const int MSG_DEPOT_LIST = 9201;
        public const int MSG_DEPOT_ITEM = 9202;
        public const int MSG_SELL_DEPOT_ITEM = 9203;
        /// <summary>The answer to GameStoreStrategy.RequestOpenBox (REQ_OPEN_BOX + 1).</summary>
        public const int MSG_OPEN_BOX_RESULT = 1104;

        public const string EVENT_UPDATE_ITEM = "UPDATE_ITEM";

        private List<AbstractProp> m_items = new List<AbstractProp>();

        public PlayerDepot()
        {
            HallRequest.Listen(MSG_DEPOT_LIST, _OnDepotList);
            HallRequest.Listen(MSG_DEPOT_ITEM, _OnDepotItem);
            HallRequest.Listen(MSG_SELL_DEPOT_ITEM, _OnSellResult);
            HallRequest.Listen(MSG_OPEN_BOX_RESULT, _OnOpenBoxResult);
        }

        public AbstractProp GetPropItemByInstanceID(int instanceID)
        {
            return m_items.Find(p => p.InstanceID == instanceID);
        }

        /// <summary>The depot items that match, in depot order.</summary>
        public List<AbstractProp> GetPropList(Predicate<AbstractProp> match)
        {
            return m_items.FindAll(match);
        }

        /// <summary>The charms (amulets) in the depot.</summary>
        public IList<AbstractProp> GetAmuletPropList()
        {
            return m_items.FindAll(p => p.ClassType == PropClassType.PCT_AMULET);
        }

        /// <summary>Asks the server to sell the items (instance ids); an empty list asks nothing.</summary>
        public void SellDepotItem(List<int> instanceIDs)
        {
            if (instanceIDs == null || instanceIDs.Count == 0)
            {
                return;
            }
            JsonData body = HallRequest.NewBody();
            JsonData list = HallRequest.NewList();
            for (int i = 0; i < instanceIDs.Count; i++)
            {
                list.Add(instanceIDs[i]);
            }
            body["items"] = list;
            HallRequest.Send(MSG_SELL_DEPOT_ITEM, body);
        }

        /// <summary>{"items":[{instanceID,itemID,count,bagType,bagId}…]}: the whole depot.</summary>
        private void _OnDepotList(JsonData data)
        {
            m_items.Clear();
            foreach (JsonData e in HallRequest.GetList(data, "items"))
            {
                AbstractProp prop = _NewProp(e);
                if (prop != null)
                {
                    m_items.Add(prop);
                }
            }
            _RaiseUpdated(0);
        }

        /// <summary>One item changed; a count of 0 or less takes it out of the depot.</summary>
        private void _OnDepotItem(JsonData data)
        {
            int instanceID = HallRequest.GetInt(data, "instanceID");
            m_items.RemoveAll(p => p.InstanceID == instanceID);
            if (HallRequest.GetInt(data, "count") > 0)
            {
                AbstractProp prop = _NewProp(data);
                if (prop != null)
                {
                    m_items.Add(prop);
                }
            }
            _RaiseUpdated(instanceID);
        }

        /// <summary>{"result":0,"items":[sold instance ids]}: the sold items leave the depot.</summary>
        private void _OnSellResult(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
            {
                UnityEngine.Debug.LogWarning("PlayerDepot: sale refused " + HallRequest.GetInt(data, "result"));
                return;
            }
            int sold = 0;
            foreach (JsonData id in HallRequest.GetList(data, "items"))
            {
                int instanceID = (int)id;
                sold += m_items.RemoveAll(p => p.InstanceID == instanceID);
            }
            _RaiseUpdated(0);
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_DEPOT_SELL_RESULT, sold);
        }

        /// <summary>
        /// {"result":0,"items":[{itemID,count}…]}: what the opened box gave, for the depot panel
        /// to show (the items themselves come with the depot updates).
        /// </summary>
        private void _OnOpenBoxResult(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
            {
                return;
            }
            List<BoxItemParam> items = new List<BoxItemParam>();
            foreach (JsonData e in HallRequest.GetList(data, "items"))
            {
                BoxItemParam item = new BoxItemParam();
                item.ItemTemplateID = HallRequest.GetInt(e, "itemID");
                item.ItemCount = HallRequest.GetInt(e, "count");
                items.Add(item);
            }
            UILogicManager.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EVENT_NOTIFY_SHOW_BOX_CONTENTS, items);
        }

        /// <summary>A depot item of the prop table row the item id names; null for an unknown id.</summary>
        private static AbstractProp _NewProp(JsonData e)
        {
            BattleProp row = TSingleton<BattlePropManager>.GetInstance().GetData(HallRequest.GetInt(e, "itemID"));
            if (row == null)
            {
                return null;
            }
            BattleProp prop = new BattleProp();
            prop.ID = row.ID;
            prop.ClassType = row.ClassType;
            prop.SubClass = row.SubClass;
            prop.Name = row.Name;
            prop.Description = row.Description;
            prop.Icon = row.Icon;
            prop.Quality = row.Quality;
            prop.ConsumeItemID = row.ConsumeItemID;
            prop.SellMoney = row.SellMoney;
            prop.BuyMoney = row.BuyMoney;
            prop.UserHero = row.UserHero;
            prop.InstanceID = HallRequest.GetInt(e, "instanceID");
            prop.Count = HallRequest.GetInt(e, "count", 1);
            prop.BagType = HallRequest.GetInt(e, "bagType");
            prop.BagId = HallRequest.GetInt(e, "bagId");
            return prop;
        }

        private void _RaiseUpdated(int instanceID)
        {
            TSingleton<UserData>.GetInstance().RaiseEvent(EVENT_UPDATE_ITEM, this, new UpdatePlayerDepotArg(instanceID));
        }

        public void Dispose()
        {
            HallRequest.Unlisten(MSG_DEPOT_LIST, _OnDepotList);
            HallRequest.Unlisten(MSG_DEPOT_ITEM, _OnDepotItem);
            HallRequest.Unlisten(MSG_SELL_DEPOT_ITEM, _OnSellResult);
            HallRequest.Unlisten(MSG_OPEN_BOX_RESULT, _OnOpenBoxResult);
            m_items.Clear();
        }
    }
}
