/*
 * Builds the tile map for one level and answers path and target queries over it. The constructor
 * either lays out a fixed boss pair of rooms or runs a pipeline. That pipeline scatters randomly
 * sized rooms, pushes them apart until none overlap, links rooms that share an edge, and keeps
 * only the rooms on room-graph paths from a main room to the selected ones. It then adds corridor
 * and secret-room events on the outer edge, shifts everything into a PointInfo grid with a margin,
 * and fills it with mines, landforms, doors and event blocks. Later calls build scene objects from
 * that grid and run searches that use each cell's parent link as scratch state.
 */
using UnityEngine;
using System.Collections.Generic;


public class RandomRoom {
	public GameObject gameObject;
	public GameObject gameObjectGround;
	public RoomInfo roomMain;
	/// <summary>
	/// Picked by weight in the constructor; its isXAdd and isYAdd odds decide which side an
	/// overlapping room is pushed to in linedRoomList.
	/// </summary>
	GlobalConfig.MapShapeStruct mapShape;
	public GlobalConfig.MapType type = GlobalConfig.MapType.Normal;
	GlobalConfig.EventType eventType;

	/// <summary>
	/// Inclusive range for both values passed to RoomInfo for each scattered room; early progress
	/// forces both to 3.
	/// </summary>
	int lengthMin = 1;
	int lengthMax = 5;
	/// <summary>
	/// A room is big when both r.x and r.y reach this; big rooms start out selected.
	/// </summary>
	int lengthBig = 3;
	int roomCount = 100;
	/// <summary>
	/// Target number of selected rooms, set in the constructor to max(2, ceil(roomCount * 0.2)):
	/// 100 rooms give 20, and 4 rooms give 2.
	/// </summary>
	int roomCountBig = 20;
	/// <summary>
	/// Every scattered room, kept ascending by dis; after BuildRoomGameObject it also holds the
	/// pass and secret rooms.
	/// </summary>
	public List<RoomInfo> roomList = new List<RoomInfo>();
	public List<RoomInfo> roomBigList = new List<RoomInfo>();
	/// <summary>
	/// Rooms that end up in the map: those on main-to-selected paths, plus event corridors and
	/// secret rooms. Only these are written into roomData.
	/// </summary>
	public List<RoomInfo> roomListTrue = new List<RoomInfo>();
	/// <summary>
	/// Landform blocks placed so far; a new one may neither overlap nor touch any of them.
	/// </summary>
	public List<RoomInfo> roomLandformList = new List<RoomInfo>();
	/// <summary>
	/// One list of frontier cells per direction, at the index equal to the DirectType value;
	/// RandomEvent builds it and RandomEventRoom reads it.
	/// </summary>
	public List<List<Vector2>> posListMax = new List<List<Vector2>>();
	public List<RoomInfo> roomPassList = new List<RoomInfo>();
	public List<RoomInfo> roomSecretList = new List<RoomInfo>();

	/// <summary>
	/// Grid size of roomData; every loop uses these as exclusive bounds of the first and second
	/// index.
	/// </summary>
	int x;
	int y;
	/// <summary>
	/// Odds passed to isRandomDone for pushing an overlapping room along x rather than y.
	/// </summary>
	float isX = 0.5f;
	/// <summary>
	/// Empty margin in cells kept on every side of the rooms in the grid.
	/// </summary>
	int offset = 6;
	PointInfo[,] roomData;

	bool roadOver;

	/// <summary>
	/// Order matters: rooms must be separated and linked before RandomEvent reads roomListTrue, and
	/// AbsRoomList must run last because it shifts every kept room and sizes the grid from their
	/// bounds.
	/// </summary>
	public RandomRoom(GlobalConfig.MapType _type = GlobalConfig.MapType.Normal, GlobalConfig.EventType _event = GlobalConfig.EventType.None) {
		type = _type;
		eventType = _event;

		if (type == GlobalConfig.MapType.Boss) {
			bossRoom ();
			return;
		}
		mapShape = GlobalMath.randomWeight<GlobalConfig.MapShapeStruct> (GlobalConfig.randomMapShape);
		roomCount = GlobalGame.countOfMapWithLayer (eventType);
		// With both bounds at 3, every room is built from RoomInfo(3, 3), which also meets
		// lengthBig, so all rooms start big and selected.
		if (GlobalData.user.Progress <= (int)GlobalConfig.ProgressType.SaveMiner) {
			lengthMin = 3;
			lengthMax = 3;
		}
		roomCountBig = Mathf.Max (2, Mathf.CeilToInt (roomCount * 0.2f));
		randomRoomList ();
		linedRoomList ();
		RandomEvent ();
		AbsRoomList ();
	}

	/// <summary>
	/// Fixed boss layout: RoomInfo(7, 7) stacked on RoomInfo(3, 3), which becomes the main room.
	/// The first Move puts r1's rect corner at (6, 6 + r2.y). The second puts r2 at x = 6 + (r1.x -
	/// r2.x) / 2 and y = 6, so r2 sits centred under r1 and touches it.
	/// </summary>
	void bossRoom() {
		RoomInfo r1 = new RoomInfo (7, 7);
		RoomInfo r2 = new RoomInfo (3, 3);
		roomMain = r2;
		r1.Move (new Vector2 (-r1.rect.x + offset, -r1.rect.y + offset + r2.y));
		r2.Move (new Vector2 (-r2.rect.x + offset + (r1.x - r2.x) / 2f, -r2.rect.y + offset));

		// The grid spans the two stacked rooms plus offset cells on each side.
		x = r1.x + 2 * offset;
		y = r1.y + r2.y + 2 * offset;

		roomData = new PointInfo[x, y];
		for (int xi = 0; xi < x; xi++) {
			for (int yi = 0; yi < y; yi++) {
				roomData [xi, yi] = new PointInfo (xi, yi);
				if ((xi >= r1.rect.xMin && xi < r1.rect.xMax && yi >= r1.rect.yMin && yi < r1.rect.yMax) || (xi >= r2.rect.xMin && xi < r2.rect.xMax && yi >= r2.rect.yMin && yi < r2.rect.yMax)) {
					roomData [xi, yi].type = GlobalConfig.PointType.Ground;
				} else {
					roomData [xi, yi].type = GlobalConfig.PointType.Wall;
				}
			}
		}

		// Links each cell to its neighbours by direction: aroundAllList takes straight and
		// diagonal neighbours, and aroundList takes straight ones only. Every index is
		// bounds-checked against the grid.
		for (int xi = 0; xi < x; xi++) {
			for (int yi = 0; yi < y; yi++) {
				PointInfo p = roomData [xi, yi];
				if (xi > 0) {
					p.aroundAllList.Add (GlobalConfig.DirectType.Left, roomData [xi - 1, yi]);
					p.aroundList.Add (GlobalConfig.DirectType.Left, roomData [xi - 1, yi]);
					if (yi > 0) {
						p.aroundAllList.Add (GlobalConfig.DirectType.LeftDown, roomData [xi - 1, yi - 1]);
						p.aroundAllList.Add (GlobalConfig.DirectType.Down, roomData [xi, yi - 1]);
						p.aroundList.Add (GlobalConfig.DirectType.Down, roomData [xi, yi - 1]);
					}
					if (yi < y - 1) {
						p.aroundAllList.Add (GlobalConfig.DirectType.LeftUp, roomData [xi - 1, yi + 1]);
						p.aroundAllList.Add (GlobalConfig.DirectType.Up, roomData [xi, yi + 1]);
						p.aroundList.Add (GlobalConfig.DirectType.Up, roomData [xi, yi + 1]);
					}
				}
				if (xi < x - 1) {
					p.aroundAllList.Add (GlobalConfig.DirectType.Right, roomData [xi + 1, yi]);
					p.aroundList.Add (GlobalConfig.DirectType.Right, roomData [xi + 1, yi]);
					if (yi > 0) {
						p.aroundAllList.Add (GlobalConfig.DirectType.RightDown, roomData [xi + 1, yi - 1]);
					}
					if (yi < y - 1) {
						p.aroundAllList.Add (GlobalConfig.DirectType.RightUp, roomData [xi + 1, yi + 1]);
					}
				}
			}
		}
		// The boss sits on r1's truncated centre; for a rect starting at x 6 with width 7, centre
		// 9.5 gives column 9. Its surrounding cells also become BOSS and point back through
		// chestParent, so the block is reached through the centre cell.
		PointInfo point = roomData [(int)r1.rect.center.x, (int)r1.rect.center.y];
		point.type = GlobalConfig.PointType.BOSS;
		point.typeQuality = GlobalConfig.QualityType.None;
		point.chestList = new List<PointInfo>();
		foreach (PointInfo p in point.aroundAllList.Values) {
			point.chestList.Add (p);
			p.type = GlobalConfig.PointType.BOSS;
			p.chestParent = point;
		}
		GlobalGame.bossPoint = point;
	}

