/*
 * Lazily loads the TeamColors asset from Resources and returns its friendly or enemy color.
 * Unity's bool check on the cached asset reloads it if it was destroyed.
 */
using UnityEngine;

namespace Data
{
	[CreateAssetMenu(fileName = "Assets/Resources/TeamColors", menuName = "GameConfigs/Base/TeamColors", order = 1)]
    public class TeamColors : ScriptableObject
    {
		private static TeamColors instance;

		public Color colorFriendly = Color.green;
		public Color colorEnemy = Color.red;

		private static void Init()
		{
			if (instance)
			{
				return;
			}

			instance = Resources.Load<TeamColors>("TeamColors");
		}

		public static Color GetColor(bool friendly)
		{
			Init();
			return friendly ? instance.colorFriendly : instance.colorEnemy;
		}
    }
}
