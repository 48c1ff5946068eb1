// Plain stand-in for the game server, written for this project: chat, friends, teams, mail and the
// auction house between the players online. A chat line's sender id is its account's user id (the id
// the client compares with User.userId and hands on as a chat, team or friend target); friends and
// listings live on the characters' Friends and Auctions lists, mail on Emails.
using System;
using System.Collections.Generic;
using System.Linq;
using SkillBridge.Message;

namespace GameServer
{
    static partial class Handlers
    {
        static int nextMailId = 1, nextAuctionId = 1, nextTeamId = 1;
        static readonly List<NTeamInfo> teams = new List<NTeamInfo>();
        static readonly Dictionary<string, string> friendAskers = new Dictionary<string, string>(); //asked user id/asker's name -> asker's characterId
        static readonly List<NAuctionInfo> auctions = new List<NAuctionInfo>();
        static readonly Dictionary<string, NCharacterInfo> sellers = new Dictionary<string, NCharacterInfo>();

        /// <summary>A new character's welcome mails with attachments, and things to trade.</summary>
        static void StartingMail(NCharacterInfo c)
        {
            c.Emails.Add(Mail("欢迎来到修仙世界", "初入仙途，赠你丹药三枚。", 802, 3));
            c.Emails.Add(Mail("新手礼包", "青灵草五株，可入药，亦可拍卖。", 801, 5));
            Own(c, 800, 100); Own(c, 801, 10);
        }

        static NEmailInfo Mail(string title, string text, int itemDefineId, int count)
        {
            var mail = new NEmailInfo { EmailDfid = "mail" + nextMailId++, Title = title, EmailStatus = EmailStatus.Unread, Content = new NEmailContent { Description = text } };
            mail.Content.EmailItemInfos.Add(new NEmailItemInfo { ItemDefineId = itemDefineId, Count = count });
            return mail;
        }

        /// <summary>What other players are shown of a character.</summary>
        static NCharacterInfo Brief(NCharacterInfo c) =>
            new NCharacterInfo { characterId = c.characterId, UserDfid = c.UserDfid, Name = c.Name, Class = c.Class, Gender = c.Gender, Level = c.Level, mapId = c.mapId };

        static List<Session> Online(Session s)
        {
            lock (s.Server.Sessions) return s.Server.Sessions.Where(o => o.Character != null).ToList();
        }

        /// <summary>The session playing the character of that user id or character id; null when offline.</summary>
        static Session Player(Session s, string id) =>
            Online(s).LastOrDefault(o => o.Character.UserDfid == id || o.Character.characterId == id);

        static void Notify(Session o, params NStatue[] statuses)
        {
            var notify = new StatusNotify();
            notify.Status.AddRange(statuses);
            o.Send(new NetMessageResponse { statusNotify = notify });
        }

        static Dictionary<string, object> ItemRow(int id) => Tables.Row("ItemDefine", id) ?? new Dictionary<string, object>();

        static string ItemName(int id) => ItemRow(id).TryGetValue("Name", out object name) ? (string)name : id.ToString();

        // ---- chat ----

        static void Chat(Session s, ChatRequest req, NetMessageResponse res)
        {
            var m = req.Message;
            var me = s.Character;
            m.FromId = me.UserDfid;
            m.FromName = me.Name;
            m.FromNCharacterInfo = Brief(me);
            m.Time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            res.Chat = new ChatResponse();
            var others = Online(s).Where(o => o != s);
            if (m.Channel == ChatChannel.Private)
            {
                var target = Player(s, m.ToId);
                if (target == null)
                {
                    res.Chat.Result = Result.Failed;
                    res.Chat.Errormsg = "对方不在线";
                    res.Chat.privateMessages.Add(m);
                    return;
                }
                m.ToName = target.Character.Name;
                others = new[] { target };
            }
            else if (m.Channel == ChatChannel.Local) others = others.Where(o => o.Character.mapId == me.mapId);
            else if (m.Channel == ChatChannel.Team) others = others.Where(o => TeamOf(o.Character) != null && TeamOf(o.Character) == TeamOf(me));
            else if (m.Channel != ChatChannel.World) others = new Session[0];
            ChatList(res.Chat, m.Channel).Add(m);
            foreach (var o in others.ToList())
            {
                var to = new ChatResponse();
                ChatList(to, m.Channel).Add(m);
                o.Send(new NetMessageResponse { Chat = to });
            }
        }

