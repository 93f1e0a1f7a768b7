/*
 * Drives screen navigation from one persistent MonoBehaviour. The static Show and GoBack resolve
 * that instance, ScreenLocator finds or creates the target, and the private Show chooses what to
 * hide and push from whether each side is a full screen, popup or panel. Screens to return to go
 * on _screenStack, and popups covered by another popup go on _popupStack; GoBack pops these. A
 * switch to another scene hides what is visible, loads the scene, and opens the requested type
 * from OnLevelFinishedLoading, while the static _waitForLoadedScene blocks all navigation in
 * between.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dordevel.UI
{
    public class ScreenController : MonoBehaviour
    {
        /// <summary>
        /// Lets GoBack quit the application when both stacks are empty.
        /// </summary>
        public bool ExitFromAppAtBackPressed;

        /// <summary>
        /// Resolved with Type.GetType, so it must be a namespace-qualified name the runtime can
        /// find; if it cannot be resolved, Awake logs an error and shows nothing.
        /// </summary>
        public string FirstScreen = "Dordevel.UI.MainMenuScreen";

        /// <summary>
        /// A folder under a Resources directory, handed to ScreenLocator as the last place it
        /// searches.
        /// </summary>
        [Space]
        [Header("Where to find screen prefabs?")]
        public string ResourcesPath = "Screens";
        
        /// <summary>
        /// Screens GoBack returns to once _popupStack is empty, most recent on top.
        /// </summary>
        private readonly Stack<IScreen> _screenStack = new Stack<IScreen>();
        /// <summary>
        /// Popups covered by a newer popup; GoBack drains this before touching _screenStack.
        /// </summary>
        private readonly Stack<IScreen> _popupStack = new Stack<IScreen>();

        private IScreen _firstAbstractScreen;
        /// <summary>
        /// The screen that back presses and the same-type check act on; null until the first screen
        /// is shown.
        /// </summary>
        private IScreen _currentScreen;

        /// <summary>
        /// Static, so a second controller created when the scene loads again can find the surviving
        /// one in Awake.
        /// </summary>
        private static ScreenController _instance;
        private ScreenLocator _locator;
        /// <summary>
        /// Set from the hide before a scene load that Show starts until the scene has loaded;
        /// every navigation call returns early while it is set.
        /// </summary>
        private static string _waitForLoadedScene;

        private static IScreen _pendingNextScreen;
        /// <summary>
        /// Arguments and type of the screen to open once the awaited scene has loaded; static so a
        /// duplicate controller's Awake can set them for the surviving instance.
        /// </summary>
        private static object[] _pendingArgs;
        private static Type _pendingType;

        /// <summary>
        /// Does nothing when no ScreenController exists and passes the tracked current screen as
        /// the one being left; a sceneName other than the active scene loads that scene first.
        /// </summary>
        public static void Show<T>(object[] args = null, string sceneName = null) where T : IScreen
        {
            if(GetInstance() == null)
                return;
            
            GetInstance().Show<T>(GetInstance()._currentScreen, args, sceneName);
        }
        
        public static void GoBack()
        {
            if(GetInstance() == null)
                return;
            
            GetInstance().GoBack(GetInstance()._currentScreen);
        }
        
        /// <summary>
        /// Caches the first controller found; while none exists it searches again on every call.
        /// </summary>
        private static ScreenController GetInstance()
        {
            return _instance ?? (_instance = FindObjectOfType<ScreenController>());
        }

        private void Awake()
        {
            if (_instance != null)
            {
                // The scene is loaded again (back from a battle): once it has loaded, the
                // surviving controller shows this scene's first screen.
                _waitForLoadedScene = gameObject.scene.name;
                _pendingArgs = null;
                _pendingType = Type.GetType(FirstScreen);
                // Destroys only this component; its GameObject stays in the scene.
                Destroy(this);
                return;
            }

            // The first controller survives scene loads and listens for them, so it owns
            // navigation for the whole app.
            _instance = this;
            DontDestroyOnLoad(gameObject);
            _locator = new ScreenLocator(ResourcesPath);
            SceneManager.sceneLoaded += OnLevelFinishedLoading;

            // The locator's list is still empty here, so every active AbstractScreen is
            // deactivated before the first screen is chosen.
            HideActiveScreens();
            
            _firstAbstractScreen = _locator.FindScreenOfType(Type.GetType(FirstScreen));
            if (_firstAbstractScreen == null)
            {
                Debug.LogError("Unable to find first screen!");
                return;
            }
            
            // With no current screen, Show just records and shows the first screen, pushing
            // nothing.
            Show(null, _firstAbstractScreen);
        }
        
        /// <summary>
        /// Steps back once: first a stacked popup, then the previous screen, and it quits only when
        /// both stacks are empty and ExitFromAppAtBackPressed is set. Example: MainMenu opens
        /// Settings as a popup, so MainMenu is pushed but never hidden; GoBack pops it and only
        /// hides Settings.
        /// </summary>
        private void GoBack(IScreen currentScreen)
        {
            if (_waitForLoadedScene != null)
                return;
            
            if (_popupStack.Count > 0)
            {
                // The popup underneath stayed visible, so it becomes current without being shown
                // again.
                IScreen screenToShow = _popupStack.Pop();
                currentScreen.Hide();
                _currentScreen = screenToShow;
            }
            else if (_screenStack.Count > 0)
            {
                IScreen prevScreen = _screenStack.Pop();

                // prevScreen stayed visible under the popup, so only the popup is hidden.
                if (currentScreen.IsPopup())
                {
                    currentScreen.Hide();
                }
                else
                {
                    // prevScreen.Return runs from the hide callback, so the previous screen comes
                    // back only once the current one has finished hiding.
                    currentScreen.Hide(prevScreen.Return);
                }

                _currentScreen = prevScreen;
            }
            else if (ExitFromAppAtBackPressed)
            {
                Application.Quit();
            }
        }
        
        /// <summary>
        /// Called after a scene load; the null current screen makes Show display the target without
        /// hiding or pushing anything.
        /// </summary>
        private void GoToScreenAtCurrentScene(Type type, IScreen currentScreen, object[] args)
        {
            IScreen nextAbstractScreen = _locator.FindScreenOfType(type);

            Show(currentScreen, nextAbstractScreen, args);
        }
        
        /// <summary>
        /// Ignores a request for the type already current. A sceneName other than the active scene
        /// hides what is visible and loads that scene, leaving the screen to
        /// OnLevelFinishedLoading; otherwise T is found in the current scene.
        /// </summary>
        private void Show<T>(IScreen currentScreen, object[] args, string sceneName) where T : IScreen
        {
            if (_waitForLoadedScene != null)
                return;

            if (_currentScreen != null)
            {
                if (_currentScreen.GetType() == typeof(T))
                {
                    return;
                }
            }
            
            if (sceneName != null)
            {
                if (!SceneManager.GetActiveScene().name.Equals(sceneName))
                {
                    // When a popup is current, the screen on top of _screenStack lies under it,
                    // and that screen's hide starts the load.
                    bool shouldReturnToStack = currentScreen is AbstractPopup;

                    if (shouldReturnToStack && _screenStack.Count > 0)
                    {
                        IScreen previousScreen = _screenStack.Peek();

                        // The guard is set before the hide, so navigation waits out the hide too;
                        // the rest of the pending state is set right before the load starts.
                        _waitForLoadedScene = sceneName;
                        previousScreen.Hide(() =>
                        {
                            _pendingArgs = args;
                            _pendingType = typeof(T);
                            
                            // LoadSceneAsync replaces the loaded scenes by default, so the old
                            // scene's screens are destroyed and looked up again after the load.
                            SceneManager.LoadSceneAsync(sceneName);
                        });
                        currentScreen.Hide();
                    }
                    else if (!shouldReturnToStack)
                    {
                        _waitForLoadedScene = sceneName;
                        currentScreen.Hide(() =>
                        {
                            _pendingArgs = args;
                            _pendingType = typeof(T);
                            
                            SceneManager.LoadSceneAsync(sceneName);                            
                        });
                    }

                    return;
                }
            }
            
            IScreen nextScreen = _locator.FindScreenOfType<T>();
            
            Show(currentScreen, nextScreen, args);
        }

        /// <summary>
        /// Routes by kind: a full screen replaces the current one, a popup opens over it, and
        /// anything else is shown with no stack change. Returns early while a scene load is
        /// pending, for a null target, or when the target is already current.
        /// </summary>
        private void Show(IScreen currentScreen, IScreen nextScreen, object[] args = null)
        {
            if (_waitForLoadedScene != null)
                return;
            
            if (nextScreen == null)
            {
                return;
            }

            if (nextScreen.Equals(_currentScreen))
            {
                return;
            }

            if (currentScreen == null)
            {
                _currentScreen = nextScreen;
                nextScreen.Show(args);
                return;
            }
            
            // A screen that is neither popup nor panel counts as a full screen.
            bool isCurrentScreen = !currentScreen.IsPopup() && !currentScreen.IsPanel();
            bool isCurrentPopup = currentScreen.IsPopup();
            
            bool isNextScreen = !nextScreen.IsPopup() && !nextScreen.IsPanel();
            bool isNextPopup = nextScreen.IsPopup() ;
            
            if (isNextScreen) //next screen and current could be panel or popup
            {
                if (isCurrentPopup && _screenStack.Count > 0)
                {
                    // The screen under the popup is hidden first, and the new screen is shown from
                    // that hide's callback.
                    IScreen previousScreen = _screenStack.Peek();
                    
                    _screenStack.Push(nextScreen);
                    previousScreen.Hide(() => { nextScreen.Show(args); });
                }
                else if (isCurrentPopup)
                {
                    _screenStack.Push(nextScreen);
                    nextScreen.Show(args);
                }
                else if(isCurrentScreen)
                {
                    // The screen being left is pushed for GoBack, and the next screen is shown
                    // only from the hide callback, so it appears after the current one is gone.
                    _screenStack.Push(currentScreen);
                    _currentScreen = nextScreen;
                    currentScreen.Hide(() => { nextScreen.Show(args); });
                }
            }
            else if(isNextPopup) //next screen should be popup
            {
                // The current screen stays visible under the popup and is remembered on the stack
                // for its kind; a panel is not remembered.
                if (isCurrentScreen)
                    _screenStack.Push(currentScreen);
                else if(isCurrentPopup)
                    _popupStack.Push(currentScreen);
                
                _currentScreen = nextScreen;
                nextScreen.Show(args);
            }
            else //unknown screen type
            {
                nextScreen.Show(args);
            }             
        }
        
        /// <summary>
        /// Deactivates each active AbstractScreen the locator has not handed out, so screens placed
        /// in a scene stay hidden until navigation shows them; FindObjectsOfType skips inactive
        /// objects.
        /// </summary>
        private void HideActiveScreens()
        {
            var activeScreens = FindObjectsOfType<AbstractScreen>();
            for (int i = 0; i < activeScreens.Length; i++)
            {
                if (_locator.HasScreenInList(activeScreens[i]))
                    continue;
                
                activeScreens[i].gameObject.SetActive(false);
            }
        }
        private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
            // Runs on every scene load and empties both stacks and the locator cache, so no
            // reference into an unloaded scene is reused.
            _screenStack.Clear();
            _popupStack.Clear();

            if(_locator != null)
                _locator.ResetCreated();

            // Only the awaited scene ends the wait. With the cache just cleared, HideActiveScreens
            // deactivates every active screen before the pending type is shown with no current
            // screen.
            if (scene.name.Equals(_waitForLoadedScene))
            {
                HideActiveScreens();
                _waitForLoadedScene = null;
                
                if(_pendingType != null)
                    GoToScreenAtCurrentScene(_pendingType, null, _pendingArgs);
            }
        }

        private void Update()
        {
            // Escape is also the Android back button in Unity; the press goes to the current
            // screen's OnBackPressed rather than straight to GoBack.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (_currentScreen == null)
                    return;

                _currentScreen.OnBackPressed();
            }
        }
    }
}
