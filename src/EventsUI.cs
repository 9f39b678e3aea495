/*
 * Holds the event buttons and event panels in one place for other code to reach. Each Refresh
 * method passes isfirst to the matching EventUI's Refresh. The pick methods start that button's
 * pick animation on the given object. hiredMiner, openedChest and collectItem fill the hire and
 * open panels. EventUI reaches minerInfoUI, chestInfoUI and coreOpenUI through
 * GlobalController.eventsUI.
 */
using UnityEngine;
using UnityEngine.UI;
public class EventsUI : MonoBehaviour
{
	public GameObject minerEvent;
	public GameObject chestEvent;
	public GameObject caveEvent;
    public GameObject coreEvent;
	public GameObject hiredMinerUI;
	public GameObject openedChestUI;

	public GameObject minerInfoUI;
	public GameObject chestInfoUI;

	public GameObject minerStarUI;
	public GameObject minerTypeUI;

	public GameObject purifyUI;

	public GameObject androidIAPUI;
	public GameObject iosIAPUI;

    public GameObject coreOpenUI;

	MinerData data;
	// Use this for initialization
	void Start()
	{
	}

	public void RefreshMiners(bool isfirst = false)
	{
		minerEvent.GetComponent<EventUI>().Refresh(isfirst);
	}

	public void RefreshChests(bool isfirst = false)
	{
		chestEvent.GetComponent<EventUI>().Refresh(isfirst);
	}

	public void RefreshCave(bool isfirst = false)
	{
		caveEvent.GetComponent<EventUI>().Refresh(isfirst);
	}

    public void RefreshCore(bool isfirst = false)
    {
        coreEvent.GetComponent<EventUI>().Refresh(isfirst);
    }

	public void pickMinerAnimation(GameObject g)
	{
		minerEvent.GetComponent<EventUI>().pickAnimation(g);
	}

	public void pickChestAnimation(GameObject g)
	{
		chestEvent.GetComponent<EventUI>().pickAnimation(g);
	}

	/// <summary>
	/// returnBack is passed unchanged to MinerHireUI.Build.
	/// </summary>
	public void hiredMiner(MinerData _data, bool returnBack = false)
	{
		hiredMinerUI.GetComponent<MinerHireUI>().Build(_data, returnBack);
	}

	public void openedChest(ChestData _data)
	{
		openedChestUI.GetComponent<ChestOpenUI>().Build(_data);
	}

	/// <summary>
	/// Items share the chest open panel through another Build overload.
	/// </summary>
	public void collectItem(ItemInfo _data)
	{
		openedChestUI.GetComponent<ChestOpenUI>().Build(_data);
	}

	// The opened core's animator while its icon flies in (set by GlobalGame.BossOver).
	public Animator animatorCore;
}
