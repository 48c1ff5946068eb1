namespace HotFix_Project.Battle
{
    /// <summary>
    /// Indexes into NCharacterInfo.Properties for the skill proficiency bonuses, numbered as
    /// HotFix_Project.Enum.AffixType (LZ 48 to ZZ 52, QSX 55), the same indexes UISkill reads as
    /// literals.
    /// </summary>
    public enum PropertyType
    {
        ExtraIncreaseExpForPhysic = 48,
        ExtraIncreaseExpForDarkness = 49,
        ExtraIncreaseExpForHoly = 50,
        ExtraIncreaseExpForFire = 51,
        ExtraIncreaseExpForAll = 52,
        SpecialIncreaseExp = 55,
    }
}
