namespace HotFix_Project.UI
{
    /// <summary>
    /// Indexes into BattlePlayerInfo.Properties, numbered as HotFix_Project.Enum.AffixType
    /// (CURRENT_SM, CURRENT_ZQ).
    /// </summary>
    public enum PropertiesEnum
    {
        CurrentHp = 38,
        Anger = 39,
    }
}
