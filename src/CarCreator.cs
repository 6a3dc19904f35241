/*
 * Spawns cars at this object's position on a countdown, picking a random prefab each time. Every
 * creator registers at Start, which makes traffic harder for all later creators: it raises the
 * shared level speed by 1.5 while it is at most 30, and cuts the shared maxGenTime by 0.3 while it
 * is at least 2. Each spawned car is parented to the creator and is given its direction, the
 * creator's index and the level's current speed.
 */
using UnityEngine;

public class CarCreator : MonoBehaviour {
	public GameObject[] carzz;
	public int dir = -1;
	private float maxTime;
	private float timeLeft;
	public bool needGen = true;
	public int tCCIndex;
	private float maxGenTime;
	private GameObject carNew;
	// Use this for initialization
	void Start () {
		// A range of 0 to 0 gives 0, so the first car appears on the first Update.
		maxTime = Random.Range (0f, 0f);

		timeLeft = System.Convert.ToInt32 (maxTime);
		// The pre-increment numbers creators from 1, which keeps them apart from a
		// CarController.CreatorIndex left at its default of 0.
		tCCIndex = ++GameObject.Find ("LevelController").GetComponent<LevelControl> ().CarCreatorIndex;

		if (GameObject.Find ("LevelController").GetComponent<LevelControl> ().speed <= 30) {
			GameObject.Find ("LevelController").GetComponent<LevelControl> ().speed += 1.5f;

		}


		if (GameObject.Find ("LevelController").GetComponent<LevelControl> ().maxGenTime >= 2f) {
			// The first creator cuts a maxGenTime of 2 to 1.7 and keeps 1.7. A later creator finds
			// 1.7, which is below 2, so it keeps 1.7 unchanged.
			maxGenTime = GameObject.Find ("LevelController").GetComponent<LevelControl> ().maxGenTime -= 0.3f;
		} else {
			maxGenTime = GameObject.Find ("LevelController").GetComponent<LevelControl> ().maxGenTime;
		}
		}
	
	// Update is called once per frame
	void Update () {
		if (needGen) {
				timeLeft -= Time.deltaTime;
				// Clamping to exactly 0 is what lets the equality test below catch the moment the
				// countdown runs out.
				if (timeLeft <= 0) {
						timeLeft = 0;
				}

				if (timeLeft == 0) {
						int carIndex = Random.Range (0, carzz.Length);

						carNew = Instantiate (carzz [carIndex], new Vector3 (transform.position.x, transform.position.y), transform.rotation) as GameObject;
						carNew.GetComponent<CarController> ().direction = dir;
						carNew.transform.parent = transform;
						carNew.GetComponent<CarController> ().CreatorIndex = tCCIndex;
						carNew.GetComponent<CarController> ().MaxSpeed = GameObject.Find ("LevelController").GetComponent<LevelControl> ().speed;
						// The next gap is random between half and all of maxGenTime. For 1.7, that
						// is 0.85 to 1.7 seconds.
						maxTime = Random.Range (maxGenTime * 0.5f, maxGenTime);
						timeLeft = maxTime;
				}
		}
	}
}
