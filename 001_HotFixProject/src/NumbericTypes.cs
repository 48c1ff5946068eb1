namespace HotFix_Project
{
    /// <summary>
    /// Indexes into NCharacterInfo.Properties. The numbers follow HotFix_Project.Enum.AffixType
    /// (SM, ZQ, CURRENT_SM, CURRENT_ZQ, GJ_SJ).
    /// </summary>
    public enum NumbericTypes
    {
        MaxHP = 15,
        MaxMP = 16,
        HP = 38,
        MP = 39,
        /// <summary>
        /// 摄妖香剩余时间(秒)
        /// </summary>
        AttackMonsterLeftTime = 82,
    }
}
