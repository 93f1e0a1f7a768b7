/*
 * Holds a list of world positions and a look target. In the editor it draws the points as gizmos,
 * and a context-menu action drops the points onto the ground.
 */
using Default.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Game.AI
{
    public class EnemyRespPoint : MonoBehaviour
    {
        public List<Vector3> Points;
        public Transform LookPoint;

        private void OnDrawGizmos()
        {
            if (Points == null) return;
            for (int i = 0; i < Points.Count; i++)
            {
                Gizmos.color = new Color(0, 1, 1, 0.3f);
                // Each point gets a small solid sphere of radius 2 and a wire sphere of radius 20.
                Gizmos.DrawSphere(Points[i], 2);
                Gizmos.DrawWireSphere(Points[i], 20);
            }
        }

        /// <summary>
        /// Sets location of points on ground.
        /// </summary>
        [ContextMenu("Put WayPoints To Ground")]
        public void GroundWayPoints()
        {
            for (int i = 0; i < Points.Count; i++)
            {
                Vector3 p = Points[i];
                // The ray starts 500 above the point and reaches 2000 down, so ground up to 1500
                // below the point is found. Points with no ground hit keep their position.
                p.y += 500;
                if (Physics.Raycast(p, Vector3.down, out RaycastHit hit, 2000, Data.HitMasks.GroundHit))
                {
                    Points[i] = hit.point;
                }
            }
        }

        [ContextMenu("Save WayPoints")]
        public void SaveWayPoints()
        {
        }
    }
}
