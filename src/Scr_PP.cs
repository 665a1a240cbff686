/*
 * Hides itself, marks acceptance and saves as soon as it starts; another handler opens a web page.
 */
using UnityEngine;

public class Scr_PP : MonoBehaviour
{
    void Start ()
    {
        Accept();
    }

    public void Accept ()
    {
        gameObject.SetActive(false);

        scr_Perm.accept = true;
        scr_Perm.Save();
    }

    public void PrivacyPolicy ()
    {
        Application.OpenURL("https://policy.example/privacy");
    }
}
