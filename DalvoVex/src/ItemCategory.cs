/// <summary>
/// The kind of item an item event is about; stored by member name.
/// </summary>
public enum ItemCategory
{
    Infrastructure,
    Token,
    Consumable,
    Material,
    Equipment,
    Cosmetic,
    RandomBox,
}
