/// <summary>
/// Toys, then foods, in the order SaveDataManager's first launch saves them; FrisbeeOrBall is
/// ItemManager.ItemID.Item01.
/// </summary>
public class DisplayItem
{
    public enum eContents
    {
        FrisbeeOrBall,
        Brush,
        Shampoo,
        Soap,
        DryShampoo,
        Dryer,
        Lighting,
        Vegetable,
        Bone,
        Fish,
        Meat,
        Pizza,
    }
}
