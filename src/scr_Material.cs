/*
 * Cycles a shared material's hue on every third frame while a static flag is set; Start publishes
 * the material statically and clears the flag.
 */
using UnityEngine;

public class scr_Material : MonoBehaviour
{

    public static bool bl_staranim;

    public Material mat_starPlayer;
    public static Material mat_starplayer;

    float f;
    Color c;

    int i;

    void Start ()
    {
        mat_starplayer = mat_starPlayer;
        bl_staranim = false;
    }

    void LateUpdate ()
    {
        if (i == 3)
        {
            // Only this frame's time is added, so the hue moves at about a third of 500 degrees
            // per second.
            f += Time.deltaTime * 500;
            if (bl_staranim)
            {
                if (f >= 360)
                {
                    f = 0;
                }

                c = Color.HSVToRGB(f / 360, 0.75f, 1);
                mat_starplayer.color = c;
            }

            i = 0;
        }

        i++;
    }
}
