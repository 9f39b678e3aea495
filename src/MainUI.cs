using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The play screen's HUD: floor text, boss button and its health bar, auto battle switch, skill
/// buttons, buff icons and the diamond pieces that unlock the boss.
/// </summary>
public class MainUI : MonoBehaviour
{
	public GameObject floorText;
	public GameObject difficultyText;
	public GameObject battleBT;
	public GameObject battleHP;
	public GameObject battleHPCurrent;
	public GameObject autoBattleBT;
	public GameObject stairBT;
	public GameObject minersBT;

	public GameObject skillUI;
	public GameObject skillContent;
	public GameObject buffIconUI;
	public GameObject buffContent;
	public GameObject pieceUI;
	public GameObject pieceContent;

	public ParticleUI ParticleUI;

	Dictionary<GlobalConfig.SkillType, SkillUI> skills = new Dictionary<GlobalConfig.SkillType, SkillUI>();
	Dictionary<BuffData, GameObject> buffIcons = new Dictionary<BuffData, GameObject>();
	List<GameObject> pieces = new List<GameObject>();

	void Awake()
	{
		if (ParticleUI == null) {
			ParticleUI = gameObject.AddComponent<ParticleUI>();
		}
	}

	void Start()
	{
		// GotoBoss keeps its own guard on loading (waived during the boss guide).
		battleBT.GetComponent<Button>().onClick.AddListener(() => {
			if (hasAllPieces()) {
				GlobalGame.GotoBoss();
			}
		});
		autoBattleBT.GetComponent<Button>().onClick.AddListener(() => {
			GlobalConfig.autoBattle = !GlobalConfig.autoBattle;
			UpdateAutoBattle(true);
		});
		stairBT.GetComponent<Button>().onClick.AddListener(() => {
			GlobalGame.GoInToStair();
		});
		minersBT.GetComponent<Button>().onClick.AddListener(() => {
			GlobalController.minersUI.ShowMinersUI(true);
		});

		// One button per skill, in enum order.
		for (int i = 0; i < (int)GlobalConfig.SkillType.All; i++) {
			GameObject g = Instantiate(skillUI);
			g.transform.SetParent(skillContent.transform, false);
			SkillUI s = g.GetComponent<SkillUI>();
			s.Build((GlobalConfig.SkillType)i);
			skills.Add((GlobalConfig.SkillType)i, s);
		}
		// One slot per piece needed for the boss; lit slots are the pieces found on this run.
		for (int i = 0; i < GlobalGame.pieceDiamondCount; i++) {
			GameObject g = Instantiate(pieceUI);
			g.transform.SetParent(pieceContent.transform, false);
			pieces.Add(g);
		}
		battleHP.SetActive(false);
		RefreshAll();
	}

	void Update()
	{
		battleBT.GetComponent<Button>().interactable = hasAllPieces();
	}

	bool hasAllPieces()
	{
		return !GlobalController.main.bossBattle && GlobalData.user.ChestOpened >= GlobalGame.pieceDiamondCount;
	}

	/// <summary>
	/// The boss can be fought once all pieces are found, outside a boss fight and while nothing
	/// else holds the game.
	/// </summary>
	public bool isBattleAbleNow()
	{
		return GlobalGame.loading == GlobalGame.LoadType.Not && battleBT.activeInHierarchy && hasAllPieces();
	}

	public void UpdateFloorText()
	{
		floorText.GetComponent<Text>().text = string.Format(GlobalCSV.Translate("Layer"), GlobalData.user.Layer);
		difficultyText.GetComponent<Text>().text = GlobalGame.difficulityNameWithLayerAll(GlobalData.user.LayerAll());
		UpdatePieces();
	}

	/// <summary>
	/// The switch shows only where a boss can be met (not in the boss fight itself); its colour
	/// tells whether auto battle is on.
	/// </summary>
	public void UpdateAutoBattle(bool show)
	{
		autoBattleBT.SetActive(show);
		autoBattleBT.GetComponent<Image>().color = GlobalConfig.autoBattle ? Color.white : GlobalMath.colorWithRGBA(200, 200, 200, 128);
	}

	public void UpdateSkillCD()
	{
		foreach (SkillUI s in skills.Values) {
			s.UpdateCD();
		}
	}

	/// <summary>
	/// Hides every skill's info popup but the one of `type`, which its button shows next.
	/// </summary>
	public void hideSkillsInfo(GlobalConfig.SkillType type)
	{
		foreach (KeyValuePair<GlobalConfig.SkillType, SkillUI> s in skills) {
			if (s.Key != type && s.Value.infoUI != null) {
				s.Value.infoUI.GetComponent<InfoUI>().hide();
			}
		}
	}

	public void AddBuffIconUI(BuffData buff, bool updateNow)
	{
		if (buffIcons.ContainsKey(buff)) {
			return;
		}
		GameObject g = Instantiate(buffIconUI);
		g.transform.SetParent(buffContent.transform, false);
		g.GetComponent<BuffIconUI>().Build(buff, updateNow);
		buffIcons.Add(buff, g);
	}

	public void RemoveBuffIconUI(BuffData buff)
	{
		GameObject g;
		if (buffIcons.TryGetValue(buff, out g)) {
			buffIcons.Remove(buff);
			Destroy(g);
		}
	}

	/// <summary>
	/// A piece flies from `pos` (UI coordinates, origin at the screen centre) to slot `index` and
	/// lights it when it lands.
	/// </summary>
	public void AnimatePieceForIndex(Vector3 pos, int index)
	{
		if (index >= pieces.Count) {
			return;
		}
		GameObject slot = pieces[index];
		GameObject fly = Instantiate(pieceUI);
		fly.transform.SetParent(transform, false);
		RectTransform rt = fly.GetComponent<RectTransform>();
		rt.anchoredPosition3D = new Vector3(pos.x, pos.y, 0);
		Vector3 aim = GlobalStatic.positionBase(slot.GetComponent<RectTransform>()) - GlobalStatic.positionBase(GetComponent<RectTransform>());
		rt.DOAnchorPos(new Vector2(aim.x, aim.y), 0.6f).SetEase(Ease.InBack).OnComplete(() => {
			Destroy(fly);
			UpdatePieces();
			slot.transform.DOPunchScale(Vector3.one * 0.3f, 0.3f);
		});
	}

	void UpdatePieces()
	{
		for (int i = 0; i < pieces.Count; i++) {
			pieces[i].GetComponent<Image>().color = i < GlobalData.user.ChestOpened ? Color.white : GlobalMath.colorWithRGBA(0, 0, 0, 128);
		}
	}

	/// <summary>
	/// Redraws everything that saved data drives: floor, pieces, skill cooldowns and buff icons.
	/// </summary>
	public void RefreshAll()
	{
		UpdateFloorText();
		UpdateSkillCD();
		foreach (GameObject g in buffIcons.Values) {
			Destroy(g);
		}
		buffIcons.Clear();
		foreach (BuffData b in GlobalData.buffsList) {
			AddBuffIconUI(b, true);
		}
	}
}
