/*
 * Bullet that, whenever the base Hit reports success, spawns its affector prefab under the struck
 * target and initialises it with the bullet's level, weapon and sender.
 */
using UnityEngine;
using Game.Unit;

namespace Game
{
    public class BulletWithAffector : BulletBase
    {
        [SerializeField] private Affector affectorPrefab;
        protected override bool Hit(DestroyableObject target, Vector3 point)
        {
            bool res = base.Hit(target, point);

            if(res)
            {
                Instantiate(affectorPrefab, target.transform).Init(target, level, weapon, sender);
            }

            return res;
        }   
    }
}
