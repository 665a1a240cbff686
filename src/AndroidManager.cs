/*
 * Thin bridge from C# to the Android activity: Init captures UnityPlayer.currentActivity once, and
 * every other method calls the Java method of that exact name on it through AndroidJavaObject.
 * Until Init has run, or whenever the activity is null, void calls do nothing and queries return
 * defaults: false, 0, or a fixed text for GetIconURL. ADManager, IconManager and ExitPanelUI call
 * these methods, and ADManager.Awake is where Init runs on Android.
 */
using UnityEngine;

public class AndroidManager : MonoBehaviour
{
    /// <summary>
    /// Set only by Init; the null checks in every method rely on m_curActivity staying null off
    /// Android.
    /// </summary>
    private static AndroidJavaClass m_unityPlayer;
    private static AndroidJavaObject m_curActivity;

    public static void Init()
    {
        // This class and its static field currentActivity are provided by the Unity Android
        // player, so the call only works in an Android build.
        m_unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        m_curActivity = m_unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public static void IsAdReady(string nameAd)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("isAdReady", nameAd);
        }
    }

    public static void OpenAd(string nameAd)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openAd", nameAd);
        }
    }

    public static void CloseAd(string nameAd)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("closeAd", nameAd);
        }
    }

    public static void UseCDKey(string dhm)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("useCDKey", dhm);
        }
    }

    public static int GetGiftCtrlFlagUse(int giftId)
    {
        int flag = 0;
        if (m_curActivity != null)
        {
            // Call<int> expects the Java method to return an int; the flag stays 0 when there is
            // no activity.
            flag =         m_curActivity.Call<int>("getGiftCtrlFlagUse", giftId);
        }
        return flag;
    }

    public static void OpenExitGame ()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openExitGame");
        }
    }

    public static bool IsSupportExit()
    {
        bool flag = false;
        if (m_curActivity != null)
        {
            // ADManager treats false as a signal to show the Unity ExitPanel instead, and false is
            // also the result without an activity.
            flag = m_curActivity.Call<bool>("isSupportExit");
        }
        return flag;
    }

    public static void OpenActivityPage()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openActivity");
        }
    }

    public static void OpenActivityNotice()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openActivityNotice");
        }
    }

    public static void OpenRank()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openRank");
        }
    }

    public static void OpenUserAgreement()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openUserAgreement");
        }
    }

    /// <summary>
    /// All three OrderPay overloads call the Java method orderPay with one, two or three arguments,
    /// so the Java side needs a matching overload for each argument list.
    /// </summary>
    public static void OrderPay(int payId)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("orderPay", payId);
        }
    }


    public static void OrderPay(int payId, string userData)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("orderPay", payId, userData);
        }
    }

    public static void OrderPay(int payId, int price, string userData)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("orderPay", payId, price, userData);
        }
    }
    /// <summary>
    /// 是否有更多游戏按键
    /// </summary>
    /// <returns></returns>
    public static bool IsMoreGameBtn()
    {
        bool flag = false;
        if (m_curActivity != null)
        {
            flag = m_curActivity.Call<bool>("isMoreGameBtn");
        }
        return flag;
    }
    /// <summary>
    /// 打开更多游戏界面
    /// </summary>
    public static void OpenMoreGame()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("openMoreGame");
        }
    }
    /// <summary>
    /// 自定义事件
    /// </summary>
    /// <param name="eventId">事件id</param>
    public static void TJCustomEvent(string eventId)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("TJCustomEvent", eventId);
        }
    }
    /// <summary>
    /// 自定义事件2
    /// </summary>
    /// <param name="eventId">事件id</param>
    /// <param name="label">属性值</param>
    public static void TJCustomEvent(string eventId, string label)
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("TJCustomEvent", eventId, label);
        }
    }


    public static void ShockPhone()
    {
        if (m_curActivity != null)
        {
            m_curActivity.Call("ShockPhone");
        }
    }


    public static void OnIconClicked(int id)
    {
        if (m_curActivity != null)
        {
            // id is the index IconManager stored for the clicked button, the same index it passed
            // earlier to GetIconURL.
            m_curActivity.Call("OnIconClicked", id);
        }
    }

    /// <summary>
    /// 获取相应id的icon的URL地址元素
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static string GetIconURL(int id)
    {
        // Returned unchanged when there is no activity; IconManager passes whatever comes back
        // straight to SyncImage.Instance.SetAsyncImage.
        string urlString = "the iconURL is null...";
        if (m_curActivity != null)
        {
            urlString = m_curActivity.Call<string>("GetIconURL", id);
        }
        return urlString;
    }

    /// <summary>
    /// 获取图片元素个数（可能根据不同版本而变化）
    /// </summary>
    /// <returns></returns>
    public static int GetIconCount()
    {
        int count = 0;
        if (m_curActivity != null)
        {
            // IconManager uses this count to decide which icon rows to show and how many indices
            // rotate; 0 without an activity hides all icons.
            count = m_curActivity.Call<int>("GetIconCount");
        }
        return count;
    }


    public static void ApplicationExit()
    {
        if (m_curActivity != null)
        {
            // ExitPanelUI calls this when the player confirms exit.
            m_curActivity.Call("ApplicationExit");
        }
    }
}
