namespace Dordevel.UI
{
    /// <summary>
    /// Shows over the current screen, which stays visible under it.
    /// </summary>
    public abstract class AbstractPopup : AbstractScreen
    {
        public override bool IsPopup()
        {
            return true;
        }
    }
}
