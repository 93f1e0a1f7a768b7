/*
 * Drives a tank bot in a duel. Each LateUpdate counts down timers, picks a visible enemy to
 * attack, and tracks its own health and the target's. From time to time it scores those healths
 * and chooses a DuelistBehavior. CheckMoveTarget turns that behavior into a move point. Move then
 * steers along a NavMesh path by writing _inputVector, which the MoveDirection override returns.
 * Init must run first: it sets navigation and calls ReInit, and ReInit lets the tank move only one
 * second later. LockMind pins the behavior, and can also stop target picking, until UnLockMind is
 * called.
 */
using System.Collections.Generic;
using DG.Tweening;
using Game.Unit;
using UnityEngine;
using UnityEngine.AI;

namespace Game.AI
{
	public class TankDuelist : Bot
	{
		/// <summary>
		/// Each mode is mapped by CheckMoveTarget to a move point, a speed cap and a re-plan
		/// interval; HealthRun is swapped for FastRun there, so it is never kept as the state.
		/// </summary>
		public enum DuelistBehavior
		{
			AggresiveAttack,
			SnipeShooting,
			SemiAttack,
			MoveAndAttack,
			MoveAround,
			Stay,
			MoveFree,
			RandomyRun,
			FastRun,
			HealthRun
		}

		[SerializeField] private float seekDistance = 50f;
		/// <summary>
		/// Shoot fires only within this distance of the last known target position; when out of
		/// range it leaves the delay at or below zero, so it is tried again every frame.
		/// </summary>
		[SerializeField] private float attackDistance = 25f;

		private int[] technologies;
		private Vector3 _movePoint;
		private Vector2 _inputVector;

		/// <summary>
		/// Move uses the smaller of these two: _nearSpeedKoef slows the tank near the move point,
		/// and _normalSpeedKoef is a cap set per behavior.
		/// </summary>
		private float _nearSpeedKoef;
		private float _normalSpeedKoef;

		private bool _stopped;

		/// <summary>
		/// Reset to 1 only when a target is found, so while none is found the search repeats every
		/// frame.
		/// </summary>
		private float _checkAttackTargetTimer;

		/// <summary>
		/// Health changes subtract 20 per unit of change, so a 0.1 drop in either tank's health
		/// brings the next behavior check 2 seconds sooner.
		/// </summary>
		private float _checkBehaviorTimer;

		private float _checkMoveTimer;
		private float _hitTime;
		/// <summary>
		/// Seconds since a target was last held: shooting needs 1 or less, and moves use the last
		/// target position below 5.
		/// </summary>
		private float _lastTargetTime;

		private StaticNavigation navigation;
		private DestroyableObject _currentAttackTarget;

		private Vector3 _lastTargetPosition;
		private DuelistBehavior _behaviorState;
		private float _lastTargetHealth;
		private float _lastMyHealth;

		private float _mainShootDelay;

		private float _brakeInput;
		private float _frameTime;

		private bool _lockedState;
		private bool _lockedShoot;

		private void ReInit()
		{
			_inputVector = Vector2.zero;
			_nearSpeedKoef = 1;
			_normalSpeedKoef = 0.7f;
			_checkAttackTargetTimer = 1;
			_checkBehaviorTimer = 0;
			_lastTargetHealth = 1;
			_currentAttackTarget = null;
			_mainShootDelay = 3;
			_behaviorState = DuelistBehavior.Stay;
			_lastMyHealth = 1;
			_stopped = true;
			_hitTime = 1;
			_lastTargetTime = 5;
			_checkMoveTimer = 1;
			// _stopped stays true for one second, so Move is skipped and _inputVector stays zero
			// until StartAction runs.
			DOVirtual.DelayedCall(1f, StartAction);
		}

		/// <summary>
		/// _checkMoveTimer is not reset here, so the new state's move point applies at the next
		/// scheduled re-plan. A locked shoot clears the target, and firing stops once
		/// _lastTargetTime passes 1.
		/// </summary>
		public void LockMind(DuelistBehavior state, bool lockedShoot)
		{
			_behaviorState = state;
			_lockedShoot = lockedShoot;
			_lockedState = true;
			if (lockedShoot)
			{
				_currentAttackTarget = null;
			}
		}

		/// <summary>
		/// The behavior set by LockMind stays in place until the next expired behavior check
		/// replaces it.
		/// </summary>
		public void UnLockMind()
		{
			_lockedState = false;
			_lockedShoot = false;
		}

