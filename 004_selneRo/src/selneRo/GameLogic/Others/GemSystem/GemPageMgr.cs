/*
 * Keeps the client's copy of the gem pages and exchanges messages with the server about them. The
 * Request methods only send a message. The matching On* handlers, which GemSystem registers for
 * the replies, change pageList and the page fields and then raise the events, so listeners hear of
 * a change only after a reply has been applied. A reply whose result is not 0 changes nothing and
 * raises nothing. GemUpgradeMgr also edits slots in pageList directly, and RaisePageInfoChanged
 * lets such outside code announce its edit.
 */
using selneRo.Project.Assets.Scripts.DataManager;

using System;
using System.Collections.Generic;
using LitJson;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>Gem pages: the list, the chosen page, new pages, renames and slot openings.</summary>
    public class GemPageMgr
    {
        public event Action<int> onCreateGemPageOK;
        public event Action onGemPageListChanged;
        public event Action<int> onModifyGemPageNameOK;
        public event Action<int, int> onOpenSlotOK;
        public event Action<int> onPageInfoChanged;

        /// <summary>
        /// Rebuilt whole by OnPageList and appended to by OnCreatePage. Lookups search it from the
        /// front by pageID, so when two pages share an id GetPage finds the first.
        /// </summary>
        public List<GemPageInfo> pageList = new List<GemPageInfo>();
        /// <summary>The page chosen for battle.</summary>
        public int curPageID;
        /// <summary>Set by the server when slots were opened for me (3: opened by honor).</summary>
        public int autoOpenSlot;

        /// <summary>
        /// Returns null when no page has the id, and the reply handlers check for that before
        /// changing anything.
        /// </summary>
        public GemPageInfo GetPage(int pageID)
        {
            return pageList.Find(p => p.pageID == pageID);
        }

        public void ChoosePage(int pageID)
        {
            // The choice is stored at once, before any reply, so curPageID already names the new
            // page while the message is on its way. A later OnPageList may overwrite it with the
            // server's value.
            curPageID = pageID;
            JsonData body = HallRequest.NewBody();
            body["pageID"] = pageID;
            HallRequest.Send(GemSystem.MSG_CHOOSE_PAGE, body);
        }

        public void RequestCreateGemPage(string name, byte costType)
        {
            JsonData body = HallRequest.NewBody();
            body["name"] = name;
            body["costType"] = costType;
            HallRequest.Send(GemSystem.MSG_CREATE_PAGE, body);
        }

        public void RequestModifyGemPageName(int pageID, string name)
        {
            JsonData body = HallRequest.NewBody();
            body["pageID"] = pageID;
            body["name"] = name;
            HallRequest.Send(GemSystem.MSG_MODIFY_PAGE_NAME, body);
        }

        public void RequestOpenSlot(int pageID, int index)
        {
            JsonData body = HallRequest.NewBody();
            body["pageID"] = pageID;
            body["index"] = index;
            HallRequest.Send(GemSystem.MSG_OPEN_SLOT, body);
        }

        /// <summary>Every page (on login).</summary>
        public void OnPageList(JsonData data)
        {
            // The list is emptied first, so a page missing from this message is dropped rather
            // than kept.
            pageList.Clear();
            // GetInt with a default keeps the current value when the key is absent, so a message
            // without curPageID or autoOpenSlot leaves those fields as they were.
            curPageID = HallRequest.GetInt(data, "curPageID", curPageID);
            autoOpenSlot = HallRequest.GetInt(data, "autoOpenSlot", autoOpenSlot);
            foreach (JsonData one in HallRequest.GetList(data, "pages"))
                pageList.Add(ReadPage(new GemPageInfo(), one));
            if (onGemPageListChanged != null)
                onGemPageListChanged();
        }

        public void OnCreatePage(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            // The reply body itself carries the new page's pageID, name and slots, in the same
            // shape as one entry of the page list.
            GemPageInfo page = ReadPage(new GemPageInfo(), data);
            pageList.Add(page);
            // Listeners of the list change run before onCreateGemPageOK, and the new page is
            // already in pageList when either runs.
            if (onGemPageListChanged != null)
                onGemPageListChanged();
            if (onCreateGemPageOK != null)
                onCreateGemPageOK(page.pageID);
        }

        public void OnModifyPageName(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            GemPageInfo page = GetPage(HallRequest.GetInt(data, "pageID"));
            if (page == null)
                return;
            // If the reply has no name, the old name is kept.
            page.name = HallRequest.GetString(data, "name", page.name);
            if (onModifyGemPageNameOK != null)
                onModifyGemPageNameOK(page.pageID);
        }

        public void OnOpenSlot(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            GemPageInfo page = GetPage(HallRequest.GetInt(data, "pageID"));
            int index = HallRequest.GetInt(data, "index");
            // An unknown page or an out-of-range index is ignored. For example, with 6 slots only
            // indices 0 to 5 are applied.
            if (page == null || index < 0 || index >= page.slotArray.Length)
                return;
            // Only the state changes here; the slot's open costs and openType stay as they were
            // read.
            page.slotArray[index].slotState.state = GemPageSlotStateInfo.SlotState.Open;
            if (onOpenSlotOK != null)
                onOpenSlotOK(page.pageID, index);
            if (onPageInfoChanged != null)
                onPageInfoChanged(page.pageID);
        }

        /// <summary>
        /// Lets other code announce a page change it made itself, because a C# event can only be
        /// invoked from inside its own class.
        /// </summary>
        public void RaisePageInfoChanged(int pageID)
        {
            if (onPageInfoChanged != null)
                onPageInfoChanged(pageID);
        }

        /// <summary>
        /// Fills the page object it is given, so it can refresh an existing page as well as a new
        /// one, and it always replaces slotArray with a new array sized to the slots list. Each
        /// slot takes its position in the list as its index, plus the page's id. For example, three
        /// entries become slots 0, 1 and 2.
        /// </summary>
        public static GemPageInfo ReadPage(GemPageInfo page, JsonData d)
        {
            page.pageID = HallRequest.GetInt(d, "pageID");
            page.name = HallRequest.GetString(d, "name");
            List<JsonData> slots = HallRequest.GetList(d, "slots");
            page.slotArray = new GemPageSlotInfo[slots.Count];
            for (int i = 0; i < slots.Count; i++)
            {
                GemPageSlotInfo slot = new GemPageSlotInfo();
                slot.pageID = page.pageID;
                slot.index = i;
                slot.canEquipType = (GemItemInfo.GemType)HallRequest.GetInt(slots[i], "type");
                slot.equipInstanceID = HallRequest.GetInt(slots[i], "instanceID");
                slot.slotState.state = (GemPageSlotStateInfo.SlotState)HallRequest.GetInt(slots[i], "state");
                slot.slotState.openType = (GemPageSlotStateInfo.OpenType)HallRequest.GetInt(slots[i], "openType");
                slot.slotState.honorToOpen = HallRequest.GetInt(slots[i], "honorToOpen");
                slot.slotState.moneyToOpen = HallRequest.GetInt(slots[i], "moneyToOpen");
                slot.slotState.moneyType = (UserData.USERDATETYPE)HallRequest.GetInt(slots[i], "moneyType");
                page.slotArray[i] = slot;
            }
            return page;
        }

        public void Clear()
        {
            // Only the list is emptied; curPageID and autoOpenSlot keep their values.
            pageList.Clear();
        }
    }
}
