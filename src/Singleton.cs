using UnityEngine;


/// <summary> 
/// 饿汉式单例类.在类加载的时候就立即初始化 
/// </summary>  
/// <typeparam name="T"></typeparam>  
public class Singleton<T> where T : new() // new 约束  
{

    /// <summary>
    /// The nested class delays creating the instance until Instance is first read.
    /// </summary>
    private class SingletonCreator {
        // 静态变量，只在类首次加载后执行一次  
        internal static readonly T instance = new T();
    }

    public Singleton() {
    }

    // 获取唯一实例  
    public static T Instance {
        get {
            //在程序中只执行一次构造函数,可以保证只初始化一个实例.  
            return SingletonCreator.instance;
        }
    }
}