		public override void Init(UnitObject unit, MapInfo mapInfo)
		{
			base.Init(unit, mapInfo);
			navigation = mapInfo.Navigation;
			ReInit();
		}

		private void LateUpdate()
		{
			// When the unit is inactive, every timer is frozen, because the deltas below are
			// skipped.
			if (!unit.UnitController.IsActive)
			{
				return;
			}

			_frameTime = Time.deltaTime;
			_hitTime += _frameTime;
			_checkBehaviorTimer -= _frameTime;
			_checkMoveTimer -= _frameTime;
			_mainShootDelay -= _frameTime;

			float distanceToMovePoint = (transform.position - _movePoint).magnitude;
			// Within 20 units of the move point the tank re-plans every frame, the same range
			// where Move starts slowing down.
			if (distanceToMovePoint < 20 && _behaviorState != DuelistBehavior.Stay)
			{
				CheckMoveTarget();
			}

			_checkAttackTargetTimer -= _frameTime;

			if (!_lockedShoot)
			{
				if (_checkAttackTargetTimer < 0)
				{
					// A null result also clears the old target.
					_currentAttackTarget = GetAttackTarget();
					if (_currentAttackTarget != null)
					{
						_checkAttackTargetTimer = 1f;
					}
				}
			}

			if (_currentAttackTarget != null)
			{
				_lastTargetPosition = _currentAttackTarget.Center;
				if (Mathf.Abs(_lastTargetHealth - _currentAttackTarget.HealthAmount) > 0.005f)
				{
					// For example, if the target's health falls from 0.6 to 0.4, the behavior
					// check comes 4 seconds sooner.
					_checkBehaviorTimer -= Mathf.Abs(_lastTargetHealth - _currentAttackTarget.HealthAmount) * 20;
				}

				_lastTargetHealth = _currentAttackTarget.HealthAmount;
				_lastTargetTime = 0;
			}
			else
			{
				_lastTargetTime += _frameTime;
			}

			// Unity's bool conversion of the object treats a destroyed target as null here.
			unit.WeaponController.Target = _currentAttackTarget ? _currentAttackTarget.transform : null;
			if (Mathf.Abs(_lastMyHealth - unit.UnitController.HealthAmount) > 0.005f)
			{
				_checkBehaviorTimer -= Mathf.Abs(_lastMyHealth - unit.UnitController.HealthAmount) * 20;
				// Healing also shortens the behavior timer, but only a drop resets _hitTime.
				if (unit.UnitController.HealthAmount < _lastMyHealth)
					_hitTime = 0;
			}

			_lastMyHealth = unit.UnitController.HealthAmount;

			if (!_lockedState)
			{
				if (_checkBehaviorTimer < 0)
				{
					DuelistBehavior oldBehavior = _behaviorState;
					_behaviorState = CheckBehavior();
					if (oldBehavior != _behaviorState)
					{
						// When the behavior changes, the tank re-plans its move in this same
						// frame.
						_checkMoveTimer = 0;
					}
					if (_behaviorState != DuelistBehavior.Stay)
					{
						_checkBehaviorTimer = 12;
					}
					else
					{
						_checkBehaviorTimer = 2;
					}
				}
			}

			if (_checkMoveTimer <= 0)
			{
				CheckMoveTarget();
			}

			if (!_stopped)
			{
				Move();
			}

			if (_lastTargetTime <= 1)
			{
				if (_mainShootDelay <= 0)
				{
					Shoot();
				}
			}
		}

		protected override Vector3 MoveDirection()
		{
			// Clamps only oversized input, so slowed input from Move keeps its reduced length.
			if (_inputVector.sqrMagnitude > 1.0f)
			{
				_inputVector.Normalize();
			}
			return new Vector3(-_inputVector.y, 0, _inputVector.x);
		}

		private void Move()
		{
			NavMeshPath path = new NavMeshPath();
			// If no path is found, or the path has fewer than two corners, the input is zeroed and
			// the tank halts.
			if (!NavMesh.CalculatePath(transform.position, _movePoint, 1, path) || path.corners.Length < 2)
			{
				_inputVector.x = 0;
				_inputVector.y = 0;
				return;
			}

			float distance;

			distance = (transform.position - _movePoint).magnitude;
			if (distance < 20)
			{
				// For example, at distance 9 the factor is 0.5. At 3 or less it is 0, and from 15
				// to 20 it is above 1, so the cap decides.
				_nearSpeedKoef = (distance - 3) / 12;
				_nearSpeedKoef = _nearSpeedKoef > 0 ? _nearSpeedKoef : 0;
			}
			else
			{
				_nearSpeedKoef = 1;
			}

			// The tank steers toward the first corner after its own position, not straight at the
			// move point.
			Vector3 inputDir = (path.corners[1] - transform.position).normalized * Mathf.Min(_nearSpeedKoef, _normalSpeedKoef);
			_inputVector.x = inputDir.z;
			// The path direction is written into a 2D input rotated from world XZ: world +z
			// becomes input x and world -x becomes input y; MoveDirection turns it back.
			_inputVector.y = -inputDir.x;
		}

