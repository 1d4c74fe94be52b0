using UnityEngine;

/// <summary>
/// Empty behaviour; it can serve only as a marker component.
/// </summary>
public class Portal : MonoBehaviour {
    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {

    }
}
