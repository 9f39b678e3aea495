/*
 * Tracks the state of the core-opening screen in status. OpenAnimation and FinishAnimation set it
 * to Open and show the close button. CollectAnimation, or a click on the screen once status is not
 * None, sets it to Collect. The close button calls Hide, and HideAnimation deactivates the screen
 * and destroys the spawned core object.
 */
using DragonBones;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class CoreOpenUI : MonoBehaviour
{
	public GameObject coreSpine;
	public GameObject gotText;
	public GameObject nameText;
	public GameObject infoText;
	public GameObject itemImage;
	public GameObject closeBT;

	GameObject core;
	int diamondAdd;

	CoreData coreData;
	CoreStatus status = CoreStatus.None;

	void Start()
	{
		closeBT.GetComponent<Button>().onClick.AddListener(()=>{Hide();});
		// Clicks on the screen are ignored while status is still None.
		gameObject.GetComponent<Button>().onClick.AddListener(()=>{if (status != CoreStatus.None){status = CoreStatus.Collect;}});
		gotText.GetComponent<Text>().text = GlobalCSV.Translate("Got");
	}

	void OpenAnimation()
	{
		status = CoreStatus.Open;
		closeBT.SetActive(true);
	}

	void HideAnimation()
	{
		gameObject.SetActive(false);
		Destroy(core);
	}

	void FinishAnimation()
	{
		status = CoreStatus.Open;
		closeBT.SetActive(true);
	}

	void CollectAnimation()
	{
		status = CoreStatus.Collect;
	}

	enum CoreStatus
	{
		None,
		Open,
		Collect,
	}
}
