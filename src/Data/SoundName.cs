/*
 * Serializable wrapper for a sound name that converts implicitly to and from string.
 */
using UnityEngine;

namespace Data
{
	[System.Serializable]
	public class SoundName 
	{
		public string Name;

		public static implicit operator SoundName(string value)
		{
			var result = new SoundName();
			result.Name = value;
			return result;
		}

		public static implicit operator string(SoundName value)
		{
			return value.Name;
		}
	}
}