	/// <summary>
	/// Both RoomInfo values are drawn with Random.Range(lengthMin, lengthMax + 1), since the int
	/// upper bound is exclusive. Each room is inserted before the first room with a larger dis, so
	/// equal dis values keep their creation order.
	/// </summary>
	void randomRoomList() {
		for (int index = 0; index < roomCount; index++) {
			RoomInfo r = new RoomInfo (Random.Range (lengthMin, lengthMax + 1), Random.Range (lengthMin, lengthMax + 1));
			if (r.x >= lengthBig && r.y >= lengthBig) {
				r.isBig = true;
				r.isSelect = true;
				roomBigList.Add (r);
			}
			bool isAdd = false;
			for (int i = 0; i < roomList.Count; i++) {
				if (r.dis < roomList [i].dis) {
					roomList.Insert (i, r);
					isAdd = true;
					break;
				}
			}
			if (!isAdd) {
				roomList.Add (r);
			}
		}
	}
	/// <summary>
	/// Pushes rooms apart, links touching rooms, trims the selection, then keeps the rooms that
	/// connect every selected room to the main one. Results land in aroundList, isSelect, roomMain
	/// and roomListTrue.
	/// </summary>
	void linedRoomList() {
		//1.挤占
		for (int index = 0; index < roomList.Count; index++) {
			RoomInfo r = roomList [index];
			if (index == 0) {
				continue;
			}
			// Each room is checked against every earlier room. An overlapping room moves exactly
			// far enough to sit flush against r2's far edge. For example, r at x 2..5 against r2
			// at 4..7 moves by 4 - 5 = -1 to 1..4, or by 7 - 2 = 5 to 7..12.
			for (int i = 0; i < index; i++) {
				RoomInfo r2 = roomList [i];
				// The axis is rolled for every comparison but only used when the rects overlap
				// with positive area; shared edges do not count here.
				bool isX = GlobalMath.isRandomDone (this.isX, 1);
				if (isRectOverRect (r.rect, r2.rect)) {
					if (isX) {
						if (GlobalMath.isRandomDone (mapShape.isXAdd, 1)) {
							r.Move (new Vector2 (r2.rect.xMin - r.rect.xMax, 0));
						} else {
							r.Move (new Vector2 (r2.rect.xMax - r.rect.xMin, 0));
						}
					} else {
						if (GlobalMath.isRandomDone (mapShape.isYAdd, 1)) {
							r.Move (new Vector2 (0, r2.rect.yMin - r.rect.yMax));
						} else {
							r.Move (new Vector2 (0, r2.rect.yMax - r.rect.yMin));
						}
					}
					// Setting i to -1 restarts the scan at 0 after the increment, because the move
					// can create a new overlap with a room already checked. The loop exits only
					// once r overlaps none of the earlier rooms.
					i = -1;
				}
			}
		}
		//2.建立联系
		foreach (RoomInfo r in roomList) {
			// Rooms are linked when they share an edge of positive length: their spans overlap
			// strictly on one axis and one edge coordinate matches exactly on the other. Rooms
			// meeting only at a corner stay unlinked.
			foreach (RoomInfo r2 in roomList) {
				if (r == r2) {
					continue;
				}
				if (r.rect.xMin < r2.rect.xMax && r.rect.xMax > r2.rect.xMin && (r.rect.yMax == r2.rect.yMin || r.rect.yMin == r2.rect.yMax)) {
					r.aroundList.Add (r2);
					r2.aroundList.Add (r);
				} else if (r.rect.yMin < r2.rect.yMax && r.rect.yMax > r2.rect.yMin && (r.rect.xMax == r2.rect.xMin || r.rect.xMin == r2.rect.xMax)) {
					r.aroundList.Add (r2);
					r2.aroundList.Add (r);
				}
			}
		}
		//3.筛选
		List<RoomInfo> list = new List<RoomInfo> (roomBigList);
		// Selection starts from the big rooms. When there are too few, rooms are added in roomList
		// order (smallest dis first) until the count reaches roomCountBig or the list runs out.
		// When there are too many, random ones are deselected until exactly roomCountBig remain.
		int deltaCount = list.Count - roomCountBig;
		if (deltaCount < 0) {
			foreach (RoomInfo r in roomList) {
				if (!list.Contains (r)) {
					list.Add (r);
					r.isSelect = true;
					deltaCount++;
					if (deltaCount == 0) {
						break;
					}
				}
			}
		} else if (deltaCount > 0) {
			for (int i = 0; i < deltaCount; i++) {
				RoomInfo r = list [Random.Range (0, list.Count)];
				r.isSelect = false;
				list.Remove (r);
			}
		}
		//4.建立通路
		roomMain = list [Random.Range (0, list.Count)];
		roomMain.typeRoom = GlobalConfig.RoomType.Main;
		foreach (RoomInfo r in list) {
			if (r.typeRoom == GlobalConfig.RoomType.Main) {
				continue;
			}
			// A room already added by an earlier path needs no search of its own.
			if (roomListTrue.Contains (r)) {
				continue;
			}
			//A*
			List<RoomInfo> openList = new List<RoomInfo> ();
			List<RoomInfo> closeList = new List<RoomInfo> ();
			openList.Add (roomMain);
			while (openList.Count > 0) {
				RoomInfo room1 = openList [0];
				for (int i = 1; i < openList.Count; i++) {
					if (openList [i].G () < room1.G ()) {
						room1 = openList [i];
					}
				}
				openList.Remove (room1);
				closeList.Add (room1);
				foreach (RoomInfo r2 in room1.aroundList) {
					// r is checked before the closed list, so it takes room1 as parent and the
					// neighbour loop ends at once.
					if (r2 == r) {
						r2.parent = room1;
						openList.Add (r2);
						break;
					} else if (closeList.Contains (r2)) {
						continue;
					} else if (openList.Contains (r2)) {
						if (room1.G () + 1 < r2.G ()) {
							r2.parent = room1;
						}
					} else {
						r2.parent = room1;
						openList.Add (r2);
					}
				}
				if (openList.Contains (r)) {
					break;
				}
			}
			// Walks the parent chain from r and adds each room once, including the room where the
			// chain ends, because a room is added before moving to its parent.
			if (r.parent != null) {
				for (RoomInfo r2 = r; r2 != null; r2 = r2.parent) {
					if (!roomListTrue.Contains (r2)) {
						roomListTrue.Add (r2);
					}
				}
			}
		}	
	}

