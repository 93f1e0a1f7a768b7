using System;
using UnityEngine.UI;

namespace Dordevel
{
	/// <summary>
	/// The adapter of the publisher's own ads: it serves, through the plugin, the placements that
	/// its NetworkSettings turn on (interstitials and native ads); the others fall back to the
	/// dummy.
	/// </summary>
	public class DordevelNetwork : NetworkSingleton, INetworkInterstitial, INetworkNative
	{
		private readonly NetworkSettings settings = new NetworkSettings(AdNetwork.DordevelAds);

		void INetworkInterstitial.OnInitInterstitial() { }

		void INetworkInterstitial.OnBeginLoadInterstitial() { }

		bool INetworkInterstitial.IsInterstitialReady()
		{
			return DordevelLocator.getPlugin().IsInterstitialLoaded;
		}

		void INetworkInterstitial.ShowInterstitial()
		{
			DordevelLocator.getPlugin().ShowInterstitial();
		}

		bool INetworkInterstitial.IsInterstitialEnabled()
		{
			return settings.IsEnabledForPlacement(AdPlacement.Interstitial);
		}
		//=====

		public void OnInitNative() { }

		public void LoadNative() { }

		public bool IsSupported()
		{
			return settings.IsEnabledForPlacement(AdPlacement.Native);
		}

		public void OnUpdateNative() { }

		/// <summary>
		/// The plugin loads native ads itself and shows one only when it has it.
		/// </summary>
		public bool IsNativeLoaded()
		{
			return false;
		}

		/// <summary>
		/// Null when the plugin has no native ad; callers must check before invoking it.
		/// </summary>
		public Action ShowNative(Image icon, Text label)
		{
			return DordevelLocator.getPlugin().ShowNativeOn(icon, label);
		}
	}
}
