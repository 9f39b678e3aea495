/*
 * One event button whose click action depends on type. Miner saves a miner through
 * GlobalGame.saveMiner and shows its info, and Chest shows the last chest in
 * GlobalData.chestsList. Cave asks for confirmation before entering the cave, and Core opens the
 * core screen. Start wires up the click and calls Refresh(true) to set the first state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class EventUI : MonoBehaviour
{
	public EventType type;
	public GameObject iconImage;
	public GameObject countImage;
	public GameObject countText;

	bool iconTweener;

	// Use this for initialization
	void Start()
	{
		gameObject.GetComponent<Button>().onClick.AddListener(()=>
			{
            switch (type)
            {
			    case EventType.Miner:
					MinerData md = GlobalGame.saveMiner(null);
					// saveMiner can return null, and then nothing is shown.
					if (md != null)
					{
						GlobalController.eventsUI.minerInfoUI.GetComponent<MinerInfoUI>().Build(md, true);
					}
                    break;
                case EventType.Chest:
					if (GlobalData.chestsList.Count > 0)
					{
						// The chest at the end of the list is the one shown.
						ChestData cd = GlobalData.chestsList[GlobalData.chestsList.Count-1];
						GlobalController.eventsUI.chestInfoUI.GetComponent<ChestInfoUI>().Build(cd, true);
					}
                    break;
                case EventType.Cave:
					// While the user's Event is 0 the Cave button does nothing.
					if (GlobalData.user.Event != 0)
					{
                        GlobalTips.addTip(GlobalCSV.Translate("CaveTip"), GlobalCSV.Translate("CaveEnter"), (g, isvideo) =>
							{
								// Entry is refused while the game is loading or a boss fight is
								// on; the tip stays open and a short notice is shown.
								if (GlobalGame.loading == GlobalGame.LoadType.Not && GlobalGame.isBoss == GlobalGame.BossStatusType.Not)
								{
									GlobalTips.removeTip(g);
									GlobalGame.GotoCave();
									// Refresh(false) updates this button once the cave has been
									// entered.
									Refresh(false);
								}
								else
								{
									GlobalTips.addTipLite (GlobalCSV.Translate("CaveTipLite"));
								}
							}, true);
					}
                    break;
                case EventType.Core:
					GlobalController.eventsUI.coreOpenUI.GetComponent<CoreOpenUI>().Build();
                    break;
                default:
                    break;
            }
			});
		Refresh(true);
	}

    void HideAnimation()
    {
        gameObject.SetActive(false);
    }

	static void testdele()
	{
		
	}
	void OnIconComplete()
	{
		iconTweener = false;
	}

	public enum EventType{
		Miner,
		Chest,
		Cave,
		Core,
	}
}
