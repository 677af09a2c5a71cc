/*
 * Do returns bool, and UnDo takes the same two object parameters.
 */
namespace cybeZo
{
    public interface ICommand
    {
        bool Do(object param1, object param2);

        void UnDo(object param1, object param2);
    }
}
