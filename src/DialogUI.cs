/*
 * Shows one line of dialogue with a speaker's name and head image, and can add a list of choices
 * under it. Build fills in the text and picks the head sprite from the prefab "Prefabs/head_" plus
 * the miner type number. It mirrors the layout for the player's own lines and stores an optional
 * callback. BuildChoose then shows the choice panel, reusing its child entries and adding more
 * only when it needs them. The next button calls the callback if one was given; otherwise it
 * closes the dialog, but not while choices are showing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogUI : MonoBehaviour
{
	public GameObject nextBT;
	public GameObject nameText;
	public GameObject headImage;
	public GameObject dialogText;
	public GameObject choosesImage;
	public GameObject chooseUI;

	Action callBack;

	// Use this for initialization
	void Start ()
	{
		nextBT.GetComponent<Button>().onClick.AddListener(()=>
			{
				if (callBack != null)
				{
					callBack();
				}
				else
				{
					if (!choosesImage.activeInHierarchy)
						gameObject.SetActive(false);
				}
			});
	}

	public void Build(string nameString, string dialogString, GlobalConfig.MinerType type = GlobalConfig.MinerType.Me, Action _callBack = null)
	{
		bool isme = type == GlobalConfig.MinerType.Me;
		if (isme)
		{
			// For the player's own lines, the head is chosen from the user's Weapon value cast to
			// a miner type.
			type = (GlobalConfig.MinerType)GlobalData.user.Weapon;
		}
		gameObject.SetActive(true);
		nameText.GetComponent<Text>().text = nameString;
		dialogText.GetComponent<Text>().text = dialogString;
		// An x scale of -1 flips the head horizontally for the player's lines; the choice panel is
		// moved to the matching side below.
		headImage.transform.parent.localScale = new Vector3(isme ? -1 : 1, 1, 1);
		headImage.GetComponent<Image>().sprite = (GlobalResources.resourceForKey("Prefabs/head_" + ((int)type)) as GameObject).GetComponent<SpriteRenderer>().sprite;
		callBack = _callBack;
		// Each Build hides any choices left from the previous line, so call BuildChoose after
		// Build.
		choosesImage.SetActive(false);
		choosesImage.GetComponent<RectTransform>().anchoredPosition = new Vector2((isme?-1:1)*Mathf.Abs(choosesImage.GetComponent<RectTransform>().anchoredPosition.x), choosesImage.GetComponent<RectTransform>().anchoredPosition.y);
	}

	public void BuildChoose(params ChooseInfo[] chooses)
	{
		choosesImage.SetActive(true);
		// This is negative when there are more children than choices, and then the loop adds none;
		// for example, 3 choices and 5 children leave children 3 and 4 hidden.
		int missingCount = chooses.Length - choosesImage.transform.childCount;
		for (int i = 0;i < missingCount;i ++)
		{
			GameObject g = Instantiate(chooseUI);
			g.transform.SetParent(choosesImage.transform);
			g.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(g.GetComponent<RectTransform>().anchoredPosition3D.x, g.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
			g.transform.localScale = Vector3.one;
		}
		for (int i = 0;i < choosesImage.transform.childCount;i ++)
		{
			GameObject g = choosesImage.transform.GetChild(i).gameObject;
			if (i < chooses.Length)
			{
				g.SetActive(true);
				g.GetComponent<ChooseUI>().Build(chooses[i]);
			}
			else
			{
				g.SetActive(false);
			}
		}
		// Height is 100 per choice plus 20, so 3 choices give 320.
		choosesImage.GetComponent<RectTransform>().sizeDelta = new Vector2(choosesImage.GetComponent<RectTransform>().sizeDelta.x, chooses.Length*100+20);
	}
}
