/*
 * Keeps one selector cell for each unit in the data table. It starts from the cells already under
 * the container and uses GetElementOrClone to supply the cell for each index. Refresh runs on Init
 * and on every Show, so levels and the selection mark stay current.
 */
using System.Collections.Generic;
using UnityEngine;
using PlayerInfo;
using Dordevel.UI;
using Data;
using Default.Utils;

namespace Hangar.UnitsSelector
{
	public class UnitsSelectorScreen : AbstractScreen
	{
		[SerializeField] private RectTransform unitsCellsPlace;

		private List<UnitsSelectorCell> unitCells;

		public override void Init()
		{
			base.Init();
			Refresh();
		}

		public override void Show(object[] args = null)
		{
			base.Show(args);
			Refresh();
		}

		private void Refresh()
		{
			if (unitCells == null)
			{
				// The cell list is gathered from the container once and then reused across
				// refreshes.
				unitCells = new List<UnitsSelectorCell>(unitsCellsPlace.GetComponentsInChildren<UnitsSelectorCell>());
			}
			Data.UnitsInfo.Unit[] units = Data.UnitsInfo.Units;
			for (int i = 0; i < units.Length; i++)
			{
				Units.Unit unit = Units.Get(units[i].Name);
				Utils.GetElementOrClone<UnitsSelectorCell>(unitCells, i).Init(unit);
			}
			// With exactly five units, a sixth cell gets a null unit and draws the placeholder
			// tile.
			if (units.Length == 5)
			{
				Utils.GetElementOrClone<UnitsSelectorCell>(unitCells, units.Length).Init(null);
			}
		}
	}
}
