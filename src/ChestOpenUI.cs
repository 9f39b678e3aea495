/*
 * Runs a full-screen panel that either shows a chest dropping or shows an item being received.
 * Build(ChestData) resets the flags and spawns a Spine chest for the quality behind the panel's
 * texts. It starts that chest's drop animation and subscribes onEvent to its events.
 * Build(ItemInfo) collects the item at once, adds it to the miners UI and shows its name, bonus
 * and icon. A press on the panel and the opening step each set their flag and then call Check.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public partial class ChestOpenUI : MonoBehaviour {
	public GameObject gotText;
	public GameObject nameText;
	public GameObject itemImage;

	private GameObject chestUI;
	private ChestData data;
	private ItemInfo item;

	private bool isDrop = false;
	private bool isPress = false;
	private bool isOpen = false;
	private bool returnBack = false;

	void Start () {
		this.gameObject.GetComponent<Button> ().onClick.AddListener (() => {
			isPress = true;
			Check();
		});
		gotText.GetComponent<Text> ().text = GlobalCSV.Translate ("Got");
	}

	public void Build(ItemInfo _item)
	{
		data = null;
		isDrop = false;
		isPress = false;
		// The item path counts as already open and leaves returnBack false, unlike the chest path.
		isOpen = true;
		returnBack = false;
		GlobalGame.collectItem (_item);
		item = _item;
		this.gameObject.SetActive (true);
		gotText.SetActive (true);
		nameText.SetActive (true);
		itemImage.SetActive (true);
		// The item path shows the image full size at -50. The chest path starts it hidden at -225
		// with zero scale.
		itemImage.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -50);
		itemImage.transform.localScale = Vector3.one;
		GlobalConfig.ItemStruct it = GlobalGame.itemStructWithItemType(item.type);
		nameText.GetComponent<Text> ().text = GlobalCSV.Translate (item.type.ToString ()) + "\n" + "+" + it.value * GlobalGame.countScaleOfItemByQuality [item.quality] + "%  " + GlobalCSV.Translate (it.buff.ToString ());
		GlobalController.minersUI.InsertItem (item);
		nameText.GetComponent<Text> ().color = GlobalEvent.colorWithQuality (item.quality);
		itemImage.GetComponent<Image> ().sprite = (GlobalResources.resourceForKey ("Prefabs/item_" + (int)item.type) as GameObject).GetComponent<SpriteRenderer> ().sprite;
	}

	public void Build(ChestData _data)
	{		
		data = _data;
		isDrop = false;
		isPress = false;
		isOpen = false;
		returnBack = true;
		item = null;
		this.gameObject.SetActive (true);
		gotText.SetActive (false);
		nameText.SetActive (false);
		itemImage.SetActive (false);
		itemImage.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -225);
		itemImage.transform.localScale = Vector3.zero;
		chestUI = Instantiate (GlobalResources.resourceForKey ("Prefabs/chestUI_" + data.Quality) as GameObject);
		chestUI.transform.SetParent (this.gameObject.transform);
		// As the first sibling, the chest is drawn behind the texts and the item image.
		chestUI.transform.SetAsFirstSibling ();
		chestUI.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (0, -200, 0);
		chestUI.transform.localScale = new Vector3 (0.4f, 0.4f, 1);
		GlobalStatic.startAnimation (chestUI, "drop", 1);
		// onEvent receives the chest skeleton's animation events.
		chestUI.GetComponent<SkeletonGraphic> ().AnimationState.Event += onEvent;
	}

	void onOpen()
	{
		isOpen = true;
		Check ();
	}
}
