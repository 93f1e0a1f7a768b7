/*
 * Drives one bot unit through a score-based state machine. Every 2 seconds each of five behaviours
 * gets a weight from map state, and the highest becomes currentBehaviour. Every second the
 * shooting targets are refreshed, and every 0.3 seconds the move destination is rebuilt from the
 * current behaviour. Each frame the bot steers along a NavMesh path to that destination and fires
 * its weapons. The scoring methods share state with the targeting and movement methods: they write
 * objectiveUnit, aggressiveTarget, bushCollider, healPackPosition and objectivePosition, which
 * CheckMovePosition and GetAttackDirection read. Init must run first, and nothing acts until
 * LateInit sets ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Game.Unit;


namespace Game.AI
{
    public class TankDuelist2 : Bot
    {
        #region Fields
        /// <summary>
        /// The candidate behaviours. CalcBehaviour gives each one a weight and keeps the one with
        /// the highest weight as currentBehaviour.
        /// </summary>
        private enum BehaviourState
        {
            AggressiveAttack,
            DefendObjective,
            Ambush,
            Retreat,
            HealthRun
        }

        /// <summary>
        /// The idle movement pattern that FindWalkPosition uses when the bot has nowhere to go or
        /// already stands at its destination.
        /// </summary>
        private enum WalkType
        {
            Stay,
            Point,
            Dance,
        }

        private Vector3 targetPosition;
        private UnitController target;

        /// <summary>
        /// Holds one weight per BehaviourState and is overwritten on every CalcBehaviour pass. All
        /// keys are added in Init, so the indexer writes and the max search always cover all five
        /// states.
        /// </summary>
        private Dictionary<BehaviourState, float> calcBehaviourWeights;
        private BehaviourState currentBehaviour;

        private Vector3 objectivePosition;
        private UnitController objectiveUnit;
        /// <summary>
        /// Set by CalcAggressiveAttack to the anchor unit of the weakest visible group. CheckTarget
        /// clears it when the unit is no longer in the team-visible list.
        /// </summary>
        private UnitController aggressiveTarget;
        private Vector3 objectiveUnitPosition;
        /// <summary>
        /// The last position at which CheckTarget saw aggressiveTarget. CheckMovePosition heads
        /// here after the target is lost.
        /// </summary>
        private Vector3 aggressiveTargetPosition;
        private Vector3 healPackPosition;
        /// <summary>
        /// The bush chosen by CalcAmbush, or null when no bush qualifies. With null, the Ambush
        /// case in CheckMovePosition falls back to wandering.
        /// </summary>
        private Collider bushCollider;

        /// <summary>
        /// Teammates excluding this bot's own unit. The list is built once in LateInit from
        /// GameInfo.Units as it stands at that moment.
        /// </summary>
        private List<UnitController> team;

        /// <summary>
        /// The destination written by CheckMovePosition every 0.3 s. Move reads it every frame.
        /// </summary>
        private Vector3 movePosition;

        private int teamId;
        private int enemyTeamId;

        /// <summary>
        /// Stays false until LateInit has set team data and started the loops, and Update skips
        /// Action until then.
        /// </summary>
        private bool ready;

        /// <summary>
        /// The start time of the current walk pattern, pushed forward by a random 0–1 s.
        /// FindWalkPosition keeps the pattern for 5 s after this time.
        /// </summary>
        private float walkTimer;
        private WalkType walkType;
        private Vector3 walkPosition;

        private Coroutine calcBehaviourCoroutine;
        private Coroutine checkTargetCoroutine;
        private Coroutine checkPositionCoroutine;

        private Vector3 moveDirection;

        /// <summary>
        /// Counts how many passes in a row the same behaviour has won, for behaviours other than
        /// AggressiveAttack and DefendObjective. Each repeat lowers that behaviour's weight by 0.1,
        /// so the bot eventually switches.
        /// </summary>
        private int behaviourRepeat;

        /// <summary>
        /// When true, Ambush roams around a random point toward the enemy spawn instead of sitting
        /// in the bush. It is rerolled at most once every 15 s.
        /// </summary>
        private bool ambushSearch;
        private float ambushSearchTimer;
        private float ambushSearchPositionTimer;
        private Vector3 ambushSearchPosition;

        /// <summary>
        /// Seconds left to keep the shield ability prepared. Update lowers it every frame, and it
        /// keeps going below zero afterwards.
        /// </summary>
        private float holdShield;

        #endregion

        /// <summary>
        /// Sets up only the weight table here. Team lookup and the loops wait for the LateInit
        /// coroutine.
        /// </summary>
        public override void Init(UnitObject unit, MapInfo mapInfo)
        {
            base.Init(unit, mapInfo);

            calcBehaviourWeights = new Dictionary<BehaviourState, float>();

            // Adds a zero weight for every enum value, so each key exists before CalcBehaviour
            // assigns to it through the indexer.
            foreach (object state in Enum.GetValues(typeof(BehaviourState)))
            {
                calcBehaviourWeights.Add((BehaviourState)state, 0);
            }

            ready = false;
            StartCoroutine(LateInit());
        }

        /// <summary>
        /// Returns the normalized direction that Move computed in the last Update. It is zero at
        /// the destination or when no path was found.
        /// </summary>
        protected override Vector3 MoveDirection()
        {
            return moveDirection;
        }


        #region Main

        /// <summary>
        /// Waits one frame and then a random 0.1–0.5 s, so bots started together do not run their
        /// timed loops on the same frames.
        /// </summary>
        private IEnumerator LateInit()
        {
            yield return null;

            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));

            teamId = unit.UnitController.Team;
            // A MapInfoTwoTeams map makes the enemy the other team. Team 0 gets enemy 1, and any
            // other team id gets enemy 0. Other maps get -1.
            if (mapInfo as MapInfoTwoTeams)
            {
                enemyTeamId = teamId != 0 ? 0 : 1;
            }
            else
            {
                enemyTeamId = -1;
            }
            team = new List<UnitController>();
            for (int i = 0; i < GameInfo.Units.Count; i++)
            {
                // Skips the bot's own unit, so team holds only the other units that share its team
                // id.
                if (GameInfo.Units[i] != unit)
                {
                    if (GameInfo.Units[i].UnitController.Team  == teamId)
                    {
                        team.Add(GameInfo.Units[i].UnitController);
                    }
                }
            }
            // Begins in HealthRun with no repeats. The first CalcBehaviour call replaces this
            // immediately.
            currentBehaviour = BehaviourState.HealthRun;
            behaviourRepeat = 0;

            // Each loop runs its action at once and then waits. CalcBehaviour therefore fills the
            // weights before CheckTarget and CheckMovePosition run for the first time.
            calcBehaviourCoroutine = StartCoroutine(LoopWithDelay(CalcBehaviour, 2));
            checkTargetCoroutine = StartCoroutine(LoopWithDelay(CheckTarget, 1));
            checkPositionCoroutine = StartCoroutine(LoopWithDelay(CheckMovePosition, 0.3f));
            holdShield = 0;

            ready = true;
        }

        /// <summary>
        /// The shield release runs before the readiness check, so a held shield is still dropped
        /// while the unit is dead or inactive. The test fires only on the frame the countdown
        /// crosses zero. For example, 0.01 s left with a 0.016 s frame releases it once, and the
        /// next frame sees -0.006.
        /// </summary>
        void Update()
        {
            if (holdShield > 0 && holdShield <= Time.deltaTime)
            {
                unit.WeaponController.PrepareWeapon(Weapon.Purpose.Ability, false);
            }
            holdShield -= Time.deltaTime;

            if (!ready || !unit.UnitController.IsActive || !unit.UnitController.IsAlive)
            {
                return;
            }

            Action();
        }

        /// <summary>
        /// The per-frame order is steer, basic attack, ability, ultimate. All of them read targets
        /// that the slower loops keep up to date.
        /// </summary>
        private void Action()
        {
            Move();
            Attack();
            UseAbility();
            UseUlt();
        }

        /// <summary>
        /// Stops once within about 0.71 units of the destination (squared distance 0.5). Otherwise
        /// it snaps the destination onto the NavMesh within radius 2 and steers toward the next
        /// path corner.
        /// </summary>
        private void Move()
        {
            Vector3 distVector = unit.UnitController.Center - movePosition;

            if (distVector.sqrMagnitude < 0.5f)
            {
                moveDirection = Vector3.zero;
                return;
            }

            NavMeshPath path = new NavMeshPath();
            NavMeshHit hit;
            Vector3 pos = NavMesh.SamplePosition(movePosition, out hit, 2, NavMesh.AllAreas) ? hit.position : movePosition;

            if (NavMesh.CalculatePath(unit.UnitController.Center, pos, NavMesh.AllAreas, path))
            {
                // The first corner is the path start near the bot, so index 1 is the next waypoint
                // to head for. A single-corner path uses index 0.
                moveDirection = (path.corners[path.corners.Length <= 1 ? 0 : 1] - unit.UnitController.Center).normalized;
            }
            else
            {
                // Vector2.zero converts implicitly to a zero Vector3, which stops the bot when no
                // path exists.
                moveDirection = Vector2.zero;
            }
        }

        /// <summary>
        /// Fires the basic weapon only when GetAttackDirection finds a live target within the basic
        /// weapon range. Aim still follows the target while the shield is held, but shooting waits
        /// until holdShield has run out.
        /// </summary>
        private void Attack()
        {
            Vector3 attack;
            if (GetAttackDirection(out attack))
            {
                if (attack.magnitude < unit.WeaponController.Weapons[Weapon.Purpose.Basic].Range)
                {
                    unit.WeaponController.AimDirection = attack;
                    if (holdShield <= 0)
                    {
                        unit.WeaponController.Shoot(Weapon.Purpose.Basic, attack);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an unnormalized vector, so callers use its magnitude as the distance in their
        /// range checks. The behaviour's own target wins: aggressiveTarget under AggressiveAttack,
        /// or objectiveUnit under DefendObjective. The general target from CheckTarget is used only
        /// if neither applies. With no live target, the result is false and the direction is the
        /// unit's forward vector.
        /// </summary>
        private bool GetAttackDirection(out Vector3 direction)
        {
            bool isDirection = false;

            direction = unit.UnitController.transform.forward;

            if (currentBehaviour == BehaviourState.AggressiveAttack && aggressiveTarget != null && aggressiveTarget.IsAlive)
            {
                direction = aggressiveTarget.Center - unit.UnitController.Center;
                isDirection = true;
            }

            if (currentBehaviour == BehaviourState.DefendObjective && objectiveUnit != null && objectiveUnit.IsAlive)
            {
                direction = objectiveUnit.Center - unit.UnitController.Center;
                isDirection = true;
            }

            if (!isDirection && target != null && target.IsAlive)
            {
                direction = target.Center - unit.UnitController.Center;
                isDirection = true;
            }

            return isDirection;
        }

        /// <summary>
        /// Abilities named "healing" or "Shield" count as support. They trigger when own health is
        /// below 0.6, or when a teammate below 0.6 is within about 7.07 units (squared distance
        /// 50). Any other ability is fired at the attack target.
        /// </summary>
        private void UseAbility()
        {
            if (unit.WeaponController.GetCooldown(Weapon.Purpose.Ability) < 1)
            {
                return;
            }
            if (unit.WeaponController.Weapons[Weapon.Purpose.Ability].Name == "healing" || unit.WeaponController.Weapons[Weapon.Purpose.Ability].Name == "Shield")
            {
                bool needSelfHeal = false;
                if (unit.UnitController.HealthAmount < 0.6f)
                {
                    needSelfHeal = true;
                }
                else
                {
                    for (int i = 0; i < team.Count; i++)
                    {
                        if (team[i].HealthAmount < 0.6f)
                        {
                            if ((unit.UnitController.Center - team[i].Center).sqrMagnitude < 50)
                            {
                                needSelfHeal = true;
                                break;
                            }
                        }
                    }
                }
                // The 10% chance is rolled every frame while help is needed, so the delay before
                // use depends on the frame rate.
                if (needSelfHeal && UnityEngine.Random.value < 0.1f)
                {
                    if (unit.WeaponController.Weapons[Weapon.Purpose.Ability].Name == "Shield")
                    {
                        unit.WeaponController.PrepareWeapon(Weapon.Purpose.Ability, true);
                        // The shield is prepared now and held for 2–10 s. Update releases it when
                        // holdShield runs out, and the basic attack and ultimate are suppressed
                        // until then.
                        holdShield = UnityEngine.Random.Range(2f, 10f);
                    }
                    else
                    {
                        unit.WeaponController.Shoot(Weapon.Purpose.Ability, unit.WeaponController.AimDirection);
                    }
                }
            }
            else
            {
                Vector3 direction;
                // Non-support abilities have a 5% per-frame chance and must have a target within
                // the ability's own range.
                if (UnityEngine.Random.value < 0.05f && GetAttackDirection(out direction))
                {
                    if (direction.magnitude < unit.WeaponController.Weapons[Weapon.Purpose.Ability].Range)
                    {
                        unit.WeaponController.AimDirection = direction;
                        unit.WeaponController.Shoot(Weapon.Purpose.Ability, direction);
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as the ability, but with a 1% chance per frame. Aim is still set while the
        /// shield is held, but the shot waits until holdShield has run out.
        /// </summary>
        private void UseUlt()
        {
            if (unit.WeaponController.GetCooldown(Weapon.Purpose.Ultimate) < 1)
            {
                return;
            }
            
            Vector3 direction;
            if (UnityEngine.Random.value < 0.01f && GetAttackDirection(out direction))
            {
                if (direction.magnitude < unit.WeaponController.Weapons[Weapon.Purpose.Ultimate].Range)
                {
                    unit.WeaponController.AimDirection = direction;
                    if (holdShield <= 0)
                    {
                        unit.WeaponController.Shoot(Weapon.Purpose.Ultimate, direction);
                    }
                }
            }
        }
        #endregion


        #region Behaviour
        /// <summary>
        /// Recomputes all five weights, then penalizes the current behaviour by 0.1 per repeat,
        /// except for AggressiveAttack and DefendObjective. It keeps the highest weight strictly
        /// above zero, and DefendObjective wins if none is positive. Example: Ambush wins twice in
        /// a row, so behaviourRepeat is 1. On the next pass its 0.5 drops to 0.4, Retreat at 0.45
        /// wins, and the count resets to 0.
        /// </summary>
        private void CalcBehaviour()
        {
            calcBehaviourWeights[BehaviourState.DefendObjective] = CalcObjectiveBehaviour();
            calcBehaviourWeights[BehaviourState.HealthRun] = CalcHealthBehaviour();
            calcBehaviourWeights[BehaviourState.AggressiveAttack] = CalcAggressiveAttack();
            calcBehaviourWeights[BehaviourState.Ambush] = CalcAmbush();
            calcBehaviourWeights[BehaviourState.Retreat] = CalcRetreat();

            if (currentBehaviour != BehaviourState.AggressiveAttack && currentBehaviour != BehaviourState.DefendObjective)
            {
                calcBehaviourWeights[currentBehaviour] -= 0.1f * behaviourRepeat;
            }

            BehaviourState maxBehaviour = BehaviourState.DefendObjective;
            float max = 0;
            // The strict comparison keeps the earlier-enumerated state on a tie.
            foreach (KeyValuePair<BehaviourState, float> pair in calcBehaviourWeights)
            {
                if (pair.Value > max)
                {
                    maxBehaviour = pair.Key;
                    max = pair.Value;
                }
            }
            if (maxBehaviour == currentBehaviour && currentBehaviour != BehaviourState.AggressiveAttack && currentBehaviour != BehaviourState.DefendObjective)
            {
                behaviourRepeat++;
            }
            else
            {
                behaviourRepeat = 0;
            }

            currentBehaviour = maxBehaviour;

            // The roam-or-hide choice is rerolled only when the last reroll was more than 15 s
            // ago, with a 70% chance of roaming. The timer starts at zero, so ambushSearch stays
            // false during the first 15 s of the level.
            if (currentBehaviour == BehaviourState.Ambush)
            {
                if (Time.timeSinceLevelLoad - ambushSearchTimer > 15)
                {
                    ambushSearch = UnityEngine.Random.value > 0.3f;
                    ambushSearchTimer = Time.timeSinceLevelLoad;
                }
            }
        }

        /// <summary>
        /// Scores holding the map objective and sets objectivePosition, using a separate rule for
        /// each of three map types. Only the crystal rule sets objectiveUnit, which is cleared at
        /// the start of every call. Any other map type scores 0.
        /// </summary>
        private float CalcObjectiveBehaviour()
        {
            float result = 0;

            objectiveUnit = null;

            MapInfoTDM tdm = mapInfo as MapInfoTDM;
            if (tdm != null)
            {
                List<UnitObject> teamVisibleUnits = VisibilityController.GetTeamVisible(teamId);
                int minIndex = -1;
                float minHp = 1000;
                Vector3 minDist = Vector3.zero;
                // Looks for a unit within 30 units with the smallest distance × health product, so
                // a near, hurt unit beats a far, healthy one.
                for (int i = 0; i < teamVisibleUnits.Count; i++)
                {
                    Vector3 dist = teamVisibleUnits[i].UnitController.Center - unit.UnitController.Center;
                    float distMag = dist.magnitude;
                    if (distMag < 30)
                    {
                        if (distMag * teamVisibleUnits[i].UnitController.HealthAmount < minHp)
                        {
                            minHp = distMag * teamVisibleUnits[i].UnitController.HealthAmount;
                            minIndex = i;
                            minDist = dist;
                        }
                    }
                }
                if (minIndex >= 0)
                {
                    objectivePosition = teamVisibleUnits[minIndex].UnitController.Center;

                    // Example: a unit 10 away at 0.05 health gives a product of 0.5 and adds 0.4.
                    // A large product makes this negative, but the floor below lifts it back to
                    // 0.4.
                    result += (1 - minHp) * 0.8f;
                }
                else
                {
                    objectivePosition = mapInfo.Center;

                    minDist = objectivePosition - unit.UnitController.Center;
                }

                float range = unit.WeaponController.Weapons[Weapon.Purpose.Basic].Range / 2;

                // Pulls the spot back toward the bot by half the basic range, then shifts x and z
                // each by 0.5–1.5 × that half range with a random sign. With a range of 10, that
                // is a 5-unit pull-back plus 2.5–7.5 units on each axis.
                objectivePosition = objectivePosition - minDist.normalized * range +
                    new Vector3(UnityEngine.Random.Range(range * 0.5f, range * 1.5f) * (UnityEngine.Random.value > 0.5f ? 1 : -1), 0, UnityEngine.Random.Range(range * 0.5f, range * 1.5f) * (UnityEngine.Random.value > 0.5f ? 1 : -1));

                // The floor is 0.4, plus 0.1 per full-health teammate. Three healthy teammates
                // bring a floored score to 0.7.
                result = Mathf.Max(result, 0.4f);
                for (int i = 0; i < team.Count; i++)
                {
                    result += team[i].HealthAmount * 0.1f;
                }

                return result;
            }

            MapInfoCrystals crystals = mapInfo as MapInfoCrystals;
            if (crystals != null)
            {
                // Scores 0 once the team has more than 10 points and leads the enemy team.
                if (crystals.TeamScore[teamId] > 10 && crystals.TeamScore[teamId] > crystals.TeamScore[enemyTeamId])
                {
                    return 0;
                }

                int ownCrystals = crystals.UnitsWithCrystals[unit.UnitController];

                int maxUnitCrystals = 0;
                // Picks the unit outside this bot's team that carries the most crystals, and
                // chases it as objectiveUnit.
                for (int i = 0; i < GameInfo.Units.Count; i++)
                {
                    if (GameInfo.Units[i].UnitController.Team == teamId)
                    {
                        continue;
                    }
                    if (crystals.UnitsWithCrystals[GameInfo.Units[i].UnitController] > maxUnitCrystals)
                    {
                        objectiveUnit = GameInfo.Units[i].UnitController;
                        maxUnitCrystals = crystals.UnitsWithCrystals[objectiveUnit];
                        objectivePosition = objectiveUnit.Center;
                    }
                }
                if (maxUnitCrystals == 0)
                {
                    objectiveUnit = null;
                    objectivePosition = unit.UnitController.Center;
                }
                // Each crystal carried by that unit adds 0.1, and each crystal the bot carries
                // subtracts 0.1.
                result += maxUnitCrystals / 10f;

                result -= ownCrystals / 10f;

                int maxWeightIndex = -1;
                float maxWeight = 0;
                float closestCrystals = 0;
                for (int i = 0; i < crystals.Crystals.Count; i++)
                {
                    float weight = 1;
                    Vector3 distVectorMax = unit.UnitController.Center - crystals.Crystals[i].transform.position;
                    float sqrDist = distVectorMax.sqrMagnitude;

                    // Each other crystal within 20 units (squared 400) adds squared distance ×
                    // 0.00075, up to 0.3 per neighbour. Clustered crystals score higher.
                    for (int j = 0; j < crystals.Crystals.Count; j++)
                    {
                        if (i == j)
                        {
                            continue;
                        }
                        Vector3 distVector = crystals.Crystals[j].transform.position - crystals.Crystals[i].transform.position;
                        if (distVector.sqrMagnitude < 400)
                        {
                            weight += distVector.sqrMagnitude * 0.0025f * 0.3f;
                        }
                    }
                    float w = 0;
                    float sqrtClosest = Mathf.Sqrt(sqrDist);
                    // The distance factor is 0.9 within 10 units, falls linearly from 0.9 to 0
                    // between 10 and 100 units, and is 0 beyond. Example: a crystal 40 away with
                    // one neighbour 10 away gives 0.6 × 1.075 ≈ 0.645.
                    if (sqrtClosest < 10f)
                    {
                        w = 0.9f;
                    }
                    else if (sqrtClosest < 100)
                    {
                        w = (100 - sqrtClosest) * 0.01f;
                    }
                    w *= weight;
                    if (w > maxWeight)
                    {
                        closestCrystals = sqrDist;
                        maxWeight = w;
                        maxWeightIndex = i;
                    }
                }

                // Stays true only when no teammate is closer to the chosen crystal than this bot,
                // so two bots do not go for the same crystal.
                bool friendlyNear = true;
                if (maxWeightIndex >= 0)
                {
                    for (int i = 0; i < team.Count; i++)
                    {
                        Vector3 distVector = team[i].Center - crystals.Crystals[maxWeightIndex].transform.position;
                        if (distVector.sqrMagnitude < closestCrystals)
                        {
                            friendlyNear = false;
                            break;
                        }
                    }
                }

                if (friendlyNear && maxWeightIndex >= 0)
                {
                    result += Mathf.Min(maxWeight, 1f);
                    objectivePosition = crystals.Crystals[maxWeightIndex].transform.position;
                }

                // A weak crystal score is raised to 0.4. The bot then escorts the teammate
                // carrying the most crystals, adding 0.1 + 0.05 per crystal, or heads for the
                // crystal spawner if no teammate carries any.
                if (result < 0.4f)
                {
                    result = 0.4f;
                    int maxId = -1;
                    int maxPoints = 0;
                    for (int i = 0; i < team.Count; i++)
                    {
                        if (crystals.UnitsWithCrystals[team[i]] > maxPoints)
                        {
                            maxId = i;
                            maxPoints = crystals.UnitsWithCrystals[team[i]];
                        }
                    }
                    if (maxId >= 0)
                    {
                        objectivePosition = team[maxId].Center;
                        result += 0.1f + 0.05f * maxPoints;
                    }
                    else
                    {
                        objectivePosition = crystals.CrystalSpawnerPosition;
                    }

                    Vector3 distV = objectivePosition - unit.UnitController.Center;
                    float range = unit.WeaponController.Weapons[Weapon.Purpose.Basic].Range / 2;

                    // Stands half the basic range short of the spot, with a uniform offset of up
                    // to ± half range on x and z.
                    objectivePosition = objectivePosition - distV.normalized * range +
                        new Vector3(UnityEngine.Random.Range(-range, range), 0, UnityEngine.Random.Range(-range, range));
                }


                return result;
            }

            MapInfoPoint point = mapInfo as MapInfoPoint;
            if (point != null)
            {
                // Every point map scores at least 0.15. Another 0.4 is added when the point is not
                // controlled by the bot's team, and the bot is sent to stand half a range short of
                // it, at its own height.
                result = 0.15f;          
                if (point.PointControlled != teamId)
                {
                    objectivePosition = point.HoldPoint.transform.position;
                    objectivePosition.y = unit.UnitController.Center.y;

                    Vector3 distV = objectivePosition - unit.UnitController.Center;
                    float range = unit.WeaponController.Weapons[Weapon.Purpose.Basic].Range / 2;

                    objectivePosition = objectivePosition - distV.normalized * range +
                        new Vector3(UnityEngine.Random.Range(-range, range), 0, UnityEngine.Random.Range(-range, range));

                    result += 0.4f;
                }

                // Adds 0.3 when no teammate is on the point, or when the single team unit on it is
                // this bot touching the collider. In both cases the bot must also be closer to the
                // point than every teammate.
                if (point.TeamsOnPoint[teamId] == 0 || (point.TeamsOnPoint[teamId] == 1 && (point.HoldPoint.ClosestPoint(unit.UnitController.Center) - unit.UnitController.Center).sqrMagnitude < 0.5f))
                {
                    float dist;

                    Vector3 d = point.HoldPoint.ClosestPoint(unit.UnitController.Center) - unit.UnitController.Center;
                    dist = d.sqrMagnitude;

                    bool isNear = true;
                    for (int i = 0; i < team.Count; i++)
                    {

                        d = point.HoldPoint.ClosestPoint(team[i].Center) - team[i].Center;

                        if (d.sqrMagnitude < dist)
                        {
                            isNear = false;
                            break;
                        }
                    }

                    if (isNear)
                    {
                        result += 0.3f;
                    }
                }

                
                return result;
            }

            return 0.0f;
        }

        /// <summary>
        /// Returns 0 above 80% health. Otherwise it finds the nearest active pickup and skips any
        /// pickup that has a visible unit within 5 units. It also skips a pickup that has one
        /// within 10 units on the same side of the pickup as the bot, where the dot of the two
        /// unnormalized vectors toward it is above 0.2.
        /// </summary>
        private float CalcHealthBehaviour()
        {
            if (unit.UnitController.HealthAmount > 0.8)
            {
                return 0;
            }
            float result = 0;

            bool canHeal = false;
            float maxDist = 1000000f;

            for (int i = 0; i < mapInfo.CollectablePlaces.Length; i++)
            {
                if (mapInfo.CollectablePlaces[i].Object.isActiveAndEnabled)
                {
                    bool hasEnemy = false;

                    List<UnitObject> teamVisibleUnits = VisibilityController.GetTeamVisible(teamId);

                    Vector3 healPos = mapInfo.CollectablePlaces[i].transform.position;
                    Vector3 healMeDirection = healPos - unit.UnitController.Center;
                    for (int j = 0; j < teamVisibleUnits.Count; j++)
                    {
                        Vector3 healUnitDirection = healPos - teamVisibleUnits[j].UnitController.Center;
                        float dist = healUnitDirection.sqrMagnitude;
                        if (dist < 25)
                        {
                            hasEnemy = true;
                            break;
                        }
                        else if (dist < 100)
                        {
                            if (Vector3.Dot(healMeDirection, healUnitDirection) > 0.2f)
                            {
                                hasEnemy = true;
                                break;
                            }
                        }
                    }

                    if (!hasEnemy)
                    {
                        if (healMeDirection.sqrMagnitude < maxDist)
                        {
                            maxDist = healMeDirection.sqrMagnitude;
                            // healPackPosition keeps its last value when no pickup qualifies.
                            // CheckMovePosition reads it only under HealthRun, which needs a
                            // positive score here.
                            healPackPosition = healPos;
                            canHeal = true;
                        }
                    }
                }
            }

            if (canHeal)
            {
                maxDist = Mathf.Sqrt(maxDist);

                // The base score grows from 0 at 80% health to 1 at 0 health. It stays full up to
                // 15 units, is scaled by (100 − d)/85 up to 50 units, and is 0 beyond that.
                // Example: health 0.4 with a pickup 32 units away gives 0.5 × 68/85 = 0.4.
                result = (0.8f - unit.UnitController.HealthAmount) * 1.25f;
                if (maxDist < 15) return result;

                if (maxDist < 50) return result * (100 - maxDist) / 85;

                return 0;
            }


            return 0;
        }

        /// <summary>
        /// Groups each visible unit with the others within 10 units of it, plus those 10–50 units
        /// away that lie in roughly the same direction from the bot (normalized dot above 0.3). The
        /// group strength is summed health × max(count × 0.5, 1), and the anchor of the weakest
        /// group becomes aggressiveTarget.
        /// </summary>
        private float CalcAggressiveAttack()
        {
            aggressiveTarget = null;

            List<UnitObject> teamVisibleUnits = VisibilityController.GetTeamVisible(teamId);

            float weakestEnemy = 100;

            for (int index1 = 0; index1  < teamVisibleUnits.Count; index1++)
            {
                int enemiesCount = 1;
                float curEnemy = teamVisibleUnits[index1].UnitController.HealthAmount;
                Vector3 toEnemyDirection = teamVisibleUnits[index1].UnitController.Center - unit.UnitController.Center;

                for (int index2 = 0; index2 < teamVisibleUnits.Count; index2++)
                {
                    if (index1 == index2) continue;

                    Vector3 enemy2Vector = teamVisibleUnits[index2].UnitController.Center - teamVisibleUnits[index1].UnitController.Center;
                    float sqrMag2 = enemy2Vector.sqrMagnitude;
                    if (sqrMag2 >= 100)
                    {
                        if (sqrMag2 >= 2500)
                        {
                            continue;
                        }
                        Vector3 toEnemyDirectionNormalized = toEnemyDirection.normalized;
                        Vector3 enemyVector = teamVisibleUnits[index2].UnitController.Center - unit.UnitController.Center;
                        if (Vector3.Dot(toEnemyDirectionNormalized, enemyVector.normalized) <= 0.3f)
                        {
                            continue;
                        }
                    }
                    enemiesCount++;
                    curEnemy += teamVisibleUnits[index2].UnitController.HealthAmount;
                }
                    float curEnemyCount = curEnemy * Math.Max(enemiesCount * 0.5f, 1);
                    if (curEnemyCount < weakestEnemy)
                    {
                        weakestEnemy = curEnemyCount;
                        aggressiveTarget = teamVisibleUnits[index1].UnitController;
                    }
            }

            // Scores only when the weakest group is no stronger than the bot's own health
            // fraction. Example: own health 0.9 against a lone unit at 0.3 gives sqrt(0.9 − 0.333)
            // ≈ 0.75. With nothing visible, the starting value of 100 fails the test and the score
            // is 0.
            if (unit.UnitController.HealthAmount > 0 && weakestEnemy <= unit.UnitController.HealthAmount)
            {
                return (Mathf.Sqrt(unit.UnitController.HealthAmount - (weakestEnemy / unit.UnitController.HealthAmount)));
            }

            return 0;
        }

        /// <summary>
        /// Scores 0 when the bot is visible and personally sees any unit. Otherwise it rates bushes
        /// on the enemy-spawn side of the map centre by how close they are to the centre, relative
        /// to the centre-to-enemy-spawn distance.
        /// </summary>
        private float CalcAmbush()
        {
            List<UnitObject> visibleUnits = VisibilityController.GetPersonalVisible(unit);
            if (unit.UnitController.IsVisible && visibleUnits.Count > 0)
            {
                return 0;
            }

            bushCollider = null;
            float max = 0;
            Collider[] bushes = mapInfo.Bushes;
            // Uses only the first respawn point of the enemy team. Both this vector and bushVec
            // point toward the centre, so a positive dot means the bush lies toward the enemy
            // spawn.
            Vector3 vecToEnemy = mapInfo.Center - mapInfo.GetRespPoints(enemyTeamId)[0].position;
            for (int i = 0; i < bushes.Length; i++)
            {
                Vector3 bushVec = mapInfo.Center - bushes[i].ClosestPoint(mapInfo.Center);
                float dist = bushVec.magnitude / vecToEnemy.magnitude;
                if (dist < 0.8f)
                {
                    float dot = Vector3.Dot(vecToEnemy.normalized, bushVec.normalized);
                    if (dot < 0.1f)
                    {
                        continue;
                    }
                    // The distance factor is 1 up to a ratio of 0.2 and falls to about 0 at 0.8.
                    // The alignment factor runs from about 0.5 at dot 0.1 to about 1 at dot 1.
                    // Example: ratio 0.5 and dot 1 give 0.5, and after × 0.8 the score is about
                    // 0.4.
                    float r = dist < 0.2f ? 1 : (0.8f - dist) * 1.667f;
                    r *= dot * 0.554f + 0.445f;
                    if (r > max)
                    {
                        max = r;
                        bushCollider = bushes[i];
                    }
                }
            }

            return max * 0.8f;
        }

        /// <summary>
        /// Compares the strength of visible units within 30 units with the bot plus teammates
        /// within 10 units, using the same max(count × 0.5, 1) scaling as CalcAggressiveAttack.
        /// </summary>
        private float CalcRetreat()
        {
            List<UnitObject> visibleUnits = VisibilityController.GetTeamVisible(teamId);
            if (visibleUnits.Count == 0)
            {
                return 0;
            }

            int friendlies = 1;
            float friendlyHp = unit.UnitController.HealthAmount;
            for (int i = 0; i < team.Count; i++)
            {
                if (team[i] == unit.UnitController)
                {
                    continue;
                }
                Vector3 dist = unit.UnitController.Center - team[i].Center;
                if (dist.sqrMagnitude < 100)
                {
                    friendlies ++;
                    friendlyHp += team[i].HealthAmount;
                }
            }

            int enemies = 0;
            float enemyHp = 0;
            float closenessRatio = 0;
            for (int i = 0; i < visibleUnits.Count; i++)
            {
                Vector3 dist = visibleUnits[i].UnitController.Center - unit.UnitController.Center;
                float mag = dist.magnitude;
                if (mag < 30)
                {
                    enemies ++;
                    enemyHp += visibleUnits[i].UnitController.HealthAmount;
                    // Closeness is 1 within 10 units and falls to 0 at 30. Because it is
                    // reassigned on each pass, it reflects the last in-range unit in list order.
                    closenessRatio = mag < 10 ? 1 : (30 - mag) * 0.05f;
                }
            }
            if (enemies == 0)
            {
                return 0;
            }

            float enemySum = enemyHp * Math.Max(enemies * 0.5f, 1) * closenessRatio;
            float friendlySum = friendlyHp * Math.Max(friendlies * 0.5f, 1);


            // Example: one full-health unit 20 away gives 0.5, and the bot alone at 0.5 health
            // gives 0.5. The result is min(0.175/0.5, 1) = 0.35.
            float result = Mathf.Min((enemySum * 0.35f) / friendlySum, 1);

            MapInfoCrystals crystals = mapInfo as MapInfoCrystals;
            if (crystals)
            {
                int ownCrystals = crystals.UnitsWithCrystals[unit.UnitController];

                // Carried crystals push toward retreat. Six crystals add 0.5, and from ten upward
                // the bonus stays at about 0.83.
                result += ownCrystals / Mathf.Max(12, ownCrystals * 1.2f);
            }
            return result;
        }

        #endregion

        #region Target
        /// <summary>
        /// Runs every second. It keeps each target only while it is in the team-visible list, and
        /// records the last seen positions of aggressiveTarget and objectiveUnit. The general
        /// target is also dropped beyond 22 units, and a non-null FindEnemy result replaces it.
        /// </summary>
        private void CheckTarget()
        {
            List<UnitObject> teamVisibleUnits = VisibilityController.GetTeamVisible(teamId);
            bool isVisibleTarget = false;
            bool isVisibleAggressiveTarget = false;
            bool isVisibleObjective = false;
            float distance = 0;
            for (int i = 0; i < teamVisibleUnits.Count; i++)
            {
                // This local shadows the field, which is why the bot's own unit is reached through
                // this.unit below.
                UnitController unit = teamVisibleUnits[i].UnitController;
                if (unit == null || !unit.IsAlive)
                {
                    continue;
                }
                if (teamVisibleUnits[i].UnitController == target)
                {
                    isVisibleTarget = true;
                    distance = Vector3.Distance(teamVisibleUnits[i].UnitController.Center, this.unit.UnitController.Center);
                }
                if (teamVisibleUnits[i].UnitController == aggressiveTarget)
                {
                    isVisibleAggressiveTarget = true;
                    aggressiveTargetPosition = aggressiveTarget.Center;
                }
                if (teamVisibleUnits[i].UnitController == objectiveUnit)
                {
                    isVisibleObjective = true;
                    objectiveUnitPosition = objectiveUnit.Center;
                }
            }
            if (!isVisibleTarget || distance > 22)
            {
                target = null;
            }
            if (!isVisibleAggressiveTarget)
            {
                aggressiveTarget = null;
            }
            if (!isVisibleObjective)
            {
                objectiveUnit = null;
            }
            UnitObject enemy = FindEnemy(teamVisibleUnits);
            if (enemy != null)
            {
                target = enemy.UnitController;
            }

            if (target != null)
            {
                targetPosition = target.Center;
            }
        }

        /// <summary>
        /// Picks the best live unit within 22 units, or null when there is none. The distance
        /// factor is about 1 at distance 0 and stays positive inside 22. It is multiplied by 2 −
        /// health, so closer and weaker units win. Example: at 16 units and 0.5 health, (7.071 − 4)
        /// × 0.1414 × 1.5 ≈ 0.65.
        /// </summary>
        private UnitObject FindEnemy(List<UnitObject> enemies)
        {
            if (enemies == null || enemies.Count == 0)
            {
                return null;
            }

            float maxWeight = 0;
            int maxIndex = -1;

            for (int i = 0; i < enemies.Count; i++)
            {
                float dist = Vector3.Distance(unit.UnitController.Center, enemies[i].UnitController.Center);
                if (dist > 22 || !enemies[i].UnitController.IsAlive)
                {
                    continue;
                }
                float weight = (7.071f - Mathf.Sqrt(dist)) * 0.1414f;
                weight *= 2 - enemies[i].UnitController.HealthAmount;
                if (weight > maxWeight)
                {
                    maxWeight = weight;
                    maxIndex = i;
                }
            }

            if (maxIndex == -1)
            {
                return null;                
            }

            return enemies[maxIndex];
        }

        /// <summary>
        /// Runs every 0.3 s and turns currentBehaviour into movePosition. Ambush with no bush sets
        /// no destination, and the bot wanders around where it stands. A destination less than 1
        /// unit away is also replaced by a wander point around it.
        /// </summary>
        private void CheckMovePosition()
        {
            bool needMove = false;
            switch (currentBehaviour)
            {
                case BehaviourState.Ambush:
                    if (bushCollider != null)
                    {
                        if (ambushSearch)
                        {
                            if (Time.timeSinceLevelLoad - ambushSearchPositionTimer > 15)
                            {
                                Vector3 vecToEnemy = mapInfo.GetRespPoints(enemyTeamId)[0].position - mapInfo.Center;
                                // The search spot is a random point up to 40% of the
                                // centre-to-enemy-spawn distance around the midpoint between them.
                                // It is refreshed at most every 15 s.
                                ambushSearchPosition = FindRandomPositionAround(mapInfo.Center + vecToEnemy * 0.5f, 0, vecToEnemy.magnitude * 0.4f);
                                ambushSearchPositionTimer = Time.timeSinceLevelLoad;
                            }
                            movePosition = ambushSearchPosition;
                        }
                        else
                        {
                            movePosition = bushCollider.transform.position; movePosition.y = unit.transform.position.y;
                        }
                        needMove = true;
                    }
                    break;
                case BehaviourState.Retreat:
                    movePosition = mapInfo.GetRespPoints(teamId)[0].position;
                    needMove = true;
                    break;
                case BehaviourState.AggressiveAttack:
                    if (aggressiveTarget != null && aggressiveTarget.IsAlive)
                    {
                        movePosition = aggressiveTarget.Center;
                    }
                    else
                    {
                        movePosition = aggressiveTargetPosition;
                    }
                    needMove = true;
                    break;
                case BehaviourState.DefendObjective:
                    // An objective unit is followed while it is active. Otherwise the bot uses
                    // objectivePosition from the last scoring pass.
                    if (objectiveUnit != null && objectiveUnit.IsActive)
                    {
                        movePosition = objectiveUnit.Center;
                    }
                    else
                    {
                        movePosition = objectivePosition;
                    }
                    needMove = true;
                    break;
                case BehaviourState.HealthRun:
                    movePosition = healPackPosition;
                    needMove = true;
                    break;
            }

            if (!needMove)
            {
                movePosition = unit.UnitController.Center;
            }
            if (!needMove || (movePosition - unit.UnitController.Center).sqrMagnitude < 1)
            {
                movePosition = FindWalkPosition();
            }
        }
        #endregion

        #region Move


        /// <summary>
        /// Keeps the current pattern and walkPosition for 5 s after walkTimer. Within that window,
        /// Dance picks a new point 3–5 units from movePosition whenever the bot gets within 1 unit
        /// of the old one. A new pattern is then drawn: Stay 50%, Point 30%, Dance 20%.
        /// </summary>
        private Vector3 FindWalkPosition()
        {
            if (Time.timeSinceLevelLoad - walkTimer < 5)
            {
                if (walkType == WalkType.Dance)
                {
                    Vector3 dist = walkPosition - unit.UnitController.Center;
                    if (dist.sqrMagnitude < 1)
                    {
                        walkPosition = FindRandomPositionAround(movePosition, 3, 5);
                    }
                }
                return walkPosition;
            }


            float walkTypeRandom = UnityEngine.Random.value;
            if (walkTypeRandom < 0.5f)
            {
                walkType = WalkType.Stay;
            }
            else if (walkTypeRandom < 0.8f)
            {
                walkType = WalkType.Point;
            }
            else
            {
                walkType = WalkType.Dance;
            }
            // The random 0–1 s push makes each pattern last 5–6 s.
            walkTimer = Time.timeSinceLevelLoad + UnityEngine.Random.Range(0f, 1f);

            if (walkType == WalkType.Stay)
            {
                return movePosition;
            }

            MapInfoPoint point = mapInfo as MapInfoPoint;
            // When defending a point map and standing on the hold point, the bot wanders only to
            // spots that stay on the point. Only the first two draws are tested. The third draw
            // exits the loop, and the bot stays at movePosition.
            if (currentBehaviour == BehaviourState.DefendObjective && objectiveUnit == null && point != null)
            {
                Vector3 dist = point.HoldPoint.ClosestPoint(movePosition) - movePosition;
                if (dist.sqrMagnitude < 0.5f)
                {
                    int safety = 3;
                    do
                    {
                        walkPosition = FindRandomPositionAround(movePosition, 3, 5);
                        safety--;
                        if (safety == 0)
                        {
                            break;
                        }
                        dist = point.HoldPoint.ClosestPoint(walkPosition) - walkPosition;
                    }
                    while (dist.sqrMagnitude > 0.5f);

                    if (safety == 0)
                    {
                        walkPosition = movePosition;
                    }
                    return walkPosition;
                }
            }
            // Same rule for hiding in the bush: the wander radius is 0.3–1 × the bush's x size,
            // and the bot stays put if neither tested draw stays inside it.
            if (currentBehaviour == BehaviourState.Ambush && !ambushSearch && bushCollider != null)
            {
                Vector3 dist = bushCollider.ClosestPoint(movePosition) - movePosition;
                if (dist.sqrMagnitude < 0.5f)
                {
                    int safety = 3;
                    do
                    {
                        walkPosition = FindRandomPositionAround(movePosition, bushCollider.bounds.size.x * 0.3f, bushCollider.bounds.size.x);
                        safety--;
                        if (safety == 0)
                        {
                            break;
                        }
                        dist = bushCollider.ClosestPoint(walkPosition) - walkPosition;
                    }
                    while (dist.sqrMagnitude > 0.5f);

                    if (safety == 0)
                    {
                        walkPosition = movePosition;
                    }
                    return walkPosition;
                }
            }

            // Dance, Ambush and DefendObjective wander 3–5 units, and the other cases 3–10, always
            // checked for reachability by FindRandomPositionAround.
            if (walkType == WalkType.Dance || currentBehaviour == BehaviourState.Ambush || currentBehaviour == BehaviourState.DefendObjective)
            {
                walkPosition = FindRandomPositionAround(movePosition, 3, 5);
            }
            else
            {
                walkPosition = FindRandomPositionAround(movePosition, 3, 10);
            }

            return walkPosition;
        }

        /// <summary>
        /// Accepts a target only when NavMesh finds a complete path. Partial or invalid paths are
        /// rejected.
        /// </summary>
        private bool CheckPosition(Vector3 from, Vector3 to)
        {
            NavMeshPath path = new NavMeshPath();
            if (NavMesh.CalculatePath(from, to, NavMesh.AllAreas, path))
            {
                if (path.status == NavMeshPathStatus.PathComplete)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws an offset of minDistance–maxDistance units at a random yaw around from, and tries
        /// up to three times to get a point with a complete path. If all three fail, it returns
        /// from itself.
        /// </summary>
        private Vector3 FindRandomPositionAround(Vector3 from, float minDistance, float maxDistance)
        {
            Vector3 result;
            int safety = 3;
            do
            {
                float distance = UnityEngine.Random.Range(0, maxDistance);
                result = Vector3.forward * UnityEngine.Random.Range(minDistance, maxDistance) * (UnityEngine.Random.value > 0.5f ? 1 : -1);
                result = Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0) * result;
            }
            while (!CheckPosition(from, from + result) && --safety > 0);

            if (safety == 0)
            {
                return from;
            }

            return from + result;
        }

        #endregion


        /// <summary>
        /// Calls action at once, then every delay seconds, reusing one WaitForSeconds. It loops
        /// until Unity stops the coroutine, for example when the object is disabled or destroyed.
        /// </summary>
        IEnumerator LoopWithDelay(Action action, float delay)
        {
            WaitForSeconds wait = new WaitForSeconds(delay);
            while (true)
            {
                action();
                yield return wait;
            }
        }
    }
}
