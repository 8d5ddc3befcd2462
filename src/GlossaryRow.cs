/*
 * A row component holding a private item list and an Init taking a row size.
 */
using System.Collections.Generic;
using UnityEngine;
public class GlossaryRow : MonoBehaviour
{
    private List<GameObject> Items;

    public void Init(int rowMax)
    {
    }
}
