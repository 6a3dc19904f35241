using UnityEngine;

/// <summary>
/// Holds the counters and difficulty values that every generator and car share.
/// </summary>
public class LevelControl : MonoBehaviour {
	public int CarCreatorIndex;
	public int CarIndex;
	public float speed = 22;
	public float maxGenTime = 2;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// This is set every frame, so the screen never dims while the level runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

	}
}
