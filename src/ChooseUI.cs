/*
 * A choice button labelled from a ChooseInfo. Pressing it runs the info's callback, or hides the
 * button if Build was never called. ChooseInfo pairs the label text with that action.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseUI : MonoBehaviour {
	public GameObject nameText;

	private ChooseInfo data;

	void Start () {
		this.gameObject.GetComponent<Button> ().onClick.AddListener(() =>{
			if(data != null)
			{
				data.callback();
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		});
	}

	public void Build(ChooseInfo _data)
	{
		data = _data;
		nameText.GetComponent<Text> ().text = data.buttonString;
	}
}

public class ChooseInfo
{
	public ChooseInfo(string str,System.Action call)
	{
		buttonString = str;
		callback = call;
	}
	public string buttonString;
	public System.Action callback;
}
