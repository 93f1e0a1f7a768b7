/*
 * Reads respawn points for each team from the hierarchy before the base setup runs. Each child of
 * respPointsParent is a team, and that child's own children are the team's points, kept in child
 * order.
 */
using UnityEngine;
using Dordevel;

namespace Game {

    public abstract class MapInfoTwoTeams : MapInfo {
        private Transform[][] respPoints;

        public override void Init() {
            if (!initialized) {

                respPoints = new Transform[respPointsParent.childCount][];

                for (int i = 0; i < respPoints.Length; i++) {
                    var teamPoints = respPointsParent.GetChild(i);
                    respPoints[i] = new Transform[teamPoints.childCount];

                    for (int j = 0; j < respPoints[i].Length; j++) {
                        respPoints[i][j] = teamPoints.GetChild(j);
                    }
                }
            }
            
            base.Init();
        }

        public override Transform[] GetRespPoints(int team) {
            // An unknown team id yields null instead of throwing.
            if (team < 0 || team >= respPoints.Length) {
                return null;
            }

            return respPoints[team];
        }
    }
}
