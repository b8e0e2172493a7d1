/// <summary>
/// Numbered from 1, so that a new ShopItemUI, whose showType is 0, lists the weapons when first
/// shown.
/// </summary>
public enum ShopItemType
{
    Weapon = 1,
    Player,
    PowerUp,
    SpecialBundle
}
