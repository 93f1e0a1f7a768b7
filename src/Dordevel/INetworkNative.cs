/*
 * Native ad contract for one network: init, load, support and loaded checks, an update hook, and
 * display into an Image and Text.
 */
using System;
using UnityEngine.UI;

namespace Dordevel
{
    public interface INetworkNative
    {
        void OnInitNative();
        void LoadNative();
        bool IsSupported();
        void OnUpdateNative();

        bool IsNativeLoaded();
        Action ShowNative(Image icon, Text label);
    }
}
