/*
 * Reference counting contract: add a reference, release one, and read the count.
 */
namespace cybeZo
{
    /// <summary>
    /// 减少一个定义比一个字段好。
    /// </summary>
    public interface IRefCount
    {
        void AddRef();

        void ReleaseRef();

        int CountRef();
    }

}
