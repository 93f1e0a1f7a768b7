/*
 * Periodically spawns crystal pickups from a reusable pool and animates each one to a random point
 * on the navmesh around a position. Init must be called first: it creates the tracking
 * collections, hides every pooled crystal, hooks their collect events and schedules the first
 * spawn firstCrystalDelay seconds after synchronized time. Update then spawns one crystal every
 * crystalInterval seconds until Stop is called. Picking a crystal kills its tween, drops it from
 * the active list, hides it and passes the collecting unit to the callback given to Init.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using Default.Utils;

namespace Game {
    public class CrystalSpawner : MonoBehaviour {
        [SerializeField]
        private List<CollectableObject> crystal;
        [SerializeField]
		private float firstCrystalDelay = 20f;
        [SerializeField]
        private float crystalInterval = 10f;
        [SerializeField]
        private float range = 4f;

        private List<CollectableObject> activeCrystals;
        private Dictionary<CollectableObject, Sequence> crystalAnimations;

        private DateTime nextCrystal;
        private Action<Unit.UnitObject> onCrystalPick;
        /// <summary>
        /// Starts true so that Update does nothing until Init runs.
        /// </summary>
        private bool stop = true;

        public List<CollectableObject> Crystals { get { return activeCrystals; } }

        public void Init(Action<Unit.UnitObject> onCrystalPick) {
            this.onCrystalPick = onCrystalPick;
            crystalAnimations = new Dictionary<CollectableObject, Sequence>();
            activeCrystals = new List<CollectableObject>();

            nextCrystal = SynchronizedTime.Time.AddSeconds(firstCrystalDelay);
            stop = false;

            for (int i = 0; i < crystal.Count; i++) {
                crystal[i].Hide();
                crystal[i].OnCollect.AddListener(CrystalPick);
            }
        }

        private void CrystalPick(CollectableObject obj, Unit.UnitObject unit) {
            if (crystalAnimations.ContainsKey(obj)) {
                crystalAnimations[obj].Kill();
                crystalAnimations.Remove(obj);
            }

            if (activeCrystals.Contains(obj)) {
                activeCrystals.Remove(obj);
            }

            obj.Hide();

            if (onCrystalPick != null) {
                onCrystalPick(unit);
            }
        }

        public void SpawnCrystal(Vector3 position, float range) {
            Vector3 point;
            NavMeshHit hit;

            // Picks a random point on a circle of radius range around position, and retries while
            // the sphere check hits or no navmesh point lies within 1 unit.
            do {
                point = position + Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0) * Vector3.forward * range;
            } while (Physics.CheckSphere(point + Vector3.up * 0.7f, 1f, 0) ||
                     !NavMesh.SamplePosition(point, out hit, 1f, NavMesh.AllAreas));

            CollectableObject obj = null;

            // Reuses the first inactive crystal in the pool. Only when every crystal is active is
            // a new one taken from GetElementOrClone at index Count and hooked to CrystalPick.
            for (int i = 0; i < crystal.Count; i++) {
                if (!crystal[i].isActiveAndEnabled) {
                    obj = crystal[i];
                    break;
                }
            }

            if (obj == null) {
                obj = crystal.GetElementOrClone(crystal.Count);
                obj.OnCollect.AddListener(CrystalPick);
            }

            // The crystal appears at the spawn origin, then tweens over one second to the chosen
            // point while turning to a random yaw.
            obj.transform.position = position;
            obj.transform.eulerAngles = new Vector3(0, UnityEngine.Random.Range(0, 360), 0);
            obj.Show();

            Sequence seq = DOTween.Sequence();
            seq.Append(obj.transform.DOMove(point, 1f));
            seq.Join(obj.transform.DORotate(new Vector3(0, UnityEngine.Random.Range(0, 360), 0), 1f));

            // Any earlier tween on a reused crystal is killed, so two sequences never move the
            // same transform.
            if (crystalAnimations.ContainsKey(obj)) {
                crystalAnimations[obj].Kill();
                crystalAnimations[obj] = seq;
            } else {
                crystalAnimations.Add(obj, seq);
            }

            if (!activeCrystals.Contains(obj)) {
                activeCrystals.Add(obj);
            }
        }

        private void SpawnCrystal() {
            SpawnCrystal(transform.position, range);
        }

        public void SpawnCrystal(Vector3 position) {
            SpawnCrystal(position, range);
        }

        private void CheckSpawnTimer() {
            // Example: with crystalInterval 10, a spawn at time T sets the next spawn for T+10.
            // The check fires once the difference reaches zero or below.
            if ((nextCrystal - SynchronizedTime.Time).TotalSeconds <= 0) {
                SpawnCrystal();
                nextCrystal = SynchronizedTime.Time.AddSeconds(crystalInterval);
            }
        }

        private void Update() {
            if (stop) {
                return;
            }

            CheckSpawnTimer();
        }

        public void Stop() {
            stop = true;
        }
    }
}
