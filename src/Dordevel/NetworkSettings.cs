/*
 * Holds four enabled flags, one per ad placement, indexed by casting an AdPlacement to int, so
 * placement values must fall between 0 and 3. The per-network constructor picks a fixed pattern;
 * for example, Admob enables slots 0 and 2. IsEnabled is true when any flag is set.
 */
using UnityEngine;
using System.Linq;

namespace Dordevel {
	public class NetworkSettings {
		private static NetworkSettings _empty;
		/// <summary>
		/// Builds one shared all-false instance on first use; calling SetPlacement on it changes
		/// what every later caller of Empty sees.
		/// </summary>
		public static NetworkSettings Empty {
			get {
				if (_empty == null) {
					_empty = new NetworkSettings ();
				}
				return _empty;
			}
		}
	
		private bool[] _enabled;
	
		public NetworkSettings () {
			_enabled = new bool[]{ false, false, false, false };
		}
	
		public NetworkSettings (AdNetwork network) {
			switch (network) {
			case AdNetwork.Admob:
				_enabled = new bool[]{ true, false, true, false };
				break;
			case AdNetwork.UnityAds:
				_enabled = new bool[]{ false, true, false, false };
				break;
			case AdNetwork.DordevelAds:
				_enabled = new bool[]{ true, false, false, true };
				break;
			default:
				_enabled = new bool[]{ false, false, false, false };
				break;
			}
		}
	
		public bool IsEnabledForPlacement (AdPlacement placement) {
			return _enabled [(int)placement];
		}
	
		public bool IsEnabled () {
			return _enabled.Count (v => v) > 0;
		}
	
		public void SetPlacement (AdPlacement placement, bool enabled) {
			_enabled [(int)placement] = enabled;
		}
	
	}
}
