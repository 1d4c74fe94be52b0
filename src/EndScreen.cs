using UnityEngine;

/// <summary>
/// Start and constructor are empty; the class does nothing at runtime.
/// </summary>
public class EndScreen : MonoBehaviour
{
    public EndScreen()
    {
    }
    void Start()
    {
    }
}
