using System.Collections.Generic;

public static class Utils_List
{
    /// <summary>
    /// A new list with the same elements in random order (drawn from Utils_Mathf, so the saved
    /// random state covers it); the source list is left unchanged.
    /// </summary>
    public static List<T> GetRandomList<T>(List<T> source)
    {
        List<T> list = new List<T>(source);
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Utils_Mathf.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
        return list;
    }
}
