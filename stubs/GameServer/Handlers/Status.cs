// Plain stand-in for the game server, written for this project: the status pushes (StatusNotify)
// that keep the client's managers in step, and the item changes every area shares.
using System.Linq;
using SkillBridge.Message;

namespace GameServer
{
    static partial class Handlers
    {
        static int nextItemId = 30001;

        /// <summary>Queues one StatusNotify push carrying the given statuses.</summary>
        internal static void Push(Session s, params NStatue[] statuses)
        {
            var notify = new StatusNotify();
            notify.Status.AddRange(statuses);
            s.Push(new NetMessageResponse { statusNotify = notify });
        }

        /// <summary>The Item status of a bag item (Update, or the given action).</summary>
        internal static NStatue ItemStatus(NItemInfo i, StatusAction action = StatusAction.Update) =>
            new NStatue { Type = StatusType.Item, Action = action, Dfid = i.ItemDfid, defineId = i.itemDefineId, NItemInfo = i };

        /// <summary>Adds count of an item define to the character's bag (a stack per define id, or a
        /// new item for each equipment piece when single) and pushes its Item status.</summary>
        internal static NItemInfo GiveItem(Session s, int itemDefineId, int count, bool single = false)
        {
            var item = single ? null : s.Character.Items.FirstOrDefault(i => i.itemDefineId == itemDefineId);
            if (item == null)
            {
                item = new NItemInfo { ItemDfid = (nextItemId++).ToString(), itemDefineId = itemDefineId };
                s.Character.Items.Add(item);
            }
            item.Count += count;
            Push(s, ItemStatus(item));
            return item;
        }

        /// <summary>Takes count of an item from the bag (removing it at zero) and pushes its Item
        /// status; false when the bag holds fewer.</summary>
        internal static bool TakeItem(Session s, string itemDfid, int count)
        {
            var item = s.Character.Items.FirstOrDefault(i => i.ItemDfid == itemDfid);
            if (item == null || item.Count < count) return false;
            item.Count -= count;
            if (item.Count == 0) s.Character.Items.Remove(item);
            Push(s, ItemStatus(item, item.Count == 0 ? StatusAction.Delete : StatusAction.Update));
            return true;
        }
    }
}