        static List<ChatMessage> ChatList(ChatResponse r, ChatChannel channel) =>
            channel == ChatChannel.World ? r.worldMessages : channel == ChatChannel.Private ? r.privateMessages :
            channel == ChatChannel.Team ? r.teamMessages : channel == ChatChannel.Guild ? r.guildMessages :
            channel == ChatChannel.System ? r.systemMessages : r.localMessages;

        static void StartPrivateChat(Session s, StartPrivateChatRequest req, NetMessageResponse res) =>
            res.StartPrivateChat = new StartPrivateChatResponse { chatTargetUserId = req.chatTargetUserId, chatTargetCharacterName = Player(s, req.chatTargetUserId)?.Character.Name ?? "" };

        // ---- friends ----

        static void FriendAddReq(Session s, FriendAddRequest req, NetMessageResponse res)
        {
            var target = Player(s, req.ToId);
            string error = target == null ? "对方不在线" : s.Character.Friends.Any(f => f.NCharacterInfo.characterId == target.Character.characterId) ? "你们已经是好友" : null;
            if (error != null)
            {
                res.friendAddRes = new FriendAddResponse { Result = Result.Failed, Errormsg = error, Request = req };
                return;
            }
            var ask = new FriendAddRequest { ToId = target.Character.UserDfid, FromName = s.Character.Name, ToName = target.Character.Name };
            friendAskers[ask.ToId + "/" + ask.FromName] = s.Character.characterId;
            target.Send(new NetMessageResponse { friendAddReq = ask });
        }

        /// <summary>The asked player's answer, sent by its client in the Response slot.</summary>
        static void FriendAddRes(Session s, FriendAddResponse answer, NetMessageResponse res)
        {
            string key = s.Character.UserDfid + "/" + answer.Request?.FromName;
            if (!friendAskers.TryGetValue(key, out string askerId)) return;
            friendAskers.Remove(key);
            var asker = Player(s, askerId);
            if (asker == null) return;
            if (answer.Result == Result.Success && !s.Character.Friends.Any(f => f.NCharacterInfo.characterId == askerId))
            {
                s.Character.Friends.Add(new NFriendInfo { NCharacterInfo = Brief(asker.Character) });
                asker.Character.Friends.Add(new NFriendInfo { NCharacterInfo = Brief(s.Character) });
                res.friendList = FriendList(s);
            }
            var reply = new NetMessageResponse { friendAddRes = new FriendAddResponse { Result = answer.Result, Request = new FriendAddRequest { ToId = s.Character.UserDfid, FromName = asker.Character.Name, ToName = s.Character.Name } } };
            if (answer.Result == Result.Success) reply.friendList = FriendList(asker);
            asker.Send(reply);
        }

        static void FriendList(Session s, FriendListRequest req, NetMessageResponse res) => res.friendList = FriendList(s);

        /// <summary>The friend list with each friend's current name and level and 1 for online.</summary>
        static FriendListResponse FriendList(Session s)
        {
            var online = Online(s);
            var all = s.Server.State.Accounts.Values.SelectMany(a => a.Characters).ToList();
            var list = new FriendListResponse();
            foreach (var f in s.Character.Friends)
            {
                var c = all.FirstOrDefault(x => x.characterId == f.NCharacterInfo.characterId);
                if (c != null) f.NCharacterInfo = Brief(c);
                f.Status = online.Any(o => o.Character.characterId == f.NCharacterInfo.characterId) ? 1 : 0;
                list.Friends.Add(f);
            }
            return list;
        }

