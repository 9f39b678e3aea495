/*
 * Shows one miner in a detail panel and wires the panel's buttons to hire, reroll, fire, star-up
 * and rename actions. The miner is either an unhired candidate from GlobalData.minersNone or a
 * hired miner. Start registers every listener once, and each handler reads the data field, so
 * Build must run before any button is pressed. Unity's Update keeps button states current each
 * frame, and RerollUI fades the special text in after a reroll. The video-ad paths set
 * GlobalGame.loading to Normal while an ad or its prompt is up, and set it back to Not in the ad's
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MinerInfoUI : MonoBehaviour
{
	public GameObject minerText;
	public GameObject closeBT;
	public GameObject maskBT;
    public GameObject minerNameHeadText;
    public GameObject minerNameText;
    public GameObject minerNameInput;
    public GameObject minerNameChangeIcon;
    public GameObject minerStarText;
	public GameObject minerHeadImage;
    public GameObject minerIconImage;
    public GameObject minerLevelText;
    public GameObject minerAttackText;
    public GameObject minerLevelNameText;
    public GameObject minerAttackNameText;
    public GameObject minerSpecialText;
    public GameObject hireBT;
    public GameObject hireVideoBT;
    public GameObject hireCostText;
    public GameObject hireNameText;
    public GameObject hireDiamondImage;
    public GameObject freeNameText;
    public GameObject rerollVideoBT;
    public GameObject rerollCostText;
    public GameObject rerollBT;
    public GameObject rerollDiamondImage;
    public GameObject rerollName;
    public GameObject starBT;
    public GameObject starName;
    public GameObject sellBT;
    public GameObject sellCountText;
    public GameObject sellNameText;
    public GameObject leftBT;
    public GameObject rightBT;

    /// <summary>
    /// The miner on display, set by Build. Update skips all work while it is still null.
    /// </summary>
    private MinerData data;
    /// <summary>
    /// The canNext flag from Build. It shows the left and right arrows and lets CheckNextMiner open
    /// the next candidate after a fire.
    /// </summary>
    private bool checkNext;
    /// <summary>
    /// True when the CoreContract trinket's quality is at least the miner's quality. Hiring then
    /// costs 0 and the video-hire button stays hidden.
    /// </summary>
    private bool isFree;
    /// <summary>
    /// Alpha for the special text, from 0 to 1. It stays at 1 except during the reroll fade.
    /// </summary>
    private float rerollProgress = 1;
    /// <summary>
    /// Non-null only while the reroll fade runs. It blocks a second RerollUI and keeps the reroll
    /// buttons disabled.
    /// </summary>
    private Tweener rerollTweener;
    /// <summary>
    /// Stays 0 until the first SetSpecialText stores the text's starting font size.
    /// </summary>
    private int specialFontSize;
    
    // Use this for initialization
    void Start ()
	{
        // The new name is saved when editing ends. Build enables the field only for hired miners.
        minerNameInput.GetComponent<InputField>().onEndEdit.AddListener((s) => {
            GlobalGame.minerNameChange(data,s);
        });

        // Rotates the candidate list with the shown miner kept last. For example, with [A,B,C]
        // showing C, left moves A to the end to give [B,C,A] and shows A. The guard ignores
        // presses once the miner has left minersNone, for example after a hire.
        leftBT.GetComponent<Button>().onClick.AddListener(() => {
            if (!GlobalData.minersNone.Contains(data)) return;
            MinerData newData = GlobalData.minersNone[0];
            GlobalData.minersNone.Remove(newData);
            GlobalData.minersNone.Add(newData);
            Build(newData,checkNext);
            GlobalController.eventsUI.minerEvent.GetComponent<EventUI>().Refresh(false);
        });

        // The reverse step. With [A,B,C] showing C, right moves C to the front to give [C,A,B] and
        // shows B, the new last element.
        rightBT.GetComponent<Button>().onClick.AddListener(() => {
            if (!GlobalData.minersNone.Contains(data)) return;
            GlobalData.minersNone.Remove(data);
            GlobalData.minersNone.Insert(0, data);
            Build(GlobalData.minersNone[GlobalData.minersNone.Count-1], checkNext);
            GlobalController.eventsUI.minerEvent.GetComponent<EventUI>().Refresh(false);
        });

        maskBT.GetComponent<Button>().onClick.AddListener(()=>{
            gameObject.SetActive(false);
        });
    
        closeBT.GetComponent<Button>().onClick.AddListener(()=>{
            gameObject.SetActive(false);
        });

        hireBT.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Checked before any cost, so no diamonds are spent when the hired roster is full.
            if (GlobalData.miners.Count>=GlobalConfig.minerHiredCountMax)
            {
                GlobalTips.addTipLite(GlobalCSV.Translate("MinerHiredMaxTipLite"));
                return;
            }
            if (data.statusList[0] == GlobalConfig.MinerStatusType.None)
            {
                // Hiring costs 5^Quality diamonds, so Quality 3 costs 125, or 0 when isFree.
                // Invoking the close button just hides the panel.
                GlobalGame.hireMiner(data, isFree ? 0 : (int)Mathf.Pow(5, data.Quality), true);
                closeBT.GetComponent<Button>().onClick.Invoke();
            }
		});

        rerollBT.GetComponent<Button>().onClick.AddListener(() =>
        {
            // Reroll costs 5^(Quality-1)·2^Star, each factor cast to int. Quality 2 at Star 1
            // costs 5·2 = 10, and a Quality of 0 would truncate 5^-1 to 0.
            if (GlobalGame.RerollMinerValue(data, (int)Mathf.Pow(5, data.Quality - 1) * (int)Mathf.Pow(2, data.Star)))
            {
                GlobalTips.addTipLite(GlobalCSV.Translate("RerollSuccessTipLite"));
            }
            else
            {
                GlobalTips.addTipLite(GlobalCSV.Translate("RerollFailedTipLite"));
            }
            // Runs after a success or a failure alike, so the fade plays either way.
            RerollUI();
        });

        rerollVideoBT.GetComponent<Button>().onClick.AddListener(() => {
            ShowADReroll();
        });

        starBT.GetComponent<Button>().onClick.AddListener(() =>
        {
            GlobalController.eventsUI.minerStarUI.GetComponent<MinerStarUI>().Build(true, data);
        });

        hireVideoBT.GetComponent<Button>().onClick.AddListener(() =>
        {
            // One video button serves both cases: hiring for a candidate (status None) and
            // rerolling for a hired miner.
            var isHire = (data.statusList[0] == GlobalConfig.MinerStatusType.None);
            // With no for-sale mode or no ad tip, the ad starts at once without a prompt.
            if (!GlobalConfig.IsForSale || !GlobalConfig.IsShowADTip)
            {
                if (isHire)
                {
                    ShowADHire();
                }
                else
                {
                    ShowADReroll();
                }
                return;
            }
            GlobalGame.loading = GlobalGame.LoadType.Normal;
            // Both the confirm and the cancel callbacks close the prompt and reset loading to Not.
            // The confirm path then hands off to ShowADHire or ShowADReroll.
            GlobalTips.addTip((isHire?GlobalCSV.Translate("ADHire"):GlobalCSV.Translate("ADReroll")) + "\n" + GlobalCSV.Translate("AD"), GlobalCSV.Translate("OK"), (gg,isvideo2) =>
            {
                GlobalTips.removeTip(gg);
                // The ad holds loading again only while it plays.
                GlobalGame.loading = GlobalGame.LoadType.Not;
                if (isHire)
                {
                    ShowADHire();
                }
                else
                {
                    ShowADReroll();
                }
            }, true, (gg) =>
            {
                GlobalTips.removeTip(gg);
                GlobalGame.loading = GlobalGame.LoadType.Not;
            },false,false);
        });

        sellBT.GetComponent<Button>().onClick.AddListener(() =>
        {
            // A miner in the team, or one merely hired, is fired only after a confirmation with
            // its own text. Every fire path then sells the miner, closes the panel and may move on
            // to the next candidate.
            if (data.statusList[GlobalConfig.teamList] == GlobalConfig.MinerStatusType.Team)
            {
                GlobalTips.addTip(GlobalCSV.Translate("FireTip"), GlobalCSV.Translate("OK"), (g,isvideo) => {
                    GlobalTips.removeTip(g);
                    GlobalGame.sellMiner(data);
                    closeBT.GetComponent<Button>().onClick.Invoke();
                    CheckNextMiner();
                }, true, null, false, false);
                return;
            }
            if (data.statusList[GlobalConfig.teamList] == GlobalConfig.MinerStatusType.Hired)
            {
                GlobalTips.addTip(GlobalCSV.Translate("FireTip3"), GlobalCSV.Translate("OK"), (g, isvideo) => {
                    GlobalTips.removeTip(g);
                    GlobalGame.sellMiner(data);
                    closeBT.GetComponent<Button>().onClick.Invoke();
                    CheckNextMiner();
                }, true, null, false, false);
                return;
            }

            // A legendary miner not in the team also needs confirmation. The prompt text is filled
            // with the legendary quality colour as a hex string.
            if (data.Quality == (int)GlobalConfig.QualityType.Legendary)
            {
                GlobalTips.addTip(string.Format(GlobalCSV.Translate("FireTip2"), GlobalMath.colorHx16(GlobalEvent.colorWithQuality(GlobalConfig.QualityType.Legendary))), GlobalCSV.Translate("OK"), (g,isvideo) =>
                {
                    GlobalTips.removeTip(g);
                    GlobalGame.sellMiner(data);
                    closeBT.GetComponent<Button>().onClick.Invoke();
                    CheckNextMiner();
                }, true, null, false, false);
            }
            else
            {
                // Any other miner is sold at once with no prompt.
                GlobalGame.sellMiner(data);
                closeBT.GetComponent<Button>().onClick.Invoke();
                CheckNextMiner();
            }
        });


        // Fixed labels, translated once when the component starts.
        minerText.GetComponent<Text>().text = GlobalCSV.Translate("Miner");
        freeNameText.GetComponent<Text>().text = GlobalCSV.Translate("Free");
        sellNameText.GetComponent<Text>().text = GlobalCSV.Translate("Fire");
        hireNameText.GetComponent<Text>().text = GlobalCSV.Translate("Hire");
    }
    private void ShowADHire()
    {
        // Both the video button and its prompt come here, so the hire limit holds for each.
        if (GlobalData.miners.Count >= GlobalConfig.minerHiredCountMax)
        {
            GlobalTips.addTipLite(GlobalCSV.Translate("MinerHiredMaxTipLite"));
            return;
        }
        // Returns silently when no ad is ready. The button itself is only shown while one is
        // loaded.
        if (!GlobalAD.IsLoaded()) return;
        Umeng.Analytics.Event("mVideoHire", ((GlobalConfig.QualityType)data.Quality).ToString());
        // Background music is muted during the ad and restored in the callback, whether or not the
        // ad succeeded.
        GlobalAudio.BGMVolume(0, false);
        GlobalGame.loading = GlobalGame.LoadType.Normal;
        GlobalAD.Show((success) =>
        {
            GlobalAudio.BGMVolume(1, false);
            GlobalGame.loading = GlobalGame.LoadType.Not;
            if (success)
            {
                // A completed ad hires the miner at a cost of 0.
                GlobalGame.hireMiner(data, 0, true);
                closeBT.GetComponent<Button>().onClick.Invoke();
            }
        });
    }

    private void ShowADReroll()
    {
        if (!GlobalAD.IsLoaded()) return;
        // Unlike hiring, there is no roster cap here. A completed ad rerolls at a cost of 0 and
        // starts the fade.
        Umeng.Analytics.Event("mVideoReroll", ((GlobalConfig.QualityType)data.Quality).ToString());
        GlobalAudio.BGMVolume(0, false);
        GlobalGame.loading = GlobalGame.LoadType.Normal;
        GlobalAD.Show((success) =>
        {
            GlobalAudio.BGMVolume(1, false);
            GlobalGame.loading = GlobalGame.LoadType.Not;
            if (success)
            {
                GlobalGame.RerollMinerValue(data, 0);
                RerollUI();
            }
        });
    }

    public void RerollUI()
    {
        // Returns while a fade is already running, so presses during the animation start nothing
        // new.
        if (rerollTweener != null) return;
        // Drops the alpha to 0, then tweens it back to 1 over 0.5 s. Update redraws the special
        // text at each value while rerollTweener is set.
        rerollProgress = 0;
        Update();
        UpdateReroll();
        rerollTweener = DOTween.To(() => rerollProgress, x => rerollProgress = x, 1, 0.5f).SetTarget(this);
        rerollTweener.SetEase(Ease.InFlash);
        // Update runs before rerollTweener is cleared, so the last frame draws the text at full
        // alpha. UpdateReroll then re-enables the reroll button.
        rerollTweener.OnComplete(()=> {
            Update();
            rerollTweener = null;
            UpdateReroll();
        });
    }

    private void Update()
    {
        // Called by Unity each frame. It does nothing before the first Build or while the panel is
        // hidden.
        if (data == null || !gameObject.activeInHierarchy) return;
        UpdateUI();
    }

    private void UpdateUI()
    {
        // The special text is only redrawn during the fade. Otherwise Build draws it once.
        if (rerollTweener != null)
        {
            SetSpecialText(rerollProgress);
        }

        if (data.statusList[0] == GlobalConfig.MinerStatusType.None)
        {
            // A candidate can be hired with at least 5^Quality diamonds, or for free. The video
            // option appears only when an ad is loaded and the hire isn't free, and it is disabled
            // while anything is loading.
            hireBT.GetComponent<Button>().interactable = (GlobalData.user.Diamond >= (int)Mathf.Pow(5, data.Quality) || isFree);
            hireVideoBT.SetActive(GlobalAD.IsLoaded() && !isFree);
            hireVideoBT.GetComponent<Button>().interactable = GlobalGame.loading == GlobalGame.LoadType.Not;
        }
        else
        {
            var isMax = GlobalGame.IsMinerValueMax(data);
            // A hired miner can reroll when its value isn't at the maximum, no fade is running and
            // the diamonds cover the reroll cost.
            rerollBT.GetComponent<Button>().interactable = !isMax && (rerollTweener == null) && GlobalData.user.Diamond >= (int)Mathf.Pow(5, data.Quality - 1) * (int)Mathf.Pow(2, data.Star);
            rerollVideoBT.SetActive(GlobalAD.IsLoaded() && !isMax);
            // The video button's state is set only after SetActive above has shown it.
            if (rerollVideoBT.activeInHierarchy)
            {
                rerollVideoBT.GetComponent<Button>().interactable = (rerollTweener == null) && GlobalGame.loading == GlobalGame.LoadType.Not;
            }
        }
    }

    public void UpdateReroll()
    {
        var isMax = GlobalGame.IsMinerValueMax(data);
        // At the maximum value, the diamond icon is hidden and a centred "MaxValue" label replaces
        // "Reroll". Otherwise the label sits 15 units higher to make room for the cost.
        rerollDiamondImage.SetActive(!isMax);
        rerollName.GetComponent<Text>().text = GlobalCSV.Translate(isMax?"MaxValue":"Reroll");
        rerollName.GetComponent<RectTransform>().anchoredPosition = isMax?Vector2.zero:new Vector2(0,15);
        rerollBT.GetComponent<Button>().interactable = !isMax && (rerollTweener == null);
    }

    public void CheckNextMiner()
    {
        // Only when browsing was enabled by Build. It simulates a click on the miner event button
        // to show the next candidate.
        if (checkNext) GlobalController.eventsUI.minerEvent.GetComponent<Button>().onClick.Invoke();
	}

    public void Build(MinerData _data,bool canNext=false)
	{
		gameObject.SetActive(true);
        data = _data;
        checkNext = canNext;
        // The arrows appear only with canNext and more than one candidate to cycle through.
        var nextActive = (GlobalData.minersNone.Count>1)? canNext:false;
        leftBT.SetActive(nextActive);
        rightBT.SetActive(nextActive);
        isFree = GlobalData.trinketList[GlobalConfig.TrinketType.CoreContract].Quality>=data.Quality;
        Color color = GlobalEvent.colorWithQuality((GlobalConfig.QualityType)data.Quality);
        minerHeadImage.GetComponent<Image>().color = color;
        // The icon is the sprite from the "Prefabs/head_" prefab for the miner's Type number.
        minerIconImage.GetComponent<Image>().sprite = (GlobalResources.resourceForKey("Prefabs/head_"+data.Type.ToString()) as GameObject).GetComponent<SpriteRenderer>().sprite;
        minerStarText.GetComponent<Text>().text = GlobalGame.starStringWithMiner(data, -1);
        minerStarText.SetActive(true);
        minerStarText.GetComponent<Text>().color = color;
        minerNameHeadText.GetComponent<Text>().color = color;
        minerNameHeadText.GetComponent<Text>().text = GlobalCSV.Translate(((GlobalConfig.MinerType)data.Type).ToString())+"-";
        minerNameText.GetComponent<Text>().color = color;
        // Shifts the name's left edge to 79 plus the width of the translated "Type-" prefix, so
        // the name starts right after it.
        minerNameText.GetComponent<RectTransform>().offsetMin = new Vector2(79 + minerNameHeadText.GetComponent<Text>().preferredWidth, minerNameText.GetComponent<RectTransform>().offsetMin.y);
        minerNameInput.GetComponent<InputField>().text = GlobalGame.MinerNameTrue(data);
        minerLevelText.GetComponent<Text>().text = data.Level.ToString();
        minerLevelNameText.GetComponent<Text>().text = GlobalCSV.Translate("Level");
        minerAttackText.GetComponent<Text>().text = GlobalConfig.ValuePowerToString(GlobalGame.minerAttackWithMinerData(data, false, false));
        minerAttackNameText.GetComponent<Text>().text = GlobalCSV.Translate("Attack");
        SetSpecialText();
        // Like the reroll label, the hire label is centred when free and raised 15 units when a
        // diamond cost shows beneath it.
        hireNameText.GetComponent<RectTransform>().anchoredPosition = isFree? Vector2.zero:new Vector2(0,15);
        hireDiamondImage.SetActive(!isFree);
        if (hireDiamondImage.activeSelf)
        {
            hireCostText.GetComponent<Text>().text = Mathf.Pow(5f, data.Quality).ToString();
        }
        // The fire refund equals the reroll cost. Quality 3 at Star 2 gives 25·4, shown as "+100".
        sellCountText.GetComponent<Text>().text = "+"+(Mathf.Pow(5f, data.Quality-1) * Mathf.Pow(2f, data.Star)).ToString();
        rerollCostText.GetComponent<Text>().text = (Mathf.Pow(5f, data.Quality-1) * Mathf.Pow(2f, data.Star)).ToString();
        // Candidates get the hire button, a sell button at x = -160 and a locked name field. Hired
        // miners get reroll and star buttons, a sell button at x = -207 and an editable name.
        if (data.statusList[0] == GlobalConfig.MinerStatusType.None)
        {
            hireBT.SetActive(true);
            rerollBT.SetActive(false);
            starBT.SetActive(false);
            sellBT.GetComponent<RectTransform>().anchoredPosition = new Vector2(-160, sellBT.GetComponent<RectTransform>().anchoredPosition.y);
            minerNameChangeIcon.SetActive(false);
            minerNameInput.GetComponent<InputField>().enabled = false;
        }
        else
        {
            hireBT.SetActive(false);
            rerollBT.SetActive(true);
            starBT.SetActive(true);
            sellBT.GetComponent<RectTransform>().anchoredPosition = new Vector2(-207, sellBT.GetComponent<RectTransform>().anchoredPosition.y);
            minerNameChangeIcon.SetActive(true);
            minerNameInput.GetComponent<InputField>().enabled = true;
        }

        // The top star level is minerStarMax - 1. At that level the star button is disabled and
        // labelled "MaxStar".
        var isMaxStar = (data.Star == (GlobalConfig.minerStarMax - 1));
        starName.GetComponent<Text>().text = GlobalCSV.Translate(isMaxStar?"MaxStar" : "IncreaseStar");
        starBT.GetComponent<Button>().interactable = !isMaxStar;

        // Sets the button states now, so they are correct before the first Update frame.
        UpdateUI();
        UpdateReroll();
    }
    
    /// <summary>
    /// progress is the alpha for the white text and for the quality colour inside its markup. A
    /// value of 1 draws it fully opaque.
    /// </summary>
    private void SetSpecialText(float progress=1)
    {
        var color = GlobalEvent.colorWithQuality((GlobalConfig.QualityType)data.Quality);
        color = new Color(color.r,color.g,color.b,progress);
        minerSpecialText.GetComponent<Text>().color = new Color(1,1,1,progress);
        if (data.Type == (int)GlobalConfig.MinerType.Death)
        {
            // For the Death type the value is stored in tenths, so it is formatted both divided by
            // 10 with one decimal (e.g. 35 gives "3.5") and as the raw integer.
            minerSpecialText.GetComponent<Text>().text = string.Format(GlobalCSV.Translate("Special" + ((GlobalConfig.MinerType)data.Type).ToString()), GlobalMath.colorHx16(color), (data.Value / 10.0f).ToString("f1"), (GlobalGame.MinerValueMin((GlobalConfig.QualityType)data.Quality)/10f).ToString("f1"), (GlobalGame.MinerValueMax((GlobalConfig.QualityType)data.Quality) / 10f).ToString("f1"), ((data.Value)).ToString(), GlobalGame.MinerValueMin((GlobalConfig.QualityType)data.Quality).ToString(), GlobalGame.MinerValueMax((GlobalConfig.QualityType)data.Quality).ToString());
        }
        else
        {
            // Other types fill the translated template with the colour hex, the current value, and
            // the minimum and maximum values for the quality.
            minerSpecialText.GetComponent<Text>().text = string.Format(GlobalCSV.Translate("Special" + ((GlobalConfig.MinerType)data.Type).ToString()), GlobalMath.colorHx16(color), ((data.Value)), GlobalGame.MinerValueMin((GlobalConfig.QualityType)data.Quality), GlobalGame.MinerValueMax((GlobalConfig.QualityType)data.Quality));
        }
        // From 2 stars on, a line with the current star bonus is appended.
        if (data.Star >= 2)
        {
            minerSpecialText.GetComponent<Text>().text += "\n" + string.Format(GlobalCSV.Translate("SpecialStar" + ((GlobalConfig.MinerType)data.Type).ToString()), GlobalGame.minerValueStarWithMinerData(data, -1));
        }
        // Below the top star, a grey preview is added of the bonus at star max(2, Star+1) and the
        // star that unlocks it. Star 0 and Star 1 both preview star 2.
        if (data.Star < GlobalConfig.minerStarMax-1)
        {
            minerSpecialText.GetComponent<Text>().text += "\n<color=" + GlobalMath.colorHx16(new Color(0.5f,0.5f,0.5f,progress)) + ">" + string.Format(GlobalCSV.Translate("SpecialStar" + ((GlobalConfig.MinerType)data.Type).ToString()), GlobalGame.minerValueStarWithMinerData(data,Mathf.Max(2,data.Star+1))) + "\n"
            + string.Format(GlobalCSV.Translate("MinerSkillUnlock"), GlobalGame.starStringWithMiner(data, Mathf.Max(2, data.Star + 1)))+"</color>";
        }
        // Each miner's text starts again from the panel's own font size.
        if (specialFontSize == 0) specialFontSize = minerSpecialText.GetComponent<Text>().fontSize;
        minerSpecialText.GetComponent<Text>().fontSize = specialFontSize;
        // Measures the text at its current width before the shrink loop below.
        GlobalStatic.refreshSizeWithLimit(minerSpecialText.GetComponent<Text>(), new Vector2(minerSpecialText.GetComponent<RectTransform>().sizeDelta.x, 0));
        // Font shrinks 4 points at a time until the text fits a height of 280.
        while (minerSpecialText.GetComponent<RectTransform>().sizeDelta.y > 280)
        {
            minerSpecialText.GetComponent<Text>().fontSize -= 4;
            GlobalStatic.refreshSizeWithLimit(minerSpecialText.GetComponent<Text>(), new Vector2(minerSpecialText.GetComponent<RectTransform>().sizeDelta.x, 0));
        }
        // Adds 24 units of padding. The parent's height is then set to match, so its size follows
        // the text.
        minerSpecialText.GetComponent<RectTransform>().sizeDelta += Vector2.up*24;
        minerSpecialText.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(minerSpecialText.transform.parent.GetComponent<RectTransform>().sizeDelta.x, minerSpecialText.GetComponent<RectTransform>().sizeDelta.y);
    }
}
