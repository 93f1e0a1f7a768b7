/*
 * Takes numbered screenshots with chosen objects hidden. OnBackClick hides them and raises a flag,
 * the next Update captures screen_N.png and increments N, and the Update after that shows the
 * objects again.
 */
using UnityEngine;

namespace Default.Utils
{
    public class ScreenShotDealer : MonoBehaviour
    {
        public GameObject[] OffOnScreenshot;
        public int ScreenShotNum;

        private bool _makeScreen;
        private bool _srceenComplete;

        [ContextMenu("Make screenshot")]
        public void OnBackClick()
        {
            _makeScreen = true;
            foreach (var item in OffOnScreenshot)
            {
                item.SetActive(false);
            }
        }

        void Update()
        {
            if (_makeScreen)
            {
                ScreenCapture.CaptureScreenshot("screen_" + ScreenShotNum + ".png");
                ScreenShotNum++;
                _makeScreen = false;
                // Objects come back only on the next Update, because ScreenCapture grabs the end
                // of this frame.
                _srceenComplete = true;
            }

            else if (_srceenComplete)
            {
                foreach (var item in OffOnScreenshot)
                {
                    item.SetActive(true);
                }
                _srceenComplete = false;
            }
        }
    }
}
