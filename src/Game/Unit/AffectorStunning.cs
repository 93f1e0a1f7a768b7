/*
 * Turns the target inactive for the effect's duration, and turns it active again when the effect
 * finishes or the target dies.
 */
using UnityEngine;

namespace Game.Unit
{
	public class AffectorStunning : Affector
	{
		void Awake()
		{
			OnStart.AddListener(() =>
			{
				Target.IsActive = false;
			});
			OnFinish.AddListener(() =>
			{
				Target.IsActive = true;
			});
		}
	}
}
