using Default.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace Game.AI
{
	/// <summary>
	/// Picks a waypoint from three point sets, ordered by NearestPoints cost, that has a straight
	/// NavMesh path from the start.
	/// </summary>
	public class StaticNavigation : MonoBehaviour
	{
		public EnemyRespPoint RoundBig;
		public EnemyRespPoint RoundSmall;
		public EnemyRespPoint OtherPoints;

		public Transform Center;
		public Transform LeftTop;
		public Transform RightTop;
		public Transform LeftBot;
		public Transform RightBot;

		/// <summary>
		/// Get free point to Round circle. Nevermind about 'forward' and 'recomendedDot'.
		/// </summary>
		/// <param name="from">From which position find free point</param>
		/// <param name="minDist">Point must to be much then it from 'minDist'</param>
		/// <param name="maxDist">Point must to be less then it from 'maxDist'</param>
		/// <param name="forward">Point must to be forward of it, important only when 'recomendedDot'<1f</param>
		/// <param name="recomendedDot">
		/// Value of dot product between point and forward vector.
		/// 1 means the point must to be the closest then other, but forward will be ignored. 
		/// -1 means the point must be the closest and forward refers more important then the distance.
		/// </param>
		public Vector3 GetRound(Vector3 from, float minDist, float maxDist, Vector3 forward, float recomendedDot = 1f)
		{
			List<ValuePair<float, Vector3>> bigPoints = NearestPoints(from, RoundBig, minDist, maxDist, forward, recomendedDot);
			List<ValuePair<float, Vector3>> smallPoints = NearestPoints(from, RoundSmall, minDist, maxDist, forward, recomendedDot);
			// Runs for the longer list's length. If the lists differ in length, the longer list's
			// first point is returned without a path check. If both lists are empty, the loop is
			// skipped.
			for (int i = Mathf.Max(bigPoints.Count, smallPoints.Count), j = 0; j < i; j++)
			{
				if (smallPoints.Count < i)
				{
					return bigPoints[j].Value;
				}
				if (bigPoints.Count < i)
				{
					return smallPoints[j].Value;
				}

				// Snaps from to the NavMesh within 2 units on area mask 1. If that fails, this
				// index is skipped.
				if (NavMesh.SamplePosition(from, out NavMeshHit nvmHit, 2f, 1))
				{
					NavMeshPath pathToSmall = new NavMeshPath();
					NavMeshPath pathToBig = new NavMeshPath();
					NavMesh.CalculatePath(nvmHit.position, smallPoints[j].Value, 1, pathToSmall);
					NavMesh.CalculatePath(nvmHit.position, bigPoints[j].Value, 1, pathToBig);
					// Two corners means a straight path with only start and end. A failed path has
					// no corners.
					if (pathToSmall.corners.Length == 2)
					{
						if (pathToBig.corners.Length == 2)
						{
							// Chooses between the two candidates by cost. The big circle's point wins
							// with probability smallCost/(bigCost + smallCost), so with costs 10 and
							// 30 it is picked 75% of the time.
							return (UnityEngine.Random.Range(-smallPoints[j].Key, bigPoints[j].Key) < 0f ? bigPoints[j] : smallPoints[j]).Value;
						}
						return smallPoints[j].Value;
					}
					else if (pathToBig.corners.Length == 2)
					{
						return bigPoints[j].Value;
					}
				}
			}

			// Falls back to the start position when no candidate is reachable.
			return from;
		}

		/// <summary>
		/// Get free point. Nevermind about 'forward' and 'recomendedDot'.
		/// </summary>
		/// <param name="from">From which position find free point</param>
		/// <param name="minDist">Point must to be much then it from 'minDist'</param>
		/// <param name="maxDist">Point must to be less then it from 'maxDist'</param>
		/// <param name="forward">Point must to be forward of it, important only when 'recomendedDot'<1f</param>
		/// <param name="recomendedDot">
		/// Value of dot product between point and forward vector.
		/// 1 means the point must to be the closest then other, but forward will be ignored. 
		/// -1 means the point must be the closest and forward refers more important then the distance.
		/// </param>
		public Vector3 GetFreePoint(Vector3 from, float minDist, float maxDist, Vector3 forward, float recomendedDot = 1f)
		{
			// Merges all three sets and returns the cheapest point that has a straight path.
			List<ValuePair<float, Vector3>> nearestPoints = NearestPoints(from, new EnemyRespPoint[] { RoundBig, RoundSmall, OtherPoints }, minDist, maxDist, forward, recomendedDot);
			for (int i = 0; i < nearestPoints.Count; i++)
			{
				if (NavMesh.SamplePosition(from, out NavMeshHit nvmHit, 2f, 1))
				{
					NavMeshPath path = new NavMeshPath();
					NavMesh.CalculatePath(nvmHit.position, nearestPoints[i].Value, 1, path);
					if (path.corners.Length == 2)
					{
						return nearestPoints[i].Value;
					}
				}
			}

			return from;
		}

		/// <summary>
		/// Get points sorted by distance and angle to 'forward' vector
		/// </summary>
		/// <param name="from">From which position find free points</param>
		/// <param name="waypoints">Points container</param>
		/// <param name="minDist">Point must to be much then it from 'minDist'</param>
		/// <param name="maxDist">Point must to be less then it from 'maxDist'</param>
		/// <param name="forward">Points must to be forward of it, important only when 'recomendedDot'<1f</param>
		/// <param name="recomendedDot">
		/// Value of dot product between point and forward vector.
		/// 1 means the point must to be the closest then other, but forward will be ignored. 
		/// -1 means the point must be the closest and forward refers more important then the distance.
		/// </param>
		public List<ValuePair<float, Vector3>> NearestPoints(Vector3 from, EnemyRespPoint waypoints, float minDist, float maxDist, Vector3 forward, float recomendedDot = 1f)
		{
			List<ValuePair<float, Vector3>> res = new List<ValuePair<float, Vector3>>();
			for (int i = 0; i < waypoints.Points.Count; i++)
			{
				Vector3 dir = waypoints.Points[i] - from;
				// A zero forward or a point at from gives dot 0.
				float dot = Vector3.Dot(forward.normalized, dir.normalized);
				float dist = dir.magnitude;
				// Bounds are exclusive. Cost is dist × (1 + 10 × (|recomendedDot − dot| + 1 if
				// behind)). With recomendedDot 1 and dist 10, a point straight ahead costs 10 and
				// one straight behind costs 310.
				if (dist > minDist && dist < maxDist)
				{
					res.Add(
						new ValuePair<float, Vector3>(
							dist + (
								Mathf.Abs(recomendedDot - dot) + (
									dot < 0 ? 1 : 0
								)
							) * dist * 10f,
							waypoints.Points[i]));
				}
			}
			if (res.Count > 1)
			{
				// res[0] serves only as the comparer. Sorting is ascending by cost, and equal
				// costs may swap places.
				res.Sort(res[0]);
			}

			return res;
		}

		/// <summary>
		/// Get points sorted by distance and angle to 'forward' vector
		/// </summary>
		/// <param name="from">From which position find free points</param>
		/// <param name="waypoints">Points container</param>
		/// <param name="minDist">Point must to be much then it from 'minDist'</param>
		/// <param name="maxDist">Point must to be less then it from 'maxDist'</param>
		/// <param name="forward">Points must to be forward of it, important only when 'recomendedDot'<1f</param>
		/// <param name="recomendedDot">
		/// Value of dot product between point and forward vector.
		/// 1 means the point must to be the closest then other, but forward will be ignored. 
		/// -1 means the point must be the closest and forward refers more important then the distance.
		/// </param>
		public List<ValuePair<float, Vector3>> NearestPoints(Vector3 from, EnemyRespPoint[] waypoints, float minDist, float maxDist, Vector3 forward, float recomendedDot = 1f)
		{
			// Same scoring as the single-set overload, applied across every set, with all the
			// points sorted together.
			List<ValuePair<float, Vector3>> res = new List<ValuePair<float, Vector3>>();
			for (int j = 0; j < waypoints.Length; j++)
				for (int i = 0; i < waypoints[j].Points.Count; i++)
				{
					Vector3 dir = waypoints[j].Points[i] - from;
					float dot = Vector3.Dot(forward.normalized, dir.normalized);
					float dist = dir.magnitude;
					if (dist > minDist && dist < maxDist)
					{
						res.Add(
							new ValuePair<float, Vector3>(
								dist + (
									Mathf.Abs(recomendedDot - dot) + (
										dot < 0 ? 1 : 0
									)
								) * dist * 10f,
								waypoints[j].Points[i]));
					}
				}
			if (res.Count > 1)
			{
				res.Sort(res[0]);
			}

			return res;
		}
	}
}
