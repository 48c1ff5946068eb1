// Plain stand-in for the game server, written for this project: the account and character answers
// (register, login, create character, enter the game, ping). Each request type is one method of
// Handlers taking (Session, request, response); Server finds it by the request's type.
using System.Linq;
using SkillBridge.Message;

namespace GameServer
{
    static partial class Handlers
    {
        static void UserRegister(Session s, UserRegisterRequest req, NetMessageResponse res)
        {
            var state = s.Server.State;
            if (state.Accounts.ContainsKey(req.Username))
                res.userRegister = new UserRegisterResponse { Result = Result.Failed, Errormsg = "账号已存在" };
            else
            {
                state.AddAccount(req.Username, req.Password);
                res.userRegister = new UserRegisterResponse { Result = Result.Success };
            }
        }

        static void UserLogin(Session s, UserLoginRequest req, NetMessageResponse res)
        {
            if (!s.Server.State.Accounts.TryGetValue(req.Username, out Account account))
                res.userLogin = new UserLoginResponse { Result = Result.Failed, Errormsg = "账号不存在" };
            else if (account.Password != req.Password)
                res.userLogin = new UserLoginResponse { Result = Result.Failed, Errormsg = "密码错误" };
            else
            {
                s.Account = account;
                s.Character = null;
                var info = new NUserInfo { userId = account.UserId, Account = account.Name };
                info.nCharacterInfos.AddRange(account.Characters);
                res.userLogin = new UserLoginResponse { Result = Result.Success, NUserInfo = info };
            }
        }

        static void UserCreateCharacter(Session s, UserCreateCharacterRequest req, NetMessageResponse res)
        {
            var answer = res.userCreateCharacter = new UserCreateCharacterResponse();
            if (s.Account == null)
            {
                answer.Result = Result.Failed;
                answer.Errormsg = "未登录";
                return;
            }
            s.Account.Characters.Add(s.Server.State.NewCharacter(s.Account, req.Name, req.Class, req.Gender));
            answer.Result = Result.Success;
            answer.nCharacterInfos.AddRange(s.Account.Characters);
        }

        static void SelectCharacterEnterGame(Session s, SelectCharacterEnterGameRequest req, NetMessageResponse res)
        {
            var character = s.Account?.Characters.FirstOrDefault(c => c.characterId == req.CharacterDfId);
            //the client reads nCharacterInfo before the result, so a failure still carries one
            if (character == null)
                res.selectCharacterEnterGame = new SelectCharacterEnterGameResponse { Result = Result.Failed, Errormsg = "角色不存在", nCharacterInfo = new NCharacterInfo() };
            else
            {
                s.Character = character;
                res.selectCharacterEnterGame = new SelectCharacterEnterGameResponse { Result = Result.Success, nCharacterInfo = character };
            }
        }

        static void Ping(Session s, Ping req, NetMessageResponse res) => res.Pong = new Pong();
    }
}
