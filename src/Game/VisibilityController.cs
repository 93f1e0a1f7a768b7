/*
 * Keeps, for each unit and each team, the list of enemy units currently seen, recomputed every 0.1
 * s by a coroutine on a hidden host object. Start clears the tables, keeps a reference to the
 * caller's unit list and restarts the checker. Units added to that same list later get entries
 * during a check. Callers read results through GetPersonalVisible and GetTeamVisible, which return
 * the live lists that each check clears and refills.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Default;
using Game.Unit;
using UnityEngine.AI;

namespace Game
{
    public static class VisibilityController
    {
        private static readonly Dictionary<UnitObject, List<UnitObject>> personalVisibility = new Dictionary<UnitObject, List<UnitObject>>();

        private static readonly Dictionary<int, List<UnitObject>> teamVisibility = new Dictionary<int, List<UnitObject>>();

        /// <summary>
        /// Mirrors the keys of teamVisibility, so a check can clear every team list by index.
        /// </summary>
        private static readonly List<int> teamsID = new List<int>();

        private static List<UnitObject> tanks;

        private static Default.Utils.EmptyBehaviour emptyBehaviour;

        private static readonly Vector3 upForRaycast = new Vector3(0f, 0.1f, 0f);

        private const float maxVisibleDistance = 50f;

        public static void Start(List<UnitObject> tanks)
        {
            Reset();

            VisibilityController.tanks = tanks;

            for (int i = 0; i < tanks.Count; i++)
            {
                personalVisibility.Add(tanks[i], new List<UnitObject>());

                if (teamVisibility.ContainsKey(tanks[i].UnitController.Team) == false)
                {
                    teamVisibility.Add(tanks[i].UnitController.Team, new List<UnitObject>());
                    teamsID.Add(tanks[i].UnitController.Team);
                }
            }

            if (emptyBehaviour != null)
            {
                emptyBehaviour.StopAllCoroutines();
            }
            else
            {
                // The host is created once and reused across Starts; only its coroutines are
                // stopped.
                emptyBehaviour = new GameObject("VisibilityControllerChecker").AddComponent<Default.Utils.EmptyBehaviour>();
            }

            emptyBehaviour.StartCoroutine(Checker());
        }

        public static void Stop()
        {
            // Only valid after Start has created the host object.
            emptyBehaviour.StopAllCoroutines();
        }

        public static void Reset()
        {
            // Reset leaves the checker running; the next check recreates entries for every unit in
            // the list.
            personalVisibility.Clear();
            teamVisibility.Clear();
            teamsID.Clear();
        }

        private static IEnumerator Checker()
        {
            while (true)
            {
                Check();

                yield return new WaitForSeconds(0.1f);
            }
        }

        private static void Check()
        {
            // Every list is emptied first, so a unit seen last tick but not now drops out.
            for (int i = 0; i < teamsID.Count; i++)
            {
                teamVisibility[teamsID[i]].Clear();
            }

            for (int i = 0; i < tanks.Count; i++)
            {
                List<UnitObject> list;

                if (personalVisibility.TryGetValue(tanks[i], out list))
                {
                    list.Clear();
                }
                else
                {
                    // Units added to the list after Start get their personal list, and their
                    // team its list, created on the fly.
                    personalVisibility[tanks[i]] = list = new List<UnitObject>();

                    if (teamVisibility.ContainsKey(tanks[i].UnitController.Team) == false)
                    {
                        teamVisibility.Add(tanks[i].UnitController.Team, new List<UnitObject>());
                        teamsID.Add(tanks[i].UnitController.Team);
                    }
                }

                for (int j = 0; j < tanks.Count; j++)
                {
                    // Teammates are skipped, so the lists hold only units of other teams.
                    if (tanks[i] == tanks[j] || tanks[i].UnitController.Team == tanks[j].UnitController.Team)
                    {
                        continue;
                    }

                    if (CheckVisibleRaycast(tanks[i], tanks[j]))
                    {
                        // A unit counts as seen when it is visible or shares a hide collider with
                        // the viewer.
                        if (tanks[j].UnitController.IsVisible || tanks[j].UnitController.HideColliders.Overlaps(tanks[i].UnitController.HideColliders))
                        {
                            list.Add(tanks[j]);

                            // The team list is the union of its members' lists, with each unit
                            // added once; if A and B both see C, their team holds C once.
                            if (teamVisibility[tanks[i].UnitController.Team].Contains(tanks[j]) == false)
                            {
                                teamVisibility[tanks[i].UnitController.Team].Add(tanks[j]);
                            }
                        }
                    }
                }
            }
        }

        private static bool CheckVisibleNavMesh(UnitObject from, UnitObject to)
        {
            var path = new NavMeshPath();

            if (NavMesh.CalculatePath(from.transform.position, to.transform.position, 0, path))
            {
                if (path.status == NavMeshPathStatus.PathComplete)
                {
                    if (path.corners.Length == 1 || (path.corners.Length == 2 && (path.corners[1] - to.transform.position).sqrMagnitude <= 1f))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool CheckVisibleRaycast(UnitObject from, UnitObject to)
        {
            return true;
        }

        public static List<UnitObject> GetPersonalVisible(UnitObject tank)
        {
            // Throws for a unit that was never registered, since the dictionary indexer is used.
            return personalVisibility[tank];
        }

        public static List<UnitObject> GetTeamVisible(int team)
        {
            return teamVisibility[team];
        }
    }
}
