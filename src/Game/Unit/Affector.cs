/*
 * Base class for timed effects attached to a unit. Init parents the effect to its target, listens
 * for the target's death and sets the end time from the weapon's affect time for the level. Init
 * must run before Unity calls Start. Start fires OnStart, calls Apply every physics step until the
 * end time, and then fires OnFinish. It then waits for ReadyToDestroy and destroys itself. The
 * target's death cuts this short through Stop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Unit
{
	public abstract class Affector : MonoBehaviour
	{
		[SerializeField] UnityEvent onStart = new UnityEvent();
		[SerializeField] UnityEvent onFinish = new UnityEvent();
		[SerializeField] ParticleSystem particles;

		float endTime;

		public UnityEvent OnStart { get { return onStart; } }
		public UnityEvent OnFinish { get { return onFinish; } }

		protected DestroyableObject Target { get; private set; }
		protected DestroyableObject Sender { get; private set; }
		protected Weapon Weapon { get; private set; }

		protected int Level { get; private set; }


		public void Init(DestroyableObject target, int level, Weapon weapon, DestroyableObject sender)
		{
			Target = target;
            Sender = sender;
			Level = level;
            Weapon = weapon;

			// Passing false keeps the effect's local position, rotation and scale relative to the
			// target.
			if (transform.parent != target.transform)
				transform.SetParent(target.transform, false);
			target.OnDie.AddListener(OnTargetDie);

			endTime = Time.fixedTime + weapon.GetAffectTime(level);
			if (particles)
			{
				// Emission stops on finish so live particles can fade out; ReadyToDestroy then
				// waits for their count to reach zero.
				OnFinish.AddListener(() =>
				{
					foreach (var emitter in particles.GetComponentsInChildren<ParticleSystem>())
					{
						var emission = emitter.emission;
						emission.enabled = false;
					}
				});
			}
		}

		IEnumerator Start()
		{
			var fixedUpdate = new WaitForFixedUpdate();
			OnStart.Invoke();
			while (Time.fixedTime < endTime)
			{
				Apply();
				yield return fixedUpdate;
			}
			OnFinish.Invoke();
			yield return new WaitUntil(() => ReadyToDestroy);
			Destroy(gameObject);
		}

		void Stop()
		{
			// Unlike the normal end, Stop destroys the object at once without waiting for
			// particles.
			StopAllCoroutines();
			OnFinish.Invoke();
			Destroy(gameObject);
		}

		void OnTargetDie(DestroyableObject target, DestroyableObject killer)
		{
			Stop();
		}

		/// <summary>
		/// An effect that ends before its target dies leaves the target's death alone.
		/// </summary>
		void OnDestroy()
		{
			if (Target != null)
				Target.OnDie.RemoveListener(OnTargetDie);
		}

		/// <summary>
		/// Subclasses may override this to delay destruction after OnFinish.
		/// </summary>
		protected virtual bool ReadyToDestroy => particles == null || particles.particleCount == 0;
		protected virtual void Apply() { }
	}
}
