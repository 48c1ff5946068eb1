/*
 * Checks chat, friends, team, mail and auction end to end. The game client is driven through its
 * UI while Raw plays a second player over its own TCP connection to the test server. Raw's
 * background thread stores every received response in a locked list. Ask sends a request, and Next
 * keeps running the game until a stored response matches a selector, then takes it. Raw's
 * constructor registers, logs in, creates a character and enters the game, in that order, waiting
 * for each reply. Each test disposes its Raw instances, which closes their sockets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Network;
using SkillBridge.Message;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Chat, friends, team, mail and auction, with a second player on a raw connection.</summary>
    public class SocialTests
    {
        /// <summary>A second player on a raw connection: registers, creates a character, enters; keeps what it receives.</summary>
        class Raw : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so the connection exists before
            /// the reader thread starts.
            /// </summary>
            readonly TcpClient tcp = new TcpClient("127.0.0.1", Game.Server.Port);
            /// <summary>
            /// The reader thread and the test thread share this list, so every access takes
            /// lock(got).
            /// </summary>
            readonly List<NetMessageResponse> got = new List<NetMessageResponse>();
            public readonly string Name = Game.NewName();
            public readonly NCharacterInfo Me;

            public Raw()
            {
                new Thread(() =>
                {
                    // Each frame is read as a little-endian Int32 length followed by that many
                    // bytes of protobuf NetMessage. Only the Response part is kept.
                    var r = new BinaryReader(tcp.GetStream());
                    try { while (true) { var m = ProtoBuf.Serializer.Deserialize<NetMessage>(new MemoryStream(r.ReadBytes(r.ReadInt32()))); lock (got) got.Add(m.Response); } }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
                Ask(new NetMessageRequest { userRegister = new UserRegisterRequest { Username = Name, Password = "pw" } }, r => r.userRegister);
                Ask(new NetMessageRequest { userLogin = new UserLoginRequest { Username = Name, Password = "pw" } }, r => r.userLogin);
                // The id of the first character in the create reply is used to enter the game.
                var id = Ask(new NetMessageRequest { userCreateCharacter = new UserCreateCharacterRequest { Name = Name } }, r => r.userCreateCharacter).nCharacterInfos[0].characterId;
                Me = Ask(new NetMessageRequest { selectCharacterEnterGame = new SelectCharacterEnterGameRequest { CharacterDfId = id } }, r => r.selectCharacterEnterGame).nCharacterInfo;
            }

            /// <summary>
            /// A frame can carry a request, a response or both. Answers to requests the server
            /// relays are sent as responses, as in the friend test.
            /// </summary>
            public void Send(NetMessageRequest q = null, NetMessageResponse a = null)
            {
                var p = PackageHandler.PackMessage(new NetMessage { Request = q, Response = a });
                tcp.GetStream().Write(p, 0, p.Length);
            }

            /// <summary>
            /// Only the matching response is taken, and everything else stays queued for later Next
            /// calls.
            /// </summary>
            public T Ask<T>(NetMessageRequest q, Func<NetMessageResponse, T> pick) where T : class { Send(q); return Next(pick); }
            public bool Has(Func<NetMessageResponse, bool> pick) { lock (got) return got.Any(pick); }
            public void Dispose() => tcp.Close();

            /// <summary>Runs the game until a received message holds what pick finds; takes that message.</summary>
            public T Next<T>(Func<NetMessageResponse, T> pick) where T : class
            {
                T found = null;
                // The first stored response for which pick returns non-null is removed, so it
                // cannot satisfy a later Next. For example, a Chat holding only world lines gives
                // null for privateMessages.FirstOrDefault() and stays queued.
                Game.Until(() => { lock (got) { var m = got.FirstOrDefault(x => pick(x) != null); got.Remove(m); return (found = m == null ? null : pick(m)) != null; } }, typeof(T).Name);
                return found;
            }

            public void Say(ChatChannel channel, string text, string to = "") =>
                Send(new NetMessageRequest { Chat = new ChatRequest { Message = new ChatMessage { Channel = channel, ToId = to, Message = text } } });
        }

        /// <summary>
        /// Counts lines of the UI dump whose trimmed text begins with the name plus "(Clone)". Two
        /// listed mails give 2.
        /// </summary>
        static int Rows(string name) => PlayerInput.Ui().Split('\n').Count(l => l.Trim().StartsWith(name + "(Clone)"));

        static string EnterAndHear(Raw b)
        {
            string a = Game.EnterWorld();
            Game.Click("ChatPanelButton");
            // Seeing b's world line in the game's chat confirms both sides are connected before
            // the test goes on. The returned value is the game character's name.
            b.Say(ChatChannel.World, "hello from " + b.Name);
            Game.Shows("hello from " + b.Name);
            return a;
        }

        [Fact]
        public void Chat_WorldLineReachesTheOtherAndPrivateOnlyItsTarget()
        {
            using var b = new Raw();
            using var c = new Raw();
            string a = EnterAndHear(b);
            Game.Set("WorldToggle", "on");
            Game.Set("InputField", "hi all");
            Game.Click("SendMessageBtn");
            // b must receive "hi all" with the game character as its sender, and c must receive it
            // too.
            Assert.Equal(a, b.Next(r => r.Chat?.worldMessages.FirstOrDefault(m => m.Message == "hi all")).FromName);
            c.Next(r => r.Chat?.worldMessages.FirstOrDefault(m => m.Message == "hi all"));

            // The first chat row is b's hello line, so its head icon opens the menu for b. The
            // first menu entry makes b the private target.
            Game.Click("ChatContentElement#1/PlayerHeadIconButton");
            Game.Click("TaskButtonPrefab");
            Game.Until(() => Game.Text("Placeholder") == "聊天目标：" + b.Name, "the private target");
            Game.Set("InputField", "psst");
            Game.Click("SendMessageBtn");
            Assert.Equal(b.Name, b.Next(r => r.Chat?.privateMessages.FirstOrDefault()).ToName);
            Game.Shows("psst");
            // The pause gives a stray private line time to reach c before its absence is checked.
            Game.Wait(0.3f);
            Assert.False(c.Has(r => r.Chat?.privateMessages.Count > 0));

            // a line refused on a public channel: the reason shows as a system line
            Game.Call(Game.Get("Services.ChatService"), "OnChat", null, new NetMessage { Response = new NetMessageResponse
                { Chat = new ChatResponse { Result = Result.Failed, Errormsg = "发言过快" } } });
            Game.Shows("发言过快");
        }

        [Fact]
        public void Friends_AnsweredYesPutsEachInTheOthersListAndSearchFiltersIt()
        {
            using var b = new Raw();
            string a = EnterAndHear(b);
            Game.Click("ChatContentElement#1/PlayerHeadIconButton");
            // The third menu entry sends a friend request, which b answers with friendAddRes
            // carrying the same request back.
            Game.Click("TaskButtonPrefab#3");
            var ask = b.Next(r => r.friendAddReq);
            Assert.Equal(a, ask.FromName);
            b.Send(a: new NetMessageResponse { friendAddRes = new FriendAddResponse { Result = Result.Success, Request = ask } });
            Game.Shows(b.Name + "与您成为好友");
            // b's friend list then holds exactly one entry, the game character.
            var friend = b.Next(r => r.friendList).Friends.Single().NCharacterInfo;
            Assert.Equal(a, friend.Name);

            Game.Click("HaoYouBtn");
            Game.Until(() => Game.Shown("FriendItemTogPrefab") && Game.Text("FriendNumberText") == "1/100", "the friend row");
            Assert.Equal(b.Name, Game.Text("FriendItemTogPrefab/NameText"));
            Assert.Equal("在线", Game.Text("FriendItemTogPrefab/IsOnLineText"));
            Game.Set("FindFriendNameInputField", "nobody");
            Game.Click("FindBtn");
            Game.Until(() => Game.Text("FriendNumberText") == "0/100" && !Game.Shown("FriendItemTogPrefab"), "an empty search");
            // Searching with the name minus its first two characters checks that a partial name
            // still finds the friend.
            Game.Set("FindFriendNameInputField", b.Name.Substring(2));
            Game.Click("FindBtn");
            Game.Until(() => Game.Text("FriendNumberText") == "1/100" && Game.Shown("FriendItemTogPrefab"), "the found friend");

            Game.Click("FriendItemTogPrefab");
            Game.Set("MessageInputField", "hello friend");
            Game.Click("SendMessageButton");
            Assert.Equal("hello friend", b.Next(r => r.Chat?.privateMessages.FirstOrDefault()).Message);
            // b writes privately to the friend's UserDfid, which shows as a left-side bubble.
            b.Say(ChatChannel.Private, "hi back", friend.UserDfid);
            Game.Until(() => Game.Shown("ChatItemLeft") && Game.Text("ChatItemLeft/ContentText") == "hi back", "the friend's bubble");
        }

        [Fact]
        public void Team_InviteAnsweredYesFormsItAndLeaveAndKickUpdateIt()
        {
            using var b = new Raw();
            string a = EnterAndHear(b);
            // Used twice: the second menu entry invites b, and b accepts with teamInviteRes sent
            // inside a request.
            Action invite = () =>
            {
                Game.Click("ChatContentElement#1/PlayerHeadIconButton");
                Game.Click("TaskButtonPrefab#2");
                var ask = b.Next(r => r.teamInviteReq);
                Assert.Equal(a, ask.FromName);
                b.Send(new NetMessageRequest { teamInviteRes = new TeamInviteResponse { Result = Result.Success, Request = ask } });
                Game.Shows("[" + b.Name + "]加入了队伍");
                Game.Until(() => Rows("TeamMemberPrefab") == 2, "two members");
            };
            invite();
            // The team info that b receives supplies the team id for its leave request.
            var team = b.Next(r => r.teamInfo).Team;
            Assert.Equal(b.Name, Game.Text("TeamMemberPrefab#2/NameText"));

            b.Send(new NetMessageRequest { teamLeave = new TeamLeaveRequest { TeamId = team.Id, characterId = b.Me.characterId } });
            Game.Shows("[" + b.Name + "]离开了队伍");
            Game.Until(() => Rows("TeamMemberPrefab") == 1, "one member");

            invite();
            Game.Click("TeamMemberPrefab#2");
            Assert.Equal("踢出队伍", Game.Text("BagButtonPrefab/Text"));
            Game.Click("BagButtonPrefab");
            Game.Shows("[" + b.Name + "]离开了队伍");
            // The selector returns null for other teamLeave messages, so only b's own removal is
            // taken.
            b.Next(r => r.teamLeave?.characterId == b.Me.characterId ? r.teamLeave : null);
            Game.Until(() => Rows("TeamMemberPrefab") == 1, "the kick");

            // The game character then leaves its own team, which hides the team panel.
            Game.Click("TeamMemberPrefab");
            Game.Click("BagButtonPrefab");
            Game.Shows("你离开了队伍");
            Game.Until(() => !Game.Shown("TeamPanel"), "the panel hidden");
        }

        /// <summary>The path of the listing form's bag cell showing that item's icon.</summary>
        static string Cell(string icon) => Game.Entry("WeiShangJiaContent", "WeiShangJiaItemPrefab", icon);

        static string InBag(string icon) => Game.Text(Cell(icon) + "/ItemCount");
        /// <summary>
        /// Reads the Button's interactable flag; a path without a Button throws instead of
        /// returning false.
        /// </summary>
        static bool Enabled(string path) => PlayerInput.Find(path).GetComponent<UnityEngine.UI.Button>().interactable;

        [Fact]
        public void Mail_ReadClaimClaimAllDeleteDeleteAll()
        {
            Game.EnterWorld();
            Game.Click("AMailBtn");
            // A new character starts with two mails.
            Game.Until(() => Rows("MailListItemPrefab") == 2, "two mails");
            Game.Click("MailListItemPrefab");
            Game.Until(() => Enabled("GetMailAwardBtn") && Game.Shown("MailListItemPrefab/ReadedImage"), "the mail read");
            Assert.Equal("标题:欢迎来到修仙世界", Game.Text("TitleText"));
            Assert.Equal("3", Game.Text("AwardItemPrefab/AwardCount"));
            // Delete stays disabled until the attachment is claimed.
            Assert.False(Enabled("DeleteMailBtn"));
            Game.Click("GetMailAwardBtn");
            Game.Until(() => Rows("AwardItemPrefab") == 0 && Enabled("DeleteMailBtn"), "the attachment claimed");
            // Claim-all takes the second mail's attachments too, so opening it shows no award
            // rows.
            Game.Click("GetAwardAllBtn");
            Game.Click("MailListItemPrefab#2");
            Game.Until(() => Game.Text("TitleText") == "标题:新手礼包" && Rows("AwardItemPrefab") == 0, "the second claimed");

            Game.Click("DeleteMailBtn");
            Game.Until(() => Rows("MailListItemPrefab") == 1, "one mail deleted");
            Game.Click("DeleteAllBtn");
            Game.Until(() => Rows("MailListItemPrefab") == 0 && !Enabled("GetAwardAllBtn"), "the mailbox emptied");

            Game.Click("ExitBtn");
            Game.Click("miaowufangBtn");
            Game.Click("ShangJiaBtn");
            // The claimed attachments show in the listing form's bag: 15 of 青灵草 and 3 of 回春丹.
            Assert.Equal("15", InBag("青灵草"));
            Assert.Equal("3", InBag("回春丹"));
        }

        [Fact]
        public void Auction_FoundByQueryAndPageIsBoughtAndAListingIsWithdrawn()
        {
            using var b = new Raw();
            var herb = b.Me.Items.First(x => x.itemDefineId == 801);
            // b lists seven single herbs of define 801 at 5 of money define 800, each one checked
            // for Success.
            for (int i = 0; i < 7; i++)
                Assert.Equal(Result.Success, b.Ask(new NetMessageRequest { addAuction = new AddAuctionRequest { ItemDfid = herb.ItemDfid, ItemCount = 1, MoneyDefineId = 800, SumPrice = 5 } }, r => r.addAuction).Result);
            Game.EnterWorld();
            Game.Click("miaowufangBtn");
            Game.Set("QueryItemNameInputField", "青灵草");
            Game.Click("QueryButton");
            // Pages hold six rows, so seven listings give 1/2 with six rows and 2/2 with one.
            Game.Until(() => Game.Text("PageNumberText") == "1/2" && Rows("AuctionListItemPrefab") == 6, "page 1");
            Game.Click("NextPageButton");
            Game.Until(() => Game.Text("PageNumberText") == "2/2" && Rows("AuctionListItemPrefab") == 1, "page 2");
            Assert.Equal("5", Game.Text("MoneyCountText"));
            Game.Click("BuyButton");
            Game.Shows("购买成功");
            // The seller gets an email status whose attachment holds the price, 5 of item 800.
            var mail = b.Next(r => r.statusNotify?.Status.FirstOrDefault(x => x.Type == StatusType.Email)).NEmailInfo;
            Assert.Equal(5, mail.Content.EmailItemInfos.Single(x => x.ItemDefineId == 800).Count);

            // The listing form is reopened on each poll until the bag shows 11 herbs after the
            // purchase.
            Game.Until(() => { Game.Click("ShangJiaBtn"); return InBag("青灵草") == "11"; }, "the bought herb");
            Game.Click(Cell("青灵草"));
            Game.Set("ItemCountInputField", "4");
            Game.Set("MoneyCountInputField", "20");
            Game.Click("ConfirmShangJiaButton");
            Game.Shows("上架成功");
            // Listing 4 of the 11 herbs for 20 leaves 7 in the bag; withdrawing the listing brings
            // it back to 11.
            Game.Until(() => Game.Shown("YiShangJiaItemPrefab") && InBag("青灵草") == "7", "the listing");
            Assert.Equal("20", Game.Text("YiShangJiaItemPrefab/MoneyNumberText"));
            Game.Click("YiShangJiaItemPrefab");
            Game.Click("BagButtonPrefab");
            Game.Until(() => !Game.Shown("YiShangJiaItemPrefab") && InBag("青灵草") == "11", "the withdrawal");

            // a withdrawal asked with a follow-up runs it once the listing is gone
            Game.Click(Cell("青灵草"));
            Game.Click("ConfirmShangJiaButton");
            Game.Until(() => Game.Shown("YiShangJiaItemPrefab"), "the second listing");
            bool done = false;
            var auctions = Game.Get("Manager.AuctionManager");
            // The manager's NAuctionInfos list is read by reflection, and its first entry is the
            // new listing.
            var listing = (List<NAuctionInfo>)auctions.GetType().GetField("NAuctionInfos").GetValue(auctions);
            // The Action passed after the auction id sets done once the removal has gone through.
            Game.Call(Game.Get("Services.AuctionService"), "SendRemoveAuctionRequest", listing[0].AuctionDfid, (Action)(() => done = true));
            Game.Until(() => done, "the follow-up");
        }
    }
}
