using UnityEngine;
using Spine;

public partial class ChestOpenUI
{
	/// <summary>
	/// The chest's skeleton reports the end of its "drop" and "open" animations here.
	/// </summary>
	void onEvent(AnimationState state, int trackIndex, Spine.Event e)
	{
		if (e.Data.Name == "drop")
		{
			isDrop = true;
			Check();
		}
		else if (e.Data.Name == "open")
		{
			onOpen();
		}
	}

	/// <summary>
	/// Acts on a tap once the screen is ready for it: a landed, closed chest opens and shows the
	/// item inside; an open screen closes. A tap made too early waits for the animation that
	/// calls Check again.
	/// </summary>
	void Check()
	{
		if (!isPress)
		{
			return;
		}
		if (!isOpen)
		{
			if (data == null || !isDrop)
			{
				return;
			}
			isPress = false;
			bool back = returnBack;
			GlobalStatic.startAnimation(chestUI, "open", 1);
			ItemInfo got = GlobalGame.openChestNow(data);
			if (got != null)
			{
				// The item overload collects it and switches the screen to its opened state.
				Build(got);
			}
			else
			{
				isOpen = true;
			}
			returnBack = back;
			return;
		}
		gameObject.SetActive(false);
		if (chestUI != null)
		{
			Destroy(chestUI);
			chestUI = null;
		}
		// Back to the chest list while chests are left to open.
		if (returnBack && GlobalData.chestsList.Count > 0)
		{
			GlobalController.eventsUI.chestInfoUI.GetComponent<ChestInfoUI>().Build(GlobalData.chestsList[GlobalData.chestsList.Count - 1], true);
		}
	}
}
