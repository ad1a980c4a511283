/// <summary>
/// Every item kind. Player counts the first eight kinds (the enum length - 3); WatermelonChunk and
/// SmallPill only fly, and Valuable takes its kind from ValuableTypesEnum.
/// </summary>
public enum ItemTypesEnum
{
    Default,
    Rocket,
    Softball,
    GiantPill,
    Boomerang,
    BouncyBall,
    Watermelon,
    PillBottle,
    WatermelonChunk,
    SmallPill,
    Valuable
}
