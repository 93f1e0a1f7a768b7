/*
 * Tracks which units stand inside this hold point's trigger and how many of each team are there,
 * and recolours the point for its owner. Init must run after units are registered in GameInfo: it
 * builds a zero count for each team and listens for unit deaths. Entering, leaving or dying
 * changes a team's count at most once per unit, then raises OnUnitsChange with the shared count
 * dictionary.
 */
using System.Collections.Generic;
using DG.Tweening;
using Game.Unit;
using UnityEngine;
using UnityEngine.Events;
using Default.Utils;

namespace Game {
	public class HoldPointController : MonoBehaviour {
        public readonly Event<Dictionary<int, int>> OnUnitsChange = new Event<Dictionary<int, int>>();

        [SerializeField]
        private MeshRenderer[] pointOwnerRenderer;
        [SerializeField]
        private Color defaultColor;
        [SerializeField]
        private Color[] teamColors;

        private List<UnitController> unitsOnPoint;
        private Dictionary<int, int> teamsOnPoint;

        public void Init() {
            unitsOnPoint = new List<UnitController>();
            teamsOnPoint = new Dictionary<int, int>();

            for (int i = 0; i < GameInfo.Units.Count; i++) {
                GameInfo.Units[i].UnitController.OnDie.AddListener(OnUnitDie);
                if (!teamsOnPoint.ContainsKey(GameInfo.Units[i].UnitController.Team)) {
                    teamsOnPoint.Add(GameInfo.Units[i].UnitController.Team, 0);
                }
            }
        }

        /// <summary>
        /// The colour is chosen relative to the local player: teamColors[0] for the player's team,
        /// teamColors[1] for any other in-range team id, and defaultColor when teamId falls outside
        /// teamColors. Example: SetOwner(-1) shows defaultColor.
        /// </summary>
        public void SetOwner(int teamId) {
            var col = (teamId >= 0 && teamId < teamColors.Length)
                ? teamColors[teamId == GameInfo.PlayerUnit.UnitController.Team ? 0 : 1]
                : defaultColor;

            for (int i = 0; i < pointOwnerRenderer.Length; i++) {
                pointOwnerRenderer[i].material.color = col;
            }
        }

        private void OnUnitDie(DestroyableObject who, DestroyableObject from) {
            var unit = who as UnitController;
            if (unit == null) {
                return;
            }

            // Death removes the unit from the point's counts. The list check keeps a later exit
            // from decrementing the same team twice.
            if (unitsOnPoint.Contains(unit)) {
                unitsOnPoint.Remove(unit);
                teamsOnPoint[unit.Team]--;
            }

            OnUnitsChange.Invoke(teamsOnPoint);
        }

        private void OnTriggerEnter(Collider other) {
            var unit = GetUnit(other);
            if (unit == null) {
                return;
            }

            if (!unitsOnPoint.Contains(unit)) {
                unitsOnPoint.Add(unit);
                teamsOnPoint[unit.Team]++;
            }

            OnUnitsChange.Invoke(teamsOnPoint);
        }

        private void OnTriggerExit(Collider other) {
            var unit = GetUnit(other);
            if (unit == null) {
                return;
            }

            if (unitsOnPoint.Contains(unit)) {
                unitsOnPoint.Remove(unit);
                teamsOnPoint[unit.Team]--;
            }

            OnUnitsChange.Invoke(teamsOnPoint);
        }

        /// <summary>
        /// Accepts either a collider on the unit itself or one whose DestroyableObjectCollider
        /// refers to a UnitController. Anything else yields null and is ignored.
        /// </summary>
        private UnitController GetUnit(Collider collider) {
            var unit = collider.GetComponent<UnitController>();
            if (unit == null) {
                var col = collider.GetComponent<DestroyableObjectCollider>();
                if (col != null) {
                    unit = col.Object as UnitController;
                }
            }
            return unit;
        }
    }
}
