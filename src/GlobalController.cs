/*
 * Holds scene-wide static handles to the cameras, the Main component and the UI panel components,
 * filled in Awake from GameObjects assigned in the inspector, so other code reaches them through
 * the class name. Any static field read before Awake has run is still null. The two exchange
 * methods move a world-space object, a plain sprite or a Spine skeleton, under a UI parent that
 * defaults to the animation panel. They convert its scale and position through the main camera so
 * it stays where it was on screen.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class GlobalController : MonoBehaviour
{
	// Link
	public static Camera mainCamera;
	public static Camera uiCamera;
	public static MinersUI minersUI = null;
	public static EventsUI eventsUI = null;
	public static BannerUI bannerUI = null;
	public static MainUI mainUI = null;
	public static LoadUI loadUI = null;
	public static GoldUI goldUI = null;
	public static DifficultyUI difficultyUI = null;
	public static SettingsUI settingUI = null;
	public static Main main = null;
	public static AnimationUI animationUI = null;
	public static DialogUI dialogUI = null;

	public static GameObject infoUI;
	public GameObject infoObj;

	public static GameObject arrowUI;
	public GameObject arrowObj;

	// Game Object
	public GameObject mainCameraObj = null;
	public GameObject uiCameraObj = null;
	public GameObject touchUIObj = null;
	public GameObject minersObj = null;
	public GameObject collectionsObj = null;
	public GameObject eventsObj = null;
	public GameObject chestObj = null;
	public GameObject bannerObj = null;
	public GameObject mainObj = null;
	public GameObject loadObj = null;
	public GameObject goldObj = null;
	public GameObject difficultyObj = null;
	public GameObject settingObj = null;
	public GameObject animationObj = null;
	public GameObject dialogObj = null;

	/// <summary>
	/// Each referenced object must be assigned and carry the named component, or the call fails
	/// here or later through a null field; main comes from this same GameObject.
	/// </summary>
	private void Awake() 
	{
		mainCamera = mainCameraObj.GetComponent<Camera>();
		uiCamera = uiCameraObj.GetComponent<Camera>();
		main = GetComponent<Main>();

		minersUI = minersObj.GetComponent<MinersUI>();
		eventsUI = eventsObj.GetComponent<EventsUI>();
		bannerUI = bannerObj.GetComponent<BannerUI>();
		mainUI = mainObj.GetComponent<MainUI>();
		loadUI = loadObj.GetComponent<LoadUI>();
		goldUI = goldObj.GetComponent<GoldUI>();
		difficultyUI = difficultyObj.GetComponent<DifficultyUI>();
		settingUI = settingObj.GetComponent<SettingsUI>();
		animationUI = animationObj.GetComponent<AnimationUI>();
		dialogUI = dialogObj.GetComponent<DialogUI>();

		infoUI = infoObj;
		arrowUI = arrowObj;
	}

	/// <summary>
	/// Maps a world point to canvas-centred coordinates: the viewport point, running 0 to 1, is
	/// shifted so the screen centre is 0 and scaled by GlobalConfig width and height, with z kept
	/// as viewport depth. Viewport (0.75, 0.5) with width 1080 gives x = 270, y = 0.
	/// </summary>
	public static Vector3 uiPositionWithCamera(Vector3 pos, Camera c) {
		Vector3 p = c.WorldToViewportPoint(pos);
		return new Vector3((p.x - 0.5f) * GlobalConfig.width, (p.y - 0.5f) * GlobalConfig.height, p.z);
	}

	public static void exchangeSpriteToUI(GameObject g, GameObject parent = null) {

		if (parent == null) {
			parent = animationUI.gameObject;
		}

		// Scale and world position are read before components are added or the parent changes,
		// since reparenting alters the local scale.
		Vector3 scale = g.transform.localScale; 
		Vector3 position = g.transform.position;

		g.AddComponent<RectTransform>();
		g.AddComponent<Image>();

		g.transform.SetParent(parent.transform);
		g.GetComponent<Image>().sprite = g.GetComponent<SpriteRenderer>().sprite;
		g.GetComponent<Image>().raycastTarget = false;

		g.GetComponent<RectTransform>().sizeDelta = g.GetComponent<SpriteRenderer>().sprite.rect.size;
		// The Image draws it now, so the world renderer is turned off as exchangeSpineToUI does.
		g.GetComponent<SpriteRenderer>().enabled = false;

		// Pixels per world unit of the orthographic main camera: canvas height over the visible
		// height, twice orthographicSize. With height 1920 and orthographicSize 9.6 this is 100,
		// so the old scale carries over unchanged after the division by 100.
		float pixelsPerUnit = GlobalConfig.height / (mainCamera.orthographicSize * 2);
		g.transform.localScale = new Vector3(scale.x / 100f * pixelsPerUnit, scale.y / 100f * pixelsPerUnit, 1);

		g.transform.localPosition = uiPositionWithCamera(position, mainCamera);

	}

	public static void exchangeSpineToUI(GameObject g, GameObject parent = null) {

		if (parent == null) {
			parent = animationUI.gameObject;
		}

		Vector3 scale = g.transform.localScale; 
		Vector3 position = g.transform.position;

		// The UI skeleton uses the same data asset and material as the world one, and
		// Initialize(true) builds its skeleton before the slot lookups below.
		g.AddComponent<Spine.Unity.SkeletonGraphic>().skeletonDataAsset = g.GetComponent<Spine.Unity.SkeletonAnimation>().SkeletonDataAsset;
		g.GetComponent<Spine.Unity.SkeletonGraphic>().raycastTarget = false;
		g.GetComponent<Spine.Unity.SkeletonGraphic>().material = g.GetComponent<MeshRenderer>().material;
		g.GetComponent<Spine.Unity.SkeletonGraphic>().startingLoop = true;
		g.GetComponent<Spine.Unity.SkeletonGraphic>().Initialize(true);

		// These are disabled but kept, since their AnimationName, timeScale and slot colours are
		// still read below.
		g.GetComponent<Spine.Unity.SkeletonAnimation>().enabled = false;
		g.GetComponent<MeshRenderer>().enabled = false;

		g.transform.SetParent(parent.transform);


		float pixelsPerUnit = GlobalConfig.height / (mainCamera.orthographicSize * 2);
		g.transform.localScale = new Vector3(scale.x / 100f * pixelsPerUnit, scale.y / 100f * pixelsPerUnit, 1);

		g.transform.localPosition = uiPositionWithCamera(position, mainCamera);

		// Restarts the world skeleton's animation on the UI skeleton at the same time scale; with
		// no name, nothing starts.
		if (g.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName != null) {
			GlobalStatic.startAnimation(g, 
                g.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName,
				g.GetComponent<Spine.Unity.SkeletonAnimation>().timeScale);
		}

		// The current colour of the 'diamond' slot, and of 'diamond_' below, is copied to the UI
		// skeleton; a slot missing on either side skips that copy.
		Spine.Slot oldDiamond = g.GetComponent<Spine.Unity.SkeletonAnimation>().skeleton.FindSlot("diamond");
		Spine.Slot newDiamond = g.GetComponent<Spine.Unity.SkeletonGraphic>().Skeleton.FindSlot("diamond");
		if (oldDiamond != null && newDiamond != null) {
			newDiamond.SetColor(new Color(oldDiamond.r, oldDiamond.g, oldDiamond.b, oldDiamond.a));
		}

		Spine.Slot oldDiamond_ = g.GetComponent<Spine.Unity.SkeletonAnimation>().skeleton.FindSlot("diamond_");
		Spine.Slot newDiamond_ = g.GetComponent<Spine.Unity.SkeletonGraphic>().Skeleton.FindSlot("diamond_");
		if (oldDiamond_ != null && newDiamond_ != null) {
			newDiamond_.SetColor(new Color(oldDiamond_.r, oldDiamond_.g, oldDiamond_.b, oldDiamond_.a));
		}

	}

}
