/// <summary>
/// Serializable record of one unlockable entry: its type, id and state.
/// </summary>
[System.Serializable]
public class UnlockData
{
    public int type;
    public int id;
    public int state;  //0未开启，1未解锁，2解锁
    public UnlockData()
    {

    }
}
