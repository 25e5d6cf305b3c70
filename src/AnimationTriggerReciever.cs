/*
 * Relays a FireBall animation event as a LaunchFireBall message to this object and its parents.
 */
using UnityEngine;

public class AnimationTriggerReciever : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void FireBall()
    {
        SendMessageUpwards("LaunchFireBall");
    }
}
