/*
 * Lets objects pass through a capsule collider after a pinball reset and makes it solid again once
 * something leaves it. The collider is cached in Awake, switched to a trigger by the reset
 * broadcast and switched back on trigger exit.
 */
using UnityEngine;

public class PinballBlocker : MonoBehaviour
{
    private CapsuleCollider cc;
    private void Awake()
    {
        NUBroadcastMessenger.AddListener("pinballReset", new Callback(this.PinballResetHandler));
        NUBroadcastMessenger.AddListener("pinballFired", new Callback(PinballFiredHandler));
        this.cc = this.gameObject.GetComponent<CapsuleCollider>();
    }
    private void OnDestroy()
    {
        NUBroadcastMessenger.RemoveListener("pinballReset", new Callback(this.PinballResetHandler));
        NUBroadcastMessenger.RemoveListener("pinballFired", new Callback(PinballFiredHandler));
    }
    private void PinballResetHandler()
    {
        this.cc.isTrigger = true;
    }
    private void PinballFiredHandler()
    {
    }
    private void Start()
    {
      
    }
    private void Update()
    {

    }
    private void OnTriggerEnter(Collider c)
    {
    }
    private void OnTriggerExit(Collider c)
    {
        // Any collider leaving, not only the ball, closes the blocker until the next reset.
        this.cc.isTrigger = false;
    }
}
