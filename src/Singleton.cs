/// <summary>
/// Lazily creates one T with its parameterless constructor on the first Instance read and returns
/// that same object afterwards; Create just reads Instance.
/// </summary>
public class Singleton<T> where T : class, new()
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
    public static T Create()
    {
        return Instance;
    }
}
