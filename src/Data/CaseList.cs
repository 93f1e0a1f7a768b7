/*
 * Loads the "ChestList" asset from Resources into a static instance and indexes its cases by Name
 * and by ID in two dictionaries. Every lookup calls Init first, so the first lookup loads the
 * asset, and later calls return at once. LoadFromGD stores a callback, makes sure the asset is
 * loaded, rebuilds the dictionaries and invokes the callback straight away. Parser reads
 * tab-separated text made of a version row and blocks that each begin with an ID row, and edits
 * the asset's items and Version. It then ends in LoadEnd, which rebuilds the dictionaries, fires
 * the stored callback and clears it. CaseName wraps a name and an ID and converts implicitly to
 * and from them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.Globalization;

namespace Data
{
	[CreateAssetMenu(fileName = "Assets/Resources/ChestList", menuName = "GameConfigs/Base/ChestList", order = 1)]
	public class CaseList : ScriptableObject
	{
		const string googleDocsUrl = @"";
		/// <summary>
		/// Shared by all static members; it stays null until Init or LoadFromGD loads the asset.
		/// </summary>
		private static CaseList _current;
		public string Version;

		/// <summary>
		/// Both dictionaries are rebuilt only by FillDictionaries, so a change to items shows up in
		/// lookups only after a refill.
		/// </summary>
		static Dictionary<string, Case> casesByName;
		static Dictionary<int, Case> casesByID;

		public List<Case> items;

		public static void Init()
		{
			if (_current != null)
			{
				return;
			}
			
			_current = Resources.Load<CaseList>("ChestList");

			FillDictionaries();
		}

		/// <summary>
		/// The callback stays in the static field after this call; only LoadEnd clears it.
		/// </summary>
		public static void LoadFromGD(Action onLoadEnd)
		{
			CaseList.onLoadEnd = onLoadEnd;
			if (_current == null)
			{
				_current = Resources.Load<CaseList>("ChestList");
			}

			FillDictionaries();
			
			onLoadEnd?.Invoke();
		}

		/// <summary>
		/// Fresh dictionaries are made on each call. Two items with the same ID also share a Name,
		/// and Dictionary.Add throws on the second one.
		/// </summary>
		static void FillDictionaries()
		{
			casesByName = new Dictionary<string, Case>();
			casesByID = new Dictionary<int, Case>();

			for (int i = 0; i < _current.items.Count; i++)
			{
				casesByName.Add(_current.items[i].Name, _current.items[i]);
				casesByID.Add(_current.items[i].ID, _current.items[i]);
			}
		}

		/// <summary>
		/// The names follow the order of items, for example "Case1", "Case2".
		/// </summary>
		public static List<string> GetCaseNames()
		{
			Init();
			
			return _current.items.Select(chest => chest.Name).ToList();
		}

		/// <summary>
		/// An unknown name returns null rather than throwing.
		/// </summary>
		public static Case GetCase(string name)
		{
			Init();
			
			if (casesByName.ContainsKey(name))
			{
				return casesByName[name];
			}

			return null;
		}

		public static Case GetCase(int id)
		{
			Init();
			
			if (casesByID.ContainsKey(id))
			{
				return casesByID[id];
			}

			return null;
		}

		/// <summary>
		/// A null text skips parsing but still runs LoadEnd, so the callback fires either way.
		/// </summary>
		static void Parser(string handlerText)
		{
			if (handlerText == null)
			{
				LoadEnd();
				return;
			}

			try
			{
				string[] rows = handlerText.Split('\n');

				string version = "0";
				// The first pass only looks for the version row, matching "version" in any letter
				// case. If that row is missing or its value cell is empty, version stays "0".
				for (int i = 0; i < rows.Length; i++)
				{
					var splittedText = rows[i].Split('\t');

					if (splittedText.Length < 1 || string.IsNullOrEmpty(splittedText[0]))
					{
						continue;
					}

					if (splittedText[0].ToLower() == "version")
					{
						// A bare "\r" cell comes from a CRLF line ending and counts as an empty
						// value.
						if (splittedText.Length < 2 || string.IsNullOrEmpty(splittedText[1]) || splittedText[1] == "\r")
						{
							break;
						}

						version = (splittedText[1]);
						break;
					}
				}

				// Versions are compared as numbers with a decimal point. A lower version throws into
				// the catch before any case is touched, and LoadEnd still runs.
				if (version == null || Convert.ToSingle(version, CultureInfo.InvariantCulture) < Convert.ToSingle(_current.Version, CultureInfo.InvariantCulture))
				{
					throw new ArgumentException("version from GD is not correct");
				}

				Case editedCase = null;
				// The second pass reads the case blocks. A blank row ends the current block.
				for (int i = 0; i < rows.Length; i++)
				{
					var splittedText = rows[i].Split('\t');

					if (splittedText.Length < 1 || string.IsNullOrEmpty(splittedText[0]))
					{
						editedCase = null;
						continue;
					}

					var curString = splittedText[0];
					// Row keys are matched exactly and case-sensitively against "ID", "TimeToOpen"
					// and "Resourses". Any other row, the version row included, is ignored.
					switch (curString)
					{
						case nameof(Case.ID):
							// An existing case with this ID is edited in place. Otherwise a new
							// Case holding only its ID is appended to items.
							int caseId = Convert.ToInt32(splittedText[1]);
							editedCase = null;
							
							for (int j = 0; j < _current.items.Count; j++)
							{
								if (_current.items[j].ID == caseId)
								{
									editedCase = _current.items[j];
									break;
								}
							}
							if (editedCase == null)
							{
								editedCase = new Case {ID = caseId};
								_current.items.Add(editedCase);
							}

							// The drops are cleared so that the block's Resourses rows replace the
							// old list rather than add to it.
							editedCase.Resourses = new Case.DropResourse[0];
							
							break;
						case nameof(Case.TimeToOpen):
							// A field row before any ID row, or after a blank row, is skipped.
							if (editedCase == null) break;
							
							// Replacing the comma lets "2,5" read as 2.5, and the invariant culture
							// reads the point as the decimal point on any device.
							editedCase.TimeToOpen = Convert.ToSingle(splittedText[1].Replace(',','.'), CultureInfo.InvariantCulture);
							break;
						
						case nameof(Case.Resourses):
							if (editedCase == null) break;

							
							// The array grows by one for each row and the earlier entries are
							// copied over; the third drop row leaves a length of 3.
							Case.DropResourse[] newResourses = new Case.DropResourse[editedCase.Resourses.Length + 1];

							for (int j = 0; j < editedCase.Resourses.Length; j++)
							{
								newResourses[j] = editedCase.Resourses[j];
							}

							Case.DropResourse newResourse = new Case.DropResourse();
							newResourse.reward = new LevelReward();
							// Enum.Parse is case-sensitive and throws on an unknown name, which
							// jumps to the catch. Items edited up to that point stay edited, but
							// Version is not updated.
							newResourse.reward.Type = (LevelReward.RewardType) Enum.Parse(typeof(LevelReward.RewardType), splittedText[1]);
							newResourse.reward.Value = splittedText[2].Replace("\r", string.Empty);
							newResourse.MinCount = Convert.ToInt32(splittedText[3]);
							newResourse.MaxCount = Convert.ToInt32(splittedText[4]);
							newResourses[newResourses.Length - 1] = newResourse;
							
							editedCase.Resourses = newResourses;

							break;
					}
				}

				// The version is stored only when every row has parsed without an exception.
				_current.Version = version;
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
			
			LoadEnd();
		}

		/// <summary>
		/// LoadEnd sets this to null after invoking it, so one stored callback fires once.
		/// </summary>
		static Action onLoadEnd;
		static void LoadEnd()
		{
			FillDictionaries();
			onLoadEnd?.Invoke();
			onLoadEnd = null;
		}
	}

	[Serializable]
	public class CaseName
	{
		public string Name;
		public int ID;

		/// <summary>
		/// Only Name is set; ID keeps its default of 0.
		/// </summary>
		public static implicit operator CaseName(string value)
		{
			CaseName cn = new CaseName();
			cn.Name = value;
			return cn;
		}

		public static implicit operator string(CaseName value)
		{
			return value.Name;
		}
		
		public static implicit operator int(CaseName value)
		{
			return value.ID;
		}
	}
}
