/// <summary>
/// Serializable name-to-integer pair, built empty or from both values.
/// </summary>
[System.Serializable]
public class stringIntKV
{
    public string name;
    public int value;

    public stringIntKV()
    {
    }

    public stringIntKV(string str,int i)
    {
        name = str;
        value = i;
    }
}
