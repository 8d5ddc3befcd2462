/// <summary>
/// Values of MainShopItemInfo.Type (an int, so these are int constants): 1 gems bought with real
/// money, 2 hero (ItemID is the hero id), 3 package, 4 talent. Types 5 (world) and 6 (skin) are
/// compared as literals elsewhere.
/// </summary>
public static class MainShopItemType
{
    public const int Gem = 1;
    public const int Skin = 2;
    public const int Item = 3;
    public const int Weather = 4;
}
