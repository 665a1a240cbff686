/*
 * Builds a skin shop that shows one skin preview and one buy/select button per page, with
 * left/right paging that wraps around. Owned skin indices live in the static skins list. The
 * equipped index lives in static i_selectedSkin, which also picks which in-player copy under
 * tr_player is active. Buying spends cost gems from scr_Perm and saves, and choosing an owned skin
 * equips it and closes the shop. A rewarded-ad path asks for readiness each time the shop is
 * enabled, and that readiness flag decides in BuildShop whether each page's ad button is wired or
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class scr_Shop : MonoBehaviour
{
    public GameObject[] pref_skins;
    public GameObject pref_shopButton;
    public Transform tr_parent;

    public GameObject obj_shopCam;
    public GameObject obj_otherCanvas;

    /// <summary>
    /// Built in BuildShop with one entry per prefab in pref_skins order: preview models, buy/select
    /// buttons, and copies parented to the player. The same index addresses all three arrays.
    /// </summary>
    GameObject[] shopSkins;
    GameObject[] shopButton;
    GameObject[] skinsImPlayer;
    [Space(16)] public Transform tr_player;

    /// <summary>
    /// Static, so ownership and the equipped index outlive this component. Start makes sure index 0
    /// is always present, which makes the first skin free.
    /// </summary>
    public static List<int> skins = new List<int>();
    public static int i_selectedSkin = 0;
    /// <summary>
    /// Index of the page currently shown, which may differ from the equipped skin while browsing.
    /// </summary>
    int i_selectedPage;

    /// <summary>
    /// Price in gems of every unowned skin, also shown as the button label.
    /// </summary>
    int cost = 750;
    public Text txt_name;
    public Sprite spr_select;
    public Sprite spr_buy;

    /// <summary>
    /// Stays false until the first OnEnable, which runs before Start and before the arrays exist.
    /// </summary>
    bool first;

    string[] AdNames = { "skin" };


    #region 广告
    /// <summary>
    /// Static skin index that a finished rewarded video unlocks. It is set by the ad button's click
    /// handler and read in video_success.
    /// </summary>
    private static int tempSelectIndex = 0;

    /// <summary>
    /// Listeners are added on each ad request and removed by whichever result callback fires, so
    /// each request is handled once.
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

    /// <summary>
    /// Registers the readiness callbacks before asking ADManager, so a reply sent during the call
    /// still reaches check_success or check_fail.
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

        removeEventReady();
    }
    void check_fail(object _data)
    {
        Debug.Log("check_fail");
        isRebirthAdReady = false;

        removeEventReady();
    }
    /// <summary>
    /// Set by the readiness callbacks and read only in BuildShop.
    /// </summary>
    bool isRebirthAdReady;
    bool isRebirthAdSuccess;
    /// <summary>
    /// Equips the stored skin through UnlockClick, then drops both video listeners.
    /// </summary>
    void video_success(object _data)
    {
        Debug.Log("video_success1111");
        isRebirthAdSuccess = true;

        UnlockClick(tempSelectIndex);

        removeEventOpen();
    }
    void video_fail(object _data)
    {
        isRebirthAdSuccess = false;

        removeEventOpen();
    }
    #endregion
    /// <summary>
    /// Adds skin 0 to the owned list if it is absent, builds every page once, then hides the shop's
    /// parent object so the shop starts closed.
    /// </summary>
    void Start()
    {
        bool idAdd = false;
        for (int i = 0; i < skins.Count; i++)
        {
            if (skins[i] == 0)
            {
                idAdd = true;
                break;
            }
        }

        if (!idAdd)
        {
            skins.Add(0);
        }
        BuildShop();
        transform.parent.gameObject.SetActive(false);
    }

    void BuildShop()
    {
        shopSkins = new GameObject[pref_skins.Length];
        skinsImPlayer = new GameObject[pref_skins.Length];
        shopButton = new GameObject[pref_skins.Length];

        for (int i = 0; i < pref_skins.Length; i++)
        {
            shopSkins[i] = Instantiate(pref_skins[i]);
            // Sets the preview pose: tilted 45 degrees and turned 180, scaled 40 with y squashed
            // to about 26.7 (40 / 1.5). SetParent with worldPositionStays false keeps these as
            // local values.
            shopSkins[i].transform.localEulerAngles = new Vector3(45, 180, 0);
            shopSkins[i].transform.localScale = new Vector3(40, 40 / 1.5f, 40);
            shopSkins[i].transform.localPosition = new Vector3(0, 0, -40);
            shopSkins[i].transform.SetParent(tr_parent, false);
            shopSkins[i].SetActive(false);

            shopButton[i] = Instantiate(pref_shopButton);
            shopButton[i].transform.SetParent(tr_parent, false);
            shopButton[i].transform.localPosition = new Vector3(0, -240, 0);
            shopButton[i].SetActive(false);

            Button temp = shopButton[i].GetComponent<Button>();
            skinObjs[i] = temp;
            // Copies the loop index so each delegate keeps its own page number instead of the
            // final value of i.
            int t = i;
            // The ad button is decided once here from whatever readiness reply has arrived so far;
            // a later reply does not rewire buttons that are already built.
            if (isRebirthAdReady)
            {
                shopButton[i].transform.Find("Button").GetComponent<Button>().onClick.AddListener(delegate { tempSelectIndex = t; OpenAdContinue(); });
            }

            if (!isRebirthAdReady)
            {
                shopButton[i].transform.Find("Button").gameObject.SetActive(false);
            }


            // The main button buys or selects page t.
            temp.onClick.AddListener(delegate { BuyOrSelect(t, temp.gameObject); });


            skinsImPlayer[i] = Instantiate(pref_skins[i]);
            skinsImPlayer[i].transform.SetParent(tr_player, false);
            skinsImPlayer[i].transform.localPosition = Vector3.zero;
            skinsImPlayer[i].transform.localEulerAngles = new Vector3(0, -180, 0);
            skinsImPlayer[i].transform.localScale = new Vector3(1, 1, 1);
            skinsImPlayer[i].SetActive(false);
        }

        // Shows the equipped skin's page; i_selectedSkin must be a valid index into the prefab
        // arrays.
        if (shopSkins.Length != 0)
        {
            shopSkins[i_selectedSkin].SetActive(true);
            shopButton[i_selectedSkin].SetActive(true);
            skinsImPlayer[i_selectedSkin].SetActive(true);
        }
        i_selectedPage = i_selectedSkin;
        ChangeValues();
    }

    /// <summary>
    /// Does a linear search of the owned list; duplicate entries do not change the result.
    /// </summary>
    bool Bought(int i)
    {
        foreach (int j in skins)
        {
            if (j == i)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Owned: equips skin i and closes the shop by hiding tr_parent's parent, showing the other
    /// canvas and turning off the shop camera. Unowned with enough gems: plays the unlock sound,
    /// records ownership, charges cost and equips the skin, leaving the shop open (for example, 900
    /// gems becomes 150). Too few gems: only disables the clicked button. Every path saves through
    /// scr_Perm.
    /// </summary>
    public void BuyOrSelect(int i, GameObject button)
    {
        if (Bought(i))
        {
            // Hides the old in-player copy before the index changes, so only one skin shows on the
            // player.
            skinsImPlayer[i_selectedSkin].SetActive(false);
            i_selectedSkin = i;
            skinsImPlayer[i_selectedSkin].SetActive(true);

            tr_parent.parent.gameObject.SetActive(false);
            obj_otherCanvas.SetActive(true);
            obj_shopCam.SetActive(false);

        }
        else
        {
            if (scr_Perm.i_gems >= cost)
            {
                Debug.Log("可以购买");
                scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_unlock);
                skins.Add(i);
                scr_Perm.i_gems -= cost;
                skinsImPlayer[i_selectedSkin].SetActive(false);
                i_selectedSkin = i;
                skinsImPlayer[i_selectedSkin].SetActive(true);

                scr_Game.ChangeCoins();
            }
            else if (scr_Perm.i_gems < cost)
            {
                Debug.Log("buzhu");
                button.GetComponent<Button>().interactable = false;
            }

            // Refreshes the page so a skin just bought shows the select label.
            ChangeValues();
        }
        scr_Perm.Save();
    }

    public void ChangeSkinSelection(bool right)
    {
        Debug.Log("i_selectedPage" + i_selectedPage);
        scr_Sounds.aud.PlayOneShot(scr_Sounds.ac_but);
        if (right)
        {
            // Hides the current page before the index moves; ChangeValues then restyles the new
            // page before it is shown.
            shopButton[i_selectedPage].SetActive(false);
            shopSkins[i_selectedPage].SetActive(false);

            // Wraps forward: with 5 skins, page 4 goes to 0.
            i_selectedPage = i_selectedPage >= shopSkins.Length - 1 ? 0 : i_selectedPage + 1;
            ChangeValues();

            shopButton[i_selectedPage].SetActive(true);
            shopSkins[i_selectedPage].SetActive(true);

            CoinIsNotEnough(skinObjs[i_selectedPage], i_selectedPage);
        }
        else
        {
            shopButton[i_selectedPage].SetActive(false);
            shopSkins[i_selectedPage].SetActive(false);

            // Wraps backward: with 5 skins, page 0 goes to 4.
            i_selectedPage = i_selectedPage > 0 ? i_selectedPage - 1 : shopSkins.Length - 1;
            ChangeValues();

            shopButton[i_selectedPage].SetActive(true);
            shopSkins[i_selectedPage].SetActive(true);
            CoinIsNotEnough(skinObjs[i_selectedPage], i_selectedPage);
        }
    }

    /// <summary>
    /// With enough gems, only the coin display is refreshed. Otherwise the button of an unowned
    /// page is made non-interactable.
    /// </summary>
    void CoinIsNotEnough(Button btn, int index)
    {
        if (scr_Perm.i_gems >= cost)
        {
            Debug.Log("可以购买");
            scr_Game.ChangeCoins();
        }
        else if (scr_Perm.i_gems < cost)
        {
            if (!Bought(index))
            {
                Debug.Log("buzhu1111");
                btn.interactable = false;
            }

        }
    }
    /// <summary>
    /// Restyles the current page's button from ownership and gems, then writes the skin's name from
    /// its str_name component into txt_name and into that label's first child Text. On the button,
    /// child 0 is the label, child 1 is shown next to a price, and child 2 is hidden once the skin
    /// is owned.
    /// </summary>
    void ChangeValues()
    {
        if (Bought(i_selectedPage))
        {
            shopButton[i_selectedPage].transform.GetChild(2).gameObject.SetActive(false);

            shopButton[i_selectedPage].transform.GetChild(0).GetComponent<Text>().text = "选择";

            shopButton[i_selectedPage].transform.GetChild(1).gameObject.SetActive(false);
            // Centres the label horizontally when no price is shown.
            shopButton[i_selectedPage].transform.GetChild(0).localPosition = new Vector3(0, shopButton[i_selectedPage].transform.GetChild(0).localPosition.y, 0);
            shopButton[i_selectedPage].transform.GetChild(0).GetComponent<Text>().color = Color.white;
            shopButton[i_selectedPage].GetComponent<Image>().sprite = spr_select;
        }
        else
        {
            Debug.Log("kkkk2222222222222222");
            shopButton[i_selectedPage].transform.GetChild(0).GetComponent<Text>().text = cost.ToString();
            shopButton[i_selectedPage].GetComponent<Image>().sprite = spr_buy;

            // Both branches give the same look: HSVToRGB(0, 0, 1) is white, and the label moves to
            // x 16 to make room for child 1. Enough gems also make the button interactable again.
            if (scr_Perm.i_gems >= cost)
            {
                shopButton[i_selectedPage].GetComponent<Button>().interactable = true;
                shopButton[i_selectedPage].transform.GetChild(0).GetComponent<Text>().color = Color.white;
                shopButton[i_selectedPage].transform.GetChild(0).localPosition = new Vector3(16, shopButton[i_selectedPage].transform.GetChild(0).localPosition.y, 0);
                shopButton[i_selectedPage].transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                shopButton[i_selectedPage].transform.GetChild(0).GetComponent<Text>().color = Color.HSVToRGB(0, 0, 1);
                shopButton[i_selectedPage].transform.GetChild(0).localPosition = new Vector3(16, shopButton[i_selectedPage].transform.GetChild(0).localPosition.y, 0);
                shopButton[i_selectedPage].transform.GetChild(1).gameObject.SetActive(true);
            }
        }
        txt_name.text = shopSkins[i_selectedPage].GetComponent<str_name>().skinName;
        txt_name.transform.GetChild(0).GetComponent<Text>().text = shopSkins[i_selectedPage].GetComponent<str_name>().skinName;
    }

    /// <summary>
    /// Ad reward path: equips skin i and closes the shop the same way as selecting an owned skin,
    /// without charging gems or adding i to skins.
    /// </summary>
    public void UnlockClick(int i)
    {
        Debug.Log("UnlockClick" + i);

        skinsImPlayer[i_selectedSkin].SetActive(false);
        i_selectedSkin = i;
        skinsImPlayer[i_selectedSkin].SetActive(true);

        tr_parent.parent.gameObject.SetActive(false);
        obj_otherCanvas.SetActive(true);
        obj_shopCam.SetActive(false);

        scr_Perm.Save();

    }
    /// <summary>
    /// Runs each time the shop is activated and asks again for ad readiness. The first call is
    /// skipped because the arrays are not built yet. Later calls show only the equipped skin's page
    /// and make it the current page.
    /// </summary>
    public void OnEnable()
    {
        Debug.Log("667777777");
        IsAdready();
        if (!first)
        {
            first = true;
        }
        else
        {
            for (int i = 0; i < shopSkins.Length; i++)
            {
                if (i_selectedSkin == i)
                {
                    shopSkins[i].SetActive(true);
                    shopButton[i].SetActive(true);
                }
                else
                {
                    shopSkins[i].SetActive(false);
                    shopButton[i].SetActive(false);
                }
            }
            i_selectedPage = i_selectedSkin;
            ChangeValues();

        }
    }
    /// <summary>
    /// Holds Button components by skin index, filled in BuildShop and passed to CoinIsNotEnough
    /// when paging; it has room for 15 entries.
    /// </summary>
    Button[] skinObjs = new Button[15];
}
