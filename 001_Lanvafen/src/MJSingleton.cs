using UnityEngine;

/// <summary>
/// 组件单例基类: the first access finds the behaviour in the scene, or makes an object named after
/// the type that carries it and survives scene loads.
/// </summary>
public class MJSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }

            if (instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                instance = go.AddComponent<T>();
            }
            return instance;
        }
    }
}
