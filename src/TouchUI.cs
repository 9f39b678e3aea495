/*
 * Turns a two-finger pinch into zoom by setting the same orthographic size on both the main and UI
 * cameras.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TouchUI : MonoBehaviour {
	private float touchDistance=0;
	private float scale=0;
	void Start() {
		EventTriggerListener.Get(gameObject).onDown = OnButtonDown;
		EventTriggerListener.Get(gameObject).onDrag = OnButtonDrag;
		EventTriggerListener.Get(gameObject).onUp = OnButtonUp;
	}
	
	void OnButtonDown(GameObject go, PointerEventData eventData) {
		if (Input.touchCount > 1) {
			resetTouchs();
		}
	}
	
	void OnButtonDrag(GameObject go, PointerEventData eventData) {
		if (Input.touchCount > 1) {
			float distance = GlobalMath.getDistanceBetweenPoint(Input.touches[0].position,Input.touches[1].position);
			// Size scales inversely with finger spread: baseline 200 apart at size 10, now 400
			// apart gives 5, then clamped to the viewport range.
			float size=touchDistance/distance*scale;
			if(size < GlobalConfig.viewportMin){
				size = GlobalConfig.viewportMin;
			}else if(size>GlobalConfig.viewportMax){
				size=GlobalConfig.viewportMax;
			}
			GlobalController.mainCamera.orthographicSize=GlobalController.uiCamera.orthographicSize=size;
		}
	}

	void OnButtonUp(GameObject go, PointerEventData eventData) {
		if (Input.touchCount > 1) {
			resetTouchs();
		}
	}
	
	/// <summary>
	/// Records finger distance and camera size as the baseline whenever a touch goes down or lifts
	/// with two or more fingers present.
	/// </summary>
	private void resetTouchs() {
		if (Input.touchCount > 1) {
			touchDistance=GlobalMath.getDistanceBetweenPoint(Input.touches[0].position,Input.touches[1].position);
			scale=GlobalController.mainCamera.orthographicSize;
		}
	}
}