		private void Shoot()
		{
			float distance = (transform.position - _lastTargetPosition).magnitude;
			if (distance > attackDistance)
			{
				return;
			}

			unit.WeaponController.Shoot(Weapon.Purpose.Basic, Vector3.zero);
			// With difficulty 1 the delay equals ShotDuration, and with difficulty 0 it is 1.5
			// times ShotDuration.
			_mainShootDelay = unit.GetWeapon(Weapon.Purpose.Basic).ShotDuration * (1.5f - 0.5f * difficulty);
		}

		private void StartAction()
		{
			_stopped = false;
		}

		public DestroyableObject GetAttackTarget()
		{
			List<UnitObject> visibleObjects = VisibilityController.GetPersonalVisible(unit);
			if (visibleObjects.Count > 0)
			{
				float minScore = float.MaxValue;
				// If every visible unit is inactive, index 0 stays chosen, and the check after the
				// loop returns null.
				int minScoreIndex = 0;
				for (int i = 0; i < visibleObjects.Count; i++)
				{
					if (!visibleObjects[i].UnitController.IsActive)
						continue;

					Vector3 toTankVector = visibleObjects[i].UnitController.Center - unit.UnitController.Center;
					Vector3 forwardVector = (unit.WeaponController.GetTargetPosition() - unit.UnitController.Center);

					// The score is distance times the dot product with the aim
					// direction, so the smallest value wins: enemies behind the turret score
					// negative and are preferred, then near ones in front.
					float score = toTankVector.magnitude * Vector3.Dot(toTankVector, forwardVector);
					if (score < minScore)
					{
						minScore = score;
						minScoreIndex = i;
					}
				}
				if (!visibleObjects[minScoreIndex].UnitController.IsActive)
					return null;

				return visibleObjects[minScoreIndex].UnitController;
			}

			return null;
		}

		private float BehaviorCalculate()
		{
			// For example, with own health 0.5, target health 0.8 and a hit 0.5 s ago, the score
			// is 0.5 - 0.8 - 0.1 = -0.4, which leads to FastRun or RandomyRun.
			float retValue = 0;
			//Мое здоровье
			retValue += unit.UnitController.HealthAmount;

			//Здоровье вражины
			if (_currentAttackTarget != null)
			{
				retValue -= _lastTargetHealth;
			}
			else
			{
				retValue -= 0.7f;
			}

			//недавно получил урон
			if (_hitTime < 1)
			{
				retValue -= (1 - _hitTime) / 5;
			}

			return retValue;
		}

		private DuelistBehavior CheckBehavior()
		{
			float behaviorValue = BehaviorCalculate();
			if (behaviorValue < -0.55f || (unit.UnitController.HealthAmount < 0.3f && _lastTargetHealth > 0.3f))
			{
				return DuelistBehavior.HealthRun;
			}

			if (behaviorValue < -0.2)
			{
				if (Random.value > 0.5f)
					return DuelistBehavior.FastRun;
				else
					return DuelistBehavior.RandomyRun;
			}

			if (behaviorValue < 0.3f)
			{
				if (Mathf.Abs(unit.UnitController.HealthAmount - _lastTargetHealth) > 0.15f && Random.value > 0.75f)
				{
					// A lower behaviorValue makes this branch more likely, and a value of zero or
					// below always takes it.
					if (behaviorValue <= 0 || Random.Range(behaviorValue, 0.3f) < Random.Range(0, 0.3f))
					{
						float randomBehaviorValue = Random.value;
						// The split is 38% MoveFree, 7% Stay and 55% MoveAround.
						if (randomBehaviorValue < 0.38f)
							return DuelistBehavior.MoveFree;
						else if (randomBehaviorValue < 0.45f)
							return DuelistBehavior.Stay;
						else
							return DuelistBehavior.MoveAround;
					}
				}
			}

			bool haveCurrentCrosshair = _currentAttackTarget != null;

			if (behaviorValue < 0.7f)
			{
				if (haveCurrentCrosshair && unit.UnitController.HealthAmount > 0.8f)
				{
					float targetDistance = (unit.UnitController.Center - _currentAttackTarget.Center).magnitude;
					if (targetDistance > 30)
					{
						// Sniping becomes more likely with distance: 50% at 80 units and certain
						// beyond 130.
						if (Random.Range(30f, 130f) < targetDistance)
							return DuelistBehavior.SnipeShooting;
					}
				}

				if (Random.value > 0.5f)
					return DuelistBehavior.SemiAttack;
				else
					return DuelistBehavior.MoveAndAttack;
			}
			else
			{
				if (haveCurrentCrosshair)
					return DuelistBehavior.SemiAttack;
				else
					return DuelistBehavior.AggresiveAttack;
			}
		}

