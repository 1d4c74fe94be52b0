using UnityEngine;

public class TitleScreen : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
    void StartGame()
    {
        Application.LoadLevel(1);
    }
    // Update is called once per frame
    void Update () {
        // Quit is checked first because anyKeyDown would also match it.
        if(Input.GetButtonDown("Quit"))
        {
            Application.Quit();
        }
        else if(Input.anyKeyDown || Input.GetMouseButtonDown(0) || Input.GetButton("Jump"))
        {
            // The fade animation is expected to call StartGame, which loads scene 1.
            GetComponent<Animator>().Play("FadeOut");
        }
	}
}
