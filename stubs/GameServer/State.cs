// Plain stand-in for the game server, written for this project: the in-memory state (accounts and
// their characters) and the starting map read from Assets/Json/MapDefine.json.
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using SkillBridge.Message;

namespace GameServer
{
    public class Account
    {
        public string Name, Password, UserId;
        public readonly List<NCharacterInfo> Characters = new List<NCharacterInfo>();
    }

    public class State
    {
        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public readonly int StartMapId, StartBlockId;
        int nextUserId = 10000, nextCharacterId = 20000;

        public State()
        {
            StartMapId = 1;
            StartBlockId = 0;
            //the first map (lowest Level, then ID) that has blocks; its first block that is not a transfer
            foreach (var map in Tables.Load("MapDefine").Values.OrderBy(m => Tables.Int(m, "Level")).ThenBy(m => Tables.Int(m, "ID")))
            {
                var blocks = Tables.List(map, "Content");
                if (blocks.Count == 0) continue;
                var block = blocks.FirstOrDefault(b => !Tables.Bool(b, "IsTransfer") && !Tables.Bool(b, "IsGlobalTransfer")) ?? blocks[0];
                StartMapId = Tables.Int(map, "ID");
                StartBlockId = Tables.Int(block, "ID");
                break;
            }
        }

        public Account AddAccount(string name, string password)
        {
            var account = new Account { Name = name, Password = password, UserId = (++nextUserId).ToString() };
            Accounts[name] = account;
            return account;
        }

        /// <summary>A new level-1 character at the starting map, with every list empty and 100 properties.</summary>
        public NCharacterInfo NewCharacter(Account account, string name, CharacterClass cls, Gender gender)
        {
            var properties = new float[100];
            properties[0] = 10;                        //攻击
            properties[1] = 10;                        //魔法
            properties[15] = properties[38] = 100;     //MaxHP, HP
            properties[16] = properties[39] = 50;      //MaxMP, MP
            properties[33] = 100;                      //速度
            var character = new NCharacterInfo
            {
                characterId = (++nextCharacterId).ToString(),
                UserDfid = account.UserId,
                Name = name,
                Class = cls,
                Gender = gender,
                Level = 1,
                Exp = 0,
                Gold = 1000,
                Properties = properties,
                BagCapacity = 100,
                mapId = StartMapId,
                mapBlockId = StartBlockId,
                passMapIds = new[] { StartMapId },
            };
            //each area gives its starting things in a static Handlers method named Starting*(NCharacterInfo)
            foreach (var m in typeof(Handlers).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                if (m.Name.StartsWith("Starting")) m.Invoke(null, new object[] { character });
            return character;
        }
    }
}
