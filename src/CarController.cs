/*
 * Moves a car sideways at a random speed based on the level's speed, and makes it match the speed
 * of cars it touches. Each car takes a sequence number from LevelControl.CarIndex at Start. A car
 * flagged culprit (PlayerController sets this when the player hits it) stops spawning at the
 * generator whose tCCIndex equals its CreatorIndex, then slows to a halt.
 */
using UnityEngine;

public class CarController : MonoBehaviour {
	public int direction = 1;
	public int CreatorIndex;
	public float speed;
	private bool removeGen;
	public bool culprit;
	public float MaxSpeed;
	public int tCarIndex;

	// Use this for initialization
	void Start () {
		tCarIndex = GameObject.Find("LevelController").GetComponent<LevelControl>().CarIndex++;
		MaxSpeed = GameObject.Find ("LevelController").GetComponent<LevelControl>().speed;
		// The speed falls between 80% and 100% of the level speed. For example, a MaxSpeed of 22
		// gives a value from 17.6 to 22.
		speed = Random.Range (MaxSpeed*0.8f, MaxSpeed);
	}
	
	// Update is called once per frame
	void Update () {
		// Velocity is set again every frame, so any speed change made in the collision callbacks
		// takes effect on the next Update.
		rigidbody2D.velocity = new Vector3 (speed*direction, 0);

		if (culprit) {
			if (removeGen == false) {
				GameObject[] generators = GameObject.FindGameObjectsWithTag ("Generator");
				foreach (GameObject generator in generators) {
					if (generator.GetComponent<CarCreator>().tCCIndex == CreatorIndex) {
						generator.GetComponent<CarCreator>().needGen = false;
					}
				}
		
			}

			if (speed > 0) {
				// Losing 0.5 per frame, a car moving at 20 needs 40 frames to stop.
				rigidbody2D.velocity = new Vector3 ((speed -= 0.5f)*direction, 0);
			
			} else if (speed <= 0) {
				speed = 0;
			}
		}
	}
	void OnCollisionEnter2D(Collision2D col){
		if (col.gameObject.name == "CarDestroyer") {
			Destroy (gameObject);
		}
		if (col.gameObject.tag == "Cars") {
			speed = col.gameObject.GetComponent<CarController>().speed;
		}

	}
	void OnTriggerStay2D(Collider2D col){
		// Only the car with the higher tCarIndex takes the other's speed, so two overlapping cars
		// never copy each other in turn.
		if (col.gameObject.tag == "Cars" && tCarIndex > col.gameObject.GetComponent<CarController>().tCarIndex) {
			speed = col.GetComponent<CarController>().speed;
		}
	}
}
