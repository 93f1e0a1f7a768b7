/*
 * Implemented by items that redraw themselves on request through RedrawItem.
 */
namespace Dordevel
{
    public interface IUpdatable
    {
        void RedrawItem();
    }
}
