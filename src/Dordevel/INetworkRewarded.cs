/*
 * Rewarded contract for one network; the completion and close callbacks are handed over once at
 * init, not with each show.
 */
using System;

namespace Dordevel
{
    public interface INetworkRewarded
    {
        void OnInitRewarded(Action onComplete, Action onClose);
        void OnBeginLoadRewarded();
        bool IsRewardedReady();
        void ShowRewarded();
        bool IsRewardedEnabled();
    }
}
