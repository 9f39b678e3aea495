/*
 * Holds the game's shared static settings, enums, weighted tables and helpers, all used through
 * the class without instances. Init must run once at startup. It marks the config loaded and
 * restores the effect level and team from GlobalPrefs. It then builds a fixed 32-character device
 * id and its AES-encrypted share key, and asks the App Store lookup service for the published
 * version, setting IsForSale before it invokes the callback. The point helpers turn grid cells
 * into Vector3 positions from the room, fog and wall sizes. ValuePowerToString renders a
 * ValuePower as three significant digits with a magnitude suffix.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Static field initialisers run in textual order before the fields are first used. So width takes
/// the screen aspect at that moment: a 1080×1920 screen gives 1334×1080/1920 ≈ 750.4.
/// difficultyLayerOffset is 90 only because it is declared after styleLayerOffset; moved above it,
/// it would read 0.
/// </summary>
public class GlobalConfig 
{
    /// <summary>
    /// Only the four diagonal values change what pointFogPosition and pointWallPosition return; the
    /// straight directions fall through to the plain cell centre.
    /// </summary>
    public enum DirectType{
        Left,
        Right,
        Up,
        Down,
        LeftUp,
        LeftDown,
        RightUp,
        RightDown
    }

    //渠道

    public enum AndroidChannel{
        IOS,
        GooglePlay,
        FirIm,
        TapTap
    }

    /// <summary>
    /// Init's download handler reads this. GooglePlay and TapTap pick their own store link, while
    /// FirIm and IOS keep the default link.
    /// </summary>
    public static AndroidChannel androidChannel = AndroidChannel.TapTap;
    /// <summary>
    /// 显示debug
    /// </summary>
    public static bool showDebug = false;
    public static bool veltatiaTest = false;
    /// <summary>
    /// 版本高度
    /// </summary>
    public static float height = 1334;
    /// <summary>
    /// 版本宽度
    /// </summary>
    public static float width = height * Screen.width / Screen.height;
    /// <summary>
    /// 是否开启素材池
    /// </summary>
    public static bool usePool = false;
    /// <summary>
    /// 最大层数
    /// </summary>
    public static int levelMax = 9999;
    /// <summary>
    /// 双倍钻石视频数量
    /// </summary>
    public static int doubleDiamondVideoWatched=20;
    /// <summary>
    /// 设备编号
    /// </summary>
    public static string udid = "AES_SHARE_KEY_PLACEHOLDER_32CHAR";
    /// <summary>
    /// Used as the AES key with udid in Init, so shareKey depends on both values and changing this
    /// changes every device's shareKey.
    /// </summary>
    public static string aesShareKey = "AES_SHARE_KEY_PLACEHOLDER_32CHAR";

    /// <summary>
    /// 分享密钥
    /// </summary>
    public static string shareKey = string.Empty;

    /// <summary>
    /// 安卓内购
    /// </summary>
    public static string androidIAP = "MineLostAndroid";
    public static string androidIAPCore = "MineLostCoreAndroid";
    /// <summary>
    /// iOs内购
    /// </summary>
    public static string AppID_IOS = "APP_STORE_APP_ID";
    /// <summary>
    /// 是否出售成功
    /// </summary>
	public static bool IsForSale = false;

	public static bool IsShowADTip = false;

	public static string feedbackEmail = "feedback@minelost.example";

    /// <summary>
    /// 发现矿工的概率
    /// </summary>
    public static float minerFoundChance = 0.16f;

    /// <summary>
    /// 发现宝藏的概率
    /// </summary>
    public static float chestFoundChance = 0.08f;

    /// <summary>
    /// 发现洞穴概率
    /// </summary>
    public static float caveFoundChance = 0.015f;

    /// <summary>
    /// 视口大小，最小值
    /// </summary>
    public static float viewportMin = 10f;
    /// <summary>
    /// 视口大小，最大
    /// </summary>
    public static float viewportMax = 25f;

    /// <summary>
    /// 战斗进行时间
    /// </summary>
    public static float battleDurationBase = 10f;


    /// <summary>
    /// 技能冷却时间（秒）
    /// </summary>
    public static Dictionary<SkillType, int> skillCoolDownDic = new Dictionary<SkillType, int>{
        {SkillType.Dig, 5 },
        {SkillType.Craze, 600 },
        {SkillType.FastTime, 3600 },
    };

    /// <summary>
    /// 视频钻石奖励，分享
    /// </summary>
    public static int diamondRewardShare = 300;
    /// <summary>
    /// 视频钻石奖励，观看比例
    /// </summary>
    public static int diamondRewardRate = 500;

    /// <summary>
    /// 离线收入时间（MIN）
    /// </summary>
    public static int offlineMinuteMax = 420; 

    /// <summary>
    /// 时光倒流秒数
    /// </summary>
    public static int skillTimeDuration = 5;
    /// <summary>
    /// 时光倒流修正值
    /// </summary>
    public static int skillTimeValue = 3600; 

    /// <summary>
    /// Buff持续时间
    /// </summary>
    public static int buffDurationMax = 300;
    /// <summary>
    /// 上限（矿工、宝箱）
    /// </summary>
    public static int chestOrMinerCountMax = 999;

    /// <summary>
    /// 上限、一般矿石招募
    /// </summary>
    public static int minerHiredCountMax = 300;

    /// <summary>
    /// 地层偏移
    /// </summary>
    public static int styleLayerOffset = 30;
    /// <summary>
    /// 难度偏移
    /// </summary>
    public static int difficultyLayerOffset = styleLayerOffset * 3;

    /// <summary>
    /// 物品层数偏移
    /// </summary>
    public static int itemLayerOffset = 15;

    /// <summary>
    /// 矿工/核心星最大数
    /// </summary>
    public static int minerStarMax = 5;

    /// <summary>
    /// 特效
    /// </summary>
    public static EffectType effect;

    /// <summary>
    /// 出战列表
    /// </summary>
    public static int teamList = 0; 

    /// <summary>
    /// 自动战斗
    /// </summary>
    public static bool autoBattle = false;

    /// <summary>
    /// Added to every TimeNow result, so setting it shifts the clock for all callers at once; zero
    /// leaves the conversion unshifted.
    /// </summary>
    public static int timeOffset=0;

    /// <summary>
    /// 语言
    /// </summary>
    public enum LanguageType{
        Key,
        En,
        Zh_Hans,
    }

    /// <summary>
    /// Init reads this to add the cn country filter to the App Store lookup, so it must be set
    /// before Init to affect that request.
    /// </summary>
    public static LanguageType language = LanguageType.En;

    /// <summary>
    /// 房间墙体宽度
    /// </summary>
    public static float roomWallWidth = 144f;
    /// <summary>
    /// 房间墙体高度
    /// </summary>
    public static float roomWallHeight = 338f;
    /// <summary>
    /// 房间视口宽度
    /// </summary>
    public static float roomWidth = 288f;
    /// <summary>
    /// 房间视口高度
    /// </summary>
    public static float roomHeight = 208f;
    /// <summary>
    /// 迷雾图片宽度
    /// </summary>
    public static float roomFogWidth = 144f;
    /// <summary>
    /// 迷雾图片高度
    /// </summary>
    public static float roomFogHeight = 104f;

    //迷雾形状列表
    public struct MapShapeStruct
    {
        /// <summary>
        /// Private, so ToString is the way code outside the struct reads the weight.
        /// </summary>
        int Weight;
        public float isXAdd;
        public float isYAdd;

        public MapShapeStruct(int w, float x, float y)
        {
            Weight = w;
            isXAdd = x;
            isYAdd = y;
        }
        public override string ToString()
        {
            return Weight.ToString();
        }
    }

    /// <summary>
    /// Weights 4,1,1,1,1 total 8: the (0.5, 0.5) shape carries 4/8 of the weight and each other
    /// shape 1/8.
    /// </summary>
    public static List<MapShapeStruct> randomMapShape = new List<MapShapeStruct>{
        new MapShapeStruct(4, 0.5f, 0.5f),
        new MapShapeStruct(1, 1, 0),
        new MapShapeStruct(1, 0, 0),
        new MapShapeStruct(1, 0, 0.5f),
        new MapShapeStruct(1, 0.5f, 0),
    };


    //事件

    public enum EventType{
        None,
        DiamondWorld,
        GoldWorld,
        MinerWorld,
        Statue,
        GenieEvent,
        ChestWorld,
        All,
        Level,
    }
    /// <summary>
    /// Keys grow by factors of ten while values grow by one, from 1→1 up to 1000→4.
    /// </summary>
    public static Dictionary<int, int> randomEvent_EventStaticCount = new Dictionary<int, int>{
        {1000,4 },
        {100,3 },
        {10,2 },
        {1,1 }
    };
    public static float randomEvent_EventRandomMax = 0.5f;
    public static float randomEvent_EventEachLayer = 0.01f;

    public enum EventDoneType{
        None,
        Wait,
        Over,
        Around,
        Gold,
        Diamond,
        Video,
    }

    public struct EventStruct
    {
        int Weight;
    }


    /// <summary>
    /// 品质列表
    /// </summary>
    public enum QualityType{
        None,
        Common,
        Rare,
        Epic,
        Legendary,
        All,
    }

    /// <summary>
    /// A struct holding list references: copying it copies the references, so every copy shares the
    /// same chests and miners lists.
    /// </summary>
    public struct RewardStruct{
        public ValuePower gold;
        public int diamond;
        public List<MinerData> miners;
        public List<ChestData> chests;
        public int chestSell;
        public int minerSell;
        public bool cave;
        public RewardStruct(ValuePower g, int d,List<ChestData> _chests,List<MinerData> _miners,int cSell,int mSell,bool _cave)
        {
            gold = g;
            diamond = d;
            chests = _chests;
            miners = _miners;
            chestSell = cSell;
            minerSell = mSell;
            cave = _cave;
        }
        // A reward with nothing sold and no cave.
        public RewardStruct(ValuePower g, int d, List<ChestData> _chests, List<MinerData> _miners) : this(g, d, _chests, _miners, 0, 0, false)
        {
        }
    }

    public struct QualityStruct
    {
        int Weight;
        public QualityType quality;
        public Color color;
        /// <summary>
        /// Weight is private; ToString returns it, which is how code outside the struct reads it.
        /// </summary>
        public QualityStruct(int w, QualityType t, Color c)
        {
            Weight = w;
            quality = t;
            color = c;
        }
        public override string ToString()
        {
            return Weight.ToString();
        }
    }

    /// <summary>
    /// Weights 27:9:3:1 total 40, so Common carries 67.5% of the weight, Rare 22.5%, Epic 7.5% and
    /// Legendary 2.5%. Each tier is a third of the one before.
    /// </summary>
    public static List<QualityStruct> randomQualityNoNoneList = new List<QualityStruct>
    {
        new QualityStruct(27,QualityType.Common,GlobalMath.colorWithRGB(255,255,255)),
        new QualityStruct(9,QualityType.Rare,GlobalMath.colorWithRGB(0,129,255)),
        new QualityStruct(3,QualityType.Epic,GlobalMath.colorWithRGB(198,0,255)),
        new QualityStruct(1,QualityType.Legendary,GlobalMath.colorWithRGB(255,128,0)),
    };



    /// <summary>
    /// Weights 4:3:2:1 total 10, giving 40/30/20/10% of the weight. This is flatter than the other
    /// quality lists, so the higher tiers carry a larger share here.
    /// </summary>
    public static List<QualityStruct> randomQualityCoreList = new List<QualityStruct>{
        new QualityStruct(4, QualityType.Common, GlobalMath.colorWithRGB(255, 255, 255)),
        new QualityStruct(3, QualityType.Rare, GlobalMath.colorWithRGB(0, 129, 255)),
        new QualityStruct(2, QualityType.Epic, GlobalMath.colorWithRGB(198, 0, 255)),
        new QualityStruct(1, QualityType.Legendary, GlobalMath.colorWithRGB(255, 128, 0)),
    };

    /// <summary>
    /// Same 1:3 steps as randomQualityNoNoneList with None on top at 54, for a total of 94. None
    /// carries about 57% of the weight and Legendary about 1.1%.
    /// </summary>
    public static List<QualityStruct> randomQualityList = new List<QualityStruct>
    {
        new QualityStruct(54, QualityType.None, Color.gray),
        new QualityStruct(27, QualityType.Common, GlobalMath.colorWithRGB(255, 255, 255)),
        new QualityStruct(9, QualityType.Rare, GlobalMath.colorWithRGB(0, 129, 255)),
        new QualityStruct(3, QualityType.Epic, GlobalMath.colorWithRGB(198, 0, 255)),
        new QualityStruct(1, QualityType.Legendary, GlobalMath.colorWithRGB(255, 128, 0)),
    };
    /// <summary>
    /// 物品
    /// </summary>
    public enum ItemType{
        Lamp,
        Dice,
        Copper,
        Whistle,
        Purse,
        Shackle,
        GoldIngot,
        Pickaxe,
        Anchor,
        Gear,
        Compass,
        Flag,
        Grail,
        Talisman,
        HandOfMidas,
        Drum,
        Amber,
        Flute,
        Clover,
        LifeGem,
        CrystalBall,
        Bugle,
        Beetle,
        Sword,
        Alchemist,
        Mirror,
        Straw,
        All,
    }
    public enum ItemBuffType{
        DiamondOutput,
        TeamCount,
        GoldOutput,
        AttackAll,
        /// <summary>
        /// OfflineOutput through Power are numbered after All, so a range from 0 up to All does not
        /// reach them.
        /// </summary>
        All,
        OfflineOutput,
        AttackSpeed,
        WalkSpeed,
        BattleDuration,
        DiamondExtraDamage,
        SkillRecovery,
        LuckyMiner,
        LuckyChest,
        Lucky,
        Power,
    }
    public struct ItemStruct
    {
        int Weight;
        public ItemType type;
        public ItemBuffType buff;
        public int value;
        public int layer;
        /// <summary>
        /// Weight is fixed at 1 here, so items built this way weigh the same; the five-argument
        /// form sets it explicitly.
        /// </summary>
        public ItemStruct(ItemType t, ItemBuffType b, int v, int l)
        {
            Weight = 1;
            type = t;
            buff = b;
            value = v;
            layer = l;
        }
        public ItemStruct(ItemType t, ItemBuffType b, int v, int l, int w)
        {
            Weight = w;
            type = t;
            buff = b;
            value = v;
            layer = l;
        }
        public override string ToString()
        {
            return Weight.ToString();
        }
    }


    /// <summary>
    /// 门
    /// </summary>
    public enum DoorType{
        None,Light,Greedy
    }
    /// <summary>
    /// 1通常   2技能  3BOSS 4事件
    /// </summary>
    public enum MapType{
        Normal,
        Skill,
        Boss,
        Event,
    }
    /// <summary>
    /// 1，正常房间
    /// 2.pass房间
    /// 3.隐藏房间
    /// 4.主城
    /// </summary>
    public enum RoomType{
        Normal,
        Pass,
        Secret,
        Main,
    }

    /// <summary>
    /// 矿石
    /// </summary>
    public enum MinerType{
        Me,
        Gold,
        Robot,
        Giant,
        Death,
        Troll,
        Goblin,
        All,
        /// <summary>
        /// Placed far past All, so it sits outside the contiguous 0..All range that Me through
        /// Goblin fill.
        /// </summary>
        Genie=1000,
    }
    public enum MineType{
        Dirt,Gold,Diamond
    }
    public struct MineStruct
    {
        public int Weight;
        public MineType Type;

        public MineStruct(int w, MineType t)
        {
            Weight = w;
            Type = t;
        }
        public override string ToString()
        {
            return Weight.ToString();
        }
    }

    public enum MapObjectType{
        None,
        Left, Right, Up, Down,
        LeftUpOut, LeftDownOut, RightUpOut, RightDownOut,
        LeftUpIn, LeftDownIn, RightUpIn, RightDownIn,
    }

    /// <summary>
    /// 状态
    /// </summary>
    public enum MinerStatusType
    {
        None,Saved,Team,Hired,Me
    }

    /// <summary>
    /// 核心类型
    /// </summary>
    public enum WeaponType{
        CoreNone,
        CoreGold,CoreRobot,CoreGiant,CoreDeath,CoreTroll,CoreGoblin,
        All
    }

    /// <summary>
    /// 核心日记类型
    /// </summary>
    public enum TrinketType
    {
        /// <summary>
        /// Starting at 100 gives CoreDiary 101 onward, keeping these numbers apart from
        /// WeaponType's 0–7. CoreExchange and Reset come after All.
        /// </summary>
        None = 100,
        CoreDiary,
        CoreContract,
        CoreTreasureMap,
        CoreKey,
        CoreHourglass,
        CoreStone,
        All,
        CoreExchange,
        Reset
    }
    /// <summary>
    /// Buff类型
    /// </summary>
    public enum BuffType{
        Craze,
        DiamondOutput,
        GoldOutput,
        AttackAll,
        AttackSpeed,
        WalkSpeed,
        Lucky,
        All,
        Shake,
    }
    /// <summary>
    /// 技能类型
    /// </summary>
    public enum SkillType{
        Dig,
        Craze,
        FastTime,
        All,
    }
    /// <summary>
    /// 物体类型
    /// </summary>
    public enum PointType{
        Wall,Landform,Ground,Mine,Stair,Miner,Chest,Piece,BOSS,Statue,StatueAttack,Lamp
    }

    /// <summary>
    /// 渲染特效列表
    /// </summary>
    public enum EffectType{
        Low,Mid,High,All
    }

    /// <summary>
    /// 地层
    /// </summary>
    public enum StyleType{
        Stone,Freeze,Lava,All
    }

    /// <summary>
    /// 难度列表
    /// </summary>
    public enum DifficultyType{
        Easy,Normal,Hard,Nightmare,Hell,Endless,All
    }

    public enum ValuePowerType{
        /// <summary>
        /// ValuePowerToString picks index exponent/3 − 1: K for 10^3, M for 10^6, B for 10^9, T for
        /// 10^12, then the letters.
        /// </summary>
        K,M,B,T,a,b,c,d,e,f,g,h,i,j,k,m,n,o,p,q,r,s,t,u,v,w,x,y,z
    }

    /// <summary>
    /// Set at the very start of Init, before the version request returns, so true here does not
    /// mean Init's callback has run.
    /// </summary>
    public static bool isLoad = false;

    /// <summary>
    /// Index into GlobalIAP.productInfo.
    /// </summary>
    public enum ProductType{
        /// <summary>
        /// Members number Free=0 to Core50=5, so reordering them changes which product each index
        /// points to.
        /// </summary>
        Free,Buy300,Buy900,Core5,Core20,Core50
    }

    public enum ProgressType{
        Awake,EndAwake,FirstDiamond,
        GuideUpgrade,Upgrade,
        GuideSkill,EndSkill,
        FindMiner,EndFindMiner,
        SaveMiner,EndSaveMiner,
        CollectPiece,EndCollectPiece,
        BattleBoss,GuideBattleBoss,EndBattleBoss,
        DeepFloor,EndDeepFloor,
        AskNotification,
        End
    }

	/// <summary>
	/// 是否存档重置
	/// </summary>
	public static bool isReset = false;

	/// <summary>
	/// 去掉缺运气物品
	/// </summary>
	public static bool isLuckyRemove = false;

	/// <summary>
	/// 去掉缺难度物品
	/// </summary>
	public static bool isDiffRemove = false;

    /// <summary>
    /// Each value from 0 to 6 appears once. Gold, Robot, Giant and Troll take their enum value
    /// minus one, while Goblin, Death and Me are fixed. This order differs from the enum's, where
    /// Death precedes Troll and Goblin.
    /// </summary>
    public static Dictionary<MinerType, int> minerTypeListDic = new Dictionary<MinerType, int>{
        {MinerType.Gold, (int)MinerType.Gold - 1 },
		{MinerType.Robot, (int)MinerType.Robot-1 },
		{MinerType.Giant, (int)MinerType.Giant-1 },
        {MinerType.Goblin, 3 },
        {MinerType.Troll, (int)MinerType.Troll-1 },
		{MinerType.Death, 5 },
        {MinerType.Me, 6 }
	};

	public static int TimeNow(){
		// The same timeOffset applies to every call, so all times read through here move together
		// when it changes.
		return GlobalMath.ConvertDateTimeInt(System.DateTime.Now)+timeOffset;
	}

	/// <summary>
	/// Any Chinese variant, Traditional included, maps to Zh_Hans; every other system language
	/// gives En, and Key is never returned.
	/// </summary>
	public static LanguageType systemLanguage(){
		if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional) {
            return LanguageType.Zh_Hans;
		}
        return LanguageType.En;
	}


	public static Vector3 pointPosition(float x,float y){
		// Sizes are divided by 100, and adding half a size (size/200) puts the point at the cell's
		// centre. Cell (1,2) gives x = 2.88 + 1.44 = 4.32 and y = 4.16 + 1.04 = 5.2.
		return new Vector3(x * roomWidth / 100 + roomWidth / 200, y * roomHeight / 100 + roomHeight / 200);
	}

	/// <summary>
	/// Offsets from the cell centre by half a fog image (0.72, 0.52). For cell (0,0), whose centre
	/// is (1.44, 1.04), LeftUp gives (0.72, 1.56): the centre of the cell's top-left quarter.
	/// </summary>
	public static Vector3 pointFogPosition(int x,int y,DirectType dir){
		switch(dir){
		case DirectType.LeftUp:
			return pointPosition(x,y)+new Vector3(-roomFogWidth/200,roomFogHeight/200);
		case DirectType.LeftDown:
			return pointPosition(x,y)+new Vector3(-roomFogWidth/200,-roomFogHeight/200);
		case DirectType.RightUp:
			return pointPosition(x,y)+new Vector3(roomFogWidth/200,roomFogHeight/200);
		case DirectType.RightDown:
			return pointPosition(x,y)+new Vector3(roomFogWidth/200,-roomFogHeight/200);
		default:
			return pointPosition (x, y);
		}
	}

	/// <summary>
	/// The horizontal offset is ±0.72 and the up cases add roomWallHeight/200 = 1.69 to the cell
	/// centre's y.
	/// </summary>
	public static Vector3 pointWallPosition(int x,int y,DirectType dir){
		switch(dir){
		case DirectType.LeftUp:
			return pointPosition(x,y)+new Vector3(-roomWallWidth/200,roomWallHeight/200);
		case DirectType.LeftDown:
			// The y offset is −1.04 + 1.69 = 0.65, so a down-side wall still sits above the cell
			// centre.
			return pointPosition(x,y)+new Vector3(-roomWallWidth/200,-roomHeight/200+roomWallHeight/200);
		case DirectType.RightUp:
            return pointPosition(x,y)+new Vector3(roomWallWidth/200,roomWallHeight/200);
		case DirectType.RightDown:
            return pointPosition(x,y)+new Vector3(roomWallWidth/200,-roomHeight/200+roomWallHeight/200);
		default:
			return pointPosition (x, y);
		
		}
	}

	public static void Init(Action callback){
		isLoad = true;
		effect = (EffectType)GlobalPrefs.Effect ();
		teamList = GlobalPrefs.TeamList ();
		Debug.Log ("编队:"+teamList.ToString());
		// The id is forced to exactly 32 characters. Null becomes 32 zeros, "abc" gets 29 zeros
		// appended, and longer ids keep their first 32 characters.
		var uid = GlobalTransport.UDID();
        if(uid == null) uid = string.Empty;
        while (uid.Length < 32) uid += "0";
        if (uid.Length > 32) uid = uid.Substring(0, 32);
        udid = uid;
        Debug.Log("uid:" + GlobalConfig.udid);

        // If encryption throws, the error is logged and shareKey keeps its previous value, which
        // is empty on the first run.
        try
        {
            GlobalConfig.shareKey = GlobalAES.AESEncrypt(GlobalConfig.udid, GlobalConfig.aesShareKey);
        }catch(Exception e){ Debug.LogError(e.ToString()); }

        // Only iOS persists the for-sale result through GlobalPrefs; other platforms set just the
        // static field.
        var isIOS = UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer;
        var url = "https://itunes.apple.com/lookup?id={0}";
            if(GlobalConfig.language == GlobalConfig.LanguageType.Zh_Hans)
                url += "&country=cn";
        // Each path through this handler invokes callback once. On the update path it waits for
        // one of the tip's two buttons.
        GlobalHttp.Get(string.Format(url, AppID_IOS), (code, j) =>
		{
                if (code == GlobalHttp.HttpCode.OK)
                {
                    Debug.Log("myversion:" + UnityEngine.Application.version);
                    Debug.Log(j.ToString());
                    // Only a response whose resultCount is 1 is read; any other count takes the
                    // not-for-sale branch below.
                    if (j.ObjectWithKey("resultCount").n == 1)
                    {
                        var appversion = j.ObjectWithKey("results").list[0].ObjectWithKey("version").str;
                        Debug.Log("appversion:" + appversion);
                        // Versions are compared part by part, whatever the device's decimal
                        // separator, so "1.2.3" parses too; a lone number is read as "n.0".
                        var version1 = new Version(appversion.Contains(".") ? appversion : appversion + ".0");
                        // Version compares each part as a number, so a store "1.10" counts as
                        // newer than a local "1.9".
                        var version2 = new Version(UnityEngine.Application.version.Contains(".") ? UnityEngine.Application.version : UnityEngine.Application.version + ".0");
                        // The store already lists this build or a newer one, so the game is marked
                        // for sale.
                        if (version1 >= version2)
                        {
                            if (isIOS)
                                GlobalPrefs.IsForSale(true);
                            IsForSale = true;
                            if (version1 == version2)
                            {
                                callback();
                            }
                            else
                            {
                                // Escaped "\n" sequences in the release notes become real line
                                // breaks before they are shown.
                                var msg = j.ObjectWithKey("results").list[0].ObjectWithKey("releaseNotes").str;
                                msg = msg.Replace("\\n", "\n");

                                // Both buttons remove the tip and then call callback, so startup
                                // continues whichever is chosen; the download button opens a store
                                // page first.
                                var tip = GlobalTips.addTip(string.Format(GlobalCSV.Translate("NewVersionTip"), appversion + "\n" + msg), GlobalCSV.Translate("DownloadNow"), (g, isvideo) =>
                                {
                                    GlobalTips.removeTip(g);
                                    if (isIOS)
                                    {
                                        UnityEngine.Application.OpenURL(string.Format("https://itunes.apple.com/cn/app/id{0}?mt=8", GlobalConfig.AppID_IOS));
                                    }
                                    else
                                    {
                                        // Starts from the default link, which only GooglePlay and
                                        // TapTap replace.
                                        var url1 = "https://fir.im/minelost";
                                        switch (androidChannel) {
                                            case AndroidChannel.GooglePlay:
                                                url1 = "https://play.google.com/store/apps/details?id=com.RenvaRel.MineLost&rdid=com.RenvaRel.MineLost";
                                                break;
                                            case AndroidChannel.TapTap:
                                                url1 = "https://www.taptap.com/app/TAPTAP_APP_ID";
                                                break;
                                        }
                                        UnityEngine.Application.OpenURL(url1);
                                    }
                                    callback();
                                }, true, (g) =>
                                {
                                    GlobalTips.removeTip(g);
                                    callback();
                                }, false, false);
                                // Left-aligns the text so multi-line release notes read as a list
                                // rather than centred lines.
                                tip.GetComponent<TipUI>().contentText.GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
                            }
                        }
                        else
                        {
                            // The store version is older than this build, so on iOS false is
                            // persisted; the IsForSale field is left as it was.
                            if (isIOS)
                                GlobalPrefs.IsForSale(false);
                            callback();
                        }
                    }
                    else
                    {
                        if (isIOS)
                            GlobalPrefs.IsForSale(false);
                        callback();
                    }
                }
                else
                {
                    Debug.LogError(code.ToString());
                    // On request failure non-iOS builds count as for sale, while iOS uses the
                    // value persisted by the last successful check.
                    IsForSale = !isIOS || GlobalPrefs.IsForSale();
                    callback();
                }

            });
	}

    public static string ValuePowerToString(ValuePower vp){
        // The exponent is the number of digits minus one plus power. Value 12345 with power 0
        // gives exponent 4; value 5 with power 3 gives 3.
        var exponent = vp.value.ToString().Length - 1 + vp.power;
        // Removes the minus sign's character from the digit count.
        if (vp.value < 0) exponent--;
        // Below 1000 the value is printed in full, e.g. 999 stays "999".
        if (exponent < 3) return vp.value.ToString();
        var x = exponent / 3;
        var suffix = ((ValuePowerType)(x - 1)).ToString();

        // z is the exponent mod 3 and sets the decimal point, so one of the three cases always
        // returns. 12345 gives x=1 (K) and z=1, producing "12.3K". 1234567 gives "1.23M", and
        // value 5 with power 3 gives "5.00K".
        var z = exponent - 3 * x;
        // The first three digits, the sign kept in front and short values padded with zeros.
        var sign = vp.value < 0 ? "-" : "";
        // Padding lets short values fill three digits. Digits beyond three are cut, not rounded,
        // so 12399 also shows "12.3K".
        var digits = System.Math.Abs(vp.value).ToString().PadRight(3, '0');
        switch(z){
            case 0:
                return sign + digits.Substring(0, 3).Insert(1, ".") + suffix;
            case 1:
                return sign + digits.Substring(0, 3).Insert(2, ".") + suffix;
            case 2:
                return sign + digits.Substring(0, 3) + suffix;
        }
        return null;
    }
}
