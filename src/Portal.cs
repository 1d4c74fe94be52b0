using UnityEngine;

public class Portal : MonoBehaviour {
    /// <summary>
    /// Empty behaviour; it can serve only as a marker component.
    /// </summary>
    public Portal()
    {
    }
    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {

    }
}
