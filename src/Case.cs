/*
 * Holds one case's settings: its icons, open animation, opening time and reward drops, each with a
 * count range.
 */
using System;
using Data;
using UnityEngine;

[Serializable]
public class Case
{		
	[Serializable]
	public class DropResourse
	{
		public LevelReward reward;
		
		public int MinCount = 1;
		public int MaxCount = 1;
	}

	public int ID;

	/// <summary>
	/// Built from ID, so ID 3 gives "Case3"; CaseList looks cases up by this name.
	/// </summary>
	public string Name => $"Case{ID}";
	public Sprite Icon;
	public Sprite IconOpen;
	public string OpenAnimationName;
	
	public DropResourse[] Resourses;
	public float TimeToOpen;
}