        // ---- teams ----

        static NTeamInfo TeamOf(NCharacterInfo c) => teams.FirstOrDefault(t => t.Members.Any(m => m.characterId == c.characterId));

        static void TeamInviteReq(Session s, TeamInviteRequest req, NetMessageResponse res)
        {
            var target = Player(s, req.ToUserId);
            string error = target == null ? "对方不在线" : TeamOf(target.Character) != null ? "对方已有队伍" : null;
            if (error != null)
            {
                res.teamInviteRes = new TeamInviteResponse { Result = Result.Failed, Errormsg = error, Request = req };
                return;
            }
            target.Send(new NetMessageResponse { teamInviteReq = new TeamInviteRequest { FromUserId = s.Character.UserDfid, FromName = s.Character.Name, ToUserId = target.Character.UserDfid, ToName = target.Character.Name } });
        }

        /// <summary>The invited player's answer (sent in the Request slot): yes joins the inviter's team, made when it has none.</summary>
        static void TeamInviteRes(Session s, TeamInviteResponse answer, NetMessageResponse res)
        {
            var inviter = Player(s, answer.Request?.FromUserId);
            if (inviter == null) return;
            var request = new TeamInviteRequest { FromUserId = inviter.Character.UserDfid, FromName = inviter.Character.Name, ToUserId = s.Character.UserDfid, ToName = s.Character.Name };
            var reply = new TeamInviteResponse { Result = answer.Result, Errormsg = answer.Errormsg, Request = request };
            if (answer.Result == Result.Success)
            {
                var team = TeamOf(inviter.Character);
                if (TeamOf(s.Character) != null) { reply.Result = Result.Failed; reply.Errormsg = "对方已有队伍"; }
                else
                {
                    if (team == null)
                    {
                        teams.Add(team = new NTeamInfo { Id = nextTeamId++, LeaderCharacterId = inviter.Character.characterId });
                        team.Members.Add(Brief(inviter.Character));
                    }
                    team.Members.Add(Brief(s.Character));
                    SendTeam(s, team, res);
                }
            }
            inviter.Send(new NetMessageResponse { teamInviteRes = reply });
        }

        /// <summary>Sends the team to its members online; the requester's copy goes in its response.</summary>
        static void SendTeam(Session s, NTeamInfo team, NetMessageResponse res)
        {
            foreach (var o in Online(s).Where(o => team.Members.Any(m => m.characterId == o.Character.characterId)))
                if (o == s) res.teamInfo = new TeamInfoResponse { Team = team };
                else o.Send(new NetMessageResponse { teamInfo = new TeamInfoResponse { Team = team } });
        }

        /// <summary>Leaving (your own id) or kicking (the leader, another member's id).</summary>
        static void TeamLeave(Session s, TeamLeaveRequest req, NetMessageResponse res)
        {
            var team = teams.FirstOrDefault(t => t.Id == req.TeamId);
            var member = team?.Members.FirstOrDefault(m => m.characterId == req.characterId);
            string error = member == null ? "队伍中没有此人" : member.characterId != s.Character.characterId && team.LeaderCharacterId != s.Character.characterId ? "只有队长可以踢出队员" : null;
            if (error != null)
            {
                res.teamLeave = new TeamLeaveResponse { Result = Result.Failed, Errormsg = error };
                return;
            }
            var left = new TeamLeaveResponse { Result = Result.Success, characterId = member.characterId, leaveCharacterName = member.Name };
            var told = Online(s).Where(o => team.Members.Any(m => m.characterId == o.Character.characterId)).ToList();
            team.Members.Remove(member);
            if (team.Members.Count == 0) teams.Remove(team);
            else if (team.LeaderCharacterId == member.characterId) team.LeaderCharacterId = team.Members[0].characterId;
            foreach (var o in told)
                if (o == s) res.teamLeave = left;
                else o.Send(new NetMessageResponse { teamLeave = left });
            if (team.Members.Count > 0) SendTeam(s, team, res);
        }

