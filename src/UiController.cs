/*
 * Handles the in-game buttons. RestartButton reloads the "Standart" scene. StartGame hides the
 * "TtoStar" panel and sets the player's Started flag, so PlayerController begins reading input.
 */
using UnityEngine;

public class UiController : MonoBehaviour {
    public bool showed;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void RestartButton()
	{
		Application.LoadLevel("Standart");
	}

    public void StartGame()
    {
        GameObject.Find("TtoStar").GetComponent<CanvasGroup>().alpha = 0;
        // Clearing blocksRaycasts, as well as alpha, stops the hidden panel from catching touches.
        GameObject.Find("TtoStar").GetComponent<CanvasGroup>().blocksRaycasts = false;
        GameObject.Find("Player").GetComponent<PlayerController>().Started = true;
    }
}
