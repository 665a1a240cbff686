/*
 * Pulls balls toward this trigger's centre. On entry and on each physics step inside, a
 * Ball-tagged body's velocity is replaced by a horizontal push of 15 units toward the centre,
 * which also zeroes its vertical speed.
 */
using UnityEngine;

public class scr_Staubsauger : MonoBehaviour
{
    Transform tr;
    Vector3 v3_dir;
    // Start is called before the first frame update
    void Start()
    {
        tr = transform;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Ball")
        {
            v3_dir = tr.position - other.transform.position;
            v3_dir.y = 0;
            // A ball exactly level with the centre normalizes a zero vector, which gives zero
            // velocity.
            v3_dir = Vector3.Normalize(v3_dir);

            other.GetComponent<Rigidbody>().velocity = v3_dir * 15;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Ball")
        {
            v3_dir = tr.position - other.transform.position;
            v3_dir.y = 0;
            v3_dir = Vector3.Normalize(v3_dir);

            other.GetComponent<Rigidbody>().velocity = v3_dir * 15;
        }
    }
}
