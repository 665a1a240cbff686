/*
 * Shows up to six promoted game icons in a persistent UI prefab on Android, using the count and
 * image URLs supplied by AndroidManager. Start looks up the buttons under the bottomIcons and
 * topIcons children. OpenIcons then shows rows according to the icon count and, on its first call
 * with at least two icons, fills buttons 1 to 6 with indices 0 to 5, starting at the top row's
 * buttons 5 and 6 when there are fewer than four. Each button remembers the index it shows; a
 * click reports that index to the native side and swaps in a random index from the unused pool,
 * returning the clicked one to the pool. Off Android both rows stay hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 热门icon管理
/// 使用方法：在unity中找到相应预制体放在场景中，把该脚本挂载在预制体上即可
/// </summary>
public class IconManager : MonoBehaviour
{

    private static IconManager _instance;
    /// <summary>
    /// Singleton guard like ADManager's: the first instance persists across scenes and later copies
    /// destroy themselves.
    /// </summary>
    private static bool isExist = false;

    private Button m_iconBtn01;
    private Button m_iconBtn02;
    private Button m_iconBtn03;
    private Button m_iconBtn04;
    private Button m_iconBtn05;
    private Button m_iconBtn06;

    private RectTransform m_topIconRoot;
    private RectTransform m_bottomIconRoot;
    /// <summary>
    /// Indices from 0 to iconCount - 1 that are not currently on any button; empty until
    /// initIconImage runs.
    /// </summary>
    private List<int> m_iconIndexUnused;


    private int designIconCount = 6;//默认使用的元素个数
    private int iconCount = 0;
    /// <summary>
    /// Index shown by each button; the defaults 0 to 5 match the first assignment made by
    /// initIconImage with four or more icons.
    /// </summary>
    private int m_clickID01 = 0;
    private int m_clickID02 = 1;
    private int m_clickID03 = 2;
    private int m_clickID04 = 3;
    private int m_clickID05 = 4;
    private int m_clickID06 = 5;
    /// <summary>
    /// Ensures the pool is filled only once; later OpenIcons calls only change visibility.
    /// </summary>
    private bool isInit = false;

  
    /// <summary>
    /// 管理器instance
    /// </summary>
    public static IconManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new IconManager();
            }

            return _instance;
        }
    }
    /// <summary>
    /// 在常驻场景中被创建
    /// </summary>
    private void Awake()
    {
        if (!isExist)
        {
            DontDestroyOnLoad(this.gameObject);
            isExist = true;
            _instance = this;

        }
        else
        {
            Destroy(this.gameObject);

        }
        
    }
	

    // Use this for initialization
	void Start () {
        // The prefab must contain children named bottomIcons and topIcons, with Icon01 to Icon04
        // under the bottom root and Icon05 and Icon06 under the top root; a missing name fails
        // here.
        m_bottomIconRoot = transform.Find("bottomIcons").GetComponent<RectTransform>();
        m_topIconRoot = transform.Find("topIcons").GetComponent<RectTransform>();

        m_iconBtn01 = m_bottomIconRoot.Find("Icon01").GetComponent<Button>();
        m_iconBtn02 = m_bottomIconRoot.Find("Icon02").GetComponent<Button>();
        m_iconBtn03 = m_bottomIconRoot.Find("Icon03").GetComponent<Button>();
        m_iconBtn04 = m_bottomIconRoot.Find("Icon04").GetComponent<Button>();
        m_iconBtn05 = m_topIconRoot.Find("Icon05").GetComponent<Button>();
        m_iconBtn06 = m_topIconRoot.Find("Icon06").GetComponent<Button>();

        //设置点击事件
        m_iconBtn01.onClick.AddListener(OnBtnClicked01);
        m_iconBtn02.onClick.AddListener(OnBtnClicked02);
        m_iconBtn03.onClick.AddListener(OnBtnClicked03);
        m_iconBtn04.onClick.AddListener(OnBtnClicked04);
        m_iconBtn05.onClick.AddListener(OnBtnClicked05);
        m_iconBtn06.onClick.AddListener(OnBtnClicked06);

        //初始化没使用过的元素
        m_iconIndexUnused = new List<int>();
        // The list must exist before OpenIcons, since initIconImage adds to it.
        IconManager.Instance.OpenIcons();
    }

    private void initIconImage()
    {
        // Example with iconCount = 8: the pool first holds 0..7, buttons 1..6 get indices 0..5,
        // and the pool ends as {6, 7}. With two or three icons only the top row shows, so buttons
        // 5 and 6 get indices 0 and 1, and buttons 1 to 4 the rest.
        int first = iconCount < 4 ? 4 : 0;
        for (int i = 0; i < iconCount; i++)
        {
            m_iconIndexUnused.Add(i);
        }
        for (int i = 0; i < designIconCount; i++)
        {
            SetSprite((i + first) % designIconCount + 1, i);
            m_iconIndexUnused.Remove(i);
        }
    }

    private void SetSprite(int btnID, int index)
    {
		string urlString = AndroidManager.GetIconURL(index);

        Debug.Log("图片地址："+urlString);

        //开始请求图片
        Image image = null;

        // Besides choosing the Image, each case records index as the button's click ID, so a later
        // click reports the index now displayed.
        switch (btnID)
        {
            case 1: image = m_iconBtn01.GetComponent<Image>(); m_clickID01 = index; break;
            case 2: image = m_iconBtn02.GetComponent<Image>(); m_clickID02 = index; break;
            case 3: image = m_iconBtn03.GetComponent<Image>(); m_clickID03 = index; break;
            case 4: image = m_iconBtn04.GetComponent<Image>(); m_clickID04 = index; break;
            case 5: image = m_iconBtn05.GetComponent<Image>(); m_clickID05 = index; break;
            case 6: image = m_iconBtn06.GetComponent<Image>(); m_clickID06 = index; break;
        }
        SyncImage.Instance.SetAsyncImage(urlString, image);
  
    }

	private void ShowIcon(bool isShowTop,bool isShowBottom){
		m_topIconRoot.gameObject.SetActive (isShowTop);
		m_bottomIconRoot.gameObject.SetActive (isShowBottom);
	}

    /// <summary>
    /// 打开Icons
    /// </summary>
    public void OpenIcons()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            iconCount = AndroidManager.GetIconCount();
            // Initialisation waits for at least two icons, the fewest that show a row; a smaller
            // count only affects visibility.
            if (!isInit && iconCount >= 2)
            {
                initIconImage();
                isInit = true;
            }
            Debug.Log("打开Icons");
            // Visibility by count: below 2 nothing, 2 or 3 top row only, 4 or 5 bottom row only, 6
            // or more both rows.
            if (iconCount < 2)
            {
                ShowIcon(false, false);
            }
            else if (iconCount >= 2 && iconCount < 4)
            {
                ShowIcon(true, false);
            }
            else if (iconCount >= 4 && iconCount < 6)
            {
                ShowIcon(false, true);
            }
            else if (iconCount >= 6)
            {
                ShowIcon(true, true);
			}
        }
        else
        {
			ShowIcon (false, false);
        }
    }
    /// <summary>
    /// 关闭Icons
    /// </summary>
    public void CloseIcons()
    {
        // Off Android the rows are already hidden by OpenIcons, so nothing is done.
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("关闭Icons");
			ShowIcon (false, false);
        }
    }

    void OnBtnClicked01()
    {
        AndroidManager.OnIconClicked(this.m_clickID01);

        updateIconFromList(1, m_clickID01);
    }
    void OnBtnClicked02()
    {
        AndroidManager.OnIconClicked(this.m_clickID02);

        updateIconFromList(2, m_clickID02);
    }
    void OnBtnClicked03()
    {
        AndroidManager.OnIconClicked(this.m_clickID03);

        updateIconFromList(3, m_clickID03);
    }
    void OnBtnClicked04()
    {
        AndroidManager.OnIconClicked(this.m_clickID04);

        updateIconFromList(4, m_clickID04);
    }
    void OnBtnClicked05()
    {
        AndroidManager.OnIconClicked(this.m_clickID05);

        updateIconFromList(5, m_clickID05);
    }
    void OnBtnClicked06()
    {
        AndroidManager.OnIconClicked(this.m_clickID06);

        updateIconFromList(6, m_clickID06);
    }

    /// <summary>
    ///  从未使用的图片元素集合中更新图片及其存储的集合
    /// </summary>
    /// <param name="btnIndex">相应按钮的索引</param>
    /// <param name="clickID">相应按钮的ID</param>
    void updateIconFromList(int btnIndex,int clickID)
    {
        // With iconCount = 8 and pool {6, 7}, clicking button 2 (index 1) might draw 7: 7 leaves
        // the pool, 1 joins it giving {6, 1}, and button 2 now shows 7. With six or fewer icons
        // the pool is empty and the button keeps its image.
        if (m_iconIndexUnused.Count > 0)
        {
            //随机未使用的图片
            int randIndex = UnityEngine.Random.Range(0, m_iconIndexUnused.Count);
            int index = m_iconIndexUnused[randIndex];

            //将此元素从未使用的元素集合中移除
            m_iconIndexUnused.Remove(index);

            //将此元素ID存入集合
            m_iconIndexUnused.Add(clickID);

            //根据索引刷新图片
            SetSprite(btnIndex, index);
        }
        else
        {
            Debug.Log("未使用的Icon元素为空");
        }
    }
}
