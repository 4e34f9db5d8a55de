/*
 * Restarts or halts a named animation state on this object's Animator, turning the Animator back
 * on when StopAnimation has switched it off.
 */
using UnityEngine;

public class CalendarTaxRevenueIconHandler : MonoBehaviour {
	
    static readonly string AnimationName = "calendarTaxRevenue@Show";
	
    // What to do for animation
    Animator animator;
    int animationHash;

    void Awake()
    {
        animator = GetComponent<Animator>();
        animationHash = Animator.StringToHash(AnimationName);
    }

    public void PlayAnimation()
    {
        if (!animator.enabled)
        {
            animator.enabled = true;
        }

        // Layer 0 at fixed time 0 restarts the state from its start, even if it is already
        // playing.
        animator.PlayInFixedTime(animationHash, 0, 0.0f);
    }

    public void StopAnimation()
    {
        animator.enabled = false;
    }
}
