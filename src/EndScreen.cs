using UnityEngine;

/// <summary>
/// Start is empty; the class does nothing at runtime.
/// </summary>
public class EndScreen : MonoBehaviour
{
    void Start()
    {
    }
}
