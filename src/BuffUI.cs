/*
 * Displays one item buff type with an icon loaded by the type's number, a translated description
 * and its current bonus, refreshed every frame while active. TeamCount shows a flat count and
 * rewrites its description every frame, because that text depends on the user's current team
 * count. Every other type shows a percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffUI : MonoBehaviour {
	public GameObject iconImage;
	public GameObject infoText;
	public GameObject countText;
	public GameObject lockImage;

	private GlobalConfig.ItemBuffType type;
	private GameObject infoUI;

	void Start () {
	}

	void Update () {
		if (this.gameObject.activeInHierarchy) {
			UpdateUI ();
		}
	}

	void UpdateUI()
	{
		if (type == GlobalConfig.ItemBuffType.TeamCount) {
			setCountText ();
			setInfoText ();
		} else {
			setCountText ();
		}
	}

	public void Build(GlobalConfig.ItemBuffType _type)
	{
		type = _type;
		iconImage.GetComponent<Image> ().sprite = (GlobalResources.resourceForKey ("Prefabs/buff_" + (int)type) as GameObject).GetComponent<SpriteRenderer> ().sprite;
		setInfoText ();
		UpdateUI ();
	}

	void setCountText()
	{
		int count = GlobalGame.valueIntWithBuffItem (type);
		if (type == GlobalConfig.ItemBuffType.TeamCount) {
			countText.GetComponent<Text> ().text = "+" + count;
		} else {
			countText.GetComponent<Text> ().text = "+" + count + "%";
		}
	}

	void setInfoText()
	{
		if (type == GlobalConfig.ItemBuffType.Power) {
			infoText.GetComponent<Text> ().text = GlobalCSV.Translate (type.ToString ()) + "\n" + string.Format (GlobalCSV.Translate (type.ToString () + "Special2"),"100%");
		} else if (type == GlobalConfig.ItemBuffType.TeamCount) {
			// Past the end of upgradeTeamCountList a fixed text is shown. Otherwise the entry at
			// TeamCount - 1 is formatted in, so TeamCount 1 reads index 0.
			if (GlobalData.user.TeamCount > GlobalGame.upgradeTeamCountList.Count) {
				infoText.GetComponent<Text> ().text = GlobalCSV.Translate (type.ToString ()) + "\n" + GlobalCSV.Translate (type.ToString () + "Special2");
			} else {
				infoText.GetComponent<Text> ().text = GlobalCSV.Translate (type.ToString ()) + "\n" + string.Format (GlobalCSV.Translate (type.ToString () + "Special"), GlobalGame.upgradeTeamCountList [GlobalData.user.TeamCount - 1]);
			}
		} else {
			infoText.GetComponent<Text> ().text = GlobalCSV.Translate (type.ToString ());
		}
	}
}
