/*
 * Hides the ball objects one per call, from the last array element backward to the first.
 */
using UnityEngine;

public class BallHolder : MonoBehaviour {

    public GameObject[] balls;
    int ctr =0;
    public void HideBall()
    {
        ctr++;
        if (balls.Length-ctr >= 0)
        {
            balls[(balls.Length ) - ctr ].SetActive(false);
        }
     
    }
}
