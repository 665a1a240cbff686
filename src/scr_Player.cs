/*
 * Drives the player body forward along z while horizontal drags steer it, and keeps the camera at
 * a fixed offset. Update turns pointer input into a clamped target x and runs the growth step.
 * FixedUpdate turns that target into velocity and ramps up forward speed while bl_move is set. A
 * Stop trigger halts the run and flags the current cup, and SizeUp resumes movement once growth
 * and camera pull-back finish.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class scr_Player : MonoBehaviour
{
    public static Transform tr;
    new Rigidbody rigidbody;
    Transform tr_camera;
    public BoxCollider box_;
    public static BoxCollider box;

    Vector3 v3_cameraDistance;
    Vector3 v3_cameraDistanceTo;
    Vector3 v3_cameraX;

    Vector3 v3;
    Vector3 v3_move;
    Vector3 v3_now;
    bool bl_start;

    float startInput;
    float sens = 8;

    public static bool bl_move = false;

    public static float playerSpeed = 50;

    public static float rand;

    public static bool done;
    public static bool perfect;

    public Transform tr_targetStaubsauger;
    public static Transform tr_targetStaubsaugerS;
    Vector3 v3_Staubsauger;

    public TrailRenderer trail;
    public static TrailRenderer trailS;
    public Color c_trail2;

    Vector3 v3_camEndLook = new Vector3(-7.5f, 0, 0);
    Vector3 v3_ = new Vector3(0, 5f, 62);

    public scr_Game scr_game;
    float speedNow;

    public static bool bl_sizeUp;
    public Transform staub_par;
    Vector3 v3_scaleTo;

    public static float fl_scale = 1.8f;
    public static float fl_camScale = 1;

    public static MeshRenderer mr;
    public Material mat_perfect;
    public static Material mat_perfectS;
    public static Material mat_normal;

    void Awake ()
    {
        tr_targetStaubsaugerS = tr_targetStaubsauger;
        tr = transform;
        Application.targetFrameRate = 60;
    }

    void Start ()
    {
        // Statics keep their values across scene loads, so they are reset before anything else is
        // set up.
        Restart ();

        mat_perfectS = mat_perfect;

        mr = tr.GetChild(2).GetComponent<MeshRenderer>();
        mat_normal = mr.material;

        rigidbody = GetComponent<Rigidbody>();
        tr_camera = Camera.main.transform;
        // This offset comes from the starting layout and is reused every physics step, so the
        // camera follows without lag.
        v3_cameraDistance = tr.position - tr_camera.position;
        v3_cameraDistanceTo = v3_cameraDistance;

        Gradient gradient = new Gradient();
        gradient.SetKeys(
            new GradientColorKey[] {
                new GradientColorKey(c_trail2, 0.0f),
                new GradientColorKey(c_trail2, 1.0f)
            },
            new GradientAlphaKey[] {
                new GradientAlphaKey(0.15f, 0.0f),
                new GradientAlphaKey(0.0f, 1.0f)
            }
        );

        trail.colorGradient = gradient;
        trailS = trail;
    }

    void Restart ()
    {
        done = false;
        bl_move = false;
        box = box_;

        fl_scale = 1.8f;
        fl_camScale = 1;

        bl_sizeUp = false;

        playerSpeed = 50;

        scr_Perm.GetDifficulty();
    }

    void Update ()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Stores the press point relative to the body's current x, scaled to a 720-wide
            // screen, so pressing doesn't jump the player. With width 1440, x 1 and a press at
            // 500, this gives 500 - 1*8*2 = 484.
            startInput = Input.mousePosition.x - rigidbody.position.x * sens * (Screen.width / 720f);
            if (!EventSystem.current.currentSelectedGameObject && !scr_Game.bl_start)
            {
                scr_game.GameStart();
            }
        }

        if(Input.GetMouseButton(0))
        {
            // Dragging to 580 then gives (580 - 484) / 8 / 2 = 6, clamped to plus or minus rand.
            v3_move.x = (Input.mousePosition.x - startInput) / sens / (Screen.width / 720f);
            if(v3_move.x > rand)
            {
                v3_move.x = rand;
            }
            else if(v3_move.x < rand * -1)
            {
                v3_move.x = rand * -1;
            }
        }

        if(bl_sizeUp)
        {
            SizeUp();
        }
    }

    void FixedUpdate ()
    {
        if(scr_Game.bl_start)
        {
            // Steering velocity scales with the gap to the target; z is overwritten below with the
            // forward speed.
            v3 = (v3_move - rigidbody.position) * (1000 * Time.deltaTime);
            if (bl_move)
            {
                if (speedNow < playerSpeed)
                {
                    // Speed rises by one fiftieth of playerSpeed per step and reaches it after
                    // about 50 physics steps.
                    speedNow += playerSpeed / 50;
                }
            }
            v3.z = bl_move ? speedNow : 0;
            rigidbody.velocity = v3;
            v3_now.x = rigidbody.position.x;
            v3_now.z = rigidbody.position.z;
            v3_now.y = 0;
            // Pins the body to y = 0 every step.
            rigidbody.position = v3_now;

            v3_Staubsauger = v3_now;
            // The target sits 4.5 units ahead of the body, on the ground plane.
            v3_Staubsauger.z += 4.5f;
            v3_Staubsauger.y = 0;
            tr_targetStaubsauger.position = v3_Staubsauger;
        }

        if (!done)
        {
            v3_cameraX = tr.position - v3_cameraDistance;
            tr_camera.position = v3_cameraX;
        }
        else
        {
            // Once done is set, the camera stops following and turns toward a fixed look angle at
            // 12 degrees per second.
            tr_camera.localRotation = Quaternion.RotateTowards(tr_camera.localRotation, Quaternion.Euler(v3_camEndLook), 12 * Time.deltaTime);
        }
    }

    void OnTriggerEnter (Collider other)
    {
        if (other.tag == "Stop")
        {
            speedNow = 0;
            trail.emitting = false;
            // Disabling the stop collider keeps it from firing again.
            other.GetComponent<BoxCollider>().enabled = false;
            box.enabled = false;
            bl_move = false;
            scr_Game.scr_cup[scr_Game.stageNow].bl_check = true;
            tr_targetStaubsauger.gameObject.SetActive(false);
        }
        else if (other.tag == "Ball")
        {
            other.gameObject.layer = 0;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (!bl_move)
        {
            if (other.tag == "Ball")
            {
                // While stopped, every ball still inside the trigger is pushed forward and up at a
                // fixed velocity.
                other.GetComponent<Rigidbody>().velocity = v3_;
            }
        }
    }

    void SizeUp ()
    {
        v3_scaleTo = Vector3.one * fl_scale;
        // Height is flattened: fl_scale 1.8 aims at (1.8, 1.2, 1.8).
        v3_scaleTo.y = 0.6666f * fl_scale;
        tr.localScale = Vector3.MoveTowards(tr.localScale, v3_scaleTo, Time.deltaTime * 2f);

        v3_cameraDistance = Vector3.MoveTowards(v3_cameraDistance, v3_cameraDistanceTo * fl_camScale, 12 * Time.deltaTime);

        // MoveTowards lands exactly on its target, so this equality test ends growth once both the
        // scale and the camera distance arrive.
        if (tr.localScale == v3_scaleTo && v3_cameraDistance == v3_cameraDistanceTo * fl_camScale)
        {
            bl_sizeUp = false;
            bl_move = true;
            trail.emitting = true;
            tr_targetStaubsauger.localScale = tr.localScale;
            staub_par.localScale += Vector3.one * 0.2f;
            if (perfect)
            {
                tr_targetStaubsaugerS.gameObject.SetActive(true);
            }
        }
    }
}
