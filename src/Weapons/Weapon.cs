/*
 * Holds serializable weapon stats edited in the inspector. One of damage, combo max or affect time
 * is the primary value, and it grows by ValueLevelUp for each level above 1. Getters add that
 * growth and setters subtract it, so setting and then getting at the same level gives back the
 * value. HealSpot, Mine and Shield are subclasses; Shield adds health, time and a ShieldObject.
 */
using System;
using Default.Utils;
using Game;
using UnityEngine;

namespace Weapons
{
	[Serializable]
	public class HealSpot : Weapon { }
	[Serializable]
	public class Mine : Weapon { }
	[Serializable]
	public class Shield : Weapon
	{
		public float Health;
		public float Time;
		public Game.Unit.ShieldObject Object;
	}
}

[Serializable]
public class Weapon
{
	public enum PrimaryValue
	{
		Damage,
		ComboMax,
		AffectTime
	}

	public enum Purpose
	{
		Basic,
		Ability,
		Ultimate
	}

	public string Name;
	public int ID;
	
	[Header("Base stats")]
	[SerializeField, Range(-100, 100)]
	float damage = 10;
	[Range(1, 100)]
	public int BurstVolume = 1;
	[Range(1, 100)]
	public float Range = 10;
	[Range(0, 100)]
	public float BulletSpeed = 1;
	[Range(-100, 100)]
	public float ValueLevelUp;
	[Range(0, 180)]
	public float ScatterAngle;
	
	[Header("Timing")]
	[Range(0, 10)]
	public float BurstDelay;
	[Range(0, 10)]
	public float AimDelay;
	[Range(0, 10)]
	public float ShotDuration;
	public float InvisibleDelay;


	[Header("Cooldown")]
	[SerializeField, Range(1, 10)]
	float comboMax = 1;
	[Range(0.00001f, 10)]
	public float ComboRegenerationSpeed = 1;
	
	[Header("Other")]
	public bool Aimable = true;
	[SerializeField, Range(0, 30)]
	float affectTime = 5;
	[Range(0, 30)]
	public float PlaceTime = 10;
	
	public Sprite Icon;
	
	[SerializeField]
	PrimaryValue primaryValue;


	
	public string Description
	{
		get
		{
			// Built from Name, so "Laser" gives "Laser_descr".
			return Name + "_descr";
		}
	}


	public float GetDamage(int level = 1)
	{
		// With damage 10, ValueLevelUp 2 and level 4, the result is 16 when damage is primary and
		// 10 otherwise. Level 1 adds nothing, and level 0 subtracts one step.
		return damage + (primaryValue == PrimaryValue.Damage ? ValueLevelUp * (level - 1) : 0);
	}

	public void SetDamage(float damage, int level = 1)
	{
		// This is the inverse of GetDamage: SetDamage(16, 4) stores 10 under the same settings.
		this.damage = damage - (primaryValue == PrimaryValue.Damage ? ValueLevelUp * (level - 1) : 0);
	}

	public float GetComboMax(int level = 1)
	{
		return comboMax + (primaryValue == PrimaryValue.ComboMax ? ValueLevelUp * (level - 1) : 0);
	}

	public void SetComboMax(float comboMax, int level = 1)
	{
		this.comboMax = comboMax - (primaryValue == PrimaryValue.ComboMax ? ValueLevelUp * (level - 1) : 0);
	}

	public float GetAffectTime(int level = 1)
	{
		return affectTime + (primaryValue == PrimaryValue.AffectTime ? ValueLevelUp * (level - 1) : 0);
	}

	public void SetAffectTime(float affectTime, int level = 1)
	{
		this.affectTime = affectTime - (primaryValue == PrimaryValue.AffectTime ? ValueLevelUp * (level - 1) : 0);
	}

	public float GetPrimaryValue(int level = 1)
	{
		switch (primaryValue)
		{
			case PrimaryValue.Damage:
				return GetDamage(level);
			case PrimaryValue.ComboMax:
				return GetComboMax(level);
			case PrimaryValue.AffectTime:
				return GetAffectTime(level);
		}

		// Reached only for a primaryValue outside the three enum members.
		return 0;
	}
}
