/*
 * Collects stateless helpers for 2D geometry, colors, weighted randomness, and number and time
 * formatting. getPointBetweenPointsWithLength turns a length into a ratio through
 * getDistanceBetweenPoint and getPointBetweenPointsWithScale. getRotationBetweenPoint converts
 * Atan results with getRotationWithAngle. The random helpers draw from UnityEngine.Random.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System;

public class GlobalMath
{
	public struct WeightAction
	{
		public int Weight;
		public Action callback;
		
		public WeightAction(int w,Action c)
		{
			Weight = w;
			callback = c;
		}
	}
	
	public static float sqrt2 = 1.414214f;
	public static float sqrt3 = 1.732051f;
	public static float cos30 = 0.866025f;
	public static float sin30 = 0.5f;

	static private float lightR = 0.299f;
	static private float lightG = 0.587f;
	static private float lightB = 0.114f;


	// angle -> rotation
	public static float getRotationWithAngle(float angle)
	{
		// Converts radians to degrees, for example PI/2 gives 90.
		return angle / Mathf.PI * 180;
	}
	
	// rotation -> angle
	public static float getAngleWithRotation(float rotation)
	{
		return rotation / 180 * Mathf.PI;
	}


	/**
	 * p -> uv
	 * return ：点uv是否在圆内
	 */
	public static bool isPointInCircle(Vector2 point, Vector2 center, float radius)
	{
		// The per-axis checks reject far points before the squared test. A point exactly on the
		// edge counts as inside.
		float dx = Mathf.Abs(point.x - center.x);
		if (dx > radius)
		{
			return false;
		}
		
		float dy = Mathf.Abs(point.y - center.y);
		if (dy > radius)
		{
			return false;
		}
		
		return dx*dx + dy*dy <= radius*radius;
	}
	
	/**
	 * p -> uv
	 * return  : 点是否在线段上
	 */
	public static bool isPointInLine(Vector2 point, Vector2 p1, Vector2 p2)
	{
		float dx1 = point.x - p1.x;
		float dy1 = point.y - p1.y;
		float dx2 = p1.x - p2.x;
		float dy2 = p1.y - p2.y;
		// The cross-product test needs exact equality. The bounding-box checks keep collinear
		// points on the segment, ends included.
		return dx1*dy2 == dy1*dx2
			&& point.x >= Mathf.Min(p1.x, p2.x) && point.x <= Mathf.Max(p1.x, p2.x)
			&& point.y >= Mathf.Min(p1.y, p2.y) && point.y <= Mathf.Max(p1.y, p2.y);
	}

	/**
	 * p -> uv
	 * return  : p2相对于p1的角度，从x轴朝向顺时针角度。=360 - rotation
	 */
	public static float getRotationBetweenPoint(Vector2 p1, Vector2 p2)
	{
		bool noChangeX = (p1.x == p2.x);
		bool noChangeY = (p1.y == p2.y);
		
		// Identical points log an error and return 0.
		if (noChangeX)
		{
			if (noChangeY)
			{
				Debug.LogError("--------------------两个点都一样让人家怎么算＝－＝--------------------");
				return 0;
			}
			else
			{
				if (p2.y > p1.y)
				{
					return 90;
				}
				else
				{
					return 270;
				}
			}
		}
		else if (noChangeY)
		{
			if (p2.x > p1.x)
			{
				return 0;
			}
			else
			{
				return 180;
			}
		}
		
		// Angles grow counterclockwise from +x with y up. For p1=(0,0), p2=(1,-1) the slope is -1
		// and Atan gives -45, so the result is 315; p2=(-1,1) gives 180-45=135.
		if (p2.x > p1.x)
		{
			if (p2.y > p1.y)
			{
				return getRotationWithAngle(Mathf.Atan((p1.y-p2.y) / (p1.x-p2.x)));
			}
			else
			{
				return 360 + getRotationWithAngle(Mathf.Atan((p1.y-p2.y) / (p1.x-p2.x)));
			}
		}
		else
		{
			return 180 + getRotationWithAngle(Mathf.Atan((p1.y-p2.y) / (p1.x-p2.x)));
		}
	}

	/**
	 * 求两个点的距离
	 */
	public static float getDistanceBetweenPoint(Vector2 p1, Vector2 p2)
	{
		float dx = p1.x - p2.x;
		float dy = p1.y - p2.y;
		if (dx == 0)
		{
			return dy > 0 ? dy : -dy;
		}
		else if (dy == 0)
		{
			return dx > 0 ? dx : -dx;
		}
		
		return Mathf.Sqrt(dx*dx + dy*dy);
	}

	//获取两个点之间的点，按长度得到新的点
	public static Vector2 getPointBetweenPointsWithLength(Vector2 point1, Vector2 point2, float length)
	{
		float d = GlobalMath.getDistanceBetweenPoint(point1, point2);
		// Coincident points make d zero, so s becomes infinite or NaN.
		float s = length / d;
		return getPointBetweenPointsWithScale(point1, point2, s);
	}
	
	//获取两个点之间的点，按比例得到新的点
	public static Vector2 getPointBetweenPointsWithScale(Vector2 point1, Vector2 point2, float scale)
	{
		// Scale 0 gives point1, 1 gives point2 and 0.5 the midpoint; values outside 0..1
		// extrapolate.
		return new Vector2(point1.x + (point2.x-point1.x)*scale, point1.y + (point2.y-point1.y)*scale);
	}



	public static Color colorWithRGB(int r, int g, int b)
	{
		return new Color(r/255.0f, g/255.0f, b/255.0f);
	}
	
	public static Color colorWithRGBA(int r, int g, int b, int a)
	{
		return new Color(r/255.0f, g/255.0f, b/255.0f, a/255.0f);
	}
	
	public static Color colorHx10toRGB(int hxColor)
	{
		// Formats the value as eight hex digits, and the parser skips the first two. So 0x00FF8000
		// becomes '00ff8000' and yields red 255, green 128, blue 0, and the top byte is dropped.
		return colorHx16toRGB(hxColor.ToString("x8"));
	}
	
	public static string colorHx16(Color color)
	{		
		return "#" + ((int)(color.r * 255)).ToString("X2") +  ((int)(color.g * 255)).ToString("X2") + ((int)(color.b * 255)).ToString("X2")+ ((int)(color.a * 255)).ToString("X2");
	}
	
	public static Color colorHx16toRGB(string strHxColor)
	{
		try
		{
			if (strHxColor.Length == 0)
			{
				Debug.Log("length=0");
				return new Color(0,0,0);
			} 
			else 
			{
				// Reads characters 2 to 7 as RR, GG, BB. A too-short or non-hex string falls into
				// the catch and returns black.
				byte R = Convert.ToByte(strHxColor.Substring(2, 2), 16);
				byte G = Convert.ToByte(strHxColor.Substring(4, 2), 16);
				byte B = Convert.ToByte(strHxColor.Substring(6, 2), 16); 
				return new Color(R/255.0f, G/255.0f, B/255.0f);
			}	
		} 
		catch
		{
			return new Color(0,0,0);
		}
		
	}

	
	public static Color colorLightWithColor(Color color,float light)
	{
		// Scales RGB by 1+light and keeps alpha, so 0.5 turns 0.4 into 0.6 and -0.5 halves it.
		return new Color(color.r * (1+light), color.g * (1+light), color.b * (1+light), color.a);
	}

	
		
	//r : -r to r

	public static Vector2 randomPointInCircle(float r, float scale = 1)
	{
		// Picks x across the diameter, then y inside the chord at that x, so the point stays
		// within r*scale of the origin.
		float x = UnityEngine.Random.Range(-r*scale, r*scale);
		float h = Mathf.Sqrt(r*scale*r*scale-x*x);
		float y = UnityEngine.Random.Range(-h, h);
		
		return new Vector2(x, y);
	}

	public static bool isRandomDone(float r,int count = 1)
	{
		if(r<=0)
			return false;
		else if(r>=1)
			return true;
		else
		{
			// Returns true if any of count draws hits, so r=0.5 with count=2 succeeds with chance
			// 0.75.
			for(int i = 0; i<count; i++)
			{
				if(UnityEngine.Random.Range(0f, 1f)<r)
					return true;
			}
			return false;
		}
	}

	public static int randomToInt(float f,int x = 0)
	{
		if(f<=0)
			return 0;
		else if(x==0)
		{
			// The floor plus a chance equal to the fraction: 2.3 gives 3 with 30% chance,
			// otherwise 2.
			int i = Mathf.FloorToInt(f);
			if(isRandomDone(f-i))
			{
				return i+1;
			}
			else
			{
				return i;
			}
		}
		else
		{
			var value = 0;
			// Runs x trials, each with probability f/x. For f=3, x=10 the result is 0 to 10 with
			// mean 3, and f>=x makes every trial succeed.
			var v = f/x;
			for(var i=0;i<x;i++)
			{
				if(isRandomDone(v))
				{
					value++;
				}
			}
			return value;
		}
	}
	
	public static T randomWeight<T>(List<T> list)
	{
		if(list.Count>0)
		{
			var weightTotal = 0;
			foreach(var t in list)
			{
				try
				{
					var value = int.Parse(t.ToString());
					weightTotal+=value;
				}
				catch
				{
					Debug.LogError("权重随机需实现ToString方法,IntParse错误");
					return default(T);
				}
			}
			
			// With weights 1 and 3, weightRand is 1..4: 1 picks the first item and 2 to 4 the
			// second. A zero total makes Range(1,1) return 1, no running sum reaches it, and
			// default is returned.
			var weightRand = UnityEngine.Random.Range(1,weightTotal+1);
			var weight = 0;
			foreach(var t in list)
			{
				weight+=int.Parse(t.ToString());
				if(weight>=weightRand)
				{
					return t;
				}
			}
			return default(T);
		}
		return default(T);
	}
	
	public static void randomWeight(params WeightAction[] actions)
	{
		var weightTotal = 0;
		for(var i=0;i<actions.Length;i++)
		{
			weightTotal+=actions[i].Weight;
		}
		
		var weightRand = UnityEngine.Random.Range(1,weightTotal+1);
		var weight = 0;
		for(var i=0;i<actions.Length;i++)
		{
			weight+=actions[i].Weight;
			if(weight>=weightRand)
			{
				actions[i].callback();
				return;
			}
		}
		
	}
	
	public static string intToString(int count)
	{
		if(count<0)
		{
			return "-"+uintToString(-count);
		}
		else
		{
			return uintToString(count);
		}
	}
	private static string uintToString(int count)
	{
		// Keeps four characters of the two-decimal value below each hundredfold step and three
		// above it, so 12300 gives '12.3K' and 123456 gives '123K'. An int is always below
		// 100000000000, so billions keep four characters, as in '2.00B'.
		if(count>=1000000000)
		{
			var f = count/1000000000f;
			return f.ToString("f2").Substring(0,count<100000000000?4:3)+"B"; 
		}
		else if(count>=1000000)
		{
			var f = count/1000000f;
			return f.ToString("f2").Substring(0,count<100000000?4:3)+"M"; 
		}
		else if(count>=1000)
		{
			var f = count/1000f;
			return f.ToString("f2").Substring(0,count<100000?4:3)+"K";
		}
		else
		{
			return count.ToString();
		}
	}
	
	public static int ConvertDateTimeInt(System.DateTime time)
	{
		double intResult = 0;
		// Counts the seconds from the Unix epoch as adjusted by ToLocalTime, truncated to int.
		System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        intResult = (time - startTime).TotalSeconds;
		return (int) intResult;
	}
	
	public static string TimestampToString(int time)
	{
		// For example, 125 gives '2m 05s', 3725 gives '1h 02m' and 90000 gives '1d 1h'; lower
		// units are truncated, not rounded.
		if(time<60)
		{
			return time+"s";
		}
		else if(time<3600)
		{
			var m = Mathf.FloorToInt(time/60);
			var s = time - m*60;
			return m+"m "+s.ToString("00")+"s";
		}
		else if(time<86400)
		{
			var h = Mathf.FloorToInt(time/3600);
			var m = Mathf.FloorToInt(time/60) - h*60;
			return h+"h "+m.ToString("00")+"m";
		}
		else
		{
			var d = Mathf.FloorToInt(time/86400);
			var h = Mathf.FloorToInt(time/3600) - d * 24;
			return d+"d "+h+"h";
		}
	}
	
	
	
	public static string TimestampToStringMin(float time)
	{
		if(time>=60)
		{
			// 75.6 gives '1:15'. Values under a minute keep one decimal instead, so 42.34 gives
			// '42.3'.
			int itime = Mathf.FloorToInt(time);
			var m = Mathf.FloorToInt(itime/60);
			itime -= m*60;
			return m+":"+itime.ToString("00");
		}
		else
		{
			return time.ToString("f1");
		}
	}
	
	
}
