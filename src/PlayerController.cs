/*
 * Moves the player through a chain of road segments. Each frame the camera eases toward a point 10
 * units above the player. While Started and under player control, PlayerControl turns joystick or
 * tilt input into velocity, animation and facing. Touching a "Finish" trigger scores a point and
 * takes control away, so the player rides straight up; touching "Start" gives control back and
 * spawns the next road above the last one. Hitting a car marks it culprit and calls Die, which
 * saves the record, shows the game-over panel, and makes Update fade the music into the death
 * sound.
 */
using UnityEngine;
using System;

public class PlayerController : MonoBehaviour
{

    public GameObject AcText;
   
    /// <summary>
    /// Scales the input-driven velocity, and is also the fixed upward speed used while control is
    /// off.
    /// </summary>
    const float Speed = 13.5f;
    float _newSpeed;

    /// <summary>
    /// Starting at 1, the first road spawned is named "Road_1", and its placement looks up an
    /// object named "Road_0" for the previous height.
    /// </summary>
    int _roadIndex = 1;
	GameObject _newRoad;

    bool _needTranslateCamera;
    GameObject _camera;
    Vector3 _newCameraPos;
    /// <summary>
    /// False from a Finish until the next Start, and for good once Die has run.
    /// </summary>
    bool _myControl = true;
	
    bool _death;
    int _score;
    public bool Started;
    float _newRoadYPos = 35;
	public GameObject[] Road;
    int _newIndexRoad;
    /// <summary>
    /// Sets how fast the camera closes on its target each frame.
    /// </summary>
    public int multiply;

    /// <summary>
    /// Read from PlayerPrefs: 2 uses tilt, and any other value uses the joystick.
    /// </summary>
    public int controlIndex;
    public GameObject Joystick;

    // Use this for initialization
    void Start ()
    {
        _camera = GameObject.FindWithTag("MainCamera");
        int record = PlayerPrefs.GetInt ("Record");
		
        GameObject.Find("Best").GetComponent<UnityEngine.UI.Text>().text = "Record: " + record.ToString();

        // The joystick stays off until PlayerControl first runs in a joystick mode.
        Joystick.GetComponent<CNJoystick>().EnableJoystic(false);

        controlIndex = PlayerPrefs.GetInt("ControlIndex");
    }
    bool needResizeCamera;

