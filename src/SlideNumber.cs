/*
 * Animates a popup for duration seconds after each enable, rising 60 units per second and growing
 * its scale by 2 per second, then deactivating itself.
 */
using UnityEngine;

public class SlideNumber : MonoBehaviour {

    public float duration = .5f;

    float startTime;
    float speed = 60f;
    void OnEnable()
    {
        startTime = Time.time;
        // Resetting the scale lets a reused popup start at 1 again; with 0.5 seconds it ends near
        // scale 2, about 30 units higher.
        transform.localScale = Vector3.one;
    }

    void Update()
    {
        if (startTime + duration > Time.time)
        {
            Vector3 pos = transform.position;
            pos.y += speed * Time.deltaTime;
            transform.position = pos;


            Vector3 scale = transform.localScale;
            scale += new Vector3(2,2,2) * Time.deltaTime ;
            transform.localScale = scale;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
