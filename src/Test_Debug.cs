/*
 * Singleton of debug switches for other code to read; Awake turns off three flags, while the two
 * ids and RewardOnlyRelics keep their inspector values.
 */
using UnityEngine;

public class Test_Debug:SingletonComponent<Test_Debug>
{

    public bool IsControlCheckPoint;

    public int FixedCheckPointType;

    public bool MultBuff;

    public bool IsControlEvent;

    public int FixedEventID;

    public bool RewardOnlyRelics;

    public void Awake()
    {
        IsControlCheckPoint = false;
        MultBuff = false;
        IsControlEvent = false;
    }

}
