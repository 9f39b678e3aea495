/*
 * Shows one row of the difficulty list: the difficulty name, and either a lock or the player's
 * floor. UpdateUI locks the row when the user's Difficulty is below this type, but never locks the
 * All type. An unlocked row shows the current layer for the user's present difficulty, for All,
 * and for Endless once the user has reached it; any other unlocked row shows the passed text.
 * Build sets the type and callback, then refreshes the row; BuildReset shows the reset button.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class FloorUI : MonoBehaviour
{
	public GameObject floorText;
	public GameObject difficultyText;
	public GameObject lockImage;
	public GameObject resetBT;

	bool isLock;

	GlobalConfig.DifficultyType type;
	Action<GlobalConfig.DifficultyType, bool> callback;

	void Start()
	{
		gameObject.GetComponent<Button>().onClick.AddListener(()=>
			{
				if (callback != null)
				{
					// The callback also gets the lock state, so a handler can respond to a press
					// on a locked row.
					callback(type, isLock);
				}
			});
	}

	public void UpdateUI()
	{
		// For example, a user Difficulty of 1 locks a type 2 row and leaves a type 1 row unlocked,
		// showing its layer.
		isLock = GlobalData.user.Difficulty < (int)type && type != GlobalConfig.DifficultyType.All;
		lockImage.SetActive(isLock);
		floorText.SetActive(!isLock);
		// activeInHierarchy is also false when a parent is inactive, and then the texts are left
		// unchanged.
		if (floorText.activeInHierarchy)
		{
			if (type == GlobalConfig.DifficultyType.All || (int)type == GlobalData.user.Difficulty || (type == GlobalConfig.DifficultyType.Endless && GlobalData.user.Difficulty >= (int)GlobalConfig.DifficultyType.Endless))
			{
				floorText.GetComponent<Text>().text = string.Format(GlobalCSV.Translate("Layer"), GlobalData.user.Layer);
				difficultyText.GetComponent<Text>().text = GlobalGame.difficulityNameWithLayerAll(GlobalData.user.LayerAll());
			}
			else
			{
				floorText.GetComponent<Text>().text = GlobalCSV.Translate("Pass");
			}
		}
	}

	public void Build(GlobalConfig.DifficultyType _type, Action<GlobalConfig.DifficultyType, bool> _callback)
	{
		type = _type;
		callback = _callback;
		if (callback == null)
		{
			gameObject.GetComponent<Button>().interactable = false;
		}
		difficultyText.GetComponent<Text>().text = GlobalCSV.Translate(type.ToString());
		UpdateUI();
	}

	public void BuildReset(Action<GlobalConfig.DifficultyType> _callback)
	{
		resetBT.SetActive(true);
		// The listener reads type when pressed, so it passes the row's type from its latest Build.
		resetBT.GetComponent<Button>().onClick.AddListener(()=>{_callback(type);});
	}
}
