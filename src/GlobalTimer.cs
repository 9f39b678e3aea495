/*
 * Fires a callback on elapsed time, in whatever unit the caller feeds to Update. GlobalTimers
 * feeds milliseconds. A positive delay sets the first firing, and every later one comes each dt. A
 * delay of 0 fires on the first Update. A negative delay waits dt. Update returns true once
 * repeatCount firings are done, and 0 means never.
 */
using UnityEngine;
using System;

public class GlobalTimer{
	private float f_CurTime;
	private float f_TriggerTime;
	private float f_Delay;
	private Action callBack;

	private int i_repeat;
	private int i_CurRepeat;

	public GlobalTimer(Action action,float dt = 1000,float delay = -1,int repeatCount = 0){
		this.callBack = action;
		this.f_CurTime = 0;
		this.f_Delay = delay;
		this.f_TriggerTime = dt;
		this.i_repeat = repeatCount;
		this.i_CurRepeat = 0;
	}

	public bool Update(float deltaTime){
		this.f_CurTime += deltaTime;
		if(this.f_Delay > 0){
			if (this.f_CurTime > this.f_Delay) {
				this.f_CurTime = 0;
				this.f_Delay = -1;
				callBack.Invoke ();
				i_CurRepeat++;
			}
		}else if (this.f_CurTime > this.f_TriggerTime || f_Delay == 0) {
			this.f_Delay = -1;
			this.f_CurTime = 0;
			callBack.Invoke ();
			i_CurRepeat++;
		}
		if(i_repeat != 0 && i_CurRepeat >= i_repeat){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Restarts only the elapsed time. The repeat count and any pending delay are kept.
	/// </summary>
	public void Reset(){
		this.f_CurTime = 0;
	}
}
