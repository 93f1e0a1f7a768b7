/*
 * Navigation contract: go to a screen type from the current one, optionally with arguments and a
 * scene name, go back, or go to the first screen, with reset variants.
 */
namespace Dordevel.UI
{
    public interface IScreenController
    {
        void GoToScreen<T>(IScreen currentScreen) where T : IScreen;
        void GoToScreen<T>(IScreen currentScreen, object[] args) where T : IScreen;
        void GoToScreen<T>(IScreen currentScreen, object[] args, string sceneName) where T : IScreen;
        void GoToScreenAndReset<T>(IScreen currentScreen) where T : IScreen;
        void GoBackScreen(IScreen currentScreen);
        void GoFirstScreen(IScreen currentScreen);
        void GoFirstScreenAndReset(IScreen currentScreen);
    }
}
