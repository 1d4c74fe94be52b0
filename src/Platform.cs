/*
 * Platform that starts pushed back along its local down axis and eases into its placed position.
 * After FlyOut it accelerates away along the same axis instead. With Kill set, any Player entering
 * its trigger dies.
 */
using UnityEngine;

public partial class Platform : MonoBehaviour {
    public float Distance, TimeScale;
    public bool Kill;
    Vector3 target, delta;
    Animator animator;
    bool flyOut;
    public Platform()
    {
        Distance = 3;
        TimeScale = 1.7f;
    }

    // Use this for initialization
    void Start () {
        target = transform.position;
        // Placement varies distance and speed by x, e.g. x 0 gives sin 0 and keeps Distance 3 and
        // TimeScale 1.7, while |sin| of 1 gives 22 and 5.0.
        Distance += Mathf.Abs(Mathf.Sin(transform.position.x / 5f)) * 19;
        TimeScale += Mathf.Abs(Mathf.Sin(transform.position.x / 5f)) * 3.3f;
        // Rotating up by the platform's rotation makes the offset follow its tilt.
        transform.position = transform.position - transform.rotation * Vector3.up * Distance;
        animator = GetComponent<Animator>();
        if(animator != null)
        {
            animator.speed = Random.Range(1f, 1.3f);
        }
    }
    
    // Update is called once per frame
    void Update () {
        if(!flyOut)
        {
            // Closes a fixed fraction of the remaining gap each frame, so it slows as it arrives.
            transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * TimeScale);
        }
        else
        {
            // Grows 10% per frame, so the exit speeds up.
            delta *= 1.1f;
            transform.position += delta;
        }
    }

    public void FlyOut()
    {
        // Starts at 1% of Distance along local down, e.g. 0.03 units for Distance 3.
        delta = transform.rotation * Vector3.up * -Distance * 0.01f;
        flyOut = true;
    }
    
    void OnTriggerEnter2D(Collider2D other)
    {
        if(!Kill)
        {
            return;
        }
        var player = other.GetComponent<Player>();
        {
            if(player != null)
            {
                player.Kill();
            }
        }
    }
}
