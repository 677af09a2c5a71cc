/*
 * Contract with a single parameterless Clear method.
 */
namespace cybeZo
{
    public interface IClear
    {
        /// <summary>
        /// 实现类会清除一定内存空间，当<c>Recyge</c>之前会先调用<c>Clear</c>
        /// </summary>
        void Clear();
    }
}
