using UnityEngine;
/// <summary>
/// The fields match the three values Unity's Application.LogCallback passes.
/// </summary>
public struct LogInfo
{
    public string log;//消息
    public string stackTrace;//代码路径
    public LogType type;//类型
}
