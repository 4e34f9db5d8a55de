/*
 * Once started, eases this object toward a target transform and destroys it on arrival, firing a
 * coin effect 70 percent of the time. SetTargetPoint must run before NotifyMove, since every frame
 * reads the target.
 */
using UnityEngine;
public class GoldMotionHandler : BaseView 
{
    Transform targetPoint;
    bool moveFlag = false;
    float speedX = 5f;
    float speedY = 3f;
    readonly int showCoinEffectRate = 70;

    void Update() 
    {
        if(moveFlag == false) return;
        Moving();
    }

    void Moving()
    {
        // Each frame closes a deltaTime-scaled fraction of the remaining gap, so motion slows near
        // the target; x closes faster than y, curving the path.
        transform.position = new Vector3(Mathf.Lerp(transform.position.x, targetPoint.position.x, Time.deltaTime * speedX),
                                        Mathf.Lerp(transform.position.y, targetPoint.position.y, Time.deltaTime * speedY), targetPoint.position.z);
        // Vector2 distance ignores z.
        if(Vector2.Distance(transform.position, targetPoint.position) < 0.3f)
        {
            int rate = Random.Range(0, 100);
            // The integer range excludes 100, so 0–69 pass: 70 of 100.
            if(rate < showCoinEffectRate)
            {
                FireworksEffectController.Instance.OpenCoinEffect();
            }
            
            moveFlag = false;
            DestroyGold();
        }
    }

    public void NotifyMove()
    {
        moveFlag = true;
    }

    void DestroyGold()
    {
        Destroy(this.gameObject);
    }

    public void SetTargetPoint(Transform _targetPoint)
    {
        targetPoint = _targetPoint;
    }
}
