using UnityEngine;

/// <summary>
/// MonoBehaviour singleton: Instance is the one that woke last, else one found in the scene, else a
/// new GameObject with the component. A destroyed instance compares equal to null, and the one of a
/// reloaded scene takes over from any left behind.
/// </summary>
public class MonoSingletonBase<T> : MonoBehaviour where T : MonoSingletonBase<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    instance = go.AddComponent<T>();
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        instance = this as T;
    }

    public virtual void Init()
    {
    }
}
