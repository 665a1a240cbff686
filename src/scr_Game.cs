/*
 * Runs one level scene: Start copies inspector references into static fields, resets the static
 * round state, builds a row of stages with their ball sets and an end piece, and fills the level
 * and gem texts. Build lays the stages one after another along z, each 1.125 times wider than the
 * one before, and hands each stage's cup the number of balls placed on it. During play, other code
 * sets the static flags bl_waitEnd, won and scoreBounceAnim. Update turns these into the end
 * sequence: a one-second delay on a win, or a timed revive offer on a loss, then End shows the
 * result panels one by one and counts the gems up. Video ads are requested through ADManager, and
 * their results come back as named EventManager events; the listeners are added just before each
 * request and removed inside the callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class scr_Game : MonoBehaviour
{ //Settings/Options
    //Stages/Container
    public static int stageNow;
    public GameObject pref_stage;
    public GameObject[] pref_end;
    public GameObject[] pref_endHouse;
    public GameObject[] pref_endForest;
    /// <summary>
    /// Ground child of the most recently built stage. SpawnStage reads it to space the next stage;
    /// by the time SpawnCollectables runs, it already holds the current stage's ground.
    /// </summary>
    Transform tr_preStage;

    //Balls/Blocks
    public GameObject[] obj_balls1;
    public GameObject[] obj_balls2;
    public GameObject[] obj_balls3;
    public GameObject[] obj_balls4;
    public GameObject[] obj_balls5;

    //Sonstiges DefaultValue Vector3
    Vector3 v3_spawnPos = new Vector3(0f, 25.5f, 0f);

    //default Values für collectables
    float fl_ballSize = 1.25f;

    //Right/Wrong cup
    public static scr_Cup[] scr_cup;

    //Score
    [Space(16)] public static int i_score, i_best;
    public Text txt_scoreOut, txt_score, txt_endScoreOut, txt_endScore, txt_endBestOut, txt_endBest;
    /// <summary>
    /// Static copies of the win-panel texts, filled in Start, so the static End method can write to
    /// them without an instance.
    /// </summary>
    public static Text txt_endScoreOutS, txt_endScoreS, txt_endBestOutS, txt_endBestS;

    public Text txt_FendScoreOut, txt_FendScore, txt_FendBestOut, txt_FendBest;
    /// <summary>
    /// Fail-panel counterparts, also copied in Start; on a loss, End writes the score and best only
    /// to these.
    /// </summary>
    public static Text txt_FendScoreOutS, txt_FendScoreS, txt_FendBestOutS, txt_FendBestS;
    //Material für das Environment
    [Space(16)] public Material mat_water, mat_ground, mat_bridge, mat_markierung;

    //Start/Schauen ob der Game/Restart
    [Space(16)] public static bool bl_start;
    /// <summary>
    /// Set by other code when a round finishes. Update reads it together with won and clears it:
    /// right away on a loss, or after the one-second wait on a win.
    /// </summary>
    public static bool bl_waitEnd = false; 

    //Kristall/Leben
    public Text txt_myCrystal, txt_myCrystalOut, txt_endCrystal, txt_endCrystalOut;
    /// <summary>
    /// Gem total shown during the count-up; it starts at the total before the reward and rises by
    /// one per Crystal tick.
    /// </summary>
    static int i_animCrystal;
    /// <summary>
    /// Gems still to count up; Crystal decrements it to zero, so after the animation it no longer
    /// holds the reward.
    /// </summary>
    static int i_getCrystal;

    //EndLevel/Level Ende
    public Text EndLevelOut, EndLevel, FEndLevelOut, FEndLevel;

    //Win/Fail
    public static bool won;

    //UI
    //Menu/Gameover UI
    [Space(16)] public GameObject obj_titel, obj_tts, obj_gems, obj_shop, obj_option, obj_gridLevel, obj_map, obj_NoAD, obj_win, obj_fail;

    /// <summary>
    /// Static mirrors filled in Start for use by the static End method.
    /// </summary>
    public static GameObject obj_gridLevelS, obj_scoreS, obj_winS,obj_failS,obj_gemsS;

    //Shop UI
    public static Text txt_coin;
    public Text _txt_coin;
    public Image img_start, img_Vib;
    public Sprite spr_VibOn, spr_VibOff;
    /// <summary>
    /// Set from outside to start the score bounce; TextBounce clears it once the scale is back at
    /// one.
    /// </summary>
    public static bool scoreBounceAnim;
    /// <summary>
    /// Bounce phase: false while growing to 1.5, true while shrinking back.
    /// </summary>
    bool scoreBounceTo;

    //EndGame
    float fl_waitEndTime = 0;
    public scr_Perm perm_;
    /// <summary>
    /// Static mirror of perm_, assigned in Start; End, GameStart and GameRestart go through it, so
    /// Start has to have run first.
    /// </summary>
    public static scr_Perm perm;
    [Space(16)] public GameObject[] pref_deko;
    public GameObject[] pref_haus;
    public GameObject[] pref_forest;
    [Space(16)] public Material mat_bonusLineGround;
    public Material mat_bonusLineMarkierung;
    //Mesh and low poly 
    public Mesh[] mesh;
    public Mesh ms_crystal;
    public Material mat_crystal;

    /// <summary>
    /// tr is shared by SpawnCollectables as the root of the ball set it last instantiated.
    /// </summary>
    Transform tr_temp, tr;
    static int s;
    public GameObject can, can2;
    public static Text txt_myCrystalS, txt_myCrystalOutS;
    float fl_crystalSpeed;
    static bool bl_crystalAnim;
    [Space(32)] public GameObject[] obj_winPanel;
    public GameObject[] obj_losePanel;
    /// <summary>
    /// Next panel to activate in AnimActivateEnd.
    /// </summary>
    int index;
    /// <summary>
    /// Seconds since the last panel was activated.
    /// </summary>
    float delta;
    /// <summary>
    /// Set by End: whether panels are still popping up, and whether the win or the lose list is
    /// used.
    /// </summary>
    static bool bl_animPanelPopup, bl_animWin;

    //text
    [Space(32)] public GameObject obj_perfectText;
    public static GameObject obj_perfectTextS;
    public GameObject obj_bonusText;
    public static GameObject obj_bonusTextS, obj_sizeTextS;
    public GameObject obj_sizeText;
    /// <summary>
    /// Reward rolled in Start and kept unchanged; End restores i_getCrystal from it, and GetGems
    /// multiplies it by five.
    /// </summary>
    static int itemp_getCrystal;
    public GameObject obj_mark;
    public GameObject obj_Revive;
    public Image img_fillRevive;
    /// <summary>
    /// Seconds the revive panel has been open; fillTime ends the round at three.
    /// </summary>
    float t;
    public GameObject but_revive, but_ok;
    public GameObject obj_getGems;
    /// <summary>
    /// Set by GetGems; while true, GameRestart skips the interstitial.
    /// </summary>
    private bool bl_gems=false;
    private string[] AdNames = new string[] {
        "level_fail_mfzs"
    };
    private string[] AdNames1 = new string[] {
        "dj_mfzs"
    };
    /// <summary>
    /// Registers the result listeners before OpenAdContinue opens the video. Each result callback
    /// removes both listeners, so one request is handled once.
    /// </summary>
    public void initEventOpen()
    {
        EventManager.GetInstance.AddEventListener(AdNames[0]+"_video_success", new Event_CallBack(video_success));
        EventManager.GetInstance.AddEventListener(AdNames[0]+"_video_fail", new Event_CallBack(video_fail));
    }

    public void removeEventOpen()
    {
        EventManager.GetInstance.RemoveEventListener(AdNames[0]+"_video_success", new Event_CallBack(video_success));
        EventManager.GetInstance.RemoveEventListener(AdNames[0]+"_video_fail", new Event_CallBack(video_fail));
    }

    bool isRebirthAdReady;
    bool isRebirthAdSuccess;
    /// <summary>
    /// Listeners are registered before asking ADManager, so a reply raised during the call is not
    /// missed.
    /// </summary>
    private void IsAdready()
    {
        initEventReady();
        ADManager.Instance.IsAdReady(AdNames[0]);
    }
    public void OpenAdContinue()
    {
        initEventOpen();
        ADManager.Instance.OpenAd(AdNames[0]);
    }
        #region  {视频广告}

        public void initEventReady()
        {
                EventManager.GetInstance.AddEventListener(AdNames[0] + "_ready_success", new Event_CallBack(check_success));
                EventManager.GetInstance.AddEventListener(AdNames[0] + "_ready_fail", new Event_CallBack(check_fail));
            
        }

        public void removeEventReady()
        {
                EventManager.GetInstance.RemoveEventListener(AdNames[0] + "_ready_success", new Event_CallBack(check_success));
                EventManager.GetInstance.RemoveEventListener(AdNames[0] + "_ready_fail", new Event_CallBack(check_fail));
        }
        /// <summary>
        /// Records readiness and unregisters; Update reads isRebirthAdReady on a loss to decide
        /// whether to offer a revive.
        /// </summary>
        void check_success(object _data)
        {
            Debug.Log("check_success");
            isRebirthAdReady= true;
        removeEventReady();
        }

        void check_fail(object _data)
        {
       
            Debug.Log("check_fail");
            isRebirthAdReady= false;
        removeEventReady();
    }
        /// <summary>
        /// The flag has to be set before WeiterSuccessCallBack runs, because that method only
        /// revives when isRebirthAdSuccess is true.
        /// </summary>
        private void video_success(object _data)
        {
            isRebirthAdSuccess = true;
        WeiterSuccessCallBack();
        removeEventOpen();
    }

    /// <summary>
    /// The revive panel stays open, so fillTime keeps counting and ends the round at three seconds.
    /// </summary>
    private void video_fail(object _data)
        {
            isRebirthAdSuccess = false;
        removeEventOpen();
    }
        #endregion

    /// <summary>
    /// Asks for readiness early, so isRebirthAdReady may already be set by the time a loss reaches
    /// Update.
    /// </summary>
    private void OnEnable()
    {
        IsAdready();
    }

    /// <summary>
    /// Same pattern for the second ad name, whose success path grants the gem bonus through
    /// GetGems.
    /// </summary>
    public void initEventOpen1()
    {
        EventManager.GetInstance.AddEventListener(AdNames1[0] + "_video_success", new Event_CallBack(video_success1));
        EventManager.GetInstance.AddEventListener(AdNames1[0] + "_video_fail", new Event_CallBack(video_fail1));
    }

    public void removeEventOpen1()
    {
        EventManager.GetInstance.RemoveEventListener(AdNames1[0] + "_video_success", new Event_CallBack(video_success1));
        EventManager.GetInstance.RemoveEventListener(AdNames1[0] + "_video_fail", new Event_CallBack(video_fail1));
    }

    private void IsAdready1()
    {
        initEventReady1();
        ADManager.Instance.IsAdReady(AdNames1[0]);
    }
    public void OpenAdContinue1()
    {
        initEventOpen1();
        ADManager.Instance.OpenAd(AdNames1[0]);
    }
    #region  {视频广告}

    public void initEventReady1()
    {
        EventManager.GetInstance.AddEventListener(AdNames1[0] + "_ready_success", new Event_CallBack(check_success1));
        EventManager.GetInstance.AddEventListener(AdNames1[0] + "_ready_fail", new Event_CallBack(check_fail1));

    }

    public void removeEventReady1()
    {
        EventManager.GetInstance.RemoveEventListener(AdNames1[0] + "_ready_success", new Event_CallBack(check_success1));
        EventManager.GetInstance.RemoveEventListener(AdNames1[0] + "_ready_fail", new Event_CallBack(check_fail1));
    }
    /// <summary>
    /// The gem button is shown or hidden according to whether this ad is available.
    /// </summary>
    void check_success1(object _data)
    {
        Debug.Log("check_success");
        isRebirthAdReady1 = true;
        obj_getGems.SetActive(true);
        removeEventReady1();
    }

    void check_fail1(object _data)
    {
        
        Debug.Log("check_fail");
        isRebirthAdReady1 = false;
        obj_getGems.SetActive(false);
        removeEventReady1();
    }
    bool isRebirthAdReady1;
    bool isRebirthAdSuccess1;
    /// <summary>
    /// Gems are granted before the listeners are removed; a failed video grants nothing.
    /// </summary>
    private void video_success1(object _data)
    {
        Debug.Log("video_success");
        isRebirthAdSuccess1 = true;
        GetGems();
        removeEventOpen1();
    }

    private void video_fail1(object _data)
    {
        isRebirthAdSuccess1 = false;
        removeEventOpen1();
    }
    #endregion
    /// <summary>
    /// Order matters: the static text mirrors are set before ChangeCoins writes through them, and
    /// Restart runs before Build so the round flags start clean.
    /// </summary>
    void Start()
    {
        // targetFrameRate is only honoured while vSync is off, so both settings are made together.
        QualitySettings.vSyncCount = 0;  //将垂直同步数量设置为0 
        Application.targetFrameRate = 60;  //目标帧率设定为60

        //Get the text Objects
        txt_endScoreOutS = txt_endScoreOut;
        txt_endScoreS = txt_endScore;
        txt_endBestOutS = txt_endBestOut;
        txt_endBestS = txt_endBest;

        txt_FendScoreOutS = txt_FendScoreOut;
        txt_FendScoreS = txt_FendScore;
        txt_FendBestOutS = txt_FendBestOut;
        txt_FendBestS = txt_FendBest;

        //Calculate won Kristall
        //get Kristall in range(int) valueMin, valueMax-1
        i_getCrystal = Random.Range(25, 51);
        itemp_getCrystal = i_getCrystal;

        //Update Level
        EndLevelOut.text = "关卡 " + (scr_Perm.i_level + 1);
        EndLevel.text = "关卡 " + (scr_Perm.i_level + 1);
        FEndLevelOut.text = "关卡 " + (scr_Perm.i_level + 1);
        FEndLevel.text = "关卡 " + (scr_Perm.i_level + 1);

        //static text kristall Shop
        txt_myCrystalS= txt_myCrystal;
        txt_myCrystalOutS=txt_myCrystalOut;

        //Static txt_coin Shop
        txt_coin = _txt_coin;

        //Restart
        Restart();

        //Spawn ball and stage
        Build();

        //Calculate current Kristall
        ChangeCoins();

        //Active End kristall
        txt_endCrystal.text = "+" + i_getCrystal.ToString();
        txt_endCrystalOut.text = "+" + i_getCrystal.ToString();

        //std gameObject
        obj_gridLevelS = obj_gridLevel;
        obj_scoreS = txt_scoreOut.gameObject;
        obj_winS = obj_win;
        obj_failS = obj_fail;
        obj_gemsS = obj_gems;
        SetText();
        //change btn image to vib
        ClickVib(true);

        perm = perm_;
        //Schauen ob der Mark und kristall > alle list stages, wenn ja Mark SetActive true, wenn nein Mark false

        MapMark();
        // Offers the gem button on every third level by displayed number (3, 6, 9…) when
        // perm.CheckNet is true; check_success1 and check_fail1 can change it later.
        if ((scr_Perm.i_level + 1)%3 == 0&&perm.CheckNet())
        {
            obj_getGems.SetActive(true);

        }
        
    }
    void Restart()
    {
        bl_crystalAnim = false;
        stageNow = 0;
        i_animCrystal = 0;
        bl_start = false;
        bl_waitEnd = false;
        won = false;
        bl_animPanelPopup = false;
    }
    /// <summary>
    /// Does nothing until scr_Perm.accept is true. It then hides the menus, lets the player move
    /// through scr_Player.bl_move, sets bl_start, and turns off raycasts on the start image so it
    /// stops taking taps.
    /// </summary>
    public void GameStart()
    {
        if (scr_Perm.accept)
        {
            perm.BannerShow();

            perm.InfoStart();
            obj_titel.SetActive(false);
            obj_tts.SetActive(false);
            obj_shop.SetActive(false);
            obj_option.SetActive(false);
            obj_map.SetActive(false);
            // obj_NoAD is optional; Unity's object-to-bool check skips it when unassigned.
            if(obj_NoAD)
            obj_NoAD.SetActive(false);
            scr_Player.bl_move = true;
            bl_start = true;
            txt_scoreOut.gameObject.SetActive(true);
            obj_gridLevel.SetActive(true);
            img_start.raycastTarget = false;
        }
    }

    //Start new Build
    public void GameRestart()
    {
        // Interstitial rule: after a win it is shown when i_level%3 is 0, after a loss when
        // (i_level+1)%3 is 0, and never once the gem bonus was claimed. For example, a loss on
        // i_level 2 shows it.
        if (won)
        {
            if (scr_Perm.i_level % 3 == 0 && !bl_gems)
            {
                
                perm.ShownInterstitial();
            }
          
        }
        else 
        {
            if ((scr_Perm.i_level + 1) % 3 == 0 && !bl_gems)
            {
              
                perm.ShownInterstitial();
            }
            
        }
        // Reloads scene 0 and saves, which rebuilds the level through Start.
        Scr_Fade.SetScene(0);
        scr_Perm.Save();
    }

    //Game Ende zeigen
    public static void End(bool win)
    {
        // The win path rewards gems, updates best, saves and switches difficulty; the loss path
        // only updates the texts and best, then resets the score without saving.
        if (win)
        {
            Debug.Log("winnnnnnn");
            ADManager.Instance.OpenAd("level_win_mfzs");
            // Interstitial on a win unless i_level%3 is 0: i_level 4 shows one, i_level 3 does
            // not.
            if (scr_Perm.i_level % 3 != 0)
            {

                perm.ShownInterstitial();

            }
        //顶部广告打开
        perm.InfoWin();
            //Ausgabe
            scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_win);
            obj_gridLevelS.SetActive(false);
            obj_scoreS.SetActive(false);
            obj_winS.SetActive(true);
            obj_gemsS.SetActive(true);
            //get Kristall
            i_animCrystal = scr_Perm.i_gems;
            bl_crystalAnim = true;
            // Restores the base reward in case GetGems replaced i_getCrystal with the fivefold
            // amount earlier in this scene.
            i_getCrystal = itemp_getCrystal;
            scr_Perm.i_gems += i_getCrystal;

            //aufrufen des Highscore
            if (i_score > i_best)
            {
                i_best = i_score;
            }
            scr_Perm.Save();
            //Ausgabe
            txt_endScoreOutS.text = "分数 " + i_score.ToString();
            txt_endScoreS.text = "分数 " + i_score.ToString();
            txt_endBestOutS.text = "最佳分数 " + i_best.ToString();
            txt_endBestS.text = "最佳分数 " + i_best.ToString();

            scr_Perm.SetDifficulty(true);
            bl_animPanelPopup = true;
            bl_animWin = win;
        }
        else if (!win)
        {
            Debug.Log("failllll");
            ADManager.Instance.OpenAd("level_fail");
            // perm.revive is set by a successful revive, so a second loss after reviving skips the
            // interstitial.
            if (!perm.revive)
                perm.ShownInterstitial();

        //顶部广告打开
            perm.InfoFail();
            //Ausgabe
            txt_FendScoreOutS.text = "分数 " + i_score.ToString();
            txt_FendScoreS.text = "分数 " + i_score.ToString();
            //aufrufen des Highscore
            if (i_score > i_best)
            {
                i_best = i_score;
            }

            txt_FendBestOutS.text = "最佳分数 " + i_best.ToString();
            txt_FendBestS.text = "最佳分数 " + i_best.ToString();
            // The score is zeroed only after being written to the fail texts, so the panel still
            // shows the final score.
            i_score = 0;
            obj_gridLevelS.SetActive(false);
            obj_scoreS.SetActive(false);
            obj_failS.SetActive(true);

            scr_Perm.SetDifficulty(false);
            bl_animPanelPopup = true;
            bl_animWin = win;
        }
    }

    //Starte Mapbuild
    void Build()
    {
        //Stage pos
        scr_cup = new scr_Cup[scr_Perm.i_stages];
        //Build full Map
        for (int i = 0; i < scr_Perm.i_stages; i++)
        {
            SpawnStage(i);
            scr_cup[i].Init(SpawnCollectables(i));
        }
        //Environment
        SetEnvironment();
    }

    //Stage
    void SpawnStage(int i)
    {
        //erstellen der Stages
        Transform tr = Instantiate(pref_stage).transform;
        // Decoration appears only on levels 0–59: from 60 to 89 SpawnHouse returns 2, and from 90
        // up SpawnForest returns 2.
        if (SpawnHouse() != 2&&SpawnForest()!=2)
        {
            Transform tr1 = Instantiate(pref_deko[Random.Range(0, pref_deko.Length)]).transform;
            tr1.SetParent(tr, false);
            tr1.localPosition = new Vector3(0, 25f, 0);
        }
        // haus flips sign after each piece, so pieces alternate left and right, and the second one
        // is turned 180° to face inward.
        int haus = 1;
        for (int j = 0; j < SpawnHouse(); j++)
        {
            Transform tr1 = Instantiate(pref_haus[Random.Range(0, pref_haus.Length)]).transform;
            tr1.SetParent(tr, false);
            // Offset from centre is half of (20 + stage width + piece width). For i 0 and a piece
            // scaled 4 wide: (20+30+4)/-2 = −27 for the first piece, then +27 for the second.
            tr1.localPosition = new Vector3((20 + 30 * Mathf.Pow(1.125f, i) + tr1.localScale.x) / -2 * haus, 0, 0);
            if (j == 1)
            {
                tr1.localEulerAngles = Vector3.up * 180;
            }
            haus *= -1;
        }
        for (int j = 0; j < SpawnForest(); j++)
        {
            Transform tr1 = Instantiate(pref_forest[Random.Range(0, pref_forest.Length)]).transform;
            tr1.SetParent(tr, false);
            tr1.localPosition = new Vector3((30 * Mathf.Pow(1.125f, i) + tr1.localScale.x) / -2 * haus, 0, 0);
            if (j == 1)
            {
                tr1.localEulerAngles = Vector3.up * 180;
            }
            haus *= -1;
        }
        scr_cup[i] = tr.GetChild(1).GetComponent<scr_Cup>();
        // Ground scale before lengthening by 180; its z is the denominator when stretching the
        // side walls below.
        Vector3 v = tr.GetChild(0).localScale;
        tr.GetChild(0).localScale += Vector3.forward * 180;

        // First stage centre z = half its ground length + 15, e.g. a length of 200 gives 115.
        // Later stages advance by half their own length + half the previous ground + 10.
        if (i == 0)
        {
                v3_spawnPos.z = tr.GetChild(0).localScale.z / 2 + 15;
        }
        else
        {
            v3_spawnPos.z = v3_spawnPos.z + (tr.GetChild(0).localScale.z / 2 + tr_preStage.localScale.z / 2 + 10);
        }

        v3_spawnPos.y = -25.5f;
        tr.position = v3_spawnPos;
        // Ground width grows by 1.125 per stage: 30, 33.75, about 37.97, and so on.
        tr.GetChild(0).localScale = new Vector3(30 * Mathf.Pow(1.125f, i), tr.GetChild(0).localScale.y, tr.GetChild(0).localScale.z);
        // The cup and the other two parts are placed relative to the ground's half length, so they
        // move with it.
        scr_cup[i].transform.localPosition = new Vector3(scr_cup[i].transform.localPosition.x, scr_cup[i].transform.localPosition.y, tr.GetChild(0).localScale.z / 2 + 5 + 1);
        tr.GetChild(2).localPosition = new Vector3(tr.GetChild(2).transform.localPosition.x, tr.GetChild(2).transform.localPosition.y, tr.GetChild(0).localScale.z / 2 - 5 + 0.5f);
        tr.GetChild(3).GetChild(0).localPosition = new Vector3(tr.GetChild(3).GetChild(0).transform.localPosition.x, tr.GetChild(3).GetChild(0).transform.localPosition.y, tr.GetChild(0).localScale.z / 2 + 10 + 0.5f);
        // Side walls are pushed out by half the ground width, left to negative x and right to
        // positive x.
        Vector3 v3 = tr.GetChild(0).localScale.x / 2 * Vector3.left;
        scr_cup[i].tr_L.localPosition += v3;
        scr_cup[i].tr_R.localPosition += v3 * -1;
        // Wall length is scaled by the same ratio as the ground: an original z of 20 stretched to
        // 200 multiplies the wall z by 10.
        scr_cup[i].tr_L.localScale = new Vector3(scr_cup[i].tr_L.localScale.x, scr_cup[i].tr_L.localScale.y, scr_cup[i].tr_L.localScale.z * tr.GetChild(0).localScale.z / v.z);
        scr_cup[i].tr_R.localScale = new Vector3(scr_cup[i].tr_R.localScale.x, scr_cup[i].tr_R.localScale.y, scr_cup[i].tr_R.localScale.z * tr.GetChild(0).localScale.z / v.z);
        scr_cup[i].stop.localScale = new Vector3(30 * Mathf.Pow(1.125f, i),50,150);
        // Moves this object out of child 3 before child 3 is widened, then moves it back. With the
        // world transform kept on each move, it is not stretched by the 1.125^i factor.
        tr.GetChild(3).GetChild(0).GetChild(0).SetParent(tr);
        tr.GetChild(1).localScale = new Vector3(tr.GetChild(1).localScale.x * Mathf.Pow(1.125f, i),
            tr.GetChild(1).localScale.y, tr.GetChild(1).localScale.z);
        tr.GetChild(3).localScale = new Vector3(tr.GetChild(3).localScale.x * Mathf.Pow(1.125f, i),
            tr.GetChild(3).localScale.y, tr.GetChild(3).localScale.z);
        tr.GetChild(tr.childCount - 1).SetParent(tr.GetChild(3).GetChild(0));

        tr_preStage = tr.GetChild(0);
        //最后一层球加速
        if (CheckLastStage(i))
        {
            scr_cup[i].bl_bonusLine = true;
            foreach (MeshRenderer a in tr.GetChild(0).GetComponentsInChildren<MeshRenderer>())
            {
                a.material = mat_bonusLineGround;
                if (a.tag == "bonuslinerand")
                {
                    a.material = mat_bonusLineMarkierung;
                }
               
            }
            foreach (MeshRenderer a in scr_cup[i].tr_L.GetComponentsInChildren<MeshRenderer>())
            {
                a.material = mat_bonusLineGround;
                if (a.tag == "bonuslinerand")
                {
                    a.material = mat_bonusLineMarkierung;
                }

            }
            foreach (MeshRenderer a in scr_cup[i].tr_R.GetComponentsInChildren<MeshRenderer>())
            {
                a.material = mat_bonusLineGround;
                if (a.tag == "bonuslinerand")
                {
                    a.material = mat_bonusLineMarkierung;
                }

            }
        }
    }

    //Sieht das der Stage richtig und der position der Balls Obj
    int SpawnCollectables(int i)
    {
        // The prefab pool is chosen by stage index; only indices 0 to 4 are handled.
        if (i == 0)
        {
            tr = Instantiate(obj_balls1[Random.Range(0, obj_balls1.Length)]).transform;
        }
        else if (i == 1)
        {
            tr = Instantiate(obj_balls2[Random.Range(0, obj_balls2.Length)]).transform;
        }
        else if (i == 2)
        {
            tr = Instantiate(obj_balls3[Random.Range(0, obj_balls3.Length)]).transform;
        }
        else if (i == 3)
        {
            tr = Instantiate(obj_balls4[Random.Range(0, obj_balls4.Length)]).transform;
        }
        else if (i == 4)
        {
            tr = Instantiate(obj_balls5[Random.Range(0, obj_balls5.Length)]).transform;
        }
        // Keeps the z that SpawnStage set for this stage but raises the set to y 1.
        v3_spawnPos.y = 1;
        //low poly mesh
        MeshFilter[] child = tr.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter mf in child)
        {
            // Collectables, meaning anything not tagged Enemy, BOOM or Deko, take the mesh chosen
            // by scr_Perm.CheckMesh, or the crystal mesh and material on a bonus stage.
            if (!CheckLastStage(i))
            {
                if (mf.tag != "Enemy"&&mf.tag != "BOOM" && mf.tag != "Deko")
                    mf.mesh = mesh[scr_Perm.CheckMesh()];
            }
            else
            {
                if (mf.tag != "Enemy" && mf.tag != "BOOM" && mf.tag != "Deko")
                {
                    mf.mesh = ms_crystal;
                    mf.GetComponent<MeshRenderer>().material = mat_crystal;
                }
            }
        }

        // Every enemy starts hidden. Those whose name contains one of scr_Perm.type become
        // candidates, and scr_Perm.i_enemies of them are turned on at random without repeats.
        scr_Perm.CalculateEnemies();
        //aus balls zufählig x Gegner aktiv
        
        int count = 0;
        List<Transform> a = new List<Transform>();
        foreach (Transform Ball in tr)
        {
            if (Ball.tag == "Enemy")
            {
                Ball.gameObject.SetActive(false);
                foreach (string type in scr_Perm.type)
                {
                    if (Ball.name.Contains(type))
                    {
                        count++;
                        a.Add(Ball);
                        break;
                    }
                }

            }

        }
        // The clamp is written back into scr_Perm.i_enemies: with 6 candidates and i_enemies 8, it
        // becomes 6 and all six are shown.
        scr_Perm.i_enemies = scr_Perm.i_enemies > count ? count : scr_Perm.i_enemies;
        for (int j = 0; j < scr_Perm.i_enemies; j++)
        {
            int k = Random.Range(0, a.Count);
            a[k].gameObject.SetActive(true);
            a.RemoveAt(k);
        }

        // A bonus stage hides every child, including the balls, which are still counted below.
        if (CheckLastStage(i))
        {
            foreach (Transform a1 in tr)
            {
                a1.gameObject.SetActive(false);
            }
        }

        tr.position = v3_spawnPos;
        int l = 0;
        Transform t1 = new GameObject().transform;
        // a2 is −1 or 1; every child's x is multiplied by it later, so the set is mirrored half of
        // the time.
        int a2 = Random.Range(0, 2) == 1? 1:-1;
        //床旋转
        if (Random.Range(0, 2) == 0)
        {
            tr.localEulerAngles = new Vector3(0f, -180, 0f);
            foreach (Transform Ball in tr)
            {
                if (!Ball.name.Contains("Enemy2"))
                {
                    t1.position = Ball.position - Vector3.forward * 4;
                    Ball.LookAt(t1);
                }
            }
        }
        // Unity delays Destroy until after the current frame's update, so t1 can still serve as a
        // look target in the next loop.
        Destroy(t1.gameObject);
        // Enemies other than Enemy2 are re-aimed toward −z, overriding the turn above.
        foreach (Transform Ball in tr)
        {
                if (!Ball.name.Contains("Enemy2")&&Ball.tag == "Enemy" )
                {
                t1.position = Ball.position - Vector3.forward;
                Ball.LookAt(t1);
            }

        }
        
        //改tag，balls standart DefaultValue Create
        foreach (Transform Ball in tr)
        {
            // Collectables get the Ball tag, layer 11, a uniform 1.25 scale and fixed rigidbody
            // settings; l counts them.
            if (Ball.tag != "Enemy" && Ball.tag != "BOOM")
            {
                Ball.tag = "Ball";
                Ball.gameObject.layer = 11;
                Ball.localScale = new Vector3(fl_ballSize, fl_ballSize, fl_ballSize);
                var rb = Ball.GetComponent<Rigidbody>();
                rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
                rb.mass = 0;
                rb.drag = 0;
                rb.angularDrag = 0;
                rb.useGravity = true;
                rb.interpolation = RigidbodyInterpolation.None;
                l++;
            }
            Ball.localPosition = new Vector3(Ball.localPosition.x * a2, Ball.localPosition.y, Ball.localPosition.z);
        }
        foreach (Transform Ball in tr)
        {
            // Enemy3 objects are set to local height 0.5.
            if (Ball.name.Contains("Enemy3"))
            {
                Ball.localPosition = new Vector3(Ball.localPosition.x, 0.5f, Ball.localPosition.z);

            }
        }
        // After the last stage, an end piece is placed past that stage's ground, which tr_preStage
        // still holds, with the same spacing rule.
        if (i == scr_Perm.i_stages - 1)
        {
                // By level: 0–29 uses pref_end, 30–89 uses pref_endHouse, and 90 and up uses
                // pref_endForest.
                if (SpawnHouse() == 0 && SpawnForest() == 0)
                {
                    tr_temp = Instantiate(pref_end[Random.Range(0, pref_end.Length)].transform);
                }
                else if (SpawnHouse() == 1 || SpawnHouse() == 2)
                {
                    tr_temp =Instantiate(pref_endHouse[Random.Range(0, pref_endHouse.Length)].transform);
                }
                else if (SpawnForest()!=0)
                {
                    tr_temp = Instantiate(pref_endForest[Random.Range(0, pref_endForest.Length)].transform);
                }
                if (i == 0)
                {
                    v3_spawnPos.z = v3_spawnPos.z +(tr_temp.localScale.z / 2 +  tr_preStage.localScale.z/2 + 10);
                }
                else {
                    v3_spawnPos.z = v3_spawnPos.z + (tr_temp.localScale.z / 2 + tr_preStage.localScale.z / 2 + 10);
                }
                v3_spawnPos.y = -25.5f;
                tr_temp.position = v3_spawnPos;
        }

        // The count includes balls hidden on a bonus stage.
        return l;
    }

    //Garage
    bool CheckLastStage(int i)
    {
        return ((scr_Perm.i_level + 1) % (5) == 0 && i == scr_Perm.i_stages - 1 && scr_Perm.i_level != 0);
    }

    //环境

    public int SpawnHouse()
    {
        if (scr_Perm.i_level > 89)
        {
            return 0;
        }else if (scr_Perm.i_level>59)
        {
            return 2;
        }
        else if (scr_Perm.i_level > 29)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Forests appear only from level 90, two per stage, and they replace the houses.
    /// </summary>
    public int SpawnForest()
    {
        if (scr_Perm.i_level > 89)
        {
            return 2;
        }
        else
        {
            return 0;
        }
    }


    /// <summary>
    /// Writes scr_Perm's colours into the shared material assets, so every renderer using them
    /// changes.
    /// </summary>
    void SetEnvironment()
    {
        mat_water.color = scr_Perm.c_water;
        mat_ground.color = scr_Perm.c_ground;
        mat_bridge.color = scr_Perm.c_bridge;
        mat_markierung.color = scr_Perm.c_markierung;
    }

    //UpdateFrame
    void Update()
    {
        // Runs the revive countdown before the end flags are read.
        fillTime();
        //Skore halten
        txt_scoreOut.text = (i_score).ToString();
        txt_score.text = (i_score).ToString();

        // Handled in a single pass on a loss. On a win it waits until fl_waitEndTime reaches one
        // second.
        if (bl_waitEnd)
        {
            if (won)
            {
                fl_waitEndTime += Time.deltaTime;
                if (fl_waitEndTime >= 1)
                {
                    End(won);
                    bl_waitEnd = false;
                }
            }
            else
            {
                    // Without an earlier revive, the panel is shown if an ad is ready; otherwise,
                    // or after a revive, the loss ends at once.
                    if (!perm.revive)
                    {
                        IsAdready();
                        if (isRebirthAdReady)
                        {

                            obj_Revive.SetActive(true);
                        }
                        else 
                        {
                            End(won);
                        }
                    }
                    else 
                    {
                        End(won);
                    }
                    
                bl_waitEnd = false;
            }
        }

        //Kristall anim in Win
        if (bl_crystalAnim)
        {
            fl_crystalSpeed += Time.deltaTime;
            if (fl_crystalSpeed >= 0.05f)
            {
                Crystal();
                fl_crystalSpeed = 0;
            }
        }

        if (scoreBounceAnim)
        {
            TextBounce();
        }
        //end with delta
        AnimActivateEnd();
    }
    /// <summary>
    /// Static so other code can refresh both gem labels from scr_Perm.i_gems.
    /// </summary>
    public static void ChangeCoins()
    {
        txt_myCrystalS.text = scr_Perm.i_gems.ToString();
        txt_myCrystalOutS.text = scr_Perm.i_gems.ToString();
    }
    /// <summary>
    /// true only refreshes the sprite, as Start does; false toggles scr_Perm.bl_setVibrate first.
    /// Both paths save.
    /// </summary>
    public void ClickVib(bool start)
    {
        if (!start)
        {
            scr_Perm.bl_setVibrate = !scr_Perm.bl_setVibrate;
            if (scr_Perm.bl_setVibrate)
            {
                img_Vib.sprite = spr_VibOn;
            }
            else
            {
                img_Vib.sprite = spr_VibOff;
            }
        }
        else
        {
            if (scr_Perm.bl_setVibrate)
            {
                img_Vib.sprite = spr_VibOn;
            }
            else
            {
                img_Vib.sprite = spr_VibOff;
            }
        }
        scr_Perm.Save();
    }
    /// <summary>
    /// Moves one gem from i_getCrystal to the displayed total and plays a sound, until i_getCrystal
    /// reaches zero.
    /// </summary>
    public void Crystal()
    {
        if (i_getCrystal != 0)
        {
            Debug.Log("加钻石");
            scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_coin);

            i_getCrystal--;
            i_animCrystal++;
            txt_myCrystal.text = i_animCrystal.ToString();
            txt_myCrystalOut.text = i_animCrystal.ToString();
        }
        else
        {
            bl_crystalAnim = false;
        }
    }
    /// <summary>
    /// Grows to 1.5 at 6 units per second (about 0.08 s from 1), then shrinks back at 2 per second
    /// (0.25 s).
    /// </summary>
    public void TextBounce()
    {
        if (!scoreBounceTo)
        {
            obj_scoreS.transform.localScale = Vector3.MoveTowards(obj_scoreS.transform.localScale, Vector3.one * 1.5f, 6 * Time.deltaTime);
            if (obj_scoreS.transform.localScale == Vector3.one * 1.5f)
            {
                scoreBounceTo = true;
            }
        }
        else
        {
            obj_scoreS.transform.localScale = Vector3.MoveTowards(obj_scoreS.transform.localScale, Vector3.one, 2 * Time.deltaTime);
            if (obj_scoreS.transform.localScale == Vector3.one)
            {
                scoreBounceTo = false;
                scoreBounceAnim = false;
            }
        }
    }
    /// <summary>
    /// Shows one more panel every 0.125 s; with 4 panels, the last appears at 0.5 s and the flag
    /// clears on the next tick.
    /// </summary>
    void AnimActivateEnd()
    {
        if (bl_animPanelPopup)
        {
            delta += Time.deltaTime;
            if (delta >= 0.125f)
            {
                if (bl_animWin)
                {
                    if (index < obj_winPanel.Length)
                    {
                        obj_winPanel[index++].SetActive(true);
                        delta = 0;
                    }
                    else
                    {
                        bl_animPanelPopup = false;
                    }
                }
                else
                {
                    if (index < obj_losePanel.Length)
                    {
                        obj_losePanel[index++].SetActive(true);
                        delta = 0;
                    }
                    else
                    {
                        bl_animPanelPopup = false;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Static mirrors so the static ChangePerfectText can reach these objects.
    /// </summary>
    void SetText()
    {
        obj_perfectTextS = obj_perfectText;
        obj_bonusTextS = obj_bonusText;
        obj_sizeTextS = obj_sizeText;
    }
    public static string[] s_textother = new string[] { "酷！", "还行吧", "好样的", "接近满分", "完美"};
    public static string s_perfect = "完美";

    /// <summary>
    /// The Text and its first child's Text get the same string: the fixed perfect word, or a random
    /// pick from s_textother.
    /// </summary>
    public static void ChangePerfectText(bool perfect)
    {
        if (perfect)
        {
            obj_perfectTextS.GetComponent<Text>().text = s_perfect;
            obj_perfectTextS.transform.GetChild(0).GetComponent<Text>().text = s_perfect;
        }
        else
        {
            string a = s_textother[Random.Range(0, s_textother.Length)];

            obj_perfectTextS.GetComponent<Text>().text = a;
            obj_perfectTextS.transform.GetChild(0).GetComponent<Text>().text = a;
        }
        obj_perfectTextS.SetActive(true);
    }
    public void ClickMap()
    {
        Scr_Fade.SetScene(1);
    }
    /// <summary>
    /// Shows the map mark when the gem total covers the threshold for scr_Map.index: 25 at index 0,
    /// 100 at index 1, or 300 while scr_Map.max is false.
    /// </summary>
    public void MapMark()
    {
        if (scr_Map.index == 0 && scr_Perm.i_gems >= 25)
        {

            obj_mark.SetActive(true);

        }
        else if (scr_Map.index == 1 && scr_Perm.i_gems >= 100)
        {

            obj_mark.SetActive(true);

        }
        else if (!scr_Map.max && scr_Perm.i_gems >= 300)
        {

            obj_mark.SetActive(true);

        }
    }
    /// <summary>
    /// Fills the revive bar over three seconds (t 1.5 gives 0.5). At three it hides the panel and
    /// ends the round as a loss.
    /// </summary>
    void fillTime()
    {
        if (obj_Revive.activeInHierarchy)
        {
            t += Time.deltaTime;
            img_fillRevive.fillAmount = t / 3;
            if (t >= 3)
            {
                obj_Revive.SetActive(false);
                End(won);
            }
        }
    }
    public void Weiter() {

        OpenAdContinue();
            }
    /// <summary>
    /// Revives only after a successful video: it marks the revive used, sets the current stage's
    /// cup to rotate, and closes the panel, which stops fillTime.
    /// </summary>
    public void WeiterSuccessCallBack()
    {
        if (isRebirthAdSuccess)
        {
            perm.revive = true;
            scr_cup[stageNow].bl_rotate = true;
            obj_Revive.SetActive(false);
                    
                }
    }
    /// <summary>
    /// Grants five times the rolled reward (40 becomes 200) straight into scr_Perm.i_gems and
    /// starts the count-up from the old total. It also clears perm.revive and sets bl_gems.
    /// </summary>
    public void GetGems()
    {
        perm.revive = false;
        bl_gems = true;
        perm.InfoRewardGems();
            obj_getGems.SetActive(false);
            i_animCrystal = scr_Perm.i_gems;
            bl_crystalAnim = true;
            i_getCrystal = itemp_getCrystal*5;
            scr_Perm.i_gems += i_getCrystal;
    }
}
