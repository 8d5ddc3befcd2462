/*
 * Plain product record; type defaults to 0 and price is kept as text.
 */
using UnityEngine;

public class ProductItem
{
    public int ID;
    public int type = 0;
    public string ProductID;
    public string price;

}
