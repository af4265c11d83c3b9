/// <summary>
/// Plain (non-MonoBehaviour) singleton: Instance is created on first use.
/// </summary>
public class SingletonBase<T> where T : class, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
