/*
 * Keeps the game's shared state in statics and saves or loads it together with values owned by
 * other scripts. That state covers the level, stage count, gems, settings, palette colours and
 * difficulty. On Awake it caps the frame rate, loads the save, then derives the stage count, the
 * environment look and the platform vibration flags, so Load must come first. It also passes ad
 * requests to the ad control, picks enemy types for a level, and keeps a difficulty score that
 * raises player speed.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;

public class scr_Perm : MonoBehaviour
{

    public static int i_level;
    public static int i_stages;

    /// <summary>
    /// Starts true and is set again only on Android; bl_setVibrate is the value that gets saved.
    /// </summary>
    public static bool bl_vibrate = true;
    public static bool bl_setVibrate = true;
    public static int i_gems;
    public static bool bl_iphone;
    public static bool pushnotstart;
    public static bool accept;

    /// <summary>
    /// Instance flag; while it is set, ShowReward and ShownInterstitial show no ads.
    /// </summary>
    public bool revive;

    public static int i_enemies = 0;
    public static List<string> type = new List<string>();
    /// <summary>
    /// Level offset that enemies begin after; CalculateEnemies compares i_level against it.
    /// </summary>
    public static int i_levelabstand = 0;

    public static Color c_water;
    public static Color c_ground;
    public static Color c_bridge;
    public static Color c_markierung;

    public Material mat_objects;
    public Texture t_normal;
    public Texture t_dark;
    public Texture t_orange;
    public Texture t_pink;
    public Texture t_ice;
    public Texture t_blue;

    public static int environment;
    [Space(32)]
    public Material mat_haus1;
    public Material mat_haus2;
    public Material mat_haus3;
    public Texture[] txt_red;
    public Texture[] txt_orange;
    public Texture[] txt_yellow;
    public Texture[] txt_lila;
    [Header("0 grün, 1 orange, 2 blau, 3 rot, 4 lila")]
    [Space(32)]
    public Material mat_baum1;
    public Material mat_baum2;
    public Material mat_baum3;
    [Space(16)]
    public Texture[] txt_baum1;
    public Texture[] txt_baum2;
    public Texture[] txt_baum3;

    public static int difficulty;

    void Awake ()
    {
        // Turning vSync off lets targetFrameRate take effect.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        // Load must run first, because SetLevel and SetEnvironment both read i_level.
        Load ();
        SetLevel ();
        SetEnvironment ();
        SetVibration ();
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }

    void Start()
    {
    }

    public void BannerShow()
    {
        AdsControl.Instance.ShowBanner();
    }

    public bool CheckNet()
    {

        bool isOKUnity = false;
        // Reports only whether a rewarded ad is available; nothing is shown.
        if(AdsControl.Instance.GetRewardAvailable())
        {
            isOKUnity = true;
        }

        return isOKUnity;
    }
    public bool ShowReward()
    {
        // Returns true only when a rewarded ad was requested; a set revive flag or no available ad
        // returns false.
        bool isOKUnity = false;
        if (!revive)
        {
            if (AdsControl.Instance.GetRewardAvailable())
            {
                AdsControl.Instance.ShowRewardVideo();
                isOKUnity = true;
            }
        }

        return isOKUnity;
    }
    public void ShownInterstitial()
    {
        if (!revive)
        {
            AdsControl.Instance.showAds();
        }
    }

    public void InfoInterstitial()
    {
       
    }

    public void InfoNoNetworkInterstitial()
    {
        
    }

    public void InfoBanner()
    {
        
    }

    public void InfoRewardRevive()
    {
        
    }

    public void InfoRewardGems()
    {
        
    }

    public void InfoStart()
    {
        
    }

    public void InfoWin()
    {
        
    }

    public void InfoFail()
    {
        
    }

    void SetLevel ()
    {
        // Stage count grows with level: levels 0–1 get 2 stages, 2–3 get 3, 4–6 get 4, and 7
        // onward get 5.
        if (i_level <= 1)
        {
            i_stages = 2;
        }
        else if (i_level <= 3)
        {
            i_stages = 3;
        }
        else if (i_level <= 6)
        {
            i_stages = 4;
        }
        else
        {
            i_stages = 5;
        }
    }

    void SetEnvironment ()
    {
        int i_env = 6;
        // Each environment lasts five levels, and the six environments repeat every 30 levels;
        // level 37 gives 37 % 30 = 7, then 7 / 5 = 1.
        environment = i_level % (i_env * 5) / 5;


        // Each branch sets the water, ground, walkway and bridge colours, the fog colour, the
        // object texture, and the house and tree texture sets.
        if (environment == 0)
        {
            //water
            c_water = Color.HSVToRGB(225f / 360, 1f, 1f);
            //sand und houses
            c_ground = Color.HSVToRGB(25f / 360, 1f, 1f);
            //walkways
            c_markierung = Color.HSVToRGB(25f / 360, 1f, 0.375f);
            //bridge
            c_bridge = Color.HSVToRGB(25f / 360, 1f, 0.625f);
            //sky boxes
            RenderSettings.fogColor = Color.HSVToRGB(180f / 360, 0.175f, 1f);

            mat_objects.SetTexture("_MainTex", t_normal);
            SetHouseMaterial(0);
            SetBaumMaterial(3);
        }
        else if (environment == 1)
        {
            //water
            c_water = Color.HSVToRGB(230f / 360, 1f, 1f);
            //sand und houses
            c_ground = Color.HSVToRGB(20f / 360, 1f, 1f);
            //walkways
            c_markierung = Color.HSVToRGB(20f / 360, 1f, 0.375f);
            //bridge
            c_bridge = Color.HSVToRGB(20f / 360, 1f, 0.625f);
            //sky boxes
            RenderSettings.fogColor = Color.HSVToRGB(25f / 360, 0.175f, 1f);

            mat_objects.SetTexture("_MainTex", t_orange);
            SetHouseMaterial(3);
            SetBaumMaterial(0);
        }
        else if (environment == 2)
        {
            //water
            c_water = Color.HSVToRGB(160f / 360, 1f, 0.25f);
            //sand und houses
            c_ground = Color.HSVToRGB(120f / 360, 0.625f, 1f);
            //walkways
            c_markierung = Color.HSVToRGB(160f / 360, 1f, 0.375f);
            //bridge
            c_bridge = Color.HSVToRGB(120f / 360, 0.625f, 0.625f);
            //sky boxes
            RenderSettings.fogColor = Color.HSVToRGB(60f / 360, 0.175f, 1f);

            mat_objects.SetTexture("_MainTex", t_dark);
            SetHouseMaterial(2);
            SetBaumMaterial(1);
        }
        else if (environment == 3)
        {
            //sand und houses
            c_ground = Color.HSVToRGB(350f / 360, 0.75f, 1f);
            //walkways
            c_markierung = Color.HSVToRGB(350f / 360, 1f, 0.375f);
            //bridge
            c_bridge = Color.HSVToRGB(350f / 360, 0.75f, 0.625f);
            //water
            c_water = Color.HSVToRGB(350f / 360, 0.88f, 1f);
            //sky boxes
            RenderSettings.fogColor = Color.HSVToRGB(25f / 360, 0.175f, 1f);

            mat_objects.SetTexture("_MainTex", t_pink);
            SetHouseMaterial(3);
            SetBaumMaterial(2);
        }
        else if (environment == 4)
        {
            //water
            c_water = Color.HSVToRGB(200f / 360, 0.25f, 0.375f);
            //sand und houses
            c_ground = Color.HSVToRGB(25f / 360, 0f, 0.5f);
            //walkways
            c_markierung = Color.HSVToRGB(205f / 360, 0f, 0.25f);
            //bridge
            c_bridge = Color.HSVToRGB(25f / 360, 0f, 0.375f);
            //sky boxes
            RenderSettings.fogColor = Color.HSVToRGB(160f / 360, 0.25f, 1f);

            mat_objects.SetTexture("_MainTex", t_ice);
            SetHouseMaterial(1);
            SetBaumMaterial(4);
        }
        else
        {
            //water
            c_water = Color.HSVToRGB(205f / 360, 1f, 0.375f);
            //sand und houses
            c_ground = Color.HSVToRGB(205f / 360, 0.75f, 1f);
            //walkways
            c_markierung = Color.HSVToRGB(205f / 360, 1f, 0.375f);
            //bridge
            c_bridge = Color.HSVToRGB(205f / 360, 0.75f, 0.625f);
            //sky boxes
            RenderSettings.fogColor = Color.HSVToRGB(280f / 360, 0.175f, 1f);

            // Reached for environment 5, or for any value the branches above don't match.
            mat_objects.SetTexture("_MainTex", t_blue);
            SetHouseMaterial(0);
            SetBaumMaterial(3);
        }
    }

    public void SetHouseMaterial (int i)
    {
        // i must be 0–3; any other value keeps this empty array, and the first index below throws.
        // The chosen array needs at least three textures, one per house material.
        Texture[] t_houses = new Texture[0];

        switch (i)
        {
            case 0:
                t_houses = txt_red;
                break;
            case 1:
                t_houses = txt_orange;
                break;
            case 2:
                t_houses = txt_yellow;
                break;
            case 3:
                t_houses = txt_lila;
                break;
        }

        mat_haus1.SetTexture("_MainTex", t_houses[0]);
        mat_haus2.SetTexture("_MainTex", t_houses[1]);
        mat_haus3.SetTexture("_MainTex", t_houses[2]);
    }

    public void SetBaumMaterial (int i)
    {
        // i indexes each tree array directly; environment 4 passes 4, so each array needs at least
        // five entries.
        mat_baum1.SetTexture("_MainTex", txt_baum1[i]);
        mat_baum2.SetTexture("_MainTex", txt_baum2[i]);
        mat_baum3.SetTexture("_MainTex", txt_baum3[i]);
    }

    void SetVibration ()
    {
        // On platforms other than iPhone and Android, both flags keep their current values.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            bl_iphone = true;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            bl_vibrate = true;
            bl_iphone = false;
        }
    }

    public static void Save ()
    {
        BinaryFormatter bf = new BinaryFormatter ();
        // File.Create overwrites any earlier save. The whole state is written as one Data object
        // gathered from this class, scr_Game, scr_Map and scr_Shop.
        FileStream file = File.Create (Application.persistentDataPath + "/data2.dat");
        bf.Serialize (file, new Data(){
            i_level = i_level,
            i_best = scr_Game.i_best,
            i_money = i_gems,
            index = scr_Map.index,
            max = scr_Map.max,
            i_selectedSkin = scr_Shop.i_selectedSkin,
            bl_setVibrate = bl_setVibrate,
            skins = scr_Shop.skins,
            pushnotstart = pushnotstart,
            accept = accept
        });
        file.Close ();
    }

    public void Load ()
    {
        // Without a save file, every static keeps whatever value it already holds.
        if (File.Exists (Application.persistentDataPath + "/data2.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter ();
            FileStream file = File.Open (Application.persistentDataPath + "/data2.dat", FileMode.Open);
            Data data;
            try
            {
                data = (Data)bf.Deserialize (file);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                // An unreadable save keeps the values as they are; the next Save writes it anew.
                file.Close ();
                return;
            }

            i_level = data.i_level;
            scr_Game.i_best = data.i_best;
            i_gems = data.i_money;
            scr_Map.index = data.index;
            scr_Map.max = data.max;
            scr_Shop.i_selectedSkin = data.i_selectedSkin;
            bl_setVibrate = data.bl_setVibrate;

            // A save without a skin list leaves scr_Shop's current list in place rather than
            // replacing it with null.
            if (data.skins != null)
                scr_Shop.skins = data.skins;

            //notification
            pushnotstart = data.pushnotstart;
            accept = data.accept;

            file.Close ();
        }
    }

    public static int CheckMesh ()
    {
        // Gives the position within the current five-level group, 0 to 4; level 12 gives 2.
        int i = i_level % 5;
        return i;
    }

    public static void SetDifficulty (bool win)
    {
        // The score has no bounds here; GetDifficulty clamps it when it is read.
        if (win)
        {
            Debug.Log("winnnn111111111111");
            difficulty++;
        }
        else
        {
            difficulty--;
        }
    }

    /// <summary>
    /// Clamps the score to 0–10 and adds it to playerSpeed. Called from scr_Player.Restart, which
    /// first resets the speed to 50, this leaves the speed between 50 and 60.
    /// </summary>
    public static void GetDifficulty ()
    {
        if (difficulty > 10)
        {
            difficulty = 10;          
        }
        else if (difficulty < 0)
        {
            difficulty = 0;
        }

        // This adds rather than sets, so each call raises the speed again.
        scr_Player.playerSpeed += difficulty;
    }

    public static void CalculateEnemies()
    {
        if (i_level > i_levelabstand)
        {
            // One enemy per five levels; level 12 gives 2.
            i_enemies = i_level / 5;
            // Types depend on how far i_level is past the offset, in bands of five; with offset 0,
            // level 12 is below 15 and adds Enemy3. Entries are appended to the shared list, which
            // is not cleared here.
            if (i_level < i_levelabstand + 5)
            {
                type.Add("Enemy1");
            }
            else if (i_level < i_levelabstand + 10)
            {
                type.Add("Enemy2");
            }
            else if (i_level < i_levelabstand + 15)
            {
                type.Add("Enemy3");
            }
            else if (i_level < i_levelabstand + 20)
            {
                type.Add("Enemy1");
                type.Add("Enemy2");
            }
            else if (i_level < i_levelabstand + 25)
            {
                type.Add("Enemy1");
                type.Add("Enemy3");
            }
            else if (i_level < i_levelabstand + 30)
            {
                type.Add("Enemy2");
                type.Add("Enemy3");
            }
            else
            {
                type.Add("Enemy1");
                type.Add("Enemy2");
                type.Add("Enemy3");
            }
        }
        else
        {
            // At or below the offset no enemies are counted, and the type list is left as it is.
            i_enemies = 0;
        }
    }
}
