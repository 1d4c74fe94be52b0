using UnityEngine;

public class audiolistened : MonoBehaviour {
    /// <summary>
    /// Empty behaviour with no fields or logic.
    /// </summary>
    public audiolistened() {
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
