/*
 * Holds the unit and level tables in a single Resources asset. Instance loads the asset lazily and
 * builds a name-to-unit map that GetUnit reads. GetLevel treats levels as 1-based and extrapolates
 * past the end of the table. ParserUnits patches the stats of existing units from tab-separated
 * text after a version check, while ParserLevels replaces the whole level list. Each parser, and
 * LoadFromGD itself, reports to LoadEnd, which runs the stored callback only once its static
 * counter reaches two.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Game.Unit;
using UnityEngine;

namespace Data
{
	[CreateAssetMenu(fileName = "Assets/Resources/UnitsInfo", menuName = "GameConfigs/Base/UnitsInfo", order = 1)]
	public class UnitsInfo : ScriptableObject
	{

		private const string AssetName = "UnitsInfo";

		static		UnitsInfo	instance;
		
					
		/// <summary>
		/// Source for GetUnitRandom; the names of these units key namedUnits.
		/// </summary>
		[SerializeField]	Unit[]				units;
		/// <summary>
		/// Index 0 holds level 1, so GetLevel shifts by one.
		/// </summary>
		[SerializeField]	List<Level>			levels;
		/// <summary>
		/// Version of the last unit table applied. ParserUnits refuses text with a lower version
		/// and stores the new one only after every row succeeds.
		/// </summary>
		[SerializeField]	int version;

		/// <summary>
		/// Loads the asset on first access, and again if Unity reports the cached object destroyed,
		/// then builds the name map. A missing asset makes Init throw NullReferenceException.
		/// </summary>
		static UnitsInfo						Instance
		{
			get
			{
				if(!instance)
				{
					instance = Resources.Load<UnitsInfo>(AssetName);
					instance.Init();
				}

				return instance;
			}
		}

		public static Unit[]					Units => Instance.units;


		/// <summary>
		/// Levels are 1-based: values below 1 give the first entry, and values past the table's end
		/// are extrapolated or clamped.
		/// </summary>
		public static Level				GetLevel(int level)
		{
			if(level < 1)
				return Instance.levels[0];
			
			if(level > Instance.levels.Count)
			{
				if(Instance.levels.Count > 2)
				{
					var previous = Instance.levels[Instance.levels.Count-2];
					var latest = Instance.levels[Instance.levels.Count-1];
					// Extends the step between the last two entries. With 5 levels whose last
					// experiences are 400 and 500, level 7 gives times = 2 and experience 500 +
					// 100 * 2 = 700.
					return Level.Extrapolate(previous, latest, level - Instance.levels.Count);
				}
				// With at most two levels, any higher level returns the last one.
				return Instance.levels[Instance.levels.Count-1];
			}
			
			return Instance.levels[level-1];
		}
		
		/// <summary>
		/// Dictionary.Add throws if two units share a name.
		/// </summary>
		private void Init()
		{
			for(int i=0;i<units.Length;i++)
			{
				namedUnits.Add(units[i].Name, units[i]); 
			}
		}

		
		/// <summary>
		/// Instance field, so each loaded asset builds its own map; Init fills it once per load.
		/// </summary>
		readonly Dictionary<string,	Unit> 		namedUnits	= new Dictionary<string, Unit>();

		public static Unit						GetUnit(string name)
		{
			Unit result;
			return Instance.namedUnits.TryGetValue(name, out result) ? result : null;
		}

		/// <summary>
		/// Without an exclude set, every unit is equally likely. Random.Range excludes its upper
		/// bound, so the index always stays inside units.
		/// </summary>
		public static Unit						GetUnitRandom(ICollection<Unit> exclude = null)
		{
			if(exclude != null)
			{
				Unit result;
				var	tryes = 0;

				// Draws at most units.Length times. If every draw hits an excluded unit, the last
				// draw is returned anyway: with 3 units and 2 excluded, three misses in a row
				// return an excluded unit.
				do
				{
					result = Instance.units[UnityEngine.Random.Range(0, Instance.units.Length)];
					
					tryes++;
				} while (exclude.Contains(result) && tryes < Instance.units.Length);

				return result;
			}
			
			return Instance.units[UnityEngine.Random.Range(0, Instance.units.Length)];
		}


		#region Configurations

		const		string	googleDocsUrlUnits	= "https://sheets.example/units.tsv";
		const		string	googleDocsUrlLevels = "https://sheets.example/levels.tsv";

		private static string[] tableUnitsColumnTitles = new string[]
		{
			"Name",
			"Health",
			"HealthLevelUp",
			"MoveSpeed"
		};

		private static string[] tableLevelsColumnTitles = new string[]
		{
			"Experience",
			"Money"
		};

		/// <summary>
		/// Counts every LoadEnd call and is not reset, so once it reaches 2, each later LoadEnd
		/// fires any pending callback at once.
		/// </summary>
		private static int loadEndCall = 0;

		/// <summary>
		/// Stores the callback, makes sure the asset and its name map are loaded, and counts itself
		/// as one LoadEnd call. The callback therefore runs on the second call overall.
		/// </summary>
		public static void LoadFromGD(Action onFinish)
		{
			onLoadEnd = onFinish;

			if (!instance)
			{
				instance = Resources.Load<UnitsInfo>(AssetName);
				instance.Init();
			}

			LoadEnd();
		}

		private static Action onLoadEnd;

		/// <summary>
		/// A null text counts as a finished load and leaves the units unchanged.
		/// </summary>
		private static void ParserUnits(string handlerText)
		{
			if (handlerText == null)
			{
				LoadEnd();
				return;
			}

			try
			{
				// Rows are split on '\n' only. The first row is the header, and its cells name the
				// columns.
				var rows = handlerText.Split('\n');
				var columnsTitles = rows[0].Split('\t');

				int version;
				// Equal versions are accepted. A lower version, or a header cell that is not a
				// number, aborts the table before any unit changes, and the error is only logged.
				if (int.TryParse(columnsTitles[0], out version))
				{
					if (version < Instance.version)
						throw new Exception("version from GD is not correct");
				}
				else
				{
					throw new Exception("Document first cell doesn't contain version");
				}

				for (int numberUnit = 1; numberUnit < rows.Length; numberUnit++)
				{  
					var unitProperties = rows[numberUnit].Split('\t');
					int k;
				
					// Rows with an empty first cell, such as a trailing blank line, are skipped.
					if (unitProperties.Length == 0 || string.IsNullOrEmpty(unitProperties[0]))
					{
						continue;
					}
				
					var unitName = unitProperties[0];
					var unitInfo = GetUnit(unitName);

					// An unknown name aborts the rest of the table. Rows already applied keep
					// their new values, and version stays at its old value.
					if (unitInfo == null)
					{
						throw new Exception($"Unknown unit={unitName}");
					}

					// Columns are matched by header title, so their order in the sheet does not
					// matter. Empty cells keep the current value, and unrecognized titles are
					// ignored.
					for (k = 1; k < unitProperties.Length; k++)
					{
						var value = unitProperties[k];
						if(value.Length == 0)
							continue;

						var excelKey = columnsTitles[k];

						switch (excelKey)
						{
							// Uses the current HealthLevelUp, so a column to its right does not
							// change this health. Numbers use a decimal point, whatever the device's culture.
							case "Health":			unitInfo.SetHealth(float.Parse(value, CultureInfo.InvariantCulture));					break;
							case "HealthLevelUp":	unitInfo.HealthLevelUp  = float.Parse(value, CultureInfo.InvariantCulture);			break;
							case "MoveSpeed":		unitInfo.MoveSpeed = float.Parse(value, CultureInfo.InvariantCulture);				break;
						}		
					}
				}
				
				Instance.version = version;
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError(e);
			}
			
			// Runs whether the parse succeeded or failed, so the load counter always advances.
			LoadEnd();
		}

		private static void ParserLevels(string handlerText)
		{
			if (handlerText == null)
			{
				LoadEnd();
				return;
			}

			try
			{
				// The header row is skipped without any version check.
				var rows = handlerText.Split('\n');
				var columnsTitles = rows[0].Split('\t');
				var loadedLevels = new List<Level>();

				for (int numberLevel = 1; numberLevel < rows.Length; numberLevel++)
				{
					var levelProperties = rows[numberLevel].Split('\t');

					// Only rows with exactly two cells, experience then price, become levels.
					if (levelProperties.Length != 2)
						continue;

					loadedLevels.Add(new Level(int.Parse(levelProperties[0]), int.Parse(levelProperties[1])));
				}

				// A table of two or fewer levels is ignored. A parse error throws before this
				// line, so a failed table never replaces the list.
				if (loadedLevels.Count > 2)
					Instance.levels = loadedLevels;
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError(e);
			}

			LoadEnd();
		}

		private static void LoadEnd()
		{
			loadEndCall++;

			// The callback is cleared after it runs, so each stored callback fires at most once.
			if (onLoadEnd != null && loadEndCall >= 2)
			{
				onLoadEnd();
				onLoadEnd = null;
			}
		}

		#endregion

		[Serializable]
		public class Unit
		{
			[SerializeField]	private string			name;

			[SerializeField]	private BodyObject[]	skins;
			[SerializeField,  Header("In order of 'Weapon.Purpose'")]
								private WeaponObject[]	weaponPrefabs;
			[SerializeField]	private Sprite			icon;

			[SerializeField]	private string			className;
			[SerializeField]	private string			description;

			[SerializeField]	[Range(0.1f,	1000f)]	private float	health       = 100f;
			[SerializeField]	[Range(0.1f,	1000f)]	public  float	HealthLevelUp  = 10f;
			[SerializeField]	[Range(0.1f,	100f)]	public  float	MoveSpeed      = 1f;

			[SerializeField]	[Range(0f,		1f)]	private int		initialLevel   = 1; 




			public string				Name			=> name;

			public int					SkinsCount		=> skins.Length;
			public BodyObject			GetBodyPrefab(int skinId)
			{
				// Out-of-range ids fall back to the first skin.
				return skinId < 0 || skinId >= skins.Length
					? skins[0]
					: skins[skinId];
			}
			
			public WeaponObject[]		WeaponPrefabs	=> weaponPrefabs;
			public WeaponObject			GetWeaponPrefab(Weapon.Purpose purpose)
			{
				int purposeCode = (int)purpose;
				// weaponPrefabs is indexed by the numeric value of the purpose; an id with no slot
				// gives null.
				return 0 > purposeCode || purposeCode >= weaponPrefabs.Length
					? null
					: weaponPrefabs[purposeCode];
			}

			/// <summary>
			/// Health grows linearly: a base of 100 with HealthLevelUp 10 gives 120 at level 3.
			/// </summary>
			public float				GetHealth(int level = 1)		=> health + HealthLevelUp * (level - 1);
			public void					SetHealth(float health, int level = 1)
			{
				// Stores the base that makes GetHealth(level) return the given value: 120 at level
				// 3 with HealthLevelUp 10 stores 100.
				this.health = health - HealthLevelUp * (level - 1);
			}

			public int					InitialLevel			=> initialLevel;
			public Sprite				Icon					=> icon;
			public string				ClassName				=> className;
			public string				Description				=> description;



		}
		
		[Serializable]
		public struct Level
		{
			[SerializeField]	private	int		experience;

			[SerializeField]	private	PlayerInfo.Price	price;



			public Level(int experience, int price)
			{
				this.experience = experience;
				// The price type is PlayerInfo.Money.Param.Money.
				this.price = new PlayerInfo.Price(PlayerInfo.Money.Param.Money, price);
			}


			public int		Experience => experience;
			public PlayerInfo.Price	Price => price;

			/// <summary>
			/// Adds times steps of (to - from) onto to, for both experience and price value; the
			/// price type is taken from to.
			/// </summary>
			public static Level				Extrapolate(Level from, Level to, int times)
			{
				return new Level
				{
					experience = to.experience + (to.experience - from.experience) * times,
					price = new PlayerInfo.Price(to.price.Type, to.price.Value + (to.price.Value - from.price.Value) * times)
				};
			}
		}



	}
}
