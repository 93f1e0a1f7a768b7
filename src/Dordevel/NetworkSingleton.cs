/*
 * Returns this object's own implementation of each ad interface, or the dummy network's
 * implementation when this object does not provide one.
 */
using UnityEngine;

namespace Dordevel {
	public class NetworkSingleton {
		public INetworkInterstitial GetInterstitial () {	return this as INetworkInterstitial ?? NetworksFactory.GetDummy().GetInterstitial();	}
		public INetworkRewarded GetRewarded () {	return this as INetworkRewarded ?? NetworksFactory.GetDummy().GetRewarded();	}
		public INetworkNative GetNative () {	return this as INetworkNative ?? NetworksFactory.GetDummy().GetNative();	}
	}
}
