/*
 * Static front for pooled explosions, with one pool per ExplosionType. Init finds the scene's
 * ExplosionController, or instantiates the one loaded from Resources, and builds the four pools
 * from the Explosion children of the serialized parents. This setup runs only once per instance,
 * but every Init call ends by hiding all pooled explosions. Show hands a position or a Transform
 * to the pool's nextInactive entry and does nothing while no instance exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ExplosionController : MonoBehaviour
{
    public enum ExplosionType
    {
        None = 0,
        Bullet = 1,
        Tank = 2,
        LandMine = 3,
        PickHeal = 4
    }


    [SerializeField] Transform bulletExplParent;
    [SerializeField] Transform tankExplParent;
    [SerializeField] Transform mineExplParent;
    [SerializeField] Transform pickHealParent;

    static Dictionary <ExplosionType, ListIteratorBehaivor<Explosion>> items;

    static ExplosionController instance = null;


    public static void Init ()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<ExplosionController> ();

            if (instance == null)
            {
                instance = Instantiate (Resources.Load <ExplosionController> ("ExplosionController"));
            }

            // Each parent goes through GenerateObjects with its own count (25 for bullets, 10 for
            // the others) before its Explosion children are collected.
            Default.Utils.Utils.GenerateObjects (instance.bulletExplParent, 25);
            Default.Utils.Utils.GenerateObjects (instance.tankExplParent, 10);
            Default.Utils.Utils.GenerateObjects (instance.mineExplParent, 10);
            Default.Utils.Utils.GenerateObjects(instance.pickHealParent, 10);

            Dictionary <ExplosionType, ListIteratorBehaivor<Explosion>> _items = new Dictionary <ExplosionType, ListIteratorBehaivor<Explosion>> ();
            // Passing true includes inactive children, which matters because hidden pool entries
            // are inactive.
            _items.Add (ExplosionType.Bullet, new ListIteratorBehaivor<Explosion> (instance.bulletExplParent.transform.GetComponentsInChildren<Explosion> (true).ToList ()));
            _items.Add (ExplosionType.Tank, new ListIteratorBehaivor<Explosion> (instance.tankExplParent.transform.GetComponentsInChildren<Explosion> (true).ToList ()));
            _items.Add (ExplosionType.LandMine, new ListIteratorBehaivor<Explosion> (instance.mineExplParent.transform.GetComponentsInChildren<Explosion> (true).ToList ()));
            _items.Add (ExplosionType.PickHeal, new ListIteratorBehaivor<Explosion> (instance.pickHealParent.transform.GetComponentsInChildren <Explosion> (true).ToList ()));
            // The static dictionary is assigned only after all four pools are built.
            items = _items;
        }

        Hide ();
    }

    public static void Hide ()
    {
        foreach (ListIteratorBehaivor <Explosion> item in items.Values)
        {
            foreach (Explosion expl in item.list)
            {
                expl.Hide ();
            }
        }
    }

    public static void Show (ExplosionType type, Vector3 position)
    {
        if (instance == null || type == ExplosionType.None)
        {
            return;
        }

        items [type].nextInactive.Show (position);
    }

    public static void Show (ExplosionType type, Transform target, bool follow = false)
    {
        if (instance == null || type == ExplosionType.None)
        {
            return;
        }

        // follow defaults to false, so the explosion stays where the target was at the moment of
        // the call.
        items [type].nextInactive.Show (target, follow);
    }

    void OnDestroy ()
    {
        // Clearing the instance makes Show a no-op and lets the next Init rebuild the pools.
        instance = null;
    }
}
