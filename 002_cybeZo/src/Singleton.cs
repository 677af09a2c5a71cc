/// <summary>
/// A plain class singleton: made on first use of instance or GetInstance, then shared.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T s_instance = null;

    public static T instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new T();
                var singleton = s_instance as Singleton<T>;
                if (singleton != null)
                {
                    singleton.Init();
                }
            }
            return s_instance;
        }
    }

    /// <summary>Called once when the instance is made.</summary>
    public virtual void Init()
    {
    }

    public static T GetInstance()
    {
        return instance;
    }
}
