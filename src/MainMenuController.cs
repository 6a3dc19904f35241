/*
 * Runs the main menu. It shows the saved best score, restores the saved control mode, quits on
 * Escape, and loads the "Standart" scene from StartGame. Control mode 1 is the joystick and 2 is
 * the gyroscope. Start sets _onStart around its own call to ChangeControlType, so only that first
 * call moves the toggles. Calls made at other times only save the chosen index to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour {
    private bool _onStart;
	private int _savedControlIndex;
	// Use this for initialization
	void Start () {
		int record = PlayerPrefs.GetInt ("Record");
        _savedControlIndex = PlayerPrefs.GetInt("ControlIndex");

        // PlayerPrefs.GetInt returns 0 for a key that was never saved, so a first launch defaults
        // to the joystick.
        if (_savedControlIndex == 0)
        {
            PlayerPrefs.SetInt("ControlIndex", 1);
            _savedControlIndex = PlayerPrefs.GetInt("ControlIndex");
        }

        _onStart = true;
        ChangeControlType(_savedControlIndex);
        _onStart = false;

        GameObject.Find("RecordText").GetComponent<Text>().text = "Best Record: " + record;
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
			print("СLOSE");
		}

	}

    public void ChangeControlType(int indexControl)
    {
        // Any index other than 1 or 2 falls through, and nothing is saved.
        switch (indexControl)
        {
            case 1:
                if (_onStart)
                {                   
                    // Both toggles are set so that exactly one appears selected on opening.
                    GameObject.Find("Joystick").GetComponent<Toggle>().isOn = true;
                    GameObject.Find("Gyroscope").GetComponent<Toggle>().isOn = false;
                }
                PlayerPrefs.SetInt("ControlIndex", 1);
                break;
            case 2:
                if(_onStart)
                {
                    GameObject.Find("Gyroscope").GetComponent<Toggle>().isOn = true;
                    GameObject.Find("Joystick").GetComponent<Toggle>().isOn = false;
                }
                PlayerPrefs.SetInt("ControlIndex", 2);
                break;
        }
    }

    public void StartGame()
	{
		Application.LoadLevel ("Standart");
	}
}