        // ---- mail ----

        /// <summary>Read, claim one (Gain) or all (GetAttachment): the reply comes as READ with the mails
        /// changed; delete one or all: as DELETE with the mails removed.</summary>
        static void MailAction(Session s, EmailActionRequest req, NetMessageResponse res)
        {
            var mails = s.Character.Emails;
            var answer = res.emailAction = new EmailActionResponse();
            bool all = req.Action == EmailAction.DeleteAll || req.Action == EmailAction.GetAttachment;
            var chosen = mails.Where(m => all || m.EmailDfid == req.EmailDfid).ToList();
            if (!all && chosen.Count == 0) { answer.Errormsg = "邮件不存在"; return; }
            switch (req.Action)
            {
                case EmailAction.Delete:
                case EmailAction.DeleteAll:
                    foreach (var m in chosen) mails.Remove(m);
                    answer.Action = EmailAction.DELETE;
                    break;
                case EmailAction.Read:
                    chosen[0].EmailStatus = chosen[0].Content.EmailItemInfos.Count > 0 ? EmailStatus.ReadedAndNotGained : EmailStatus.Readed;
                    answer.Action = EmailAction.READ;
                    break;
                default:
                    chosen = chosen.Where(m => m.Content.EmailItemInfos.Count > 0).ToList();
                    if (chosen.Count == 0) answer.Errormsg = "没有可领取的附件";
                    foreach (var m in chosen)
                    {
                        foreach (var a in m.Content.EmailItemInfos)
                            answer.UpdateNItemInfos.Add(GiveItem(s, a.ItemDefineId, a.Count));
                        m.Content.EmailItemInfos.Clear();
                        m.EmailStatus = EmailStatus.Readed;
                    }
                    answer.Action = EmailAction.READ;
                    break;
            }
            answer.NEmailInfos.AddRange(chosen);
        }

        // ---- auction ----

        static void AddAuction(Session s, AddAuctionRequest req, NetMessageResponse res)
        {
            var item = s.Character.Items.FirstOrDefault(i => i.ItemDfid == req.ItemDfid);
            if (item == null || req.ItemCount <= 0 || item.Count < req.ItemCount || req.SumPrice <= 0)
            {
                res.addAuction = new AddAuctionResponse { Result = Result.Failed, Errormsg = "物品数量不足" };
                return;
            }
            var info = new NAuctionInfo
            {
                AuctionDfid = "auction" + nextAuctionId++,
                NItemInfo = new NItemInfo { ItemDfid = item.ItemDfid, itemDefineId = item.itemDefineId, Count = req.ItemCount, nItemMetadata = item.nItemMetadata },
                MoneyDefineId = req.MoneyDefineId,
                SumPrice = req.SumPrice,
                ExpireDatetime = DateTime.Now.AddHours(24),
            };
            TakeItem(s, item.ItemDfid, req.ItemCount);
            auctions.Add(info);
            sellers[info.AuctionDfid] = s.Character;
            s.Character.Auctions.Add(info);
            Push(s, new NStatue { Type = StatusType.Auction, Action = StatusAction.Add, Dfid = info.AuctionDfid, NAuctionInfo = info });
            res.addAuction = new AddAuctionResponse { Result = Result.Success };
        }

