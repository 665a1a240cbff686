/*
 * Moves this object back and forth along x, and deactivates every non-Player object that enters
 * its trigger, playing a particle burst at that spot. Start sets two targets half of moveDist to
 * either side of the start position; for example, start x 0 and moveDist 5 give 2.5 and -2.5.
 */
using UnityEngine;

public class scr_wall : MonoBehaviour
{
    public float radius = 30;
    public float speed = 2.5f;
    public float moveDist = 5;
    public float stärke = 1;

    Transform tr;
    Vector3 v30;
    Vector3 v31;
    bool bl_hin;
    public ParticleSystem ps;
    void Start()
    {
        tr = transform;
        v30 = tr.position;
        v31 = v30;

        v31.x -= moveDist / 2;
        v30.x += moveDist / 2;
    }

    // Update is called once per frame
    void Update()
    {
        // Lerp by speed * deltaTime eases toward the target without reaching it, so direction
        // flips once the object is within 0.25 of it. bl_hin starts false, so the first leg heads
        // to the lower x.
        if (bl_hin)
        {
            tr.position = Vector3.Lerp(tr.position, v30, speed * Time.deltaTime);
            if (tr.position.x >= v30.x - 0.25f)
                bl_hin = false;
        }
        else
        {
            tr.position = Vector3.Lerp(tr.position, v31, speed * Time.deltaTime);
            if (tr.position.x <= v31.x + 0.25f)
                bl_hin = true;
        }

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player")
        {
            other.gameObject.SetActive(false);
            ps.transform.position = other.transform.position;
            ps.Play();
        }
    }
}
