/*
 * Destroys its GameObject DestroyIn seconds after Start; AnimDestroy destroys it at once.
 */
using UnityEngine;

public partial class Kill : MonoBehaviour
{
    public float DestroyIn;
    public Kill()
    {
        DestroyIn = 1f;
    }
    
    void Start()
    {
        // Zero or negative leaves the object until AnimDestroy runs.
        if (DestroyIn > 0f)
        {
            Destroy(gameObject, DestroyIn);
        }
        
    }
    
    void Update()
    {

    }
    
    void AnimDestroy()
    {
        Destroy(gameObject);
    }
}
