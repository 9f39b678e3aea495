/*
 * Tracks dialog GameObjects in a static list; Start stores the host object in a static field, and
 * removeDialog destroys a dialog only when that list holds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GlobalDialogs : MonoBehaviour {

	private static List<GameObject> dialogsList = new List<GameObject>();
	public GameObject dialogObject;
	private static GameObject dialogs;
    // Use this for initialization
    void Start () {
        dialogs = this.gameObject;
    }

	public static void addDialog(string _name, string _content, System.Action<GameObject> _callBack = null, bool hasReturn = true)
	{
    }

	public static void removeDialog(GameObject tip)
	{
		if(dialogsList.Contains(tip))
		{
			dialogsList.Remove(tip);
			Destroy(tip);
		}
	}
}
