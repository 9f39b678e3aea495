/*
 * Runs the settings panel, which ShowSettingAuto switches between a main page and an auto-sell
 * page. Start builds one SettingAutoUI row per quality, whose callbacks flip the AutoSellMiner or
 * AutoSellChest preference and refresh that row, and wires a sell-now button that groups
 * unassigned miners and all chests by quality, summarises those whose quality is marked for
 * auto-sell, and sells them after the user confirms.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Debuger;
using UnityEngine.UI;
using UnityEngine;

public class SettingsUI : MonoBehaviour
{
	public GameObject closeBT;
	public GameObject settingText;
	public GameObject settingMain;
	public GameObject settingAuto;
	public GameObject settingAutoMain;
	public GameObject settingAutoMiner;
	public GameObject settingAutoChest;
	public GameObject settingAutoSellBT;
	public GameObject settingAutoSellText;
	public GameObject settingAutoSellTip;
	public GameObject settingAutoUI;
	bool isShowAuto;

	void Start ()
	{
		// Clicking the panel's own background or the close button hides the whole panel.
		gameObject.GetComponent<Button> ().onClick.AddListener (delegate() {
			gameObject.SetActive(false);
		});

		closeBT.GetComponent<Button> ().onClick.AddListener (delegate() {
			gameObject.SetActive(false);
		});

		settingAutoSellBT.GetComponent<Button>().onClick.AddListener(()=>{
			// One empty bucket per quality from Common up to, but not including, All, so the
			// lookups below find a list for each of those qualities.
			Dictionary<GlobalConfig.QualityType , List<MinerData>> miners = new Dictionary<GlobalConfig.QualityType, List<MinerData>>();
			Dictionary<GlobalConfig.QualityType , List<ChestData>> chests = new Dictionary<GlobalConfig.QualityType, List<ChestData>>();
			for(int i = (int)GlobalConfig.QualityType.Common ; i < (int)GlobalConfig.QualityType.All ;i++) {
				GlobalConfig.QualityType type = (GlobalConfig.QualityType)i;
				chests.Add(type , new List<ChestData>());
				miners.Add(type , new List<MinerData>());
			}
			for(int i = 0 ; i < GlobalData.minersNone.Count ;i++){
				MinerData m = GlobalData.minersNone[i];
				// Death-type miners are left out of the sale.
				if(m.Type != (int)GlobalConfig.MinerType.Death){
					miners[(GlobalConfig.QualityType)m.Quality].Add(m);
				}
			}
			for(int i = 0 ; i < GlobalData.chestsList.Count ;i++){
				ChestData d = GlobalData.chestsList[i];
				chests[(GlobalConfig.QualityType)d.Quality].Add(d);
			}
			string chestStr = string.Empty;
			string minerStr = string.Empty;
			for(int i = (int)GlobalConfig.QualityType.Common ; i < (int)GlobalConfig.QualityType.All ;i++) {
				GlobalConfig.QualityType type = (GlobalConfig.QualityType)i;
				Color c = GlobalEvent.colorWithQuality(type);
				if(GlobalPrefs.AutoSellChest(type)){
					if(chests[type].Count > 0){
						chestStr += string.Format("\n<color={0}>{1}{2}×{3}</color>", GlobalMath.colorHx16(c) , GlobalCSV.Translate(type.ToString()) , GlobalCSV.Translate("Chest") , chests[type].Count);
					}
				}
				if(GlobalPrefs.AutoSellMiner(type)){
					if(miners[type].Count > 0){
						minerStr += string.Format("\n<color={0}>{1}{2}×{3}</color>", GlobalMath.colorHx16(c) , GlobalCSV.Translate(type.ToString()) , GlobalCSV.Translate("Miner") , miners[type].Count);
					}
				}
			}
			// With nothing both enabled and present, only an informational tip appears; otherwise
			// the miner section comes first and a blank line separates it from the chest section.
			if(chestStr == string.Empty && minerStr == string.Empty){
				GlobalTips.addTip(GlobalCSV.Translate("SettingAutoNowNone") , GlobalCSV.Translate("OK"));
			}else{
				string plusStr = string.Empty;
				if(minerStr != string.Empty){
					plusStr = plusStr + GlobalCSV.Translate("SettingAutoNowMinerTip") + minerStr;
				}
				if(chestStr != string.Empty){
					if(minerStr != string.Empty){
						plusStr += "\n\n";
					}
					plusStr = plusStr + GlobalCSV.Translate("SettingAutoNowChestTip") + chestStr;
				}
				// On confirmation the preferences are read again, so a quality switched off while
				// the tip was open is not sold, but the buckets still hold what existed at the
				// first click.
				GlobalTips.addTip(plusStr , GlobalCSV.Translate("OK") , delegate(GameObject g , bool isvideo) {
					GlobalTips.removeTip(g);
					List<MinerData> minersToSell = new List<MinerData>();
					List<ChestData> chestsToSell = new List<ChestData>();
					for(int i = (int)GlobalConfig.QualityType.Common ; i < (int)GlobalConfig.QualityType.All ;i++) {
						GlobalConfig.QualityType type = (GlobalConfig.QualityType)i;
						if(GlobalPrefs.AutoSellChest(type)){
							chestsToSell.AddRange(chests[type]);
						}
						if(GlobalPrefs.AutoSellMiner(type)){
							minersToSell.AddRange(miners[type]);
						}
					}
					GlobalGame.sellChests(chestsToSell);
					GlobalGame.sellMiners(minersToSell);
				} , true);
			}
		});

		for(int i = (int)GlobalConfig.QualityType.Common ; i < (int)GlobalConfig.QualityType.All ;i++){
			GameObject g = GameObject.Instantiate(settingAutoUI);
			// g is declared inside the loop body, so each closure refreshes its own row; the
			// quality comes from the row's stored type rather than the shared loop counter i.
			g.GetComponent<SettingAutoUI>().Build((GlobalConfig.QualityType)i, delegate(GlobalConfig.QualityType type) {
				GlobalPrefs.AutoSellMiner(type , !GlobalPrefs.AutoSellMiner(type)) ;
				g.GetComponent<SettingAutoUI>().UpdateUI(GlobalPrefs.AutoSellMiner(type),GlobalPrefs.AutoSellChest(type));
			}, delegate(GlobalConfig.QualityType type) {
				GlobalPrefs.AutoSellChest(type , !GlobalPrefs.AutoSellChest(type)) ;
				g.GetComponent<SettingAutoUI>().UpdateUI(GlobalPrefs.AutoSellMiner(type),GlobalPrefs.AutoSellChest(type));
			});
			g.GetComponent<SettingAutoUI>().UpdateUI(GlobalPrefs.AutoSellMiner((GlobalConfig.QualityType)i) , GlobalPrefs.AutoSellChest((GlobalConfig.QualityType)i));
			// SetParent keeps the world position by default, so z and scale are reset afterwards
			// to sit flat and unscaled inside settingAutoMain.
			g.transform.SetParent(settingAutoMain.transform);
			g.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(g.GetComponent<RectTransform>().anchoredPosition3D.x , g.GetComponent<RectTransform>().anchoredPosition3D.y , 0);
			g.transform.localScale = Vector3.one;
		}

		settingAutoMiner.GetComponent<Text>().text = GlobalCSV.Translate("SettingAutoMiner");
		settingAutoChest.GetComponent<Text>().text = GlobalCSV.Translate("SettingAutoChest");
		settingAutoSellText.GetComponent<Text>().text = GlobalCSV.Translate("SettingAutoNow");
		settingAutoSellTip.GetComponent<Text>().text = GlobalCSV.Translate("SettingAutoTip");



	}

	/// <summary>
	/// Opens the panel and shows exactly one page: the auto-sell page when isShow is true, else the
	/// main page, with the matching heading.
	/// </summary>
	public void ShowSettingAuto(bool isShow){
		gameObject.SetActive (true);
		isShowAuto = isShow;
		settingText.GetComponent<Text> ().text = GlobalCSV.Translate (isShowAuto ? "SettingAuto" : "SettingSetting");
		settingMain.SetActive (!isShow);
		settingAuto.SetActive (isShow);
	}

}
