using UnityEngine;
using DG.Tweening;

public partial class ArrowUI
{
	/// <summary>
	/// One pulse: grows by a fifth and back, facing `dir`; onScaleDone starts the next one.
	/// </summary>
	void doScale()
	{
		transform.DOScale(new Vector3(dir * 1.2f, 1.2f, 1f), 0.4f).OnComplete(() => {
			transform.DOScale(new Vector3(dir, 1f, 1f), 0.4f).OnComplete(onScaleDone);
		});
	}
}