        /// <summary>The listings of the asked items and qualities, newest first, one page of PageSize.</summary>
        static void QueryAuctions(Session s, QueryAuctionsRequest req, NetMessageResponse res)
        {
            var ids = req.ItemDefineIds ?? new int[0];
            var qualities = req.ItemQualitys ?? new int[0];
            var found = auctions.Where(a => ids.Contains(a.NItemInfo.itemDefineId) && qualities.Contains(a.NItemInfo.nItemMetadata != null
                ? (int)a.NItemInfo.nItemMetadata.ItemQuality : Tables.Int(ItemRow(a.NItemInfo.itemDefineId), "Quality"))).Reverse().ToList();
            int size = Math.Max(1, req.PageSize), pages = Math.Max(1, (found.Count + size - 1) / size), page = Math.Min(Math.Max(1, req.Page), pages);
            res.queryAuctions = new QueryAuctionsResponse { Result = Result.Success, CurrentPage = page, PageTotalNumber = pages };
            res.queryAuctions.NAuctionInfos.AddRange(found.Skip((page - 1) * size).Take(size));
        }

        /// <summary>The buyer pays the price in the money item and gets the goods; the money reaches the seller by mail.</summary>
        static void BuyAuctionItem(Session s, BuyAuctionItemRequest req, NetMessageResponse res)
        {
            var info = auctions.FirstOrDefault(a => a.AuctionDfid == req.AuctionDfid);
            var money = info == null ? null : s.Character.Items.FirstOrDefault(i => i.itemDefineId == info.MoneyDefineId && i.Count >= info.SumPrice);
            string error = info == null ? "该物品已下架" : money == null ? ItemName(info.MoneyDefineId) + "不足" : null;
            if (error != null)
            {
                res.buyAuctionItem = new BuyAuctionItemResponse { Result = Result.Failed, Errormsg = error };
                return;
            }
            TakeItem(s, money.ItemDfid, info.SumPrice);
            GiveItem(s, info.NItemInfo.itemDefineId, info.NItemInfo.Count, info.NItemInfo.nItemMetadata != null).nItemMetadata = info.NItemInfo.nItemMetadata;
            var seller = EndAuction(s, info);
            var mail = Mail("拍卖成交", ItemName(info.NItemInfo.itemDefineId) + "x" + info.NItemInfo.Count + "已售出，货款附上。", info.MoneyDefineId, info.SumPrice);
            seller.Character.Emails.Add(mail);
            if (seller.Session != null) Notify(seller.Session, new NStatue { Type = StatusType.Email, Action = StatusAction.Add, Dfid = mail.EmailDfid, NEmailInfo = mail });
            res.buyAuctionItem = new BuyAuctionItemResponse { Result = Result.Success };
        }

        static void RemoveAuction(Session s, RemoveAuctionRequest req, NetMessageResponse res)
        {
            var info = auctions.FirstOrDefault(a => a.AuctionDfid == req.AuctionDfid && sellers[a.AuctionDfid] == s.Character);
            if (info == null)
            {
                res.removeAuction = new RemoveAuctionResponse { Result = Result.Failed, Errormsg = "该物品已下架" };
                return;
            }
            GiveItem(s, info.NItemInfo.itemDefineId, info.NItemInfo.Count, info.NItemInfo.nItemMetadata != null).nItemMetadata = info.NItemInfo.nItemMetadata;
            EndAuction(s, info);
            res.removeAuction = new RemoveAuctionResponse { Result = Result.Success };
        }

        /// <summary>Takes a listing off the house and the seller's list, telling the seller when online.</summary>
        static (NCharacterInfo Character, Session Session) EndAuction(Session s, NAuctionInfo info)
        {
            var seller = sellers[info.AuctionDfid];
            auctions.Remove(info);
            sellers.Remove(info.AuctionDfid);
            seller.Auctions.RemoveAll(a => a.AuctionDfid == info.AuctionDfid);
            var status = new NStatue { Type = StatusType.Auction, Action = StatusAction.Delete, Dfid = info.AuctionDfid, NAuctionInfo = info };
            var online = seller == s.Character ? s : Player(s, seller.characterId);
            if (online == s) Push(s, status);
            else if (online != null) Notify(online, status);
            return (seller, online);
        }
    }
}
