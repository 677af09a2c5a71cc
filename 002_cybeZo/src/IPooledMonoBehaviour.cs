/// <summary>
/// Lifecycle hooks for pooled objects, called on create, get and recycle.
/// </summary>
public interface IPooledMonoBehaviour
{
    void OnCreate();

    void OnGet();

    void OnRecycle();
}
