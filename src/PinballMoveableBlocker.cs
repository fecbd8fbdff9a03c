/*
 * Counts pinball hits on an obstacle and, once its hit budget runs out, slides it down by sink
 * units; a pinball reset restores the count and slides it back up. Start records the starting
 * position and hit count that the reset and both coroutines use.
 */
using UnityEngine;
using System.Collections;

public class PinballMoveableBlocker : MonoBehaviour
{
    private Vector3 initalPosition;
    private int initalHits;
    public float sink = 2f;
    public int hits = 2;
    private void Awake()
    {
        NUBroadcastMessenger.AddListener("pinballReset", new Callback(PinballResetHandler));
    }
    private void OnDestroy()
    {
        NUBroadcastMessenger.RemoveListener("pinballReset", new Callback(PinballResetHandler));
    }
    private void Start()
    {
        initalPosition = transform.position;
        initalHits = hits;
    }
    private void PinballResetHandler()
    {
        hits = initalHits;
        StartCoroutine(ResetCollider());
    }
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.name == "pinball")
        {
            hits--;
            // Hits keep decreasing below zero, so each further ball contact starts another sink
            // coroutine.
            if(hits <= 0)
            {
                StartCoroutine(SinkCollider());
            }
        }
    }
    private IEnumerator SinkCollider()
    {
        Vector3 restingPosition = initalPosition;
        restingPosition.y -= sink;
        float i = 0.0f;
        while (transform.position.y > restingPosition.y)
        {
            // Rate 10 brings i to 1 in about 0.1 s, so with sink 2 the blocker drops 2 units in
            // roughly a tenth of a second; the assignment after the loop snaps it exactly to the
            // resting height.
            i += 10f * Time.deltaTime;
            transform.position = Vector3.Lerp(initalPosition, restingPosition, i);
            yield return null;
        }
        transform.position = restingPosition;
    }
    private IEnumerator ResetCollider()
    {
        Vector3 restingPosition = initalPosition;
        restingPosition.y -= sink;
        float i = 0.0f;
        // If the blocker is already at its starting height, the loop is skipped; at rate 4 a full
        // rise takes about 0.25 s.
        while (transform.position.y < initalPosition.y)
        {
            i += 4f * Time.deltaTime;
            transform.position = Vector3.Lerp(restingPosition, initalPosition, i);
            yield return null;
        }
        transform.position = initalPosition;
    }
}
