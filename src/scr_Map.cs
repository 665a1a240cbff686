/*
 * Runs an upgrade screen where gems buy the next item in a fixed sequence, or a watched rewarded
 * ad unlocks it for free. The static index counts unlocked items and is saved together with max,
 * and Check derives the price, the visible items, the labels and the button state from it. On
 * enable it asks the ad manager whether an ad is ready. Opening an ad listens for the watch
 * result, and each listener pair is removed once its event arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class scr_Map : MonoBehaviour
{

    public GameObject[] allobjects;
    public static bool max;
    public static int index;
    int i_cost;
    public Text txt_cost;
    public Text txt_gemsOut;
    public Text txt_gems;
    public Button but_Buy;

    //video
    public GameObject videoBtn;
    bool isRebirthAdReady;
    bool isRebirthAdSuccess;

    /// <summary>
    /// Event names are the ad name plus a result suffix, so removal must build the same strings.
    /// </summary>
    public void initEventOpen()
    {
        EventManager.GetInstance.AddEventListener(AdNames[0] + "_video_success", video_success);
        EventManager.GetInstance.AddEventListener(AdNames[0] + "_video_fail", video_fail);
    }

    public void removeEventOpen()
    {
        EventManager.GetInstance.RemoveEventListener(AdNames[0] + "_video_success", video_success);
        EventManager.GetInstance.RemoveEventListener(AdNames[0] + "_video_fail", video_fail);
    }

    void IsAdready()
    {
        initEventReady();
        // The reply comes back as an event, so the listeners are registered before the request.
        ADManager.Instance.IsAdReady(AdNames[0]);
    }

    public void OpenAdContinue()
    {
        initEventOpen();
        ADManager.Instance.OpenAd(AdNames[0]);
    }

    public void initEventReady()
    {
        EventManager.GetInstance.AddEventListener(AdNames[0] + "_ready_success", check_success);
        EventManager.GetInstance.AddEventListener(AdNames[0] + "_ready_fail", check_fail);
    }
    public void removeEventReady()
    {
        EventManager.GetInstance.RemoveEventListener(AdNames[0] + "_ready_success", check_success);
        EventManager.GetInstance.RemoveEventListener(AdNames[0] + "_ready_fail", check_fail);
    }

    void check_success(object _data)
    {
        Debug.Log("check_success");
        isRebirthAdReady = true;
        videoBtn.SetActive(true);
        // Unsubscribing here makes each readiness check handle only one reply; OnEnable subscribes
        // again next time.
        removeEventReady();
    }

    void check_fail(object _data)
    {
        Debug.Log("check_fail");
        isRebirthAdReady = false;
        videoBtn.SetActive(false);
        removeEventReady();
    }

    void video_success(object _data)
    {
        Debug.Log("video_success");
        isRebirthAdSuccess = true;
        VideoUnLock();

        removeEventOpen();
    }

    void video_fail(object _data)
    {
        isRebirthAdSuccess = false;

        removeEventOpen();
    }

    private void OnEnable()
    {
        Debug.Log("667777777");
        IsAdready();
    }

    void Start ()
    {
        Check();
    }

    /// <summary>
    /// Price grows with the items already owned: 25 for the first, 100 for the second, 300 for any
    /// later one.
    /// </summary>
    void Check ()
    {
        //變更數量價格
        if (index == 0)
        {
            i_cost = 25;
        }
        else if (index == 1)
        {
            i_cost = 100;
        }
        else
        {
            i_cost = 300;
        }

        for (int i = 0; i < allobjects.Length; i++)
        {
            if (i < index)
            {
                allobjects[i].SetActive(true);
            }
            else
            {
                allobjects[i].SetActive(false);
            }
        }

        //設定文字、按鈕可按性
        txt_gemsOut.text = scr_Perm.i_gems.ToString();
        txt_gems.text = scr_Perm.i_gems.ToString();

        // Affordability is judged first; the max branch below overrides the colour and the button
        // once every item is owned.
        if (scr_Perm.i_gems >= i_cost)
        {
            but_Buy.interactable = true;
            txt_cost.color = Color.white;
        }
        else
        {
            but_Buy.interactable = false;
            txt_cost.color = Color.gray;
        }

        if (index == allobjects.Length)
        {
            //max
            max = true;
            txt_cost.text ="麦克斯";
            txt_cost.color = Color.white;
            but_Buy.interactable = false;
        }
        else
        {
            txt_cost.text = i_cost.ToString();
        }
    }

    public void Buy ()
    {
        // With index 1 and 120 gems, 100 is spent and index becomes 2. The new price of 300 then
        // disables the button.
        if (allobjects.Length != index && scr_Perm.i_gems >= i_cost)
        {
            scr_Perm.i_gems -= i_cost;
            index++;
            Check();
            scr_Perm.Save();
        }
    }

    public void Back ()
    {
        Scr_Fade.SetScene(0);
    }

    public void VideoUnLock()
    {
        Debug.Log("VideoUnLock");
        // The cap stops a reward at max from raising index, but the screen is still refreshed and
        // saved.
        if (index < allobjects.Length)
        {
            index++;
        }
        VideoCallBack();
    }

    /// <summary>
    /// Shows the first index items, then lets Check redo the prices and labels before the new state
    /// is saved.
    /// </summary>
    public void VideoCallBack ()
    {
        for (int i = 0; i < allobjects.Length; i++)
        {
            if (i < index)
            {
                allobjects[i].SetActive(true);
            }
            else
            {
                allobjects[i].SetActive(false);
            }
        }

        Check();
        scr_Perm.Save();
    }

    /// <summary>
    /// Set when the object is constructed, so it is ready before OnEnable first uses it.
    /// </summary>
    private string[] AdNames = new string[] { "level_up_mfzs" };
}
