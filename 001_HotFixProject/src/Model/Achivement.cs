/*
 * Pairs one achievement's server info with its static define, looked up once by AchivementDefineId
 * when constructed and not refreshed when the info is later replaced.
 */
using SkillBridge.Message;

namespace HotFix_Project.Model
{
    public class Achivement
    {
        public NAchivementInfo NAchivementInfo;
        public AchievementDefine Define;
        public Achivement(NAchivementInfo info)
        {
            this.NAchivementInfo = info;
            this.Define = DataManager.Instance.AchievementDefine[info.AchivementDefineId];
        }
    }
}
