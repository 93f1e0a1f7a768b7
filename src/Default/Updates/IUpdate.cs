/*
 * Contract for an action that carries two strings, From and To.
 */
namespace Default.Updates
{
    public interface IUpdate
    {
        string From { get; }
        string To { get; }

        void Action();
    }
}
