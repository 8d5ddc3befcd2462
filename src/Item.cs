/// <summary>
/// Data record bundling an item's type code, price and sold flag with its card, relic and button
/// views; the constructor stores each argument unchanged.
/// </summary>
public class Item
{
    public int ItemType;
    public CardView CardView;
    public RelicsView RelicsView;
    public ItemButton ItemButton;
    public bool IsSold;
    public int Price;
    public Item(int itemtype, CardView cardView, RelicsView relicsView, ItemButton itemButton, bool issold, int price)
    {
        ItemType = itemtype;
        CardView = cardView;
        RelicsView = relicsView;
        ItemButton = itemButton;
        IsSold = issold;
        Price = price;
    }
}
