/*
 * Shows one read-only FloorUI row for each DifficultyType value below All, placed inside mask, and
 * deactivates itself when its own Button is clicked. Show activates the panel and then refreshes
 * each row's lock and floor text. Update runs the effect only while the panel is visible in the
 * hierarchy. The effect sequence and tweener are cleared when the effect completes.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public partial class DifficultyUI : MonoBehaviour
{
	public GameObject mask;
	public GameObject nameText;
	public GameObject effectImage;
	public GameObject floorUI;

	bool effectInit;

	List<GameObject> difficultyList = new List<GameObject>();

	void Start()
	{
		nameText.GetComponent<Text>().text = GlobalCSV.Translate("Difficulty");
		gameObject.GetComponent<Button>().onClick.AddListener(()=>{gameObject.SetActive(false);});
		for (int i = 0;i < (int)GlobalConfig.DifficultyType.All;i ++)
		{
			GameObject g = Instantiate(floorUI);
			g.transform.SetParent(mask.transform);
			g.transform.localScale = Vector3.one;
			g.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(g.GetComponent<RectTransform>().anchoredPosition3D.x, g.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
			// A null callback makes the row non-interactive.
			g.GetComponent<FloorUI>().Build((GlobalConfig.DifficultyType)i, null);
			difficultyList.Add(g);
		}
	}

	void Update()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		UpdateEffect();
	}

	public void UpdateUI()
	{
		// UpdateUI does nothing while the panel is hidden, which is why Show activates it first.
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		for (int i = 0;i < difficultyList.Count;i ++)
		{
			GameObject g = difficultyList[i];
			g.GetComponent<FloorUI>().UpdateUI();
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		UpdateUI();
	}

	DG.Tweening.Sequence EffectSeq;
	DG.Tweening.Tweener EffectTweener;
	void OnEffectComplete()
	{
		EffectSeq = null;
		EffectTweener = null;
	}
}
