/*
 * Exposes one shared AudioSource and a set of clips as statics, so other scripts such as the shop
 * can play sounds without a reference. Start copies the clips assigned in the inspector into the
 * statics, so they are null until then. Button and BuyButton play the click and unlock clips.
 */
using UnityEngine;

public class scr_Sounds : MonoBehaviour
{
    public static AudioSource aud;

    public AudioClip ac_but_;
    public AudioClip ac_win_;
    public AudioClip ac_nextStage_;
    public AudioClip ac_coin_;
    public AudioClip ac_unlock_;
    public AudioClip ac_perfect_;
    public AudioClip ac_sizeUp_;

    public static AudioClip ac_but;
    public static AudioClip ac_win;
    public static AudioClip ac_nextStage;
    public static AudioClip ac_coin;
    public static AudioClip ac_unlock;
    public static AudioClip ac_perfect;
    public static AudioClip ac_sizeUp;

    // Start is called before the first frame update
    void Start()
    {
        aud = GetComponent<AudioSource>();

        ac_but = ac_but_;
        ac_win = ac_win_;
        ac_nextStage = ac_nextStage_;
        ac_coin = ac_coin_;
        ac_unlock = ac_unlock_;
        ac_perfect = ac_perfect_;
        ac_sizeUp = ac_sizeUp_;
    }

    public void Button()
    {
        aud.PlayOneShot(ac_but);
    }
    public void BuyButton()
    {
        aud.PlayOneShot(ac_unlock);
    }
}
