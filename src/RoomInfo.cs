/*
 * Holds one room of a layout: its size, centre, door and type data, a parent link and a neighbour
 * list. The centre is offset by half a unit on each odd dimension. rect is a box of size x by y
 * around that centre and is rebuilt whenever Move shifts the room.
 */
using UnityEngine;
using System.Collections.Generic;


public class RoomInfo
{
	public RoomInfo(int _x, int _y)
	{
		pos = new Vector2(_x % 2 == 0 ? 0 : 0.5f, _y % 2 == 0 ? 0 : 0.5f);
		x = _x;
		y = _y;
		// dis is the Manhattan distance of the centre from the origin.
		dis = Mathf.Abs (pos.x) + Mathf.Abs (pos.y);
		// For x = 3, pos.x is 0.5, so the rect spans -1 to 2 on that axis.
		rect = new Rect (new Vector2 (pos.x - _x / 2f, pos.y - _y / 2f), new Vector2 (_x, _y));
	}

	/// <summary>
	/// G counts parent links up to the root, so a room whose parent has no parent returns 1.
	/// </summary>
	public int G()
	{
		if (parent == null)
		{
			return 0;
		}
		else
		{
			return parent.G () + 1;
		}
	}

	public void Move(Vector2 _pos)
	{
		pos += _pos;
		posDoor += _pos;
		dis = Mathf.Abs (pos.x) + Mathf.Abs (pos.y);
		rect =  new Rect (new Vector2 (pos.x - x / 2f, pos.y - y / 2f), new Vector2 (x, y));
	}


	public int x;
	public int y;
	public Vector2 pos;
	public bool isBig = false;
	public bool isSelect = false;
	public bool isMain = false;
	public float dis;
	public Rect rect;
	public RoomInfo parent = null;
	public List<RoomInfo> aroundList = new List<RoomInfo>();
	public GlobalConfig.RoomType typeRoom;
	public GlobalConfig.DoorType typeDoor;
	public GlobalConfig.DirectType dirDoor;
	public GlobalConfig.PointType typePoint;
	public Vector2 posDoor;
}
