/*
 * Test controller that drives the plugin returned by DordevelLocator. Start initialises the
 * plugin, and the public methods show a rewarded video, toggle the banner, load a native ad onto
 * image and textField, send sample events and switch scenes. Most of them report their result in
 * textField. LoadButton stores the action returned by ShowNativeOn, and RunButtonAction later
 * invokes it, so it has no effect until a load has succeeded.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Dordevel.Example
{
    public class EvvovioAdsController : MonoBehaviour
    {
        public Text textField;
        public Text buttonText;

        public Image image;

        /// <summary>
        /// Static, so the banner state lasts across scene loads; it starts true, so the first
        /// toggle hides the banner.
        /// </summary>
        private static bool _isBannerShown = true;

        private Action buttonAction;
        void Start()
        {
            DordevelLocator.getPlugin().Init();
        }

        public void ShowAd()
        {
            DordevelLocator.getPlugin().ShowRewardedVideoAd( () =>
            {
                Debug.Log("Rewarded!");
                textField.text = "Rewarded!";
            }, () => {
                Debug.Log("On reward closed");
            });
        }

        public void ToggleBanned()
        {
            _isBannerShown = !_isBannerShown;
            if (_isBannerShown)
            {
                DordevelLocator.getPlugin().ShowBanner();
            }
            else
            {
                DordevelLocator.getPlugin().HideBanner();
            }

            textField.text = "Banner: " + _isBannerShown;
        }

        public void LoadButton()
        {
            // A null result means no native ad was loaded, and RunButtonAction then does nothing.
            buttonAction = DordevelLocator.getPlugin().ShowNativeOn(image, textField);

            if (buttonAction != null)
            {
                Debug.Log("Loaded native!");
            }
            else
            {
                Debug.Log("No native :(");
            }
        }

        public void RunButtonAction()
        {
            if (buttonAction != null)
            {
                buttonAction();
            }
        }

        public void ShowUnity()
        {
        }

        public void SendEvent()
        {
            // Exercises each SendEvent overload, from one to five string arguments.
            DordevelLocator.getPlugin().SendEvent("test1");
            DordevelLocator.getPlugin().SendEvent("test1","test2");
            DordevelLocator.getPlugin().SendEvent("test1","test2","test3");
            DordevelLocator.getPlugin().SendEvent("test1","test2","test3","test4");
            DordevelLocator.getPlugin().SendEvent("test1","test2","test3","test4","test5");
            textField.text = "Events sent";
        }

        public void LoadScene()
        {
            SceneManager.LoadScene("DordevelAdsTestScene2");
        }
    }
}
