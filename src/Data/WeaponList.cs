/*
 * Keeps the weapon table in a Resources asset, plus an ID-to-weapon dictionary that
 * FillDictionaries rebuilds from it. GetWeapon reads the dictionary after a lazy Init. Parser
 * patches existing weapons from tab-separated text whose first cell holds a version no lower than
 * the stored one, matching columns by header title. LoadEnd then rebuilds the dictionary and fires
 * the callback stored by LoadFromGD once, clearing it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Data
{
	[CreateAssetMenu(fileName = "Assets/Resources/WeaponList", menuName = "GameConfigs/Base/WeaponList", order = 1)]
	public class WeaponList : ScriptableObject
	{
		private const string googleDocsUrl = "https://sheets.example/weapons.tsv";
		private static	WeaponList instance;

		public				List<Weapon> items;
		/// <summary>
		/// Version of the last applied table; Parser rejects any lower version.
		/// </summary>
		public				int Version;

		private static Action onLoadEnd;


		/// <summary>
		/// Static, and rebuilt from scratch by each FillDictionaries call.
		/// </summary>
		private static Dictionary<int, Weapon> itemsDictionary;

		public static void Init()
		{
			// Loads only once; later calls return without rebuilding the map.
			if(instance != null)
				return;

			instance = Resources.Load<WeaponList>("WeaponList");
			instance.FillDictionaries();
		}

		public static void LoadFromGD(Action onLoadEnd)
		{
			// The parameter shadows the static field. On first load the callback runs at once and
			// also stays stored. If the asset was already loaded, nothing else happens here, and
			// the callback waits for LoadEnd.
			WeaponList.onLoadEnd = onLoadEnd;

			if (instance == null)
			{
				instance = Resources.Load<WeaponList>("WeaponList");
				instance.FillDictionaries();
				if(onLoadEnd != null)
					onLoadEnd();
				return;
			}
		}

		/// <summary>
		/// Dictionary.Add throws if two items share an ID.
		/// </summary>
		private void FillDictionaries()
		{
			itemsDictionary = new Dictionary<int, Weapon>();
			for(int i=0;i<instance.items.Count;i++)
			{
				itemsDictionary.Add(instance.items[i].ID, instance.items[i]);
			}
		}

		public static Weapon GetWeapon(int id)
		{
			Init();
			Weapon result;
			return itemsDictionary.TryGetValue(id, out result) ? result : null;
		}

		private static string[] tableColumnTitles = new string[]
		{
			"ID",
			"Name",
			"Damage",
			"ValueLevelUp",
			"BurstVolume",
			"ScatterAngle",
			"Range",
			"BulletSpeed",
			"ComboMax",
			"ComboRegenerationSpeed",
			"BurstDelay",
			"AimDelay",
			"ShotDuration",
			"AffectTime",
			"PlaceTime",
			"Aimable"
		};

		private static void Parser(string handlerText)
		{
			if (handlerText == null)
			{
				LoadEnd();
				return;
			}

			try
			{
				var rows = handlerText.Split('\n');
				var columnsTitles = rows[0].Split('\t');

				int version;
				// Equal versions pass. A lower version, or a header cell that is not a number,
				// aborts the table before any weapon changes.
				if (int.TryParse(columnsTitles[0], out version))
				{
					if (version < instance.Version)
						throw new ArgumentException("version from GD is not correct");
				}
				else
				{
					throw new ArgumentException("Document first cell doesn't contain version");
				}

				// Splitting on '\n' leaves a '\r' from CRLF text at the end of the last header
				// cell, and that would stop its title from matching a case.
				for (var i = 0; i < columnsTitles.Length; i++)
				{
					if (columnsTitles[i].Length > 0)
					{
						columnsTitles[i] = columnsTitles[i].Replace("\r", string.Empty);
					}
				}
				
				for (var weaponIndex = 1; weaponIndex < rows.Length; weaponIndex++)
				{
					var weaponProperties = rows[weaponIndex].Split('\t');
					if(weaponProperties.Length == 0 || string.IsNullOrEmpty(weaponProperties[0]))
						continue;
				
					// Rows are keyed by numeric ID here, not by name. int.Parse throws on a cell
					// that is not a number, which aborts the table.
					var weaponId = int.Parse(weaponProperties[0]);
					Weapon weaponInfo = null;

					// Looks the weapon up in items directly. A missing ID aborts the rest of the
					// table; rows already applied keep their values, and Version stays at its old
					// value.
					for (var j = 0; j < instance.items.Count; j++)
					{
						if (instance.items[j].ID != weaponId) continue;
						weaponInfo = instance.items[j];
						break;
					}

					if (weaponInfo == null)
					{
						throw new Exception($"Unknown weapon id={weaponId}");
					}
					
					// Columns are matched by header title. ID, Name and unknown titles fall
					// through the switch, and empty cells keep the current value.
					for (var k = 1; k < weaponProperties.Length; k++)
					{
						var value = weaponProperties[k].Replace("\r", string.Empty);
						if(value.Length == 0)
							continue;

						var excelKey = columnsTitles[k];

						switch (excelKey)
						{
							case "ValueLevelUp":		weaponInfo.ValueLevelUp		= float.Parse(value, CultureInfo.InvariantCulture);	break;
							case "BurstVolume":			weaponInfo.BurstVolume		= int.Parse(value);		break;
							case "ScatterAngle":		weaponInfo.ScatterAngle		= float.Parse(value, CultureInfo.InvariantCulture);	break;
							case "Range":				weaponInfo.Range			= float.Parse(value, CultureInfo.InvariantCulture);	break;
							case "BulletSpeed":			weaponInfo.BulletSpeed		= float.Parse(value, CultureInfo.InvariantCulture);	break;
							case "ComboRegenerationSpeed": weaponInfo.ComboRegenerationSpeed = float.Parse(value, CultureInfo.InvariantCulture); break;
							case "BurstDelay":			weaponInfo.BurstDelay		= float.Parse(value, CultureInfo.InvariantCulture);	break;
							case "AimDelay":			weaponInfo.AimDelay			= float.Parse(value, CultureInfo.InvariantCulture);	break;
							case "ShotDuration":		weaponInfo.ShotDuration		= float.Parse(value, CultureInfo.InvariantCulture);	break;
							case "PlaceTime":			weaponInfo.PlaceTime		= float.Parse(value, CultureInfo.InvariantCulture);	break;
							case "Damage":				weaponInfo.SetDamage(		float.Parse(value, CultureInfo.InvariantCulture));	break;
							case "ComboMax":			weaponInfo.SetComboMax(		int.Parse(value));		break;
							case "AffectTime":			weaponInfo.SetAffectTime(	float.Parse(value, CultureInfo.InvariantCulture));	break;
							// The match ignores case, so "TRUE" or "True" give true and any other
							// text gives false.
							case "Aimable":				weaponInfo.Aimable			= value.ToLower() == "true"; break;
						}		
					}
				}

				instance.Version = version;
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}

			LoadEnd();
		}
	
		private static void LoadEnd()
		{
			// Rebuilds the ID map even when the parse failed, then runs the stored callback once
			// and clears it.
			instance.FillDictionaries();

			if (onLoadEnd != null)
			{
				onLoadEnd();
				onLoadEnd = null;
			}
		}
	}
}
