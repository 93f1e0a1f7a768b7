/*
 * Pooled effect that Show places, sounds, activates and hides again after hideDelay. The Transform
 * overload can also keep it on a target every physics step until its next Show.
 */
using UnityEngine;
using DG.Tweening;
using Dordevel;

public class Explosion : MonoBehaviour
{
    [SerializeField] AudioClip[] sounds;
    [SerializeField] float hideDelay = 2f;

    Transform followTarget = null;

    public virtual void Show (Vector3 position)
    {
        transform.position = position;
        followTarget = null;

        SoundManager.Play(sounds, position, false);

        gameObject.SetActive (true);
        DOVirtual.DelayedCall(hideDelay, Hide, true);
    }

    public virtual void Show (Transform target, bool follow)
    {
        Show(target.position);

        if(follow)
        {
            followTarget = target;
        }
    }

    public virtual void Hide ()
    {
        // Unity's null check skips the deactivation if the object was destroyed before the delayed
        // call ran.
        if(this != null) gameObject.SetActive (false);
    }

    void FixedUpdate()
    {
        if(followTarget != null)
        {
            transform.position = followTarget.position;
        }
    }
}
