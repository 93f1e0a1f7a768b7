/*
 * Holds serializable wave data. Each wave has a time and entries giving a min–max count, a
 * GameObject and a set of EnemyRespPoint components.
 */
using UnityEngine;

namespace Game.AI
{
    public class EnemyRespController : MonoBehaviour
    {
        [System.Serializable]
        public class SurvivalWave
        {
            public EnemyRespCount[] EnemyResp;
            public float Time;
        }
        [System.Serializable]
        public class EnemyRespCount
        {
            public int MinCount;
            public int MaxCount;
            public GameObject Vehicles;
            public EnemyRespPoint[] RespPoints;
        }
    }
}
