/// <summary>
/// The valuables the shrine gives; Player counts the first two, None marks an unset valuable.
/// </summary>
public enum ValuableTypesEnum
{
    GoldenBurger,
    Diamond,
    None
}
