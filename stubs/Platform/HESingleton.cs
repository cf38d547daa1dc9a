// Stand-in for the platform SDK's HESingleton<T>: one lazily made instance per type.
public class HESingleton<T> where T : class, new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }
}
