/*
 * Declares the native iOS functions reached through P/Invoke. "__Internal" binds them to code
 * linked into the app binary itself, so they resolve only in an iOS build, which is why ADManager
 * calls them only under RuntimePlatform.IPhonePlayer. Forms that the Android bridge overloads
 * under one name appear here under distinct names such as TJCustomEvent2, OrderPay2 and OrderPay3,
 * since each exported native symbol has a single signature.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using UnityEngine;

public class IOSManager : MonoBehaviour
{
    [DllImport("__Internal")]
    public static extern void OpenAd(string adName);

    [DllImport("__Internal")]
    public static extern void CloseAd(string adName);

    [DllImport("__Internal")]
    public static extern void IsAdReady(string adName);

    /// <summary>
    /// 振动
    /// </summary>
    [DllImport("__Internal")]
    public static extern void ShockPhone();
    [DllImport("__Internal")]
    public static extern void TJCustomEvent(string eventId);
    [DllImport("__Internal")]
    public static extern void TJCustomEvent2(string eventId,string label);
    /// <summary>
    /// 下订单接口
    /// </summary>
    /// <param name="payId">订单ID</param>
    [DllImport("__Internal")]
    public static extern void OrderPay(int payId);

    /// <summary>
    /// 下订单2
    /// </summary>
    [DllImport("__Internal")]
    public static extern void OrderPay2(int payId,string userData);

    /// <summary>
    /// 下订单3
    /// </summary>
    [DllImport("__Internal")]
    public static extern void OrderPay3(int payId,int price,string userData);
    [DllImport("__Internal")]
    public static extern void UseCDKey(string dhm);
    /// <summary>
    /// Returns the native int directly, with no fallback value as in AndroidManager.
    /// </summary>
    [DllImport("__Internal")]
    public static extern int GetGiftCtrlFlagUse(int giftId);
    [DllImport("__Internal")]
    public static extern void OpenActivityPage();
    [DllImport("__Internal")]
    public static extern void OpenActivityNotice();
    /// <summary>
    /// 在微信上打开排行榜
    /// </summary>
    [DllImport("__Internal")]
    public static extern void OpenRank();
    
    /// <summary>
    /// 在微信平台打开用户协议
    /// </summary>
    [DllImport("__Internal")]
    public static extern void OpenUserAgreement();
}
