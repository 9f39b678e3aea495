/*
 * Extends Unity's Button with press, release and long-press events and a sprite swap. While the
 * pointer is down, Update adds frame time to dt. After m_longtouchDelay seconds onLongTouch fires
 * once and long mode begins, and then it fires every m_longtouchEach seconds until release. The
 * click that ends a long press is dropped, so the ordinary onClick does not fire as well.
 * ChangeImage swaps the current sprite with the stored one, so true followed by false restores the
 * first sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

public class HDButton : Button
{
	private float dt = 0;
	private bool istouch = false;
	private bool islong = false;

	[HeaderAttribute("切换图片")]
	[SerializeField][FormerlySerializedAs("changedGraphic")]
	private Sprite m_ChangedImage;

	private bool isChange = false;

	[HeaderAttribute("按下")]
	[SerializeField]
	[TooltipAttribute("按下回调")]
	[FormerlySerializedAs("onDown")]
	private UnityEvent m_OnDown = new UnityEvent();
	public UnityEvent onDown
	{
		get {return m_OnDown;}
		set {m_OnDown = value;}
	}

	[HeaderAttribute("抬起")]
	[SerializeField]
	[TooltipAttribute("抬起回调")]
	[FormerlySerializedAs("onUp")]
	private UnityEvent m_OnUp = new UnityEvent();
	public UnityEvent onUp
	{
		get {return m_OnUp;}
		set {m_OnUp = value;}
	}

	[HeaderAttribute("长按")]
	[SerializeField][FormerlySerializedAs("longTouchDelay")]
	[TooltipAttribute("长按首次触发的所需时间")]
	private float m_longtouchDelay = 0.5f;
	[SerializeField]
	[FormerlySerializedAs("longtouchEach")][TooltipAttribute("长按首次触发后每次触发所需的时间")]
	private float m_longtouchEach = 0.1f;

	[TooltipAttribute("长按回调")]
	[SerializeField][FormerlySerializedAs("onLongTouch")]
	private UnityEvent m_OnLongTouch = new UnityEvent();
	public UnityEvent onLongTouch
	{
		get { return m_OnLongTouch; }
		set { m_OnLongTouch = value; }
	}

	public void ChangeImage(bool change)
	{
		if (m_ChangedImage == null)
		{
			return;
		}
		// Asking for the state it already has does nothing, which keeps the two sprites paired.
		if (change == isChange)
		{
			return;
		}
		isChange = change;
		Sprite tmp = this.GetComponent<Image>().sprite;
		this.GetComponent<Image>().sprite = m_ChangedImage;
		this.image = this.GetComponent<Image>();
		// The replaced sprite is stored so the next swap can put it back.
		m_ChangedImage = tmp;
	}

	void Update()
	{
		if (!istouch)
		{
			return;
		}
		dt += Time.deltaTime;
		if (islong)
		{
			if (dt >= m_longtouchEach)
			{
				// Subtracting keeps leftover time: with the 0.1 default, a 0.13 second total fires
				// once and carries 0.03. At most one event fires per frame, even after a long
				// frame.
				dt -= m_longtouchEach;
				m_OnLongTouch.Invoke();
			}
		}
		else
		{
			if (dt >= m_longtouchDelay)
			{
				dt -= m_longtouchDelay;
				islong = true;
				m_OnLongTouch.Invoke();
			}
		}
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown (eventData);
		istouch = true;
		islong = false;
		// Each new press clears the timer and long mode, so the full delay, 0.5 seconds by
		// default, starts again.
		dt = 0;
		m_OnDown.Invoke();
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
		istouch = false;
		m_OnUp.Invoke();
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		// islong stays true after release until the next press, which lets this check drop the
		// click that ends a long press.
		if (islong)
		{
			return;
		}
		base.OnPointerClick (eventData);
	}
}
