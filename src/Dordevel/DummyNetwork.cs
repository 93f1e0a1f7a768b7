/*
 * Stands in for every ad format with no network behind it. All of its init, load and show methods
 * do nothing, every readiness, enabled and support query returns false, and ShowNative returns
 * null. NetworkSingleton falls back to this object's interfaces whenever a network lacks one, and
 * NetworksFactory hands it out for networks it does not map.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.UI;

namespace Dordevel {
	public class DummyNetwork : NetworkSingleton, INetworkInterstitial, INetworkRewarded, INetworkNative {
		
		void INetworkInterstitial.OnInitInterstitial () { }
		
		void INetworkInterstitial.OnBeginLoadInterstitial () { }
		
		
		bool INetworkInterstitial.IsInterstitialReady () {
			return false;
		}

		void INetworkInterstitial.ShowInterstitial () { }
		
		bool INetworkInterstitial.IsInterstitialEnabled () {
			return false;
		}
		//=====
		
		void INetworkRewarded.OnInitRewarded (System.Action onComplete, System.Action onClose) { }

		void INetworkRewarded.OnBeginLoadRewarded () { }
		
		
		bool INetworkRewarded.IsRewardedReady () {
			return false;
		}
		
		void INetworkRewarded.ShowRewarded () { }
		
		bool INetworkRewarded.IsRewardedEnabled () {
			return false;
		}
		
		//--------------------
		
		public void OnInitNative () {}
		public void LoadNative () {}
		public bool IsSupported () { return false; }
		public void OnUpdateNative () {}
		
		public bool IsNativeLoaded () {
			return false;
		}
		
		public System.Action ShowNative (Image icon, Text label) { return null; }
	}
}
