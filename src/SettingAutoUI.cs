/*
 * Drives one quality row of the auto-sell settings: Build stores the quality and two toggle
 * callbacks and colours and labels the row, the buttons wired in Start pass that stored quality
 * back to the callbacks, and the owner calls UpdateUI to show which check images are on.
 */
using System;
using DG.Tweening;
using Debuger;
using UnityEngine.UI;
using UnityEngine;

public class SettingAutoUI : MonoBehaviour
{
	public GameObject qualityText;
	public GameObject selectBT1;
	public GameObject selectBT2;
	public GameObject selectImage1;
	public GameObject selectImage2;

	GlobalConfig.QualityType type;
	Action<GlobalConfig.QualityType> callback1;
	Action<GlobalConfig.QualityType> callback2;

	void Start ()
	{
		// The listeners read the fields at click time, so Build may run before or after Start.
		selectBT1.GetComponent<Button> ().onClick.AddListener (delegate() {
			if(callback1 != null){
				callback1(type);
			}
		});

		selectBT2.GetComponent<Button> ().onClick.AddListener (delegate() {
			if(callback2 != null){
				callback2(type);
			}
		});
	}

	public void UpdateUI(bool isSelect1 , bool isSelect2){
		selectImage1.SetActive (isSelect1);
		selectImage2.SetActive (isSelect2);
	}

	public void Build(GlobalConfig.QualityType _type , Action<GlobalConfig.QualityType> _callback1 , Action<GlobalConfig.QualityType> _callback2){
		type = _type;
		callback1 = _callback1;
		callback2 = _callback2;
		qualityText.GetComponent<Text> ().text = GlobalCSV.Translate(type.ToString());
		qualityText.GetComponent<Text> ().color = GlobalEvent.colorWithQuality (type);
	}
}
