/*
 * Plain record pairing an emotion id with a strength value.
 */
using UnityEngine;

public class MPBEmotionQueueItem {
	public string emotionId;
	public float strength;
}
