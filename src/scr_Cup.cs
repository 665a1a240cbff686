/*
 * The cup at the end of a stage. Each ball that falls into its trigger counts once as score. Once
 * the player has stopped (bl_check), it waits for the pushed balls to land and judges the stage:
 * half of the balls that Init was given clear it, a bonus line clears it whatever came in, and all
 * of them is perfect. A cleared stage, or one revived by an ad (bl_rotate), turns the cup over into
 * the road; then the next stage starts with a bigger player, or after the last one the level is won.
 */
using System.Collections.Generic;
using UnityEngine;

public class scr_Cup : MonoBehaviour
{
    public Transform tr_L;
    public Transform tr_R;
    public Transform stop;

    public bool bl_bonusLine;
    public bool bl_check;
    public bool bl_rotate;

    int i_balls;
    List<GameObject> l_in = new List<GameObject>();
    float fl_wait;
    Quaternion q_turned;

    public void Init (int balls)
    {
        i_balls = balls;
    }

    void Start ()
    {
        q_turned = transform.localRotation * Quaternion.Euler(0, 0, 180);
    }

    void Update ()
    {
        //Spielraum: half the road of this stage, less half the player
        if (scr_Game.stageNow < scr_Game.scr_cup.Length && scr_Game.scr_cup[scr_Game.stageNow] == this)
        {
            scr_Player.rand = (stop.localScale.x - scr_Player.tr.localScale.x) / 2;
        }

        if (bl_check)
        {
            //wait until the pushed balls have landed
            fl_wait += Time.deltaTime;
            if (fl_wait >= 1)
            {
                bl_check = false;
                Check();
            }
        }

        if (bl_rotate)
        {
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, q_turned, 360 * Time.deltaTime);
            if (transform.localRotation == q_turned)
            {
                bl_rotate = false;
                NextStage();
            }
        }
    }

    void OnTriggerEnter (Collider other)
    {
        if (other.tag == "Ball" && !l_in.Contains(other.gameObject))
        {
            l_in.Add(other.gameObject);
            scr_Game.i_score++;
            scr_Game.scoreBounceAnim = true;
        }
    }

    void Check ()
    {
        if (scr_Perm.bl_setVibrate)
        {
            ADManager.Instance.ShockPhone();
        }

        //half of the balls clear the stage, all of them is perfect
        if (bl_bonusLine || l_in.Count * 2 >= i_balls)
        {
            scr_Player.perfect = l_in.Count >= i_balls;
            if (bl_bonusLine)
            {
                scr_Game.obj_bonusTextS.SetActive(true);
            }
            else
            {
                scr_Game.ChangePerfectText(scr_Player.perfect);
            }
            scr_Sounds.aud.PlayOneShot(scr_Player.perfect ? scr_Sounds.ac_perfect : scr_Sounds.ac_nextStage);
            scr_Player.mr.material = scr_Player.perfect ? scr_Player.mat_perfectS : scr_Player.mat_normal;
            scr_Material.bl_staranim = scr_Player.perfect;
            bl_rotate = true;
        }
        else
        {
            scr_Game.won = false;
            scr_Game.bl_waitEnd = true;
        }
    }

    void NextStage ()
    {
        scr_Game.stageNow++;
        scr_LevelBar.ChangeStageColor();

        if (scr_Game.stageNow == scr_Game.scr_cup.Length)
        {
            //last stage: level won
            scr_Perm.i_level++;
            scr_Player.done = true;
            scr_Game.won = true;
            scr_Game.bl_waitEnd = true;
        }
        else
        {
            //the road grows by 1.125 a stage, the player with it
            scr_Player.box.enabled = true;
            scr_Player.fl_scale *= 1.125f;
            scr_Player.fl_camScale *= 1.125f;
            scr_Game.obj_sizeTextS.SetActive(true);
            scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_sizeUp);
            scr_Player.bl_sizeUp = true;
        }
    }
}
