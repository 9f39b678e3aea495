using UnityEngine;

public partial class MinersUI
{
	/// <summary>
	/// Opens the panel on the tab it was left on, with that tab's content refreshed, or closes
	/// it.
	/// </summary>
	public void ShowMinersUI(bool show)
	{
		if (show)
		{
			gameObject.SetActive(true);
			SetActiveBTs();
			setPage(true);
		}
		else
		{
			HideSelf();
		}
	}
}
