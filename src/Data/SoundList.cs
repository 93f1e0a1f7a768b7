/*
 * Loads the SoundList asset from Resources on first use and indexes its clips by clip name in one
 * static dictionary. Both public getters call Init first, so callers need no setup step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Data
{
	[CreateAssetMenu(fileName = "Assets/Resources/SoundList", menuName = "GameConfigs/Base/SoundList", order = 1)]
	public class SoundList : ScriptableObject
	{
		public AudioClip[] AudioClips;

		private static SoundList _instance;
		private static Dictionary<string, AudioClip> sounds;

		public static void Init()
		{
			if (_instance != null)
				return;
			
			_instance = Resources.Load<SoundList> ("SoundList");
			sounds = new Dictionary<string, AudioClip> ();

			for(int i=0;i<_instance.AudioClips.Length;i++)
			{
				// Dictionary.Add throws if two clips share a name.
				sounds.Add(_instance.AudioClips[i].name, _instance.AudioClips[i]);
			}
		}

		public static List<string> GetSoundNames()
		{
			Init ();
			return sounds.Keys.ToList();
		}

		public static AudioClip GetSound(string name)
		{
			Init ();
			AudioClip result;
			return sounds.TryGetValue(name, out result) ? result : null;
		}
	}
}
