/*
 * Central entry point for ads, vibration and analytics: each call is routed to AndroidManager or
 * IOSManager by platform. In the editor and on other platforms, ad requests are answered at once
 * by dispatching success or fail events through EventManager, chosen by the isAdReady and isAdOpen
 * switches. One instance persists across scenes, and its Update turns the Escape key into an exit
 * flow that pauses time and either opens the native exit dialog or loads the ExitPanel prefab.
 * OpenAd mutes every active AudioSource for ad names outside its list, and VideoCallBack unmutes
 * them before forwarding the callback name as an event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ADManager : MonoBehaviour
{
    /// <summary>
    /// Set here when the ExitPanel prefab is created and cleared by ExitPanelUI's buttons, so at
    /// most one panel exists at a time.
    /// </summary>
    static public bool isExistExitPanel = false;
    static public bool isTestVer = false;
    static public bool isADVer = false;
    bool isGameExit = false;
    /// <summary>
    /// Guards the persistent instance: the first ADManager to wake keeps this true for the whole
    /// run, so later copies destroy themselves.
    /// </summary>
    static bool isExist = false;

    /// <summary>
    /// Off Android and iOS these two switches decide which simulated event IsAdReady and OpenAd
    /// dispatch: the _ready_success or _video_success name when true, the _fail variants when
    /// false.
    /// </summary>
    static public bool isAdReady = true;//是否广告准备好了
    static public bool isAdOpen = true;//是否广告点击打开了



    private static ADManager _instance;

    // Update is called once per frame
    void Update()
    {
        // Escape pauses the game before either exit path; time is restored by a later click on the
        // native path, or by an ExitPanelUI button on the prefab path. Pressing Escape again while
        // the panel is open still sets timeScale to 0 but creates no second panel.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Time.timeScale = 0;
            Debug.Log("exitttttttttIsSupportExit");
            if (AndroidManager.IsSupportExit())
            {
                // Marks the native dialog as open so the next mouse press or tap below resumes
                // time.
                isGameExit = true;
                AndroidManager.OpenExitGame();
                ADManager.Instance.OpenAd("exit_game");
            }
            else
            {
                if (isExistExitPanel == false)
                {
                    isExistExitPanel = true;
                    // The prefab must exist under a Resources folder with this exact name; the
                    // instance is not kept here, because the panel closes itself through
                    // ExitPanelUI.
                    Instantiate(Resources.Load<GameObject>("ExitPanel"));
                    ADManager.Instance.OpenAd("exit_game");
                }
            }
        }

        if (isGameExit && Input.GetMouseButtonDown(0))
        {
            isGameExit = false;
            Time.timeScale = 1;
        }
    }
    /// <summary>
    /// 管理器instance
    /// </summary>
    public static ADManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("ADManager").AddComponent<ADManager>();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        //永久场景不会因为跳场景的时候被清除
        if (!isExist)
        {
            // Keeps this object across scene loads so the Escape handling, sound control and
            // callbacks survive level changes.
            DontDestroyOnLoad(this.gameObject);
            isExist = true;
            _instance = this;
        }
        else
        {
            Destroy(this.gameObject);        
        }

        //安卓平台每次启动都要初始化，里面获取了unity对象。
        if (Application.platform == RuntimePlatform.Android)
        {
            // AndroidManager calls made before this are silent no-ops. Awake precedes Start, so
            // the banner request in Start already has the activity. Duplicates also run this
            // before their deferred destruction.
            AndroidManager.Init();
        }
    }


    /// <summary>
    /// 开始
    /// </summary>
    void Start()
    {
        ADManager.Instance.OpenAd("banner");//普通广告
    }

    //关闭2D声音
    public void SoundMute() {
        // Only AudioSources on active objects at this moment are found, so sources created later
        // play unmuted.
        AudioSource[] aus = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];

        foreach (AudioSource au in aus)
		{
            au.mute = true;
        }
		Debug.Log ("ADManager:sound->mute" +aus.Length);
	}
    //打开场景的声音
    public void SoundOpen() {
        AudioSource[] aus = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        if (aus.Length > 0) {
            foreach (AudioSource au in aus)
            {
                au.mute = false;
            }
            Debug.Log("ADManager:sound->open" + aus.Length);
        }
	}

    //广告判定的回调
    public void AdCheckCallBack(string param)
    {
        //声明的一个事件管理器，把值传过去，实际是调用了callBack
        EventManager.GetInstance.DispatchEvent(param);
        Debug.Log("ADManager:AdCheckCallBack->" + param);
    }

    /// <summary>
    /// 广告视频回调
    /// </summary>
    /// <param name="param"></param>
    public void VideoCallBack(string param)
    {
		SoundOpen ();
		// Sound is restored first so listeners run with audio back on; param is used verbatim as
		// the event name and is dropped when no listener is registered under it.
		EventManager.GetInstance.DispatchEvent(param);
		Debug.Log("ADManager:VideoCallBack->" + param);
    }
	/// <summary>
	/// 打开广告
	/// </summary>
	public void OpenAd(string adName)
	{
        
		Debug.Log ("打开广告unity入口"+adName);
		// Names in this list never mute sound. For example, OpenAd("banner") returns at i = 0,
		// while OpenAd("reward") matches nothing, reaches i = 8 (the last index) and calls
		// SoundMute. A matched name also returns before the final log line.
		List<string> banlist = new List<string> ();
		banlist.Add ("banner");
		banlist.Add ("game_fail");
		banlist.Add ("exit_game");
        banlist.Add("level_fail");
        banlist.Add("game_win");
        banlist.Add("level_win");
        banlist.Add("game_in");
        banlist.Add("game_out");
        banlist.Add("level_win_mfzs");
     



        // The platform call happens before the mute check, so the request is always sent, even for
        // names that then mute sound.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidManager.OpenAd(adName);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IOSManager.OpenAd(adName);
        }
        else
        {
            // Off-device the outcome event is dispatched synchronously, so its listeners run
            // before any muting below.
            if (isAdOpen == true)
            {
                EventManager.GetInstance.DispatchEvent(adName + "_video_success");
            }
            else
            {
                EventManager.GetInstance.DispatchEvent(adName + "_video_fail");
            }
        }
		for (int i = 0; i < banlist.Count; i++) {
			if (banlist [i] == adName)
			{
				return;
			}
				
			if (i == banlist.Count - 1)
			{
				SoundMute ();
				Debug.Log ("关闭声音"+adName);
			}
		}

       

		Debug.Log("ADManager:OpenAd->adName is " + adName);

	}
    /// <summary>
    /// 关闭广告
    /// </summary>
    public void CloseAd(string adName)
    {
        // Off-device there is nothing to close; only the log runs.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidManager.CloseAd(adName);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IOSManager.CloseAd(adName);
        }
        Debug.Log("ADManager:CloseAd->adName is " + adName);

    }

    /// <summary>
    /// 判断广告是否preload
    /// </summary>
    /// <param name="adName"></param>
    public void IsAdReady(string adName)
    {
        // On device nothing is returned here; off-device the event adName + "_ready_success" or
        // "_ready_fail" is dispatched synchronously.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidManager.IsAdReady(adName);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IOSManager.IsAdReady(adName);
        }
        else
        {
            if (isAdReady == true)
            {
                EventManager.GetInstance.DispatchEvent(adName + "_ready_success");
            }
            else
            {
                EventManager.GetInstance.DispatchEvent(adName + "_ready_fail");
            }
        }
        Debug.Log("ADManager:IsAdReady->adName is " + adName);

    }


	public  void ShockPhone()
	{
        // Does nothing on other platforms.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidManager.ShockPhone();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IOSManager.ShockPhone();
        }
    }

    /// <summary>
    /// 自定义事件
    /// </summary>
    /// <param name="eventId">事件id</param>
    public void TJCustomEvent(string eventId)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidManager.TJCustomEvent(eventId);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            IOSManager.TJCustomEvent(eventId);
        }
    }
    /// <summary>
    /// 自定义事件
    /// </summary>
    /// <param name="eventId">事件id</param>
    /// <param name="label">属性值</param>
    public void TJCustomEvent(string eventId, string label)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidManager.TJCustomEvent(eventId, label);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The iOS side exposes the two-argument form under the separate name TJCustomEvent2.
            IOSManager.TJCustomEvent2(eventId, label);
        }
    }
}
