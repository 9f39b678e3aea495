/*
 * Drives a six-tab panel for the leader, miners, items, shop, share and settings. Each tab's
 * button and content object are found by the PageType index. Start wires every button listener,
 * builds the leader buff rows and shop entries once through Build, opens the Leader tab and then
 * hides the panel. Switching tabs always runs setPage(false) for the old page, assigns page, then
 * runs setPage(true), so the previous content is hidden before the new one is shown. The public
 * Insert, Remove and Update methods forward changes to the table views only while the panel is
 * visible and the matching tab is open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public partial class MinersUI : MonoBehaviour
{

    /// <summary>
    /// Tab buttons and their content objects. Both lists are indexed by the integer value of
    /// PageType, so their order must match the enum: 0 is Leader and 5 is Setting.
    /// </summary>
    public List<GameObject> pageBTs=new List<GameObject>();
    public List<GameObject> contents = new List<GameObject>();

    /// <summary>
    /// Order matters: setPage casts page to int to index pageBTs and contents, and the member name
    /// doubles as the translation key for the title.
    /// </summary>
    enum PageType
    {
        Leader,
        Miner,
        Item,
        Shop,
        Share,
        Setting
    }

    public GameObject shopUI;
    public GameObject buffUI;

    public GameObject minerUI;
    public GameObject scrollViewMiner;
    public GameObject scrollViewItem;
    public GameObject content;
    public GameObject contentAll;
    public GameObject closeBT;
    public GameObject titleText;

    public GameObject leaderMinerUI;
    public GameObject leaderContent;
    public GameObject weaponContent;
    public GameObject tinkitContent;

    public GameObject leaderBTs;
    public GameObject leaderInfoBT;
    public GameObject leaderWeaponBT;
    public GameObject leaderTinkitBT;

    public GameObject minerTypeBT;
    public GameObject minerStarBT;
    public GameObject minerRerollBT;
    public List<GameObject> minerListBT = new List<GameObject>();
    public GameObject minerBTs;

    public GameObject shopRebuyImage;
    public GameObject shopRebuyBT;
    public GameObject shopBTs;
    public GameObject shopDiamondBT;
    public GameObject shopCoreBT;
    public GameObject shopDiamondContent;
    public GameObject shopCoreContent;
    public GameObject shopGoldBT;
    public GameObject shopGoldContent;
    public GameObject shopIAPTip;

    public GameObject qqText;

    /// <summary>
    /// Currently shown tab. It starts at the default value Leader (0), and Start confirms it by
    /// invoking the first tab button.
    /// </summary>
    PageType page;

    Dictionary<MinerData, GameObject> miners = new Dictionary<MinerData, GameObject>();

    public GameObject guideArrow;
    public GameObject guideSkillArrow;

    /// <summary>
    /// Gold packs for the Gold sub-tab; Build turns each entry into a ShopUI row under
    /// shopGoldContent. GlobalCSV.Translate runs once, when this static list is initialized, not
    /// each time the shop opens.
    /// </summary>
    public static List<IAPInfo> productInfo = new List<IAPInfo>(){
       new IAPInfo(IAPInfo.IAPInfoType.Gold, "MineLost_Gold100", 500, GlobalCSV.Translate("Gold100"), "100", 100),
       new IAPInfo(IAPInfo.IAPInfoType.Gold, "MineLost_Gold1000", 10000,GlobalCSV.Translate("Gold1000"), "1000", 1000),
       new IAPInfo(IAPInfo.IAPInfoType.Gold, "MineLost_Gold10000", 200000,GlobalCSV.Translate("Gold10000"), "10000", 10000)
    };

    /// <summary>
    /// While non-null, opening the Diamond or Core sub-tab calls RequestIAPProduct. A successful
    /// product fetch removes the timer and sets it to null, which stops further requests.
    /// </summary>
    GlobalTimer shopTimer;
    /// <summary>
    /// Prevents overlapping product requests: it is cleared before a request starts and set back
    /// when the callback runs, whether or not the request succeeded.
    /// </summary>
    private bool shopReqAble=true;

    public GameObject shopBuffUI;

    // Use this for initialization
    void Start()
    {
        closeBT.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            ShowMinersUI(false);
        });

        // Each tab handler follows the same three steps. setPage reads page to choose which button
        // and content to toggle, so the assignment must sit between the two calls.
        pageBTs[0].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            setPage(false);
            page = PageType.Leader;
            setPage(true);
        });
        // Each leader sub-tab shows only its own content. It also colours its own button white and
        // dims the other two to grey (200,200,200) at alpha 128.
        leaderInfoBT.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            leaderContent.SetActive(true);
            weaponContent.SetActive(false);
            tinkitContent.SetActive(false);
            leaderInfoBT.GetComponent<UnityEngine.UI.Image>().color = Color.white;
            leaderWeaponBT.GetComponent<UnityEngine.UI.Image>().color = GlobalMath.colorWithRGBA(200,200,200,128);
            leaderTinkitBT.GetComponent<UnityEngine.UI.Image>().color = GlobalMath.colorWithRGBA(200,200,200,128);
            titleText.GetComponent<UnityEngine.UI.Text>().text = GlobalCSV.Translate("Leader");
        });
        leaderWeaponBT.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            leaderContent.SetActive(false);
            weaponContent.SetActive(true);
            tinkitContent.SetActive(false);
            leaderInfoBT.GetComponent<UnityEngine.UI.Image>().color = GlobalMath.colorWithRGBA(200, 200, 200, 128);
            leaderWeaponBT.GetComponent<UnityEngine.UI.Image>().color = Color.white;
            leaderTinkitBT.GetComponent<UnityEngine.UI.Image>().color = GlobalMath.colorWithRGBA(200, 200, 200, 128);
            titleText.GetComponent<UnityEngine.UI.Text>().text = GlobalCSV.Translate("Weapon");
        });
        leaderTinkitBT.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            leaderContent.SetActive(false);
            weaponContent.SetActive(false);
            tinkitContent.SetActive(true);
            leaderInfoBT.GetComponent<UnityEngine.UI.Image>().color = GlobalMath.colorWithRGBA(200, 200, 200, 128);
            leaderWeaponBT.GetComponent<UnityEngine.UI.Image>().color = GlobalMath.colorWithRGBA(200, 200, 200, 128);
            leaderTinkitBT.GetComponent<UnityEngine.UI.Image>().color = Color.white;
            titleText.GetComponent<UnityEngine.UI.Text>().text = GlobalCSV.Translate("Trinket");
        });
        pageBTs[1].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            setPage(false);
            page = PageType.Miner;
            setPage(true);
        });
        
        // The button image shows the inverse of the stored Tree preference. A click flips and
        // saves the preference, refreshes the image and reloads the miner list.
        minerRerollBT.GetComponent<HDButton>().ChangeImage(!GlobalPrefs.Tree());
        minerRerollBT.GetComponent<HDButton>().onClick.AddListener(delegate ()
        {
            GlobalPrefs.Tree(!GlobalPrefs.Tree());
            minerRerollBT.GetComponent<HDButton>().ChangeImage(!GlobalPrefs.Tree());
            scrollViewMiner.GetComponent<MinersTableView>().Reload();
        });
        for (int i = 0; i < minerListBT.Count; i++)
        {
            // Copy of the loop variable, so each closure keeps its own team index instead of
            // sharing i.
            int index = i;
            minerListBT[index].GetComponent<HDButton>().onClick.AddListener(delegate()
            {
                // Clicking the team that is already selected does nothing.
                if (GlobalConfig.teamList == index)
                {
                    return;
                }
                // Team changes are refused with a short tip while loading is in progress or a boss
                // state is active.
                if (GlobalGame.loading != GlobalGame.LoadType.Not || GlobalGame.isBoss != GlobalGame.BossStatusType.Not)
                {
                    GlobalTips.addTipLite(GlobalCSV.Translate("TeamChangeTipLite"));
                    return;
                }
                // The current team's miners are removed while teamList still names the old team.
                // Only then is the new index saved and applied, and the new team's miners added.
                GlobalController.main.RemoveMiners();
                GlobalPrefs.TeamList(index);
                GlobalConfig.teamList = index;
                GlobalController.main.AddMiners();
                for (int j = 0; j < minerListBT.Count; j++)
                {
                    minerListBT[j].GetComponent<UnityEngine.UI.Image>().color = index == j ? Color.white : GlobalMath.colorWithRGBA(200, 200, 200, 128);
                }
                scrollViewMiner.GetComponent<MinersTableView>().Reload();
                UpdateMinerCount();
            });
            // Sets the initial highlight to match the saved team at startup.
            minerListBT[index].GetComponent<UnityEngine.UI.Image>().color = GlobalConfig.teamList == index ? Color.white : GlobalMath.colorWithRGBA(200, 200, 200, 128);
        }
        minerTypeBT.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            GlobalController.eventsUI.minerTypeUI.GetComponent<MinerTypeUIs>().Build();
        });
        minerStarBT.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            GlobalController.eventsUI.minerStarUI.GetComponent<MinerStarUI>().Build(true, null);
        });

        pageBTs[2].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            setPage(false);
            page = PageType.Item;
            setPage(true);
        });
        pageBTs[3].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
       {
           setPage(false);
           page = PageType.Shop;
           setPage(true);
       });

        // The IAP tip is used only on iPhone. On other platforms it is hidden and the reference
        // nulled, so the null checks in the shop handlers skip it.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            shopIAPTip.GetComponent<UnityEngine.UI.Text>().text = GlobalCSV.Translate("IAPListTip");
        }
        else
        {
            shopIAPTip.SetActive(false);
            shopIAPTip = null;
        }

        shopRebuyBT.GetComponent<HDButton>().onClick.AddListener(delegate()
        {
            // Copies three lines to the clipboard: the device id, the DoubleDiamond value, and the
            // total cores (unopened plus opened). It then opens the iOS purchase panel.
            GlobalTransport.CopyToClipboard(GlobalConfig.udid + "\n" + GlobalData.user.DoubleDiamond + "\n" + (GlobalData.user.CoreCount + GlobalData.user.CoreOpened).ToString());
            GlobalController.eventsUI.iosIAPUI.SetActive(true);
        });
        // The Diamond sub-tab also shows the diamond-output buff row. This sub-tab and Core retry
        // loading store products while shopTimer is still set.
        shopDiamondBT.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            shopCoreContent.SetActive(false);
            shopBuffUI.SetActive(true);
            shopDiamondContent.SetActive(true);
            shopGoldContent.SetActive(false);
            shopCoreBT.GetComponent<UnityEngine.UI.Image>().color = GlobalMath.colorWithRGBA(200, 200, 200, 128);
            shopGoldBT.GetComponent<UnityEngine.UI.Image>().color = GlobalMath.colorWithRGBA(200, 200, 200, 128);
            shopDiamondBT.GetComponent<UnityEngine.UI.Image>().color = Color.white;
            titleText.GetComponent<UnityEngine.UI.Text>().text = GlobalCSV.Translate("Diamond");
            if (shopIAPTip != null)
            {
                shopIAPTip.SetActive(true);
            }
            if (shopTimer != null)
            {
                RequestIAPProduct();
            }
        });
        shopCoreBT.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            shopCoreContent.SetActive(true);
            shopBuffUI.SetActive(false);
            shopDiamondContent.SetActive(false);
            shopGoldContent.SetActive(false);
            shopCoreBT.GetComponent<UnityEngine.UI.Image>().color = Color.white;
            shopGoldBT.GetComponent<UnityEngine.UI.Image>().color = GlobalMath.colorWithRGBA(200, 200, 200, 128);
            shopDiamondBT.GetComponent<UnityEngine.UI.Image>().color = GlobalMath.colorWithRGBA(200, 200, 200, 128);
            titleText.GetComponent<UnityEngine.UI.Text>().text = GlobalCSV.Translate("Core");
            if (shopIAPTip != null)
            {
                shopIAPTip.SetActive(true);
            }
            if (shopTimer != null)
            {
                RequestIAPProduct();
            }
        });
        // The Gold sub-tab hides the IAP tip, because its rows come from the local productInfo
        // list.
        shopGoldBT.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            shopCoreContent.SetActive(false);
            shopBuffUI.SetActive(false);
            shopDiamondContent.SetActive(false);
            shopGoldContent.SetActive(true);
            shopCoreBT.GetComponent<UnityEngine.UI.Image>().color = GlobalMath.colorWithRGBA(200, 200, 200, 128);
            shopGoldBT.GetComponent<UnityEngine.UI.Image>().color = Color.white;
            shopDiamondBT.GetComponent<UnityEngine.UI.Image>().color = GlobalMath.colorWithRGBA(200, 200, 200, 128);
            titleText.GetComponent<UnityEngine.UI.Text>().text = GlobalCSV.Translate("Coin");
            if (shopIAPTip != null)
            {
                shopIAPTip.SetActive(false);
            }
        });

        
        pageBTs[4].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            setPage(false);
            page = PageType.Share;
            setPage(true);
        });
        pageBTs[5].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate()
        {
            setPage(false);
            page = PageType.Setting;
            setPage(true);
        });

        // Build must run once before the first tab opens. Invoking tab 0 makes Leader the page;
        // the panel then hides itself, and SetActiveBTs applies visibility based on progress.
        Build();
        
        pageBTs[0].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        this.gameObject.SetActive(false);
        SetActiveBTs();
    }

    /// <summary>
    /// The Leader tab is always shown and tab index 4 (Share) is always hidden. The others appear
    /// only once progress is past the GuideSkill step.
    /// </summary>
    public void SetActiveBTs()
    {
        bool unlocked = GlobalData.user.Progress > (int)GlobalConfig.ProgressType.GuideSkill;
        for (int i = 0; i < pageBTs.Count; i++)
        {
            if (i == 0)
            {
                pageBTs[i].SetActive(true);
            }
            else if (i == 4)
            {
                pageBTs[i].SetActive(false);
            }
            else
            {
                pageBTs[i].SetActive(unlocked);
            }
        }
    }
    /// <summary>
    /// Called with false for the old page, then true for the new one. The selected tab button is
    /// made non-interactable while its content is shown.
    /// </summary>
    void setPage(bool show)
    {
        GameObject btn = pageBTs[(int)page];
        GameObject pageContent = contents[(int)page];
        btn.GetComponent<UnityEngine.UI.Button>().interactable = !show;
        pageContent.SetActive(show);
        if (show)
        {
            minerBTs.SetActive(page == PageType.Miner);
            // Leader sub-tab buttons appear only if the user has at least one core, counting
            // unopened or opened ones.
            leaderBTs.SetActive(page == PageType.Leader && (GlobalData.user.CoreCount != 0 || GlobalData.user.CoreOpened != 0));
            shopBTs.SetActive(page == PageType.Shop);
            // The rebuy image needs all four conditions: the Shop tab, iPhone, Simplified Chinese
            // and IsForSale.
            shopRebuyImage.SetActive(page == PageType.Shop && Application.platform == RuntimePlatform.IPhonePlayer && GlobalConfig.language == GlobalConfig.LanguageType.Zh_Hans && GlobalConfig.IsForSale);
            qqText.SetActive(page == PageType.Setting && GlobalConfig.language == GlobalConfig.LanguageType.Zh_Hans);

            // Sets a default title from the page name. Miner, Leader and Shop then overwrite it,
            // through UpdateMinerCount or the sub-tab handler invoked below.
            titleText.GetComponent<UnityEngine.UI.Text>().text = GlobalCSV.Translate(page.ToString());
            switch (page)
            {
                case PageType.Miner:
                    scrollViewMiner.GetComponent<MinersTableView>().Reload();
                    UpdateMinerCount();
                    break;
                case PageType.Item:
                    scrollViewItem.GetComponent<ItemsTableView>().Reload();
                    break;
                case PageType.Leader:
                    // Invoking the first sub-tab's handler resets the page to that sub-tab each
                    // time it opens.
                    leaderInfoBT.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    break;
                case PageType.Shop:
                    shopDiamondBT.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Reloads only the visible list: the item list always, and the miner list only when the Tree
    /// preference is on.
    /// </summary>
    public void UpdateWithLayerAdd()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        if (page == PageType.Item)
        {
            scrollViewItem.GetComponent<ItemsTableView>().Reload();
        }
        if (page == PageType.Miner && GlobalPrefs.Tree())
        {
            scrollViewMiner.GetComponent<MinersTableView>().Reload();
        }
    }

    /// <summary>
    /// guideArrow is hidden every frame and shown again only while the Leader tab is at the
    /// GuideUpgrade step. Once progress passes a guide step, that arrow is destroyed and its field
    /// nulled, so it is not checked again.
    /// </summary>
    void Update()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        if (guideArrow != null)
        {
            guideArrow.SetActive(false);
        }
        if (guideSkillArrow != null)
        {
            if (GlobalData.user.Progress == (int)GlobalConfig.ProgressType.GuideSkill)
            {
                guideSkillArrow.SetActive(true);
            }
            else if (GlobalData.user.Progress > (int)GlobalConfig.ProgressType.GuideSkill)
            {
                guideSkillArrow.GetComponent<ArrowUI>().Destroy();
                guideSkillArrow = null;
            }
        }
        switch (page)
        {
            case PageType.Leader:
                    if (guideArrow != null)
                    {
                        if (GlobalData.user.Progress == (int)GlobalConfig.ProgressType.GuideUpgrade)
                        {
                            guideArrow.SetActive(true);
                            // Keeps the arrow's y and moves its x to line up with the leader's
                            // upgrade button.
                            guideArrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(GlobalStatic.positionBase(leaderMinerUI.GetComponent<MinerUI>().upgradeBT.GetComponent<RectTransform>()).x, guideArrow.GetComponent<RectTransform>().anchoredPosition.y);
                        }
                        else if (GlobalData.user.Progress > (int)GlobalConfig.ProgressType.GuideUpgrade)
                        {
                            guideArrow.GetComponent<ArrowUI>().Destroy();
                            guideArrow = null;
                        }
                    }
                   
                    // Rechecked every frame, so the leader sub-tab buttons appear as soon as the
                    // first core exists.
                    leaderBTs.SetActive(GlobalData.user.CoreCount != 0 || GlobalData.user.CoreOpened != 0);
                break;
            case PageType.Miner:

                break;
            case PageType.Item:

                break;
            case PageType.Shop:

                break;
            case PageType.Share:

                break;
            case PageType.Setting:

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Like the other change notifications below, this is ignored while the panel is hidden or
    /// another tab is open. setPage fully reloads the list when the tab opens again, so skipped
    /// changes still appear.
    /// </summary>
    public void InsertMiner(MinerData data)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        if (page == PageType.Miner)
        {
            scrollViewMiner.GetComponent<MinersTableView>().AddMiner(data);
        }
    }

    public void RemoveMiner(MinerData data)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        if (page == PageType.Miner)
        {
            scrollViewMiner.GetComponent<MinersTableView>().RemoveMiner(data);
        }
    }

    public void InsertItem(ItemInfo data)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        if (page == PageType.Item)
        {
            Debug.Log("新增物品");
            scrollViewItem.GetComponent<ItemsTableView>().AddItem(data);
        }
    }

    public void UpdateMiner(MinerData data)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        if (page == PageType.Miner)
        {
            scrollViewMiner.GetComponent<MinersTableView>().UpdateMiner(data);
        }
    }

    public void UpdateMinerCount()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }
        if (page == PageType.Miner)
        {
            // The title is the page name, followed by the current team's miner count over
            // TeamCount. For example, 3 miners with TeamCount 5 gives a title ending in "3/5".
            titleText.GetComponent<UnityEngine.UI.Text>().text = GlobalCSV.Translate(page.ToString()) + "  " + GlobalData.minersTeamCount[GlobalConfig.teamList] + "/" + GlobalData.user.TeamCount;
        }
    }

    /// <summary>
    /// Instantiates rows once. It makes one BuffUI under the leader info for each ItemBuffType from
    /// 0 up to but not including All. It adds one Gold row per productInfo entry, and one row per
    /// store product already known, placed by type.
    /// </summary>
    public void Build()
    {
        
        leaderMinerUI.GetComponent<MinerUI>().Build(GlobalData.me);
        // Stretches the leader rows to the configured width and keeps the existing cell height.
        leaderContent.GetComponent<GridLayoutGroup>().cellSize = new Vector2(GlobalConfig.width, leaderContent.GetComponent<GridLayoutGroup>().cellSize.y);
        for (int type = 0; type < (int)GlobalConfig.ItemBuffType.All; type++)
        {
            GameObject Item = Instantiate(buffUI);
            Item.GetComponent<BuffUI>().Build((GlobalConfig.ItemBuffType)type);
            Item.transform.SetParent(leaderContent.transform);
            // After reparenting, z is reset to 0 and scale to one so each row fits the layout.
            Item.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(Item.GetComponent<RectTransform>().anchoredPosition3D.x, Item.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
            Item.transform.localScale = Vector3.one;
        }

        shopBuffUI.GetComponent<BuffUI>().Build(GlobalConfig.ItemBuffType.DiamondOutput);
        for (int type = 0; type < productInfo.Count; type++)
        {
            IAPInfo item = productInfo[type];
            GameObject Item = Instantiate(shopUI);
            Item.GetComponent<ShopUI>().Build(item);
            Item.transform.SetParent(shopGoldContent.transform);
            Item.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(Item.GetComponent<RectTransform>().anchoredPosition3D.x, Item.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
            Item.transform.localScale = Vector3.one;
        }

        for (int type = 0; type < GlobalIAP.productInfo.Count; type++)
        {
            IAPInfo item = GlobalIAP.productInfo[type];
            GameObject Item = Instantiate(shopUI);
            Item.GetComponent<ShopUI>().Build(item);
            // Any product whose type is not Diamond goes to the Core list.
            Item.transform.SetParent(item.type == IAPInfo.IAPInfoType.Diamond ? shopDiamondContent.transform : shopCoreContent.transform);
            Item.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(Item.GetComponent<RectTransform>().anchoredPosition3D.x, Item.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
            Item.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Fetches store products only when no request is pending and the network is reachable.
    /// </summary>
    void RequestIAPProduct()
    {
        if (!shopReqAble)
        {
            return;
        }
        if (!GlobalTransport.IsReachability())
        {
            return;
        }
        shopReqAble = false;
        GlobalIAP.requestProductInfo(delegate (bool success)
        {
            shopReqAble = true;
            // If shopTimer was cleared while the request was pending, the result is dropped.
            if (shopTimer == null)
            {
                return;
            }
            if (success)
            {
                // Adds a row for every product in the refreshed list, sorted into Diamond or Core
                // content as in Build.
                for (int type = 0; type < GlobalIAP.productInfo.Count; type++)
                {
                    IAPInfo item = GlobalIAP.productInfo[type];
                    GameObject Item = Instantiate(shopUI);
                    Item.GetComponent<ShopUI>().Build(item);
                    Item.transform.SetParent(item.type == IAPInfo.IAPInfoType.Diamond ? shopDiamondContent.transform : shopCoreContent.transform);
                    Item.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(Item.GetComponent<RectTransform>().anchoredPosition3D.x, Item.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
                    Item.transform.localScale = Vector3.one;
                }
                // Success ends the retries: the timer is removed and nulled, and the IAP tip is
                // destroyed.
                GlobalTimers.RemoveTimer(shopTimer);
                shopTimer = null;
                if (shopIAPTip != null)
                {
                    Destroy(shopIAPTip);
                    shopIAPTip = null;
                }
            }
        });
    }

    void HideSelf()
    {
        this.gameObject.SetActive(false);
    }
}