    // Update is called once per frame
    void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("MainMenu");
        }

        if (_death)
        {
            GameObject death = GameObject.Find("DeathSound");
            // Once dead, the music drops 0.005 per frame while the death sound is at least 0.1,
            // and the death sound rises 0.002 per frame until it passes 0.2. Going from 0.1 to 0.2
            // takes about 50 frames.
            if(death.GetComponent<AudioSource>().volume >= 0.1f)
            {
                _camera.GetComponent<AudioSource>().volume -= 0.005f;
            }
            if(death.GetComponent<AudioSource>().volume <= 0.2f)
            {
                death.GetComponent<AudioSource>().volume += 0.002f;
            }
        }

        // Only the y value follows the player, so the camera keeps its own x and z.
        Vector3 translateCam = new Vector3(_camera.transform.position.x, transform.position.y + 10, _camera.transform.position.z);

        // Slerp with t set to deltaTime*multiply covers that fraction of the remaining distance
        // each frame, and jumps straight to the target once t reaches 1.
        _camera.transform.position = Vector3.Slerp(_camera.transform.position, translateCam, Time.deltaTime * multiply);

        if (Started && _myControl)
        {

            PlayerControl();
        }

        // Between Finish and Start the player is carried straight up and turned to face 0 degrees,
        // ignoring input.
        if (!_myControl && _death  == false)
        { 
         rigidbody2D.velocity = new Vector3(0, Speed);
         Quaternion targetRotation = Quaternion.Euler(0, 0, 0);
         transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 1000);
        }

        if (_needTranslateCamera)
        {
            TransformCamera(_newCameraPos);
        }

    }

    void TransformCamera(Vector3 newPos)
    {
    }

    void PlayerControl()
    {
        _newSpeed = Speed; 
        // Для Android и др.
        Vector3 dir = Vector3.zero;
        // the axes are based on looking down at the phone as a mounted compass
        dir.x = Input.acceleration.y;//x
        dir.z = -Input.acceleration.x;//z
        // clamp acceleration vector to unit sphere
        if (dir.sqrMagnitude > 1)
            dir.Normalize();
		
        float moveHorizontal = 0;
        float moveVertical = 0;

        switch (controlIndex)
        {
            case 2:
                Joystick.SetActive(false);
                // The 5 adds forward bias, and backward tilt counts double. For acceleration.y =
                // -0.3: x = 2, times 1.5 gives 3, so moveVertical is 0.3. For -0.8: x = -3, times
                // 2 gives -6, so moveVertical is -0.6.
                var x = dir.x * 10 + 5;
                var y = dir.z * -1 * 10;

                if (x < 0)
                {
                    x *= 2;
                }
                if (x > 0)
                {
                    x *= 1.5f;
                }
                // Rounding with Convert.ToInt32 before dividing by 10 snaps both axes to steps of
                // 0.1. For example, acceleration.x = 0.44 gives y = 4.4, which rounds to 4, so
                // moveHorizontal is 0.4.
                moveHorizontal = Convert.ToInt32(y) / 10f;
                moveVertical = Convert.ToInt32(x) / 10f;
                break;
            case 1:
                Joystick.GetComponent<CNJoystick>().EnableJoystic(true);
                // The 1.2 factor means full joystick deflection gives 1.2 × 13.5 = 16.2 units per
                // second on that axis.
                moveHorizontal = (GameObject.Find("CNJoystick").GetComponent<CNJoystick>().GetAxX()) * 1.2f;
                moveVertical = GameObject.Find("CNJoystick").GetComponent<CNJoystick>().GetAxY() * 1.2f;
                break;
            default:
                Joystick.GetComponent<CNJoystick>().EnableJoystic(true);
                moveHorizontal = (GameObject.Find("CNJoystick").GetComponent<CNJoystick>().GetAxX()) * 1.2f;
                moveVertical = GameObject.Find("CNJoystick").GetComponent<CNJoystick>().GetAxY() * 1.2f;
                break;
        }

		rigidbody2D.velocity = new Vector3 (moveHorizontal * _newSpeed, 
		                                    moveVertical * _newSpeed);
		
		
		if (Math.Abs(rigidbody2D.velocity.x) > 0 ||
            Math.Abs(rigidbody2D.velocity.y) > 0 )
		{
			// The Animator "speed" parameter is 1 while there is any velocity and 0 when standing
			// still.
			gameObject.GetComponent<Animator>().SetInteger("speed", 1);
		}
		else
		{
			gameObject.GetComponent<Animator>().SetInteger("speed", 0);
		}
		
		// Facing is chosen in order. Horizontal input beyond ±0.2 wins: right turns to 270 degrees
		// and left to 90. Otherwise the sign of the vertical input picks 0 or 180 degrees. Small
		// horizontal input with zero vertical leaves the rotation unchanged.
		if(moveHorizontal >0 
		   && moveHorizontal > 0.2f )
		{
			Quaternion targetRotation  = Quaternion.Euler(0, 0, 270);
			// deltaTime × 1000 is almost always at least 1, and Quaternion.Slerp clamps t to 1, so
			// the turn is effectively instant.
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime  * 1000);
		}
		else if(moveHorizontal < 0 
		        && moveHorizontal < -0.2f )
        {

			Quaternion targetRotation  = Quaternion.Euler(0, 0, 90);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime  * 1000);
		}
		else if(moveVertical > 0)
		{
			Quaternion targetRotation  = Quaternion.Euler(0, 0, 0);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 1000);
		}
		else if(moveVertical < 0)
		{
			Quaternion targetRotation  = Quaternion.Euler(0, 0, 180);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime  * 1000);
		}
		
		

    }
    void Die()
    {
		gameObject.GetComponent<Animator>().SetBool("death", true);
        int record = PlayerPrefs.GetInt("Record");
        if (_score > record)
        {
            // The Score text is written from _score in OnTriggerEnter2D, so parsing it saves the
            // same number that was just compared.
            PlayerPrefs.SetInt("Record", Convert.ToInt32(GameObject.Find("Score").GetComponent<UnityEngine.UI.Text>().text));

        }
        _myControl = false;
        _death = true;
        // Making the collider a trigger stops further physical collisions with cars after death.
        GetComponent<PolygonCollider2D>().isTrigger = true;
        CanvasGroup modalCanvasGroup = GameObject.FindGameObjectWithTag("GameoverUI").GetComponent<CanvasGroup>();

        modalCanvasGroup.alpha = 1;
        modalCanvasGroup.blocksRaycasts = true;
        rigidbody2D.velocity = Vector3.zero;
    }
	void OnCollisionEnter2D(Collision2D col){
		if (col.gameObject.tag == "Cars") {
			// The culprit flag makes the car that was hit stop its generator and brake to a stop.
			col.gameObject.GetComponent<CarController>().culprit = true;
			Die();
		}

	}

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.name == "Finish")
        {
			_newCameraPos = new Vector3(_newRoad.transform.position.x, _newRoad.transform.position.y);
			_needTranslateCamera = true;
            _myControl = false;
            needResizeCamera = true;
			Destroy(col.gameObject);
			// The pre-increment shows the new score. For example, it displays 1 after the first
			// Finish.
			GameObject.Find("Score").GetComponent<UnityEngine.UI.Text>().text = Convert.ToString(_score += 1);
			int record = PlayerPrefs.GetInt("Record");
			// Only the label changes here; the new record is saved to PlayerPrefs in Die.
			if(_score > record)
			{
				GameObject.Find("Best").GetComponent<UnityEngine.UI.Text>().text = "Record: " + _score.ToString();			
			}
        }

        if (col.gameObject.name == "Start")
        {
			_myControl = true;
			rigidbody2D.velocity = new Vector2(0,0);
			// Destroy takes effect at the end of the frame, so the trigger's parent can still be
			// read below.
			Destroy(col.gameObject);
            // Получить координаты предыдущей Дороги
            float xPos = col.gameObject.transform.parent.gameObject.transform.position.x;
            float yPos = col.gameObject.transform.parent.gameObject.transform.position.y;
            // Создать новую дорогу
            // Получить индекс дороги //Путь=Начало+Дорога+Финиш
            switch (_roadIndex)
            {
                case 1:
                    _newIndexRoad = 0;
                    break;
                case 2:
                case 3:
                    _newIndexRoad = 2;
                    break;
                default:
                    _newIndexRoad = 1;
                    break;
            }
            // The new road is created on top of the previous road, then pushed upward.
            _newRoad = Instantiate (Road [_newIndexRoad], new Vector3 (xPos, yPos), Quaternion.identity) as GameObject;
			if(_newRoad != null)
			{
				_newRoad.name = "Road_" + _roadIndex;

				// The offset is half the sum of the two roads' heights plus a gap of 30. Two roads
				// 40 tall each end up 40 + 30 = 70 units apart.
				float height = _newRoad.collider2D.bounds.size.y + GameObject.Find("Road_" + (_roadIndex-1)).collider2D.bounds.size.y;
			    height *= 0.5f;
				print(height);
				_newRoad.transform.position = new Vector3(
					_newRoad.transform.position.x,
					_newRoad.transform.position.y + height + 30);

			}
			// The increment keeps the next road's name and its lookup of "Road_" + (_roadIndex-1)
			// pointing at the road just made.
			_roadIndex++;
        }
    }
}
