/*
 * Builds a centred row of stage markers, one per stage, then puts the first and last level badges
 * just outside each end and labels them with level numbers. LevelUI fills the static marker array
 * that ChangeStageColor later reads, so that call needs Start to have run.
 */
using UnityEngine;
using UnityEngine.UI;

public class scr_LevelBar : MonoBehaviour
{
    public Image img_first;
    public Image img_last;
    public GameObject pref_levelImg;

    Image[] img_level;
    public static Image[] img_levelS;

    /// <summary>
    /// Markers sit 40 units apart and the row is centred on zero; with an even count of 4, half is
    /// 2 and the start is -60, which gives -60, -20, 20 and 60.
    /// </summary>
    void LevelUI()
    {
        img_level = new Image[scr_Perm.i_stages];

        float f_leftRight = 40;
        Vector3 v3 = new Vector3();
        float i;

        if (scr_Perm.i_stages % 2 == 0)
        {
            int half = scr_Perm.i_stages / 2;
            i = -f_leftRight * half + f_leftRight / 2;

            for (int a = 0; a < scr_Perm.i_stages; a++)
            {
                Transform tr = Instantiate(pref_levelImg).transform;
                img_level[a] = tr.GetComponent<Image>();
                tr.SetParent(transform, false);
                v3 = new Vector3(i + f_leftRight * a, 0, 0);
                tr.localPosition = v3;
            }
        }
        else
        {
            int half = scr_Perm.i_stages / 2;
            // With an odd count the middle marker sits at zero; with 5 the start is -80, which
            // gives -80 through 80.
            i = -f_leftRight * half;

            for (int a = 0; a < scr_Perm.i_stages; a++)
            {
                Transform tr = Instantiate(pref_levelImg).transform;
                img_level[a] = tr.GetComponent<Image>();
                tr.SetParent(transform, false);
                v3 = new Vector3(i + f_leftRight * a, 0, 0);
                tr.localPosition = v3;
            }
        }

        img_last.transform.SetParent(transform, false);
        // The badge centre sits half a gap plus half its own width past the last marker, so its
        // edge lies where the next marker's gap would end.
        float f_last = img_level[img_level.Length - 1].transform.localPosition.x + f_leftRight / 2 + img_last.GetComponent<RectTransform>().sizeDelta.x / 2;
        img_last.transform.localPosition = new Vector3(f_last, 0, 0);

        img_first.transform.SetParent(transform, false);
        float f_first = img_level[0].transform.localPosition.x - f_leftRight / 2 - img_first.GetComponent<RectTransform>().sizeDelta.x / 2;
        img_first.transform.localPosition = new Vector3(f_first, 0, 0);

        img_levelS = img_level;
    }

    void Start()
    {
        LevelUI();

        //last
        if ((scr_Perm.i_level + 1) % 5 == 0 && scr_Perm.i_level != 0)
        {
            // When the next level number is a multiple of five (i_level 4 gives 5), the last badge
            // shows a fixed label instead of a number; both text layers always get the same value.
            img_last.transform.GetChild(0).GetComponent<Text>().text = "新关卡";
            img_last.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "新关卡";
        }
        else
        {
            img_last.transform.GetChild(0).GetComponent<Text>().text = (scr_Perm.i_level + 2).ToString();
            img_last.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = (scr_Perm.i_level + 2).ToString();
        }

        img_first.transform.GetChild(0).GetComponent<Text>().text = (scr_Perm.i_level + 1).ToString();
        img_first.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = (scr_Perm.i_level + 1).ToString();
    }

    /// <summary>
    /// Turns on the first child of the current stage's marker; stageNow is one-based, so stage 1
    /// maps to index 0.
    /// </summary>
    public static void ChangeStageColor()
    {
        img_levelS[scr_Game.stageNow - 1].transform.GetChild(0).gameObject.SetActive(true);
    }
}