	/// <summary>
	/// Decides how many miner, chest and other event rooms this map gets, and finds the outermost
	/// room cell on each side. It then calls RandomEventRoom once for each requested event.
	/// </summary>
	void RandomEvent() {
		Dictionary<GlobalConfig.PointType, int> eventNumList = new Dictionary<GlobalConfig.PointType, int> ();
		int minerNum = 0;
		int chestNum = 0;
		// Event maps use fixed counts: 6 miners, 6 chests, or one statue or lamp. Any other event
		// type returns here with no secret rooms.
		if (type == GlobalConfig.MapType.Event) {
			switch (eventType) {
			case GlobalConfig.EventType.MinerWorld:
				minerNum = 6;
				break;
			case GlobalConfig.EventType.ChestWorld:
				chestNum = 6;
				break;
			case GlobalConfig.EventType.Statue:
				eventNumList.Add (GlobalConfig.PointType.Statue, 1);
				break;
			case GlobalConfig.EventType.GenieEvent:
				eventNumList.Add (GlobalConfig.PointType.Lamp, 1);
				break;
			default:
				return;
			}
		} else {
			// In early progress the map always gets one miner. Later, miner and chest are rolled
			// separately with SubLayer as the second argument. A map with neither adds 1 to
			// SubLayer and returns; otherwise SubLayer resets to 1 and the user is saved.
			if (GlobalData.user.Progress <= (int)GlobalConfig.ProgressType.SaveMiner) {
				minerNum = 1;
			} else {
				if (GlobalMath.isRandomDone (GlobalConfig.minerFoundChance, GlobalData.user.SubLayer)) {
					minerNum++;
				}		
				if (GlobalMath.isRandomDone (GlobalConfig.chestFoundChance, GlobalData.user.SubLayer)) {
					chestNum++;
				}
				if (minerNum == 0 && chestNum == 0) {
					GlobalData.UserAddSubLayer (1);
					return;
				}
				GlobalData.user.SubLayer = 1;
				GlobalData.UpdateUser ();
				Debug.Log ("密室需求情况：\nMiner-" + minerNum + "   Chest-" + chestNum);
			}
		}
		// Miner and Chest are added on every path that gets here, even with count 0. The event
		// switch must not add these keys itself, because Dictionary.Add throws on a duplicate key.
		eventNumList.Add (GlobalConfig.PointType.Miner, minerNum);
		eventNumList.Add (GlobalConfig.PointType.Chest, chestNum);

		// The bounds start at 0, so the box always includes the origin even if every room lies to
		// one side of it.
		float minX = 0, maxX = 0, minY = 0, maxY = 0;
		for (int i = 0; i < roomListTrue.Count; i++) {
			RoomInfo r = roomListTrue [i];
			if (r.rect.xMin < minX) {
				minX = r.rect.xMin;
			}
			if (r.rect.yMin < minY) {
				minY = r.rect.yMin;
			}
			if (r.rect.xMax > maxX) {
				maxX = r.rect.xMax;
			}
			if (r.rect.yMax > maxY) {
				maxY = r.rect.yMax;
			}
		}

		// Builds one frontier list per direction. For each column, Down holds the lowest room cell
		// and Up the highest (yMax - 1); for each row, Left holds the leftmost cell and Right the
		// rightmost (xMax - 1). A column or row no room covers keeps 0, e.g. column 5 covered by
		// rooms with yMin 2 and -3 gives Down point (5, -3).
		for (int i = 0; i <= 3; i++) {
			List<Vector2> pList = new List<Vector2> ();
			posListMax.Add (pList);
			switch ((GlobalConfig.DirectType)i) {
			case GlobalConfig.DirectType.Down:
				for (int x = (int)minX; x < maxX; x++) {
					float y = 0;
					bool isData = false;
					for (int roomIndex = 0; roomIndex < roomListTrue.Count; roomIndex++) {
						RoomInfo r = roomListTrue [roomIndex];
						if (r.rect.xMin <= x && r.rect.xMax > x) {
							if (r.rect.yMin < y || !isData) {
								y = r.rect.yMin;
								isData = true;
							}
						}
					}
					pList.Add (new Vector2 (x, y));
				}
				break;
			case GlobalConfig.DirectType.Up:
				for (int x = (int)minX; x < maxX; x++) {
					float y = 0;
					bool isData = false;
					for (int roomIndex = 0; roomIndex < roomListTrue.Count; roomIndex++) {
						RoomInfo r = roomListTrue [roomIndex];
						if (r.rect.xMin <= x && r.rect.xMax > x) {
							if (r.rect.yMax > y || !isData) {
								y = r.rect.yMax;
								isData = true;
							}
						}
					}
					pList.Add (new Vector2 (x, y - 1));
				}
				break;
			case GlobalConfig.DirectType.Left:
				for (int y = (int)minY; y < maxY; y++) {
					float x = 0;
					bool isData = false;
					for (int roomIndex = 0; roomIndex < roomListTrue.Count; roomIndex++) {
						RoomInfo r = roomListTrue [roomIndex];
						if (r.rect.yMin <= y && r.rect.yMax > y) {
							if (r.rect.xMin < x || !isData) {
								x = r.rect.xMin;
								isData = true;
							}
						}
					}
					pList.Add (new Vector2 (x, y));
				}
				break;
			case GlobalConfig.DirectType.Right:
				for (int y = (int)minY; y < maxY; y++) {
					float x = 0;
					bool isData = false;
					for (int roomIndex = 0; roomIndex < roomListTrue.Count; roomIndex++) {
						RoomInfo r = roomListTrue [roomIndex];
						if (r.rect.yMin <= y && r.rect.yMax > y) {
							if (r.rect.xMax > x || !isData) {
								x = r.rect.xMax;
								isData = true;
							}
						}
					}
					pList.Add (new Vector2 (x - 1, y));
				}
				break;
			}
		}
		// Each event is placed on its own; one that finds no spot is dropped without notice.
		foreach (GlobalConfig.PointType pType in eventNumList.Keys) {
			int count = eventNumList [pType];
			for (int i = 0; i < count; i++) {
				RandomEventRoom (pType);
			}
		}
	}
	/// <summary>
	/// Attaches one corridor (Pass room) and a secret room at a frontier cell. Lengths run from a
	/// random start of 1 or 2 up to 5. Each length gets a fresh random direction, and that
	/// direction's frontier cells are tried in random order. The first spot that passes both tests
	/// adds the pair to roomListTrue, roomPassList and roomSecretList; if none does, nothing is
	/// added.
	/// </summary>
	void RandomEventRoom(GlobalConfig.PointType pType) {
		RoomInfo r2 = new RoomInfo (5, 5);
		r2.typeRoom = GlobalConfig.RoomType.Secret;
		r2.typePoint = pType;
		for (int i = Random.Range (1, 3); i < 6; i++) {
			GlobalConfig.DirectType dir = (GlobalConfig.DirectType)Random.Range (0, 4);
			List<Vector2> posList = new List<Vector2> (posListMax [(int)dir]);
			// The length i goes in the second RoomInfo argument for Down and Up, and in the first
			// for Left and Right.
			RoomInfo r = new RoomInfo (dir == GlobalConfig.DirectType.Down || dir == GlobalConfig.DirectType.Up ? 1 : i, dir == GlobalConfig.DirectType.Down || dir == GlobalConfig.DirectType.Up ? i : 1);
			r.typeRoom = GlobalConfig.RoomType.Pass;
			r.typeDoor = GlobalConfig.DoorType.Light;
			r.dirDoor = dir;
			while (posList.Count > 0) {
				Vector2 p = posList [Random.Range (0, posList.Count)];
				posList.Remove (p);
				// Each case sets the rects from their current position, so earlier tries leave no
				// trace. For Left with p = (3, 4) and length 2, the corridor covers x 1..2 on row
				// 4 and the door is (2, 4). The secret room's xMax then equals 1 and its yMin is
				// 2, so the corridor row sits two above its yMin.
				switch (dir) {
				case GlobalConfig.DirectType.Left:
					r.Move (new Vector2 (p.x - (r.rect.xMax - 1) - 1, p.y - r.rect.yMin));
					r.posDoor = p + Vector2.left;
					r2.Move (new Vector2 (r.rect.xMin - r2.rect.xMax, r.rect.yMin - (r2.rect.yMin + 2)));
					break;
				case GlobalConfig.DirectType.Right:
					r.Move (new Vector2 (p.x - r.rect.xMin + 1, p.y - r.rect.yMin));
					r.posDoor = p + Vector2.right;

					r2.Move (new Vector2 (r.rect.xMax - r2.rect.xMin, r.rect.yMin - (r2.rect.yMin + 2)));
					break;
				case GlobalConfig.DirectType.Down:
					r.Move (new Vector2 (p.x - r.rect.xMin, p.y - (r.rect.yMax - 1) - 1));
					r.posDoor = p + Vector2.down;

					r2.Move (new Vector2 (r.rect.xMin - (r2.rect.xMin + 2), r.rect.yMin - r2.rect.yMax));
					break;
				case GlobalConfig.DirectType.Up:
					r.Move (new Vector2 (p.x - r.rect.xMin, p.y - r.rect.yMin + 1));
					r.posDoor = p + Vector2.up;

					r2.Move (new Vector2 (r.rect.xMin - (r2.rect.xMin + 2), r.rect.yMax - r2.rect.yMin));
					break;
				}
				// These overlap tests count touching edges and corners. The corridor is placed
				// against the frontier cell's room, so touchCount == 1 rejects spots that also
				// touch another room.
				int touchCount = 0;
				bool isRepeat = false;
				foreach (RoomInfo rInNow in roomListTrue) {
					if (isRectOverRect (rInNow.rect, r2.rect, true)) {
						isRepeat = true;
					}
					if (isRectOverRect (rInNow.rect, r.rect, true)) {
						touchCount++;
					}
				}
				if (!isRepeat && touchCount == 1) {
					{
						roomListTrue.Add (r);
						roomPassList.Add (r);
						roomListTrue.Add (r2);
						roomSecretList.Add (r2);
						return;
					}
				}
			}
		}
	}
	/// <summary>
	/// Moves all kept rooms so their bounding box starts at (offset, offset) and builds the grid.
	/// It then writes landforms, mines or ground, early diamonds, pieces, corridor doors and
	/// secret-room blocks into the cells.
	/// </summary>
	void AbsRoomList() {
		
		float minX = 0, maxX = 0, minY = 0, maxY = 0;
		for (int i = 0; i < roomListTrue.Count; i++) {
			RoomInfo r = roomListTrue [i];
			if (r.rect.xMin < minX) {
				minX = r.rect.xMin;
			}
			if (r.rect.yMin < minY) {
				minY = r.rect.yMin;
			}
			if (r.rect.xMax > maxX) {
				maxX = r.rect.xMax;
			}
			if (r.rect.yMax > maxY) {
				maxY = r.rect.yMax;
			}
		}

		// Example: bounds x -10..15 shift every room by 16, so the leftmost room starts at column
		// 6 and the grid gets 15 + 10 + 12 = 37 columns.
		foreach (RoomInfo r in roomListTrue) {
			r.Move (new Vector2 (-minX + offset, -minY + offset));
		}
		x = (int)maxX - (int)minX + 2 * offset;
		y = (int)maxY - (int)minY + 2 * offset;

		roomData = new PointInfo[x, y];
		for (int xi = 0; xi < x; xi++) {
			for (int yi = 0; yi < y; yi++) {
				roomData [xi, yi] = new PointInfo (xi, yi);
			}
		}

		// Same neighbour linking as in bossRoom.
		for (int xi = 0; xi < x; xi++) {
			for (int yi = 0; yi < y; yi++) {
				PointInfo p = roomData [xi, yi];
				if (xi > 0) {
					p.aroundAllList.Add (GlobalConfig.DirectType.Left, roomData [xi - 1, yi]);
					p.aroundList.Add (GlobalConfig.DirectType.Left, roomData [xi - 1, yi]);
					if (yi > 0) {
						p.aroundAllList.Add (GlobalConfig.DirectType.LeftDown, roomData [xi - 1, yi - 1]);
						p.aroundAllList.Add (GlobalConfig.DirectType.Down, roomData [xi, yi - 1]);
						p.aroundList.Add (GlobalConfig.DirectType.Down, roomData [xi, yi - 1]);
					}
					if (yi < y - 1) {
						p.aroundAllList.Add (GlobalConfig.DirectType.LeftUp, roomData [xi - 1, yi + 1]);
						p.aroundAllList.Add (GlobalConfig.DirectType.Up, roomData [xi, yi + 1]);
						p.aroundList.Add (GlobalConfig.DirectType.Up, roomData [xi, yi + 1]);
					}
				}
				if (xi < x - 1) {
					p.aroundAllList.Add (GlobalConfig.DirectType.Right, roomData [xi + 1, yi]);
					p.aroundList.Add (GlobalConfig.DirectType.Right, roomData [xi + 1, yi]);
					if (yi > 0) {
						p.aroundAllList.Add (GlobalConfig.DirectType.RightDown, roomData [xi + 1, yi - 1]);
					}
					if (yi < y - 1) {
						p.aroundAllList.Add (GlobalConfig.DirectType.RightUp, roomData [xi + 1, yi + 1]);
					}
				}
			}
		}
		// Landforms are placed only after early progress, and only in Normal rooms with both r.x
		// and r.y above 1.
		if (GlobalData.user.Progress > (int)GlobalConfig.ProgressType.SaveMiner) {	
			for (int i = 0; i < roomListTrue.Count; i++) {
				RoomInfo r = roomListTrue [i];
				if (r.typeRoom == GlobalConfig.RoomType.Normal) {
					float area = r.x * r.y;
					bool isTrueLand = r.x > 2 && r.y > 1;
					bool isLand = r.x > 1 && r.y > 1;
					if (!isLand) {
						continue;
					}
					if (isTrueLand) {
						// A 2x1 block is rolled with area * 0.01. Its offsets from the room corner
						// are 1 to r.x - 2 on the first axis and 1 to r.y - 1 on the second, so it
						// never sits on the room's yMin row.
						if (GlobalMath.isRandomDone (area * 0.01f, 1)) {
							RoomInfo r2 = new RoomInfo (2, 1);
							r2.Move (r.rect.min + new Vector2 (1, 0) + new Vector2 (Random.Range (0, r.x - 2), Random.Range (1, r.y)));
							// The candidate is rejected if it overlaps or touches any other kept
							// room or an earlier landform; its own room r is skipped because the
							// candidate lies inside it.
							bool isOver = false;
							foreach (RoomInfo r3 in roomListTrue) {
								if (r3 == r) {
									continue;
								}
								if (isRectOverRect (r3.rect, r2.rect, true)) {
									isOver = true;
									break;
								}
							}
							if (!isOver) {
								foreach (RoomInfo r3 in roomLandformList) {
									if (isRectOverRect (r3.rect, r2.rect, true)) {
										isOver = true;
										break;
									}
								}
							}
							if (!isOver) {
								roomLandformList.Add (r2);
								for (int x = (int)r2.rect.xMin; x < r2.rect.xMax; x++) {
									for (int y = (int)r2.rect.yMin; y < r2.rect.yMax; y++) {
										roomData [x, y].type = GlobalConfig.PointType.Landform;
										// The left cell of the pair gets Legendary and the right
										// one None.
										roomData [x, y].typeQuality = x == (int)r2.rect.xMin ? GlobalConfig.QualityType.Legendary : GlobalConfig.QualityType.None;
									}
								}
							}
						}
					}
					for (int roll = 0; roll < 3; roll++) {
						// The three rolls give rarer qualities smaller chances: area*4.5%, 3% and
						// then 1.5%. Quality is set to roll + 1.
						if (GlobalMath.isRandomDone (area * 0.015f * (3 - roll), 1)) {
							RoomInfo r2 = new RoomInfo (1, 1);
							// 1x1 blocks use the same rejection tests, with offsets 0 to r.x - 1
							// and 1 to r.y - 1.
							r2.Move (r.rect.min + new Vector2 (Random.Range (0, r.x), Random.Range (1, r.y)));
							bool isOver = false;
							foreach (RoomInfo r3 in roomListTrue) {
								if (r3 == r) {
									continue;
								}
								if (isRectOverRect (r3.rect, r2.rect, true)) {
									isOver = true;
									break;
								}
							}
							if (!isOver) {
								foreach (RoomInfo r3 in roomLandformList) {
									if (isRectOverRect (r3.rect, r2.rect, true)) {
										isOver = true;
										break;
									}
								}
							}
							if (!isOver) {
								roomLandformList.Add (r2);
								for (int x = (int)r2.rect.xMin; x < r2.rect.xMax; x++) {
									for (int y = (int)r2.rect.yMin; y < r2.rect.yMax; y++) {
										roomData [x, y].type = GlobalConfig.PointType.Landform;
										roomData [x, y].typeQuality = (GlobalConfig.QualityType)(roll + 1);
									}
								}
							}
						}
					}
				}
			}
		}
		// Fills each kept room's cells by room type. Pass rooms are left unchanged here, and cells
		// already marked Landform keep that type.
		for (int i = 0; i < roomListTrue.Count; i++) {
			RoomInfo r = roomListTrue [i];
			for (int xp = (int)r.rect.xMin; xp < r.rect.xMax; xp++) {
				for (int yp = (int)r.rect.yMin; yp < r.rect.yMax; yp++) {
					switch (r.typeRoom) {
					case GlobalConfig.RoomType.Normal:
						if (roomData [xp, yp].type == GlobalConfig.PointType.Landform) {
							continue;
						}
						// Diamond and gold worlds fix the mine type and pass 5 times the luck
						// product to randomQuality, against the luck product minus 1 on other
						// maps. With both buffs at 1 that is 5 against 0.
						switch (eventType) {
						case GlobalConfig.EventType.DiamondWorld:
							roomData [xp, yp].type = GlobalConfig.PointType.Mine;
							roomData [xp, yp].typeMine = GlobalConfig.MineType.Diamond;
							float luckyRate1 = GlobalGame.valueWithBuffItem (GlobalConfig.ItemBuffType.Lucky) * GlobalGame.valueWithBuff (GlobalConfig.BuffType.Lucky) - 1;
							roomData [xp, yp].typeQuality = GlobalGame.randomQuality (5 * (luckyRate1 + 1));
							GlobalGame.roomDataMineCount++;
							break;
						case GlobalConfig.EventType.GoldWorld:
							roomData [xp, yp].type = GlobalConfig.PointType.Mine;
							roomData [xp, yp].typeMine = GlobalConfig.MineType.Gold;
							float luckyRate2 = GlobalGame.valueWithBuffItem (GlobalConfig.ItemBuffType.Lucky) * GlobalGame.valueWithBuff (GlobalConfig.BuffType.Lucky) - 1;
							roomData [xp, yp].typeQuality = GlobalGame.randomQuality (5 * (luckyRate2 + 1));
							GlobalGame.roomDataMineCount++;
							break;
						default:
							roomData [xp, yp].type = GlobalConfig.PointType.Mine;
							roomData [xp, yp].typeMine = GlobalGame.randomMineTypeWithLayerAndBuff ();
							float luckyRate = GlobalGame.valueWithBuffItem (GlobalConfig.ItemBuffType.Lucky) * GlobalGame.valueWithBuff (GlobalConfig.BuffType.Lucky) - 1;
							roomData [xp, yp].typeQuality = GlobalGame.randomQuality (luckyRate);
							GlobalGame.roomDataMineCount++;
							if (GlobalConfig.veltatiaTest) {
								roomData[xp, yp].typeMine = GlobalConfig.MineType.Gold;
								roomData[xp, yp].typeQuality = GlobalConfig.QualityType.Legendary;
							}
							break;
						}
						break;
					case GlobalConfig.RoomType.Secret:
					case GlobalConfig.RoomType.Main:
						roomData [xp, yp].type = GlobalConfig.PointType.Ground;
						break;
					}
				}
			}
			// Early progress puts a diamond on each Normal room's truncated centre; a rect at (6,
			// 6) of size 4x3 has centre (8, 7.5), giving cell (8, 7). The count grows only if that
			// cell was Ground, because Mine cells were counted above and a Landform cell is
			// converted without counting.
			if (GlobalData.user.Progress <= (int)GlobalConfig.ProgressType.FirstDiamond && r.typeRoom == GlobalConfig.RoomType.Normal) {
				PointInfo point = roomData[(int)r.rect.center.x, (int)r.rect.center.y];
				if (point.type == GlobalConfig.PointType.Ground) {
					GlobalGame.roomDataMineCount++;
				}
				point.type = GlobalConfig.PointType.Mine;
				point.typeMine = GlobalConfig.MineType.Diamond;
			}
		}
		// Later Normal maps make up to six attempts: the first always runs, and the rest depend on
		// isRandomDone(0.25f, 1). An attempt that lands on a non-Normal room or a non-Mine cell is
		// lost, not retried.
		if (GlobalData.user.Progress >= (int)GlobalConfig.ProgressType.EndSaveMiner && type == GlobalConfig.MapType.Normal) {
			for (int i = 0; i < 6; i++) {
				if (GlobalMath.isRandomDone (0.25f, 1) || i == 0) {
					RoomInfo r = roomListTrue [Random.Range (0, roomListTrue.Count)];
					if (r.typeRoom != GlobalConfig.RoomType.Normal) {
						continue;
					}
					PointInfo point = randomPointInRoom (r);
					if (point.type == GlobalConfig.PointType.Mine) {
						point.type = GlobalConfig.PointType.Piece;
					}
				}
			}
		}
		// The door cell at posDoor gets the door type and is registered in passPointList.
		// doorPassList lists the corridor's cells from the end next to the source room to the end
		// next to the secret room.
		foreach (RoomInfo r in roomPassList) {
			PointInfo point = roomData [(int)r.posDoor.x, (int)r.posDoor.y];
			point.typeDoor = r.typeDoor;
			point.doorPassList = new List<PointInfo> ();
			GlobalGame.passPointList.Add (point);
			switch (r.dirDoor) {
			case GlobalConfig.DirectType.Left:
				for (int xp = (int)r.rect.xMax - 1; xp >= r.rect.xMin; xp--) {
					point.doorPassList.Add (roomData [xp, (int)r.rect.yMin]);
				}
				break;
			case GlobalConfig.DirectType.Right:
				for (int xp = (int)r.rect.xMin; xp <= r.rect.xMax - 1f; xp++) {
					point.doorPassList.Add (roomData [xp, (int)r.rect.yMin]);
				}
				break;
			case GlobalConfig.DirectType.Down:
				for (int yp = (int)r.rect.yMax - 1; yp >= r.rect.yMin; yp--) {
					point.doorPassList.Add (roomData [(int)r.rect.xMin, yp]);
				}
				break;
			case GlobalConfig.DirectType.Up:
				for (int yp = (int)r.rect.yMin; yp <= r.rect.yMax - 1; yp++) {
					point.doorPassList.Add (roomData [(int)r.rect.xMin, yp]);
				}
				break;
			}
		}
		// The event goes on the secret room's centre cell. Type, quality, miner data and chest
		// data are copied to every cell in its aroundAllList, and those cells point back through
		// chestParent. Only the centre cell goes into aimPointList.
		foreach (RoomInfo r in roomSecretList) {
			PointInfo point = roomData [(int)r.rect.center.x, (int)r.rect.center.y];
			point.type = r.typePoint;
			switch (r.typePoint) {
			case GlobalConfig.PointType.Chest:
				point.chestData = GlobalGame.randomChestData ();
				break;
			case GlobalConfig.PointType.Miner:
				point.minerData = GlobalGame.randomMinerData (GlobalConfig.QualityType.None, eventType == GlobalConfig.EventType.MinerWorld);
				break;
			default:
				point.typeQuality = GlobalGame.randomQuality (GlobalGame.valueWithBuffItem (GlobalConfig.ItemBuffType.Lucky) * GlobalGame.valueWithBuff (GlobalConfig.BuffType.Lucky) - 1);
				break;
			}
			point.chestList = new List<PointInfo> ();
			foreach (PointInfo p in point.aroundAllList.Values) {
				point.chestList.Add (p);
				p.type = r.typePoint;
				p.typeQuality = point.typeQuality;
				p.chestParent = point;
				p.minerData = point.minerData;
				p.chestData = point.chestData;
			}
			GlobalGame.aimPointList.Add (point);
		}
	}
	/// <summary>
	/// Draws one coloured quad per room to show the layout: yellow for isMain, red for selected,
	/// blue for kept and gray for discarded. Corridors (white or green by door type) and secret
	/// rooms (white) go to z = -2, in front of rooms at -1. The secret and pass rooms are appended
	/// to roomList on each call.
	/// </summary>
	public void BuildRoomGameObject() {
		roomList.AddRange (roomSecretList);
		roomList.AddRange (roomPassList);
		foreach (RoomInfo r in roomList) {
			GameObject quad = GameObject.Instantiate (GlobalResources.resourceForKey ("Prefabs/RoomQuad") as GameObject);
			quad.transform.localScale = new Vector2 (r.rect.width, r.rect.height);
			quad.transform.position = new Vector3 (r.pos.x, r.pos.y, -1);
			if (r.isMain) {
				quad.GetComponent<MeshRenderer> ().material.color = Color.yellow;
			} else if (r.isSelect) {
				quad.GetComponent<MeshRenderer> ().material.color = Color.red;
			} else if (roomListTrue.Contains (r)) {
				quad.GetComponent<MeshRenderer> ().material.color = Color.blue;
			} else {
				quad.GetComponent<MeshRenderer> ().material.color = Color.gray;
			}
			if (r.typeRoom == GlobalConfig.RoomType.Pass) {
				if (r.typeDoor == GlobalConfig.DoorType.Light) {
					quad.GetComponent<MeshRenderer> ().material.color = Color.white;
				} else {
					quad.GetComponent<MeshRenderer> ().material.color = Color.green;
				}
				quad.transform.position = new Vector3 (r.pos.x, r.pos.y, -2);
			} else if (r.typeRoom == GlobalConfig.RoomType.Secret) {
				quad.GetComponent<MeshRenderer> ().material.color = Color.white;
				quad.transform.position = new Vector3 (r.pos.x, r.pos.y, -2);
			}
		}
	}
	/// <summary>
	/// Reuses the given map and ground objects or creates them. One cell is roomWidth/100 by
	/// roomHeight/100 world units, so the ground is scaled to the whole grid, placed at half that
	/// size, and its texture scale is the object scale divided by 5. Each cell then builds its own
	/// object under the map.
	/// </summary>
	public void BuildGameObject(GameObject _g, GameObject _gr) {
		gameObject = _g;
		if (gameObject == null) {
			gameObject = new GameObject("map");
		}
		gameObject.transform.localPosition = Vector3.zero;
		gameObjectGround = _gr;
		if (gameObjectGround == null) {
			gameObjectGround = GameObject.Instantiate (GlobalResources.resourceForKey ("Prefabs/ground_" + ((int)GlobalGame.styleWithLayer(0)).ToString()) as GameObject);
			gameObjectGround.transform.SetParent(gameObject.transform);
		}
		gameObjectGround.transform.localPosition = new Vector3 (x * GlobalConfig.roomWidth / 200f, y * GlobalConfig.roomHeight / 200f, 10);
		gameObjectGround.transform.localScale = new Vector3 (x * GlobalConfig.roomWidth / 100f, y * GlobalConfig.roomHeight / 100f);
		gameObjectGround.GetComponent<MeshRenderer> ().material.SetTextureScale ("_MainTex", gameObjectGround.transform.localScale / 5);
		for (int xp = 0; xp < x; xp++) {
			for (int yp = 0; yp < y; yp++) {
				PointInfo point = roomData [xp, yp];
				point.BuildGameObject (gameObject);
			}
		}
	}
	/// <summary>
	/// Picks a uniform cell inside r's rect in grid coordinates; returns null for a null room.
	/// </summary>
	public PointInfo randomPointInRoom(RoomInfo r) {
		if (r == null) {
			return null;
		}
		return roomData [(int)r.rect.x + Random.Range (0, (int)r.rect.width), (int)r.rect.y + Random.Range (0, (int)r.rect.height)];
	}
	/// <summary>
	/// Scans the whole grid for Ground cells and returns one at random, or null when there are
	/// none.
	/// </summary>
	public PointInfo randomGround() {
		List<PointInfo> groundPoints = new List<PointInfo> ();
		for (int x = 0; x < this.x; x++) {
			for (int y = 0; y < this.y; y++) {
				PointInfo p = roomData [x, y];
				if (p == null) {
					continue;
				}
				if (p.type != GlobalConfig.PointType.Ground) {
					continue;
				}
				groundPoints.Add (p);
			}
		}
		if (groundPoints.Count > 0) {
			return groundPoints [Random.Range (0, groundPoints.Count)];
		}
		return null;
	}
	/// <summary>
	/// Chooses a destination for start and returns the path from the two-point overload. Candidates
	/// come from GlobalGame.getPointInfoNearest in order, and each needs at least one reachable
	/// straight neighbour. An unaimed candidate is taken at once. Aimed ones get aimLevel 0 for
	/// Stair, -1 for miner, chest, boss, statue and lamp, and 1 otherwise, and are kept in record.
	/// </summary>
	public List<PointInfo> roadList(PointInfo start, bool isFly = false) {
		if (start == null) {
			return null;
		}
		// A start that is unreachable or inactive is accepted only when flying.
		if (!start.isReach || !start.isActive) {
			if(!isFly) {
				Debug.LogError ("起点不可到达或不可见");
				return null;
			}
		}
		List<PointInfo> openList = GlobalGame.getPointInfoNearest (start);
		if (openList.Count <= 0) {
			return null;
		}
		List<PointInfo> record = new List<PointInfo> ();
		for (int i = 0; i < openList.Count; i++) {
			PointInfo p1 = openList [i];
			bool isPass = false;
			foreach (PointInfo p2 in p1.aroundList.Values) {
				if (p2.isReach) {
					isPass = true;
					break;
				}
			}
			if (!isPass) {
				continue;
			}
			if (p1.isAimed) {
				switch (p1.type) {
				case GlobalConfig.PointType.Stair:
					p1.aimLevel = 0;
					break;
				case GlobalConfig.PointType.Miner:
				case GlobalConfig.PointType.Chest:
				case GlobalConfig.PointType.BOSS:
				case GlobalConfig.PointType.Statue:
				case GlobalConfig.PointType.StatueAttack:
				case GlobalConfig.PointType.Lamp:
					p1.aimLevel = -1;
					break;
				default:
					p1.aimLevel = 1;
					break;
				}
				record.Add (p1);
			}
			PointInfo result = null;
			if (!p1.isAimed) {
				result = p1;
			} else {
				// Each aimed candidate triggers one pass over record: the first entry at level 0
				// is chosen, and earlier entries drop by one. Example: mine A then miner B; pass
				// one lowers A to 0, pass two chooses A. Entries that start at -1 only sink
				// further, so they are reached only by the random fallback.
				for (int index = 0; index < record.Count; index++) {
					if (record [index].aimLevel == 0) {
						result = record [index];
						break;
					}
					record [index].aimLevel--;
				}
			}
			if (result != null) {
				List<PointInfo> road = roadList (start, result, isFly);
				if (road != null) {
					return road;
				} else {
					Debug.LogError (result.x + "-" + result.y + "，无可到达路径");
				}
			}
		}
		// When no candidate gave a path, one random aimed cell is tried, which may also return
		// null.
		if (record.Count > 0) {
			PointInfo end = record [Random.Range (0, record.Count)];
			return roadList (start, end, isFly);
		}
		return null;
	}
	/// <summary>
	/// Collects the chain from end through the parent links, end first, then clears every parent in
	/// the grid.
	/// </summary>
	List<PointInfo> roadListByEnd(PointInfo end) {
		List<PointInfo> record = new List<PointInfo> ();
		for (PointInfo p = end; p != null; p = p.parent) {
			record.Add (p);
		}
		ClearParent ();
		return record;
	}
	/// <summary>
	/// A* over 4-neighbours, ordered by Value(end). The end cell is accepted even when not
	/// reachable, so a path can end on a solid target. Parents are cleared afterwards, found or
	/// not, for later searches. The result runs from end back to start.
	/// </summary>
	public List<PointInfo> roadList(PointInfo start, PointInfo end, bool isFly = false) {
		if (start == null || end == null) {
			return null;
		}
		List<PointInfo> openList = new List<PointInfo> ();
		List<PointInfo> closeList = new List<PointInfo> ();
		openList.Add (start);
		while (openList.Count > 0) {
			PointInfo p1 = openList [0];
			for (int i = 1; i < openList.Count; i++) {
				if (openList [i].Value (end) < p1.Value (end)) {
					p1 = openList [i];
				}
			}
			openList.Remove (p1);
			closeList.Add (p1);
			List<PointInfo> aroundList = aroundPoints (p1);
			foreach (PointInfo p2 in aroundList) {
				// Reaching end ends this neighbour loop, and the openList check below then ends
				// the search.
				if (p2 == end) {
					p2.parent = p1;
					openList.Add (p2);
					break;
				}
				if (!p2.isReach) {
					continue;
				}
				if (closeList.Contains (p2)) {
					continue;
				}
				if (openList.Contains (p2)) {
					if (p1.G () + 1 < p2.G ()) {
						p2.parent = p1;
					}
				} else {
					p2.parent = p1;
					openList.Add (p2);
				}
			}
			if (openList.Contains (end)) {
				break;
			}
		}
		// A non-null end.parent means this search linked end, provided all parents started null;
		// ClearParent on every exit keeps that true.
		if (end.parent == null) {
			ClearParent ();
			return null;
		}
		List<PointInfo> record = new List<PointInfo> ();
		for (PointInfo p = end; p != null; p = p.parent) {
			record.Add (p);
		}
		ClearParent ();
		return record;
	}
	/// <summary>
	/// Returns a random active Mine cell from the whole grid, or null when there is none.
	/// </summary>
	public PointInfo randomActiveMine() {
		List<PointInfo> openList = new List<PointInfo> ();
		for (int x = 0; x < this.x; x++) {
			for (int y = 0; y < this.y; y++) {
				PointInfo p = roomData [x, y];
				if (p == null) {
					continue;
				}
				if (!p.isActive) {
					continue;
				}
				if (p.type != GlobalConfig.PointType.Mine) {
					continue;
				}
				openList.Add (p);
			}
		}
		if (openList.Count > 0) {
			return openList [Random.Range (0, openList.Count)];
		}
		return null;
	}
	/// <summary>
	/// Expands out from start in rounds, each taking every open cell tied at the lowest G() and
	/// checking its straight neighbours. Active Mine, Piece, BOSS, Stair or Miner cells are
	/// collected as targets and never expanded through. An unaimed target wins at once, chosen at
	/// random among that round's. Otherwise aimed targets use roadList's aimLevel countdown, with
	/// Stair at 0, Miner and BOSS at -1, and others at 1.
	/// </summary>
	public PointInfo nearestMinePointInfo(PointInfo start, bool isFly = false) {
		if (start == null) {
			return null;
		}
		List<PointInfo> openList = new List<PointInfo> ();
		List<PointInfo> closeList = new List<PointInfo> ();
		List<PointInfo> minerList = new List<PointInfo> ();
		List<PointInfo> activeList = new List<PointInfo> ();
		openList.Add (start);
		while (openList.Count > 0) {
			PointInfo p1 = openList [0];
			List<PointInfo> minList = new List<PointInfo> ();
			// The scan starts at index 0, so openList[0] enters minList through the equality
			// branch; a smaller G() clears minList and starts it over.
			for (int i = 0; i < openList.Count; i++) {
				if (openList [i].G () < p1.G ()) {
					p1 = openList [i];
					minList.Clear ();
					minList.Add (p1);
				} else if (openList[i].G () == p1.G ()) {
					minList.Add (openList [i]);
				}
			}
			for (int index = 0; index < minList.Count; index++) {
				p1 = minList [index];
				openList.Remove (p1);
				closeList.Add (p1);
				List<PointInfo> aroundList = aroundPoints (p1);
				foreach (PointInfo p2 in aroundList) {
					// A cell already queued or closed is never re-parented here.
					if (closeList.Contains (p2)) {
						continue;
					}
					if (openList.Contains (p2)) {
						continue;
					}
					if (p2.isActive) {
						if (p2.type == GlobalConfig.PointType.Mine || p2.type == GlobalConfig.PointType.Piece || p2.type == GlobalConfig.PointType.BOSS || p2.type == GlobalConfig.PointType.Stair || p2.type == GlobalConfig.PointType.Miner) {
							if (p2.isAimed) {
								minerList.Add (p2);
								switch (p2.type) {
								case GlobalConfig.PointType.Stair:
									p2.aimLevel = 0;
									break;
								case GlobalConfig.PointType.Miner:
								case GlobalConfig.PointType.BOSS:
									p2.aimLevel = -1;
									break;
								default:
									p2.aimLevel = 1;
									break;
								}
							} else {
								activeList.Add (p2);
							}
							continue;
						}
					}
					// Inactive or unreachable cells block the search unless isFly is set.
					if ((!p2.isActive || !p2.isReach) && !isFly) {
						continue;
					}
					p2.parent = p1;
					openList.Add (p2);
				}
			}
			if (activeList.Count > 0) {
				ClearParent ();
				return activeList [Random.Range (0, activeList.Count)];
			}
			if (minerList.Count > 0) {
				for (int i = 0; i < minerList.Count; i++) {
					PointInfo p = minerList [i];
					if (p.aimLevel == 0) {
						ClearParent ();
						return p;
					}
					p.aimLevel--;
				}
			}
		}
		// When the search is exhausted, an aimed target is picked at random, or null when there is
		// none.
		ClearParent ();
		if (minerList.Count > 0) {
			return minerList [Random.Range (0, minerList.Count)];
		}
		return null;
	}
	/// <summary>
	/// Resets every cell's parent. Each search that sets parents calls this before returning, since
	/// they read a null parent as unlinked.
	/// </summary>
	public void ClearParent() {
		for (int x = 0; x < this.x; x++) {
			for (int y = 0; y < this.y; y++) {
				PointInfo p = roomData [x, y];
				if (p == null) {
					continue;
				}	
				p.parent = null;
			}
		}
	}
	public void Clear() {
		for (int x = 0; x < this.x; x++) {
			for (int y = 0; y < this.y; y++) {
				PointInfo p = roomData [x, y];
				if (p == null) {
					continue;
				}	
				p.Clear (true);
			}
		}
	}
	/// <summary>
	/// Returns the straight neighbours inside the grid in the order x-1, x+1, y+1, y-1; edge cells
	/// get fewer.
	/// </summary>
	public List<PointInfo> aroundPoints(PointInfo p) {
		if (p == null) {
			return null;
		}
		List<PointInfo> ps = new List<PointInfo> ();

		if (p.x > 0) {
			ps.Add (roomData [p.x - 1, p.y]);
		}
		if (p.x < x - 1) {
			ps.Add (roomData [p.x + 1, p.y]);
		}
		if (p.y < y - 1) {
			ps.Add (roomData [p.x, p.y + 1]);
		}
		if (p.y > 0) {
			ps.Add (roomData [p.x, p.y - 1]);
		}
		return ps;
	}
	/// <summary>
	/// Maps a world position to a cell by dividing by the cell size used in BuildGameObject and
	/// flooring, so negative coordinates return null. With a cell size of 1.28, x = 3.0 gives
	/// floor(2.34) = column 2.
	/// </summary>
	public PointInfo pointWithWorldPosition(Vector3 pos) {
		int x = Mathf.FloorToInt (pos.x / (GlobalConfig.roomWidth / 100f));
		int y = Mathf.FloorToInt (pos.y / (GlobalConfig.roomHeight / 100f));
		if (x >= 0 && x <= this.x - 1 && y >= 0 && y <= this.y - 1) {
			return roomData [x, y];
		}
		return null;
	}
	/// <summary>
	/// Builds the intersection box from the larger starts and the smaller ends. By default only a
	/// positive-area overlap counts. With aroundIsOver a zero-width box also counts, so rects
	/// sharing an edge or a corner overlap. For example, (0,0,2,2) and (2,0,2,2) give x = x2 = 2:
	/// false by default, true with aroundIsOver.
	/// </summary>
	bool isRectOverRect(Rect r1, Rect r2, bool aroundIsOver = false) {
		float x = 0;
		float y = 0;
		float x2 = 0;
		float y2 = 0;
		x = r1.x >= r2.x ? r1.x : r2.x;
		y = r1.y >= r2.y ? r1.y : r2.y;
		x2 = r1.x + r1.width <= r2.x + r2.width ? r1.x + r1.width : r2.x + r2.width;
		y2 = r1.y + r1.height <= r2.y + r2.height ? r1.y + r1.height : r2.y + r2.height;
		if (aroundIsOver) {
			if (x > x2 || y > y2) {
				return false;
			}
			return true;
		} else {
			if (x >= x2 || y >= y2) {
				return false;
			}
			return true;
		}
	}
}
