/*
 * Button handler that opens the units selector screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Dordevel.UI;

namespace Hangar.UnitsSelector
{
	public class ShowUnitsSelectorButton : MonoBehaviour
	{
		public void ShowUnitsSelector()
		{
			ScreenController.Show<UnitsSelectorScreen>();
		}
	}
}
