/*
 * Creates each network wrapper on its first request and returns that same instance afterwards.
 * Admob and DordevelAds get their own wrappers, and every other AdNetwork value, UnityAds
 * included, receives the shared dummy.
 */
using UnityEngine;

namespace Dordevel {
	public static class NetworksFactory {
		private static DummyNetwork instanceDummyNetwork;
		private static AdmobNetwork instanceAdmobNetwork;
		private static DordevelNetwork instanceDordevelAds;
		
		public static NetworkSingleton GetWrapperFor (AdNetwork network) {
			switch (network) {
			case AdNetwork.Admob:
				return instanceAdmobNetwork != null ? instanceAdmobNetwork : (instanceAdmobNetwork = new AdmobNetwork ());
			case AdNetwork.DordevelAds:
				return instanceDordevelAds != null ? instanceDordevelAds : (instanceDordevelAds = new DordevelNetwork ());
			}
			return GetDummy ();
		}

		public static NetworkSingleton GetDummy () {
			return instanceDummyNetwork != null ? instanceDummyNetwork : (instanceDummyNetwork = new DummyNetwork ());
		}
	}
}
