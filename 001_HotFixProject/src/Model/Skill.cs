using SkillBridge.Message;

namespace HotFix_Project.Model
{
	/// <summary>
	/// 技能类
	/// </summary>
    public class Skill
    {
        /// <summary>
        /// 技能信息
        /// </summary>
        public NSkillInfo NSkillInfo;
        /// <summary>
        /// 技能配置表代理
        /// </summary>
        public SkillDefine SkillDefine;

        /// <summary>
        /// 技能构造
        /// </summary>
        /// <param name="nSkillInfo"></param>
        public Skill(NSkillInfo nSkillInfo)
        {
            NSkillInfo = nSkillInfo;
            // An unknown skill define id throws here.
            SkillDefine = DataManager.Instance.SkillDefine[nSkillInfo.skillDefineId];
        }
    }
}
