namespace Dordevel.UI
{
    /// <summary>
    /// Stays on screen beside the others; showing it leaves the current screen and the back stacks
    /// as they are.
    /// </summary>
    public abstract class AbstractPanel : AbstractScreen
    {
        public override bool IsPanel()
        {
            return true;
        }
    }
}
