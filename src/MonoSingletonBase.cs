using UnityEngine;

/// <summary>
/// MonoBehaviour singleton: Instance is the live one, else one found in the scene, else a new
/// GameObject with the component. A destroyed instance compares equal to null, so a reloaded
/// scene gets its own.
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

    public virtual void Init()
    {
    }
}
