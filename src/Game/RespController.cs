using System.Collections;
using Game.UI;
using Game.Unit;
using UnityEngine;

namespace Game {
    /// <summary>
    /// Puts each unit on a spawn point of its team and brings it back there RespDelay seconds
    /// after it dies.
    /// </summary>
    public class RespController : MonoBehaviour {
        private MapInfo map;

        public void Init(MapInfo map) {
            this.map = map;

            foreach (UnitObject unit in GameInfo.Units) {
                unit.UnitController.OnDie.AddListener((who, from) => StartCoroutine(Respawn(unit)));
                Spawn(unit);
            }
        }

        private IEnumerator Respawn(UnitObject unit) {
            if (unit == GameInfo.PlayerUnit) {
                RespawnTimer.InstantiateAndShow(Mathf.CeilToInt(GameInfo.RespDelay));
            }

            yield return new WaitForSeconds(GameInfo.RespDelay);

            Spawn(unit);
        }

        /// <summary>
        /// Teammates take their team's points in turn, so each starts on a point of its own.
        /// </summary>
        private void Spawn(UnitObject unit) {
            int team = unit.UnitController.Team;
            Transform[] points = map.GetRespPoints(team);
            int index = GameInfo.Units.FindAll(x => x.UnitController.Team == team).IndexOf(unit);
            Transform point = points[index % points.Length];

            unit.transform.SetPositionAndRotation(point.position, point.rotation);
            unit.UnitController.Init();
        }
    }
}
