/*
 * Holds one grid cell of the mine map: its type, the objects drawn for it, its hit points and its
 * links to neighbouring cells. BuildGameObject creates the visuals and hit points for the cell's
 * type and then the fog corners. setActive opens a cell, drops its fog and asks inactive
 * neighbours to refresh theirs, which can open them in turn, so opening spreads across connected
 * open cells. Walls pick corner sprites from their open neighbours through checkAroundInfo and
 * updateWallObject. Miners damage a cell through AttackMine, which sends the hit to the owner of a
 * multi-cell object and, when hit points run out, pays out in Broken and resets the cell to ground
 * through Destory and Clear. G, WeightValue and Value score cells for a path search along the
 * parent chain.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using GameDataEditor;

public class PointInfo
{
	/// <summary>
	/// Wall piece kind for each quarter of a wall cell, set by checkAroundInfo; None means no open
	/// neighbour has claimed that quarter yet, and updateWallObject loads prefab map_style_kind for
	/// each one.
	/// </summary>
	public GlobalConfig.MapObjectType LeftUp;
	public GlobalConfig.MapObjectType LeftDown;
	public GlobalConfig.MapObjectType RightUp;
	public GlobalConfig.MapObjectType RightDown;
	/// <summary>
	/// Backing field of type; assign through the property so that isReach stays in step with it.
	/// </summary>
	GlobalConfig.PointType typePoint;
	/// <summary>
	/// Derived from type by the setter: true only for Ground and Stair. UpdateFog lets an open
	/// reachable neighbour open this cell.
	/// </summary>
	public bool isReach;
	public GlobalConfig.MineType typeMine;
	public int x;
	public int y;
	public bool isActive = false;
	public GameObject gameObject;
	public GameObject otherGameObject;
	public GameObject otherGameObject2;
	public GlobalConfig.QualityType typeQuality;
	public MinerData minerData;
	public ChestData chestData;
	public GlobalConfig.DoorType typeDoor;
	/// <summary>
	/// Neighbours that UpdateFog checks when deciding whether this closed cell opens.
	/// </summary>
	public Dictionary <GlobalConfig.DirectType,PointInfo> aroundList = new Dictionary<GlobalConfig.DirectType,PointInfo> ();
	/// <summary>
	/// Neighbours by direction, used for fog corners, wall shapes and the spread in setActive; a
	/// missing key or a null entry counts as closed.
	/// </summary>
	public Dictionary <GlobalConfig.DirectType,PointInfo> aroundAllList = new Dictionary<GlobalConfig.DirectType,PointInfo> ();
	/// <summary>
	/// One fog object per corner direction while the cell is closed; emptied once the cell is
	/// active.
	/// </summary>
	public Dictionary <GlobalConfig.DirectType, GameObject> fogObjs = new Dictionary<GlobalConfig.DirectType,GameObject> ();
	/// <summary>
	/// One sprite object per wall corner; updateWallObject reuses an existing entry instead of
	/// adding another.
	/// </summary>
	public Dictionary <GlobalConfig.DirectType, GameObject> wallObjs = new Dictionary<GlobalConfig.DirectType,GameObject> ();
	public List <PointInfo> doorPassList;

	/// <summary>
	/// On the owner of a multi-cell object, the cells it covers; Broken destroys them together with
	/// the owner.
	/// </summary>
	public List <PointInfo> chestList;
	/// <summary>
	/// On a covered cell, the owner of its multi-cell object. When set, BuildGameObject builds no
	/// visuals or hit points here, and AttackMine sends the hits to the owner.
	/// </summary>
	public PointInfo chestParent = null;
	/// <summary>
	/// Previous cell on a search path; G counts the links back to the start.
	/// </summary>
	public PointInfo parent;
	public int aimLevel;
	/// <summary>
	/// Full hit points, set by BuildGameObject; hpCurrent is what is left after hits.
	/// </summary>
	ValuePower hp;
	ValuePower hpCurrent;
	/// <summary>
	/// Damage from bombs already thrown but not yet landed, so that ranged miners stop throwing
	/// once enough is in flight.
	/// </summary>
	ValuePower attackFuture = new ValuePower(0);
	public bool isAimed = false;
	bool needPlayer = false;
	/// <summary>
	/// Last punch tween, kept so that DOPunch can end it before starting another.
	/// </summary>
	Tweener bossTweener = null;

	public PointInfo(int _x,int _y){
		x = _x;
		y = _y;
	}

	public GlobalConfig.PointType type {
		get { 
			return typePoint; 
		}
		set {
			// Example: Clear sets Ground, which makes isReach true, so a cleared cell can open the
			// closed cells beside it.
			typePoint =value;
			switch(typePoint){
			case GlobalConfig.PointType.Ground:
			case GlobalConfig.PointType.Stair:
				isReach = true;
				break;
			default:
				isReach = false;
				break;
			}
		}
	}

	/// <summary>
	/// 生成对象
	/// </summary>
	public void BuildGameObject(GameObject _g){
		// Every visual below is parented to this root object, and the positions come from
		// GlobalConfig.pointPosition in cell units.
		gameObject = _g;
		switch (type) {
		case GlobalConfig.PointType.Ground:
			break;
		case GlobalConfig.PointType.Wall:
			updateWallObject ();
			break;
		case GlobalConfig.PointType.Landform:
			if(typeQuality != GlobalConfig.QualityType.None) {
				// Landform prefab chosen by the style of layer 0 and the quality; a cell with no
				// quality gets no landform object.
				GameObject g = (GameObject)Object.Instantiate (GlobalResources.resourceForKey ("Prefabs/landform_" + (int)GlobalGame.styleWithLayer(0) + "_" + (int)typeQuality));
				g.transform.SetParent (gameObject.transform);
				// Legendary landforms are placed half a cell to the right of the cell.
				g.transform.position = typeQuality != GlobalConfig.QualityType.Legendary ? GlobalConfig.pointPosition (x, y) : GlobalConfig.pointPosition (x + 0.5f, y);
				g.GetComponent<SpriteRenderer> ().sortingOrder = layer ();
				otherGameObject = g;
			}
			break;
		case GlobalConfig.PointType.Mine:
		{
			GameObject g = null;
			// Dirt has a single prefab with no quality suffix; every other mine type has one
			// prefab per quality.
			if (typeMine == GlobalConfig.MineType.Dirt) {
				g = (GameObject)Object.Instantiate (GlobalResources.resourceForKey ("Prefabs/mine_" + (int)typeMine));
			} else {
				g = (GameObject)Object.Instantiate (GlobalResources.resourceForKey ("Prefabs/mine_" + (int)typeMine + "_" + (int)typeQuality));   
			}
			g.transform.SetParent (gameObject.transform);
			g.transform.position = GlobalConfig.pointPosition(x,y);
			g.GetComponent<SpriteRenderer> ().sortingOrder = layer ();
			otherGameObject = g;
			// Mines and pieces both take the mine hit points of the user's total layer count.
			hp = hpCurrent = GlobalGame.mineHPWithLayer(GlobalData.user.LayerAll());
		}
			break;
		case GlobalConfig.PointType.Piece:
		{
			GameObject g = (GameObject)Object.Instantiate (GlobalResources.resourceForKey ("Prefabs/pieceDiamond_" + (int)GlobalGame.styleWithLayer(0)));   
			g.transform.SetParent (gameObject.transform);
			g.transform.position = GlobalConfig.pointPosition(x,y);
			g.GetComponent<SpriteRenderer> ().sortingOrder = layer ();
			otherGameObject = g;	
			hp = hpCurrent = GlobalGame.mineHPWithLayer(GlobalData.user.LayerAll());
		}
			break;
		case GlobalConfig.PointType.Stair:
		{
			GameObject g = (GameObject)Object.Instantiate (GlobalResources.resourceForKey ("Prefabs/stair"));
			g.transform.SetParent (gameObject.transform);
			g.transform.position = GlobalConfig.pointPosition(x,y);
			// The lowest sorting order Unity accepts, so the stair is drawn behind the other
			// sprites in its sorting layer.
			g.GetComponent<SpriteRenderer> ().sortingOrder = -32768;
			otherGameObject = g;	
		}
			break;
		case GlobalConfig.PointType.Miner:
			// Only the owner of a multi-cell object builds visuals and hit points; covered cells
			// keep none, which is why hits must be passed to the owner.
			if(chestParent == null) {
				if (GlobalConfig.usePool) {
					otherGameObject = GlobalPool.objectWithType (GlobalPool.PrefabPoolType.miner);
				} else {
					// The skin name is set on the loaded prefab before Instantiate, so the copy
					// starts with the style skin. Pooled miners skip this step and the slot
					// colouring.
					otherGameObject = (GameObject)GlobalResources.resourceForKey ("Prefabs/miner_" + minerData.Type);
					otherGameObject.GetComponent<Spine.Unity.SkeletonAnimation> ().initialSkinName = GlobalGame.styleWithLayer (0).ToString ();
					otherGameObject = Object.Instantiate (otherGameObject);
					Spine.Slot slot = otherGameObject.GetComponent<Spine.Unity.SkeletonAnimation> ().skeleton.FindSlot ("diamond");
					if (slot != null) {
						slot.SetColor (GlobalEvent.colorWithQuality ((GlobalConfig.QualityType)minerData.Quality));
					}
					Spine.Slot slot1 = otherGameObject.GetComponent<Spine.Unity.SkeletonAnimation> ().skeleton.FindSlot ("diamond_");
					if (slot1 != null) {
						slot1.SetColor (GlobalEvent.colorWithQuality ((GlobalConfig.QualityType)minerData.Quality));
					}
				}
				GlobalStatic.startAnimation(otherGameObject, "attack", 1);
				otherGameObject.transform.SetParent (gameObject.transform); 
				// Example: if minerScaleWithMinerData gives 2, the miner is drawn at 2.6 on x and
				// y.
				float scale = GlobalGame.minerScaleWithMinerData(minerData) * 1.3f;
				otherGameObject.transform.localScale = new Vector3 (scale, scale, 1);
				otherGameObject.transform.position = GlobalConfig.pointPosition (x, y);
				otherGameObject.GetComponent<MeshRenderer>().sortingOrder = layer();
				needPlayer = true;
				// Miner, chest, statue and lamp objects each get half the boss hit points for the
				// current total layer.
				hp = hpCurrent = GlobalGame.bossHPWithLayer(GlobalData.user.LayerAll())*0.5f;	
			}
			break;
		case GlobalConfig.PointType.Chest:
			if (chestParent == null) {
				otherGameObject = (GameObject)GlobalResources.resourceForKey ("Prefabs/chest_" + chestData.Quality);
				otherGameObject = Object.Instantiate (otherGameObject);
				// The overlay prefab adds the layer style to the quality chest. It is parented to
				// the chest and drawn one order above it, and Clear removes it separately.
				otherGameObject2 = (GameObject)GlobalResources.resourceForKey ("Prefabs/chest_" + chestData.Quality + "_" + (int)GlobalGame.styleWithLayer (0));
				otherGameObject2 = Object.Instantiate (otherGameObject2);
				otherGameObject2.transform.SetParent (otherGameObject.transform);
				otherGameObject2.GetComponent<SpriteRenderer> ().sortingOrder = layer () + 1;
				otherGameObject.transform.SetParent (gameObject.transform);
				float scale = 3.25f;
				otherGameObject.transform.localScale = new Vector3 (scale, scale, 1);
				otherGameObject.transform.position = GlobalConfig.pointPosition (x, y);
				otherGameObject.GetComponent<SpriteRenderer> ().sortingOrder = layer ();
				needPlayer = true;
				hp = hpCurrent = GlobalGame.bossHPWithLayer(GlobalData.user.LayerAll())*0.5f;	
			}
			break;
		case GlobalConfig.PointType.Statue:
			if (chestParent == null) {
				otherGameObject = (GameObject)GlobalResources.resourceForKey ("Prefabs/event_statue");
				otherGameObject = Object.Instantiate (otherGameObject);
				otherGameObject.transform.SetParent (gameObject.transform);
				otherGameObject.transform.localScale = new Vector3 (2f, 2f, 1);
				// Statue sits 1.5 cells above the cell; the lamp below sits half a cell above.
				otherGameObject.transform.position = position3D (new Vector2 (0, 1.5f));
				otherGameObject.GetComponent<SpriteRenderer> ().sortingOrder = layer ();
				needPlayer = true;
				hp = hpCurrent = GlobalGame.bossHPWithLayer(GlobalData.user.LayerAll())*0.5f;	
			}
			break;
		case GlobalConfig.PointType.Lamp:
			if (chestParent == null) {
				otherGameObject = (GameObject)GlobalResources.resourceForKey ("Prefabs/item_" + (int)GlobalConfig.ItemType.Lamp);
				otherGameObject = Object.Instantiate (otherGameObject);
				otherGameObject.transform.SetParent (gameObject.transform);
				otherGameObject.transform.localScale = new Vector3 (3f, 3f, 1);
				otherGameObject.transform.position = position3D (new Vector2 (0, 0.5f));
				otherGameObject.GetComponent<SpriteRenderer> ().sortingOrder = layer ();
				needPlayer = true;
				hp = hpCurrent = GlobalGame.bossHPWithLayer(GlobalData.user.LayerAll())*0.5f;	
			}
			break;
		case GlobalConfig.PointType.BOSS:
			if (chestParent == null) {
				GlobalConfig.StyleType style = GlobalGame.styleWithLayer (0);
				// Pooled boss objects come from the gold pool; otherwise a style boss prefab or
				// the plain style diamond is used, depending on isStyleBoss.
				GameObject g = GlobalConfig.usePool ? GlobalPool.objectWithType (GlobalPool.PrefabPoolType.gold) : (GameObject)Object.Instantiate(GlobalResources.resourceForKey(GlobalGame.isStyleBoss()?"Prefabs/diamondBoss_"+(int)style:"Prefabs/diamond_"+(int)style));
				g.transform.SetParent(gameObject.transform);
				g.transform.localScale = new Vector3(3, 3, 1);
				// Raised by roomHeight/100 world units above the cell centre; z is set to 0.
				g.transform.position = new Vector3 (position3D().x, position3D().y + GlobalConfig.roomHeight / 100f,0);		
				g.GetComponent<SpriteRenderer> ().sortingOrder = layer();
				otherGameObject = g;
				// No quality gives the full boss HP. Any other quality gives ten times the
				// mine HP for the current layer.
				if (typeQuality == GlobalConfig.QualityType.None) {
					hp = hpCurrent = GlobalGame.bossHPWithLayer (GlobalData.user.LayerAll ());
					Debug.Log("BOSS血量:"+hp.ToString());
				} else {					
					hp = hpCurrent = 10f * GlobalGame.mineHPWithLayer (GlobalData.user.LayerAll ());
				}
			}
			break;
		}
		// Fog is built for every type after the visuals; buildFog adds nothing when the cell is
		// already active.
		buildFog ();	
		switch (typeDoor) {
		case GlobalConfig.DoorType.Light:
			break;
		case GlobalConfig.DoorType.Greedy:
			break;
		}
	}

	/// <summary>
	/// With onlyClearObj false, the cell also turns into open ground and opens, which spreads to
	/// its neighbours through setActive.
	/// </summary>
	public void Clear(bool onlyClearObj = false){
		// Pooled objects go back to the pool and others are destroyed; the same choice is made for
		// every object the cell owns.
		if (otherGameObject != null) {
			if (GlobalConfig.usePool)
				GlobalPool.objectDespawn(otherGameObject);
			else
				Object.Destroy (otherGameObject);
			otherGameObject = null;
		}
		if (otherGameObject2 != null) {
			if (GlobalConfig.usePool)
				GlobalPool.objectDespawn(otherGameObject2);
			else
				Object.Destroy (otherGameObject2);
			otherGameObject2 = null;
		}
		foreach (GameObject g in fogObjs.Values) {
			if (GlobalConfig.usePool)
				GlobalPool.objectDespawn(g);
			else
				Object.Destroy (g);
		}
		fogObjs.Clear ();
		foreach (GameObject g in wallObjs.Values) {
			if (GlobalConfig.usePool) {
				GlobalPool.objectDespawn (g);
			} else {
				Object.Destroy (g);
			}
		}
		wallObjs.Clear ();
		if (!onlyClearObj) {
			// The type is reset before setActive so that the spread sees a reachable Ground cell
			// and can open the closed cells beside it.
			type = GlobalConfig.PointType.Ground;
			chestParent = null;
			setActive ();
		}
	}

	void addToActiveList(){
		if(chestParent != null || type == GlobalConfig.PointType.Mine || type == GlobalConfig.PointType.Piece) {
			bool has = false;
			foreach(PointInfo p in aroundList.Values) {
				if(p.isReach) {
					has = true;
					break;
				}
			}
			if(has) {			        
				GlobalGame.addPointInfoActive(this);
			}
		}
	}
		
	// 解锁
	public void setActive(){
		// Set before UpdateFog so that UpdateFog removes this cell's fog instead of checking the
		// neighbours again and calling setActive a second time.
		isActive = true;
		// Mines, pieces and covered cells of multi-cell objects are registered as active targets
		// once they open.
		if(chestParent != null || type == GlobalConfig.PointType.Mine || type == GlobalConfig.PointType.Piece) {			        
			GlobalGame.addPointInfoActive(this);
		}
		UpdateFog ();

		// 更新附近点信息
		for (GlobalConfig.DirectType dt = GlobalConfig.DirectType.Left; dt <= GlobalConfig.DirectType.RightDown; dt++) {
			if (aroundAllList.ContainsKey (dt)) {						
				PointInfo pInfo = aroundAllList [dt];
				if (pInfo != null) {
					if (!pInfo.isActive) {					
						pInfo.UpdateFog ();
					}
				}
			}
		}

		// An opened miner restarts its current animation.
		if(type == GlobalConfig.PointType.Miner && otherGameObject != null) {
			GlobalStatic.startAnimation (otherGameObject, otherGameObject.GetComponent<Spine.Unity.SkeletonAnimation> ().AnimationName, 0);
		}
	}

	// 创建遮罩
	public void buildFog(){
		if (isActive) {
		} else {
			for(GlobalConfig.DirectType dt = GlobalConfig.DirectType.LeftUp; dt <= GlobalConfig.DirectType.RightDown; dt++){
				// The sprite is assigned from fog_0 in both branches, so a pooled object shows
				// fog_0 whatever it showed before; UpdateFog later picks the final sprite per
				// corner.
				GameObject g = GlobalConfig.usePool ? GlobalPool.objectWithType (GlobalPool.PrefabPoolType.gold) : (GameObject)Object.Instantiate(GlobalResources.resourceForKey("Prefabs/fog_0"));
				g.GetComponent<SpriteRenderer>().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 0)).GetComponent<SpriteRenderer> ().sprite;
				g.transform.SetParent(gameObject.transform);
				// Each corner object is placed by pointFogPosition for its direction within the
				// cell.
				g.transform.position = GlobalConfig.pointFogPosition(x,y,dt);
				g.GetComponent<SpriteRenderer> ().sortingOrder = 0;
				fogObjs.Add (dt,g);
			}
		}
	}	

	// 更新遮罩
	public void UpdateFog(){
		if(isActive) {
			foreach(GameObject g in fogObjs.Values){
				if (GlobalConfig.usePool) {
					GlobalPool.objectDespawn (g);
				} else {
					Object.Destroy (g);
				}
			}
			fogObjs.Clear ();
		} else {
			// A closed cell opens when any active entry in aroundList is reachable, owns covered
			// cells, is a covered cell or is a landform. After setActive it returns, because the
			// fog is already gone.
			foreach(PointInfo p in aroundList.Values) {
				if(p.isActive) {
					if(p.isReach || p.chestList != null || p.chestParent != null || p.type == GlobalConfig.PointType.Landform) {
						setActive ();
						return;
					}
				}
			}
			// All eight directions are read, because each fog corner depends on its two side
			// neighbours and its diagonal.
			bool left = isAroundActive (GlobalConfig.DirectType.Left);
			bool up = isAroundActive (GlobalConfig.DirectType.Up);
			bool leftUp = isAroundActive (GlobalConfig.DirectType.LeftUp);
			bool leftDown = isAroundActive (GlobalConfig.DirectType.LeftDown);
			bool right = isAroundActive (GlobalConfig.DirectType.Right);
			bool down = isAroundActive (GlobalConfig.DirectType.Down);
			bool rightUp = isAroundActive (GlobalConfig.DirectType.RightUp);
			bool rightDown = isAroundActive (GlobalConfig.DirectType.RightDown);
			// Each corner checks its two sides first. For the LeftUp corner, both sides open gives
			// fog_5, only left gives fog_1 and only up gives fog_3; only when both sides are
			// closed does the diagonal choose between fog_9 and fog_0. The other corners follow
			// the same pattern with their own suffixes.
			foreach(GlobalConfig.DirectType d in fogObjs.Keys) {
				GameObject g = fogObjs[d];
				switch(d) {
				case GlobalConfig.DirectType.LeftUp:
					// == binds tighter than &&, so this reads left && (up == true).
					if (left && up == true) {
						g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 5)).GetComponent<SpriteRenderer> ().sprite;
					} else if (left && up == false) {
						g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 1)).GetComponent<SpriteRenderer> ().sprite;
					} else if (!left && up == true) {
						g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 3)).GetComponent<SpriteRenderer> ().sprite;
					} else if (!left && up == false) {
						if (leftUp) {
							g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 9)).GetComponent<SpriteRenderer> ().sprite;
						} else {
							g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 0)).GetComponent<SpriteRenderer> ().sprite;
						}
					}				
					break;
				case GlobalConfig.DirectType.LeftDown:
					if (left && down == true) {
						g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 6)).GetComponent<SpriteRenderer> ().sprite;
					} else if (left && down == false) {
						g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 1)).GetComponent<SpriteRenderer> ().sprite;
					} else if (!left && down == true) {
						g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 4)).GetComponent<SpriteRenderer> ().sprite;
					} else if (!left && down == false) {
						if (leftDown) {
							g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 10)).GetComponent<SpriteRenderer> ().sprite;
						} else {
							g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 0)).GetComponent<SpriteRenderer> ().sprite;
						}
					}
					break;
				case GlobalConfig.DirectType.RightUp:
					if (right && up == true) {
						g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 7)).GetComponent<SpriteRenderer> ().sprite;
					} else if (right && up == false) {
						g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 2)).GetComponent<SpriteRenderer> ().sprite;
					} else if (!right && up == true) {
						g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 3)).GetComponent<SpriteRenderer> ().sprite;
					} else if (!right && up == false) {
						if (rightUp) {
							g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 11)).GetComponent<SpriteRenderer> ().sprite;
						} else {
							g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 0)).GetComponent<SpriteRenderer> ().sprite;
						}
					}
					break;
				case GlobalConfig.DirectType.RightDown:
					if (right && down == true) {
						g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 8)).GetComponent<SpriteRenderer> ().sprite;
					} else if (right && down == false) {
						g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 2)).GetComponent<SpriteRenderer> ().sprite;
					} else if (!right && down == true) {
						g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 4)).GetComponent<SpriteRenderer> ().sprite;
					} else if (!right && down == false) {
						if (rightDown) {
							g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 12)).GetComponent<SpriteRenderer> ().sprite;
						} else {
							g.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/fog_" + 0)).GetComponent<SpriteRenderer> ().sprite;
						}
					}
					break;				
				}
			}
		}
	}

	bool isAroundActive(GlobalConfig.DirectType dir) {
		// A direction with no entry, or a null entry, counts as not active.
		if (!aroundAllList.ContainsKey (dir)) {
			return false;
		}
		PointInfo p = aroundAllList[dir];
		if (p == null) {
			return false;
		}
		return p.isActive;
	}

	public int G(){
		// Walks the parent chain recursively. Example: start, then A, then B gives 2 for B and 0
		// for the start.
		if (parent == null) {
			return 0;
		}
		return parent.G () + 1;
	}

	/// <summary>
	/// 评估函数，包括G+H
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="aim">Aim.</param>
	public int Value(PointInfo aim){
		// Search score, Manhattan distance plus steps taken. Example: a cell two steps from the
		// start at (3,4) aiming at (6,2) scores 5 + 2 = 7.
		return WeightValue (aim) + G ();
	}

	/// <summary>
	/// 评估曼哈顿距离
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="aim">Aim.</param>
	public int WeightValue(PointInfo aim){		
		// Example: (3,4) to (6,2) gives |6-3| + |2-4| = 5.
		return Mathf.Abs (aim.x-x) + Mathf.Abs (aim.y-y);
	}

	public float hpProgress(){
		// Remaining share of hit points, using ValuePower's division.
		return hpCurrent / hp;
	}

	public void changeChestStatus(int statusChest = 1){
		// Only the owner of a boss object reacts. The stone sprite is swapped to
		// stone_statusChest, and on High effects a particle burst is added.
		if (type == GlobalConfig.PointType.BOSS && chestParent == null) {
			if(GlobalConfig.effect == GlobalConfig.EffectType.High) {
				GameObject ef = (GameObject)Object.Instantiate (GlobalResources.resourceForKey ("Prefabs/pBoss" + (int)GlobalGame.styleWithLayer (0)));
				// The burst starts lower as the status rises. Example: status 1 places it 1.7
				// cells up, status 3 places it 1.1 cells up.
				ef.transform.position = position3D (new Vector2 (0, 2 - statusChest *0.3f));
				ef.GetComponent<ParticleSystemRenderer>().sortingOrder = layer() + 1;
			}
			if (otherGameObject != null) {
				otherGameObject.GetComponent<SpriteRenderer> ().sprite = ((GameObject)GlobalResources.resourceForKey ("Prefabs/stone_" + statusChest)).GetComponent<SpriteRenderer> ().sprite;
			}
		}
	}
	
	public Vector2 position(){
		// Same point as position3D with z dropped.
		Vector3 position = GlobalConfig.pointPosition (x, y);
		return new Vector2 (position.x,position.y);
	}

	public Vector3 position3D(){
		return position3D (Vector2.zero);
	}

	public Vector3 position3D(Vector2 add){
		// The offset is in cell units and is added before conversion. Example: (0, 0.5) is half a
		// cell above.
		return GlobalConfig.pointPosition (x + add.x, y + add.y);
	}

	public int layer(){
		// Higher cells get lower sorting orders, so lower cells draw in front. Example: with
		// roomHeight 100 the divisor is 0.1, and y 2.35 gives ceil(23.5) = 24, so the order is
		// -24.
		return -Mathf.CeilToInt (position3D().y / (GlobalConfig.roomHeight/ 1000f));
	}

	public static int layer(Vector2 pos){
		return -Mathf.CeilToInt (pos.y / (GlobalConfig.roomHeight/ 1000f));
	}

	public override string ToString(){
		return "PointInfo(x:" + x + ",y:" + y + ")";
	}

	public void updateWallObject(bool reset = false){
		// Only walls have corner pieces; other types return at once.
		if (type != GlobalConfig.PointType.Wall) {
			return;
		}
		// Clears the corners so that a rebuild starts unclaimed. Without it, a corner a side
		// already set counts as taken and moves to its Out kind.
		if (reset) {
			LeftUp = GlobalConfig.MapObjectType.None;
			RightUp = GlobalConfig.MapObjectType.None;
			RightDown = GlobalConfig.MapObjectType.None;
			LeftDown = GlobalConfig.MapObjectType.None;
		}
		// Sides run before diagonals, so a diagonal only sets an In corner that no side has
		// claimed. Example: open Left and Up cells make LeftUp first Left and then LeftUpOut, so
		// the open LeftUp diagonal leaves it alone.
		checkAroundInfo (GlobalConfig.DirectType.Left);
		checkAroundInfo (GlobalConfig.DirectType.Down);
		checkAroundInfo (GlobalConfig.DirectType.Right);
		checkAroundInfo (GlobalConfig.DirectType.Up);
		checkAroundInfo (GlobalConfig.DirectType.LeftDown);
		checkAroundInfo (GlobalConfig.DirectType.LeftUp);
		checkAroundInfo (GlobalConfig.DirectType.RightDown);
		checkAroundInfo (GlobalConfig.DirectType.RightUp);

		// The wall style is taken from layer 0, like the other prefabs in this class.
		int style = (int)GlobalGame.styleWithLayer (0);	
		GameObject g = (GameObject)GlobalResources.resourceForKey ("Prefabs/map_" + style + "_" + (int)LeftUp);
		// On first build, a pooled object takes the prefab's sprite, or else the prefab is
		// instantiated. On later calls, only the sprite of the stored object is swapped.
		if (!wallObjs.ContainsKey (GlobalConfig.DirectType.LeftUp)) {
			if (GlobalConfig.usePool) {
				Sprite sprite = g.GetComponent<SpriteRenderer> ().sprite;
				g = GlobalPool.objectWithType (GlobalPool.PrefabPoolType.gold);
				g.GetComponent<SpriteRenderer> ().sprite = sprite;
			} else {
				g = Object.Instantiate (g);
			}
			wallObjs.Add (GlobalConfig.DirectType.LeftUp,g);
		} else {
			wallObjs [GlobalConfig.DirectType.LeftUp].GetComponent<SpriteRenderer> ().sprite = g.GetComponent<SpriteRenderer> ().sprite;
			g = wallObjs[GlobalConfig.DirectType.LeftUp];
		}
		g.transform.SetParent (gameObject.transform);
		g.transform.position = GlobalConfig.pointWallPosition (x, y, GlobalConfig.DirectType.LeftUp);
		// Upper corners add 0 and lower corners add 1, so lower halves draw over upper halves of
		// the same cell.
		g.GetComponent<SpriteRenderer> ().sortingOrder = wallLayerID (LeftUp, 0);
	
		GameObject g1 = (GameObject)GlobalResources.resourceForKey ("Prefabs/map_" + style + "_" + (int)LeftDown);
		if (!wallObjs.ContainsKey (GlobalConfig.DirectType.LeftDown)) {
			if (GlobalConfig.usePool) {
				Sprite sprite = g1.GetComponent<SpriteRenderer> ().sprite;
				g1 = GlobalPool.objectWithType (GlobalPool.PrefabPoolType.gold);
				g1.GetComponent<SpriteRenderer> ().sprite = sprite;
			} else {
				g1 = Object.Instantiate (g1);
			}
			wallObjs.Add (GlobalConfig.DirectType.LeftDown,g1);
		} else {
			wallObjs [GlobalConfig.DirectType.LeftDown].GetComponent<SpriteRenderer> ().sprite = g1.GetComponent<SpriteRenderer> ().sprite;
			g1 = wallObjs[GlobalConfig.DirectType.LeftDown];
		}
		g1.transform.SetParent (gameObject.transform);
		g1.transform.position = GlobalConfig.pointWallPosition (x, y, GlobalConfig.DirectType.LeftDown);
		// Same steps as LeftUp for the LeftDown corner, with one extra sorting order.
		g1.GetComponent<SpriteRenderer> ().sortingOrder = wallLayerID (LeftDown, 1);

		GameObject g2 = (GameObject)GlobalResources.resourceForKey ("Prefabs/map_" + style + "_" + (int)RightUp);
		if (!wallObjs.ContainsKey (GlobalConfig.DirectType.RightUp)) {
			if (GlobalConfig.usePool) {
				Sprite sprite = g2.GetComponent<SpriteRenderer> ().sprite;
				g2 = GlobalPool.objectWithType (GlobalPool.PrefabPoolType.gold);
				g2.GetComponent<SpriteRenderer> ().sprite = sprite;
			} else {
				g2 = Object.Instantiate (g2);
			}
			wallObjs.Add (GlobalConfig.DirectType.RightUp,g2);
		} else {
			wallObjs [GlobalConfig.DirectType.RightUp].GetComponent<SpriteRenderer> ().sprite = g2.GetComponent<SpriteRenderer> ().sprite;
			g2 = wallObjs[GlobalConfig.DirectType.RightUp];
		}
		g2.transform.SetParent (gameObject.transform);
		g2.transform.position = GlobalConfig.pointWallPosition (x, y, GlobalConfig.DirectType.RightUp);
		g2.GetComponent<SpriteRenderer> ().sortingOrder = wallLayerID (RightUp, 0);

		GameObject g3 = (GameObject)GlobalResources.resourceForKey ("Prefabs/map_" + style + "_" + (int)RightDown);
		if (!wallObjs.ContainsKey (GlobalConfig.DirectType.RightDown)) {
			if (GlobalConfig.usePool) {
				Sprite sprite = g3.GetComponent<SpriteRenderer> ().sprite;
				g3 = GlobalPool.objectWithType (GlobalPool.PrefabPoolType.gold);
				g3.GetComponent<SpriteRenderer> ().sprite = sprite;
			} else {
				g3 = Object.Instantiate (g3);
			}
			wallObjs.Add (GlobalConfig.DirectType.RightDown,g3);
		} else {
			wallObjs [GlobalConfig.DirectType.RightDown].GetComponent<SpriteRenderer> ().sprite = g3.GetComponent<SpriteRenderer> ().sprite;
			g3 = wallObjs[GlobalConfig.DirectType.RightDown];
		}
		g3.transform.SetParent (gameObject.transform);
		g3.transform.position = GlobalConfig.pointWallPosition (x, y, GlobalConfig.DirectType.RightDown);
		g3.GetComponent<SpriteRenderer> ().sortingOrder = wallLayerID (RightDown, 1);
	}

	public int wallLayerID(GlobalConfig.MapObjectType t, int add = 0){
		// Example: a cell at layer -24 gives a Left piece with add 1 order -32, an Up piece with
		// add 0 order -24, and a None piece -9999.
		switch (t) {
		case GlobalConfig.MapObjectType.Left:
		case GlobalConfig.MapObjectType.Right:
			return layer() + add - 9;
		case GlobalConfig.MapObjectType.None:
			return -9999;
		default:
			return layer() + add;
		}
	}

	public void checkAroundInfo(GlobalConfig.DirectType _type){
		// The call does nothing for a missing direction, for a cell that is not a wall, and for a
		// neighbour that is null or also a wall, so only open neighbours shape the corners.
		if (!aroundAllList.ContainsKey (_type)) {
			return;
		}
		PointInfo p = aroundAllList [_type];
		if (type != GlobalConfig.PointType.Wall) {
			return;
		}
		if (p == null || p.type == GlobalConfig.PointType.Wall) {
			return;
		}

		// A side neighbour claims both corners on its side. A corner that another side already
		// claimed becomes the Out kind where the two sides meet.
		switch(_type) {
		case GlobalConfig.DirectType.Left:
			if (LeftUp == GlobalConfig.MapObjectType.None) {
				LeftUp = GlobalConfig.MapObjectType.Left;
			} else { 
				LeftUp = GlobalConfig.MapObjectType.LeftUpOut;
			}
			if (LeftDown == GlobalConfig.MapObjectType.None) {
				LeftDown = GlobalConfig.MapObjectType.Left;
			} else { 
				LeftDown = GlobalConfig.MapObjectType.LeftDownOut;
			}
			break;
		case GlobalConfig.DirectType.Right:
			if (RightUp == GlobalConfig.MapObjectType.None) {
				RightUp = GlobalConfig.MapObjectType.Right;
			} else { 
				RightUp = GlobalConfig.MapObjectType.RightUpOut;
			}
			if (RightDown == GlobalConfig.MapObjectType.None) {
				RightDown = GlobalConfig.MapObjectType.Right;
			} else { 
				RightDown = GlobalConfig.MapObjectType.RightDownOut;
			}
			break;
		case GlobalConfig.DirectType.Up:
			if (RightUp == GlobalConfig.MapObjectType.None) {
				RightUp = GlobalConfig.MapObjectType.Up;
			} else { 
				RightUp = GlobalConfig.MapObjectType.RightUpOut;
			}
			if (LeftUp == GlobalConfig.MapObjectType.None) {
				LeftUp = GlobalConfig.MapObjectType.Up;
			} else { 
				LeftUp = GlobalConfig.MapObjectType.LeftUpOut;
			}
			break;
		case GlobalConfig.DirectType.Down:
			if (RightDown == GlobalConfig.MapObjectType.None) {
				RightDown = GlobalConfig.MapObjectType.Down;
			} else { 
				RightDown = GlobalConfig.MapObjectType.RightDownOut;
			}
			if (LeftDown == GlobalConfig.MapObjectType.None) {
				LeftDown = GlobalConfig.MapObjectType.Down;
			} else { 
				LeftDown = GlobalConfig.MapObjectType.LeftDownOut;
			}
			break;
		// A diagonal sets only its own corner, and only while no side has claimed it.
		case GlobalConfig.DirectType.LeftUp:
			if (LeftUp == GlobalConfig.MapObjectType.None) {
				LeftUp = GlobalConfig.MapObjectType.LeftUpIn;
			}
			break;	
		case GlobalConfig.DirectType.RightUp:
			if (RightUp== GlobalConfig.MapObjectType.None) {
				RightUp = GlobalConfig.MapObjectType.RightUpIn;
			}
			break;	
		case GlobalConfig.DirectType.LeftDown:
			if (LeftDown == GlobalConfig.MapObjectType.None) {
				LeftDown = GlobalConfig.MapObjectType.LeftDownIn;
			}
			break;	
		case GlobalConfig.DirectType.RightDown:
			if (RightDown== GlobalConfig.MapObjectType.None) {
				RightDown = GlobalConfig.MapObjectType.RightDownIn;
			}
			break;	
		}
	}

	/// <summary>
	/// One hit from a miner. Cells of a multi-cell object pass the hit to their owner. A miner with
	/// an attack range throws a bomb instead (isBomb false): the damage is booked in attackFuture
	/// until the bomb lands and calls again with isBomb true, and no more bombs go out once those
	/// in flight will break the target. The troll's second swing (Attack2) hits its star value times
	/// harder. Returns true when the target is gone (broken now or before, or not a target at all),
	/// so the attacker looks for another.
	/// </summary>
	public bool AttackMine(MinerInfo miner, bool isBomb = false){
		// Hits on a covered cell go to the owner, so every cell of one object shares the same hit
		// points.
		PointInfo p = chestParent != null ? chestParent : this;
		switch (p.type) {
		case GlobalConfig.PointType.Mine:
		case GlobalConfig.PointType.Piece:
		case GlobalConfig.PointType.Miner:
		case GlobalConfig.PointType.Chest:
		case GlobalConfig.PointType.BOSS:
		case GlobalConfig.PointType.StatueAttack:
			break;
		default:
			// Any other type, ground or wall for example, is not a target, and true sends the
			// attacker elsewhere.
			return true;
		}
		if (p.hpCurrent <= new ValuePower (0)) {
			return true;
		}
		// The third argument tells minerAttackWithMinerData whether the target is the boss.
		ValuePower attack = GlobalGame.minerAttackWithMinerData (miner.data, true, p.type == GlobalConfig.PointType.BOSS);
		if (miner.status == MinerInfo.MinerStatus.Attack2) {
			attack = attack * GlobalGame.minerValueStarWithMinerData (miner.data);
		}
		if (isBomb) {
			// A landing bomb removes its share from the pending damage, with a floor of zero, and
			// then falls through to deal real damage below.
			p.attackFuture = p.attackFuture >= attack ? p.attackFuture - attack : new ValuePower (0);
		} else if (GlobalGame.minerAttackRangeWithMinerData (miner.data) != 0) {
			// Example: with 100 hit points and 40 per bomb, the pending damage goes 40, 80, 120;
			// once it reaches or passes 100, no more bombs are thrown. False keeps the miner on
			// this target.
			if (p.hpCurrent <= p.attackFuture) {
				return false;
			}
			p.attackFuture = p.attackFuture + attack;
			// The arrow is given the cell that was hit, not the owner, and the bomb comes back
			// through this method with isBomb true.
			GlobalController.main.AddArrow (this, miner);
			return false;
		}

		p.hpCurrent = p.hpCurrent - attack;
		// Hit points are clamped at zero so that later calls take the already-broken branch above.
		if (p.hpCurrent <= new ValuePower (0)) {
			p.hpCurrent = new ValuePower (0);
			// Broken runs on the owner, so payouts and clearing cover the whole object.
			p.Broken (miner);
			return true;
		}
		if (GlobalConfig.effect != GlobalConfig.EffectType.Low) {
			p.DOPunch ();
		}
		return false;
	}

	/// <summary>
	/// Pays for a target whose HP ran out through the game's own rules, then clears it. The boss is
	/// left standing: BossOver breaks it piece by piece.
	/// </summary>
	void Broken(MinerInfo miner){
		switch (type) {
		case GlobalConfig.PointType.Mine:
			// Mines and pieces are handed to GlobalGame; miners and chests are granted as rewards
			// with no coins or diamonds.
			GlobalGame.DestoryMine (this, miner.data);
			break;
		case GlobalConfig.PointType.Piece:
			GlobalGame.DestoryPieceDiamond (this);
			break;
		case GlobalConfig.PointType.Miner:
			GlobalController.main.talkMiner = minerData;
			// Guide: the miner found in the secret room is saved (EndFindMiner to SaveMiner).
			if (GlobalData.user.Progress == (int)GlobalConfig.ProgressType.EndFindMiner) {
				GlobalData.UserAddProgress ();
			}
			GlobalGame.rewardAdd (new GlobalConfig.RewardStruct (new ValuePower (0), 0, new List<ChestData> (), new List<MinerData> () { minerData }), false);
			break;
		case GlobalConfig.PointType.Chest:
			GlobalGame.rewardAdd (new GlobalConfig.RewardStruct (new ValuePower (0), 0, new List<ChestData> () { chestData }, new List<MinerData> ()), false);
			break;
		case GlobalConfig.PointType.StatueAttack:
			// The statue pays out like a diamond mine of its quality, scaled by
			// countScaleOfMineByQuality.
			GlobalGame.DestoryMine (this, GlobalConfig.MineType.Diamond, (int)typeQuality, GlobalGame.countScaleOfMineByQuality [typeQuality], false);
			break;
		case GlobalConfig.PointType.BOSS:
			GlobalGame.BossOver (true);
			return;
		}
		if (chestList != null) {
			// Covered cells are destroyed before the owner, so each of them also turns into open
			// ground and opens.
			foreach (PointInfo p in chestList) {
				p.Destory ();
			}
		}
		Destory ();
	}

	/// <summary>
	/// Removes the cell's object and leaves open ground. Safe to call more than once.
	/// </summary>
	public void Destory(){
		// Pending bomb damage and the aimed flag are cleared, so a cell that is built again starts
		// fresh.
		isAimed = false;
		attackFuture = new ValuePower (0);
		GlobalGame.removePointInfoActive (this);
		Clear ();
	}

	/// <summary>
	/// Shakes the cell's object; a new punch first ends the running one, so the scale never drifts.
	/// </summary>
	public void DOPunch(){
		if (otherGameObject == null) {
			return;
		}
		if (bossTweener != null) {
			// Kill(true) jumps the running punch to its end, so the new punch starts from the
			// resting scale.
			bossTweener.Kill (true);
		}
		bossTweener = otherGameObject.transform.DOPunchScale (Vector3.one * 0.3f, 0.3f);
	}

	/// <summary>
	/// A coin or diamond pops out of the cell in a short hop to a random spot in its lower half,
	/// then is handed to landed. Pooled drops are UI images already, so they hop in UI space.
	/// </summary>
	public void Drop(string path, System.Action<GameObject> landed){
		GameObject prefab = (GameObject)GlobalResources.resourceForKey (path);
		// The hop starts at the cell centre, peaks half a cell up and lands within 0.4 cells left
		// or right, in the lower half.
		Vector3 start = position3D ();
		Vector3 top = position3D (new Vector2 (0, 0.5f));
		Vector3 end = position3D (new Vector2 (Random.Range (-0.4f, 0.4f), Random.Range (-0.4f, 0f)));
		GameObject g = null;
		if (GlobalConfig.usePool) {
			g = GlobalPool.objectWithType (GlobalPool.PrefabPoolType.goldImage);
			g.GetComponent<UnityEngine.UI.Image> ().sprite = prefab.GetComponent<SpriteRenderer> ().sprite;
			// Parented to the animation UI with worldPositionStays false; the three points are
			// converted to UI positions for the pooled image.
			g.transform.SetParent (GlobalController.animationUI.transform, false);
			start = GlobalController.uiPositionWithCamera (start, GlobalController.mainCamera);
			top = GlobalController.uiPositionWithCamera (top, GlobalController.mainCamera);
			end = GlobalController.uiPositionWithCamera (end, GlobalController.mainCamera);
		} else {
			g = Object.Instantiate (prefab);
			// A non-pooled drop has no parent, so the localPosition set below is its world
			// position.
			g.GetComponent<SpriteRenderer> ().sortingOrder = layer () + 1;
		}
		// Example: halfway through, the arc term is height * 4 * 0.5 * 0.5 = height, so the drop
		// passes the top point above the midpoint of start and end.
		float height = top.y - start.y;
		g.transform.localPosition = start;
		// Tweens t from 0 to 1 over 0.4 seconds. SetTarget ties the tween to the drop object, and
		// landed receives the object when it ends.
		DOTween.To (() => 0f, (float t) => {
			g.transform.localPosition = Vector3.Lerp (start, end, t) + new Vector3 (0, height * 4 * t * (1 - t), 0);
		}, 1f, 0.4f).SetTarget (g).OnComplete (() => landed (g));
	}
}
