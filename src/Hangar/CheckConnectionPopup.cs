/*
 * Popup that shows a connecting state while ConnectionChecker runs, then either closes and calls
 * the success callback or switches to a no-connection message and calls the failure callback. The
 * callbacks are the optional args[0] and args[1], reset to null on every Show so earlier ones are
 * not reused.
 */
using System;
using Default.Utils;
using UnityEngine;
using Dordevel.UI;

namespace Hangar
{
    public class CheckConnectionPopup : AbstractPopup
    {
        [SerializeField] private GameObject connecting;
        [SerializeField] private GameObject noConnection;

        private bool clickReady;

        private Action onSuccess;
        private Action onFail;
        
        public override void Show(object[] args = null)
        {
            connecting.SetActive(true);
            noConnection.SetActive(false);
            clickReady = false;

            onSuccess = null;
            onFail = null;
            
            if (args != null)
            {
                if (args.Length > 0)
                {
                    onSuccess = (Action)args[0];
                }
                
                if (args.Length > 1)
                {
                    onFail = (Action)args[1];
                }
            }
            
            base.Show(args);
            
            ConnectionChecker.Check(ConnectionSuccess, ConnectionFail);
        }

        private void ConnectionSuccess()
        {
            OnBackPressed();
            onSuccess?.Invoke();
        }

        private void ConnectionFail()
        {
            connecting.SetActive(false);
            noConnection.SetActive(true);
            // After a failure the popup stays open and only a click from here on closes it; clicks
            // while connecting are ignored.
            clickReady = true;
            onFail?.Invoke();
        }

        public void Click()
        {
            if (!clickReady)
            {
                return;
            }
                
            OnBackPressed();
        }
    }
}