		private void CheckMoveTarget()
		{
			switch (_behaviorState)
			{
				case DuelistBehavior.Stay:
					_movePoint = transform.position;
					_checkMoveTimer = 1;
					break;
				case DuelistBehavior.AggresiveAttack:
					_normalSpeedKoef = 1;
					_movePoint = _lastTargetPosition;
					_checkMoveTimer = 1;
					break;
				case DuelistBehavior.SnipeShooting:
					// The sniper moves toward the target only if it was seen in the last 3
					// seconds; otherwise it holds its position.
					_movePoint = _lastTargetTime < 3 ? _lastTargetPosition : transform.position;
					_checkMoveTimer = 1;
					break;
				case DuelistBehavior.HealthRun:
					_normalSpeedKoef = 1;
					// The state is rewritten before the recursive call, so the FastRun case below
					// sets the move point.
					_behaviorState = DuelistBehavior.FastRun;
					CheckMoveTarget();
					return;
				case DuelistBehavior.FastRun:
					_normalSpeedKoef = 1;
					Vector3 fastRunDirection;
					if (_lastTargetTime < 5)
					{
						fastRunDirection = transform.position - _lastTargetPosition;
					}
					else
					{
						// With no recent target, the tank flees away from the navigation center
						// instead.
						fastRunDirection = transform.position - navigation.Center.position;
					}
					_movePoint = navigation.GetFreePoint(transform.position, 20f, 80, fastRunDirection, 0.7f);
					_checkMoveTimer = 10;
					break;
				case DuelistBehavior.RandomyRun:
					_normalSpeedKoef = 1;
					Vector3 randomTarget;
					if (_lastTargetTime < 5)
					{
						randomTarget = transform.position - _lastTargetPosition;
					}
					else
					{
						randomTarget = transform.position - navigation.Center.position;
					}
					// This matches FastRun except for the last GetFreePoint argument, 0.55 instead
					// of 0.7.
					_movePoint = navigation.GetFreePoint(transform.position, 20f, 80, randomTarget, 0.55f);
					_checkMoveTimer = 10;
					break;
				case DuelistBehavior.MoveFree:
					_normalSpeedKoef = 0.75f;
					_movePoint = navigation.GetFreePoint(transform.position, 20f, 80, transform.forward, Random.Range(0.4f, 0.9f));
					_checkMoveTimer = 10;
					break;
				case DuelistBehavior.MoveAround:
					_normalSpeedKoef = 0.75f;
					_movePoint = navigation.GetRound(transform.position, 20f, 200, transform.forward, 0.75f);
					_checkMoveTimer = 10;
					break;
				case DuelistBehavior.MoveAndAttack:
					// Speed cap rises with difficulty, from 0.6 at difficulty 0 to 1 at difficulty
					// 1.
					_normalSpeedKoef = 0.6f + 0.4f * difficulty;
					Vector3 moveAround;
					if (_lastTargetTime < 5)
					{
						// The direction points toward the target, the opposite of the run cases,
						// which subtract the other way.
						moveAround = _lastTargetPosition - transform.position;
					}
					else
					{
						moveAround = navigation.Center.position - transform.position;
					}
					_movePoint = navigation.GetRound(transform.position, 20f, 200, moveAround, 0.65f);
					_checkMoveTimer = 10;
					break;
				case DuelistBehavior.SemiAttack:
					_normalSpeedKoef = 0.6f + 0.4f * difficulty;
					Vector3 semiAttack;
					if (_lastTargetTime < 5)
					{
						semiAttack = _lastTargetPosition - transform.position;
					}
					else
					{
						semiAttack = navigation.Center.position - transform.position;
					}
					_movePoint = navigation.GetFreePoint(transform.position, 20f, 80, semiAttack, 0.4f);
					_checkMoveTimer = 10;
					break;
			}
		}
	}
}
