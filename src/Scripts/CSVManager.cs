/*
 * Loads the game's data tables from CSV files into in-memory dictionaries and lists held by one
 * lazily created shared instance, then answers lookups and weighted random picks over them. Load
 * calls each table loader in a fixed order and then runs CheckCSV, which only logs problems and
 * never alters data. Each loader clears its own collections, reads rows through LoadCSVFile, and
 * parses columns positionally with a running index, so the column order in a file must match the
 * parse order exactly. Some loaders also build grouped views or derived values such as skill level
 * caps, gacha probability sums, stage turn ranges and block counts. Stage loaders look up
 * m_blockInfo, so block data must be loaded before them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;


public class CSVManager
{
	/// <summary>
	/// Created on the first read of Inst and then kept. Nothing here calls Load, so every table
	/// stays empty until a caller runs it.
	/// </summary>
	private static CSVManager m_inst = null;
	public static CSVManager Inst
	{
		get
		{
			if( m_inst == null )
			{
				m_inst = new CSVManager();
			}
			return m_inst;
		}
	}

	// CSV Tables
	private Dictionary<int, CSVSystemValue> m_systemValue = new Dictionary<int, CSVSystemValue>();
	/// <summary>
	/// Each public property returns the live collection itself. Loaders clear and refill that same
	/// object, so a reference a caller holds reflects the latest Load.
	/// </summary>
	public Dictionary<int, CSVSystemValue> systemValue
	{
		get{ return m_systemValue; }
	}

	private Dictionary<int, CSVStageTable> m_stageTable = new Dictionary<int, CSVStageTable>();
	public Dictionary<int, CSVStageTable> stageTable
	{
		get{ return m_stageTable; }
	}

	/// <summary>
	/// Maps chapter number to that chapter's normal-type stages, in file order. Stages of other
	/// types appear only in m_stageTable.
	/// </summary>
	private Dictionary<int, List<CSVStageTable>> m_stageTableGroup = new Dictionary<int, List<CSVStageTable>>();
	public Dictionary<int, List<CSVStageTable>> stageTableGroup
	{
		get{ return m_stageTableGroup; }
	}

	/// <summary>
	/// Highest stageNum among normal-type stages. It is 0 when there are none.
	/// </summary>
	private int m_stageNumMax;
	public int stageNumMax
	{
		get{ return m_stageNumMax; }
	}

	private Dictionary<int, CSVStageFixedTable> m_stageFixedTable = new Dictionary<int, CSVStageFixedTable>();
	public Dictionary<int, CSVStageFixedTable> stageFixedTable
	{
		get{ return m_stageFixedTable; }
	}

	private List<CSVStageChallengeTable> m_stageChallengeTable = new List<CSVStageChallengeTable>();
	public List<CSVStageChallengeTable> stageChallengeTable
	{
		get{ return m_stageChallengeTable; }
	}

	private List<CSVStageTutorialInfo> m_stageTutorialInfo = new List<CSVStageTutorialInfo>();
	public List<CSVStageTutorialInfo> stageTutorialInfo
	{
		get{ return m_stageTutorialInfo; }
	}

	private Dictionary<int, CSVChapterInfo> m_chapterInfo = new Dictionary<int, CSVChapterInfo>();
	public Dictionary<int, CSVChapterInfo> chapterInfo
	{
		get{ return m_chapterInfo; }
	}

	private Dictionary<int, CSVBlockInfo> m_blockInfo = new Dictionary<int, CSVBlockInfo>();
	public Dictionary<int, CSVBlockInfo> blockInfo
	{
		get{ return m_blockInfo; }
	}

	/// <summary>
	/// Groups blocks by type for GetBlockInfoRandom. A list is created with its first entry, so no
	/// list here is ever empty.
	/// </summary>
	private Dictionary<Const.BlockType, List<CSVBlockInfo>> m_blockGroup = new Dictionary<Const.BlockType, List<CSVBlockInfo>>();
	public Dictionary<Const.BlockType, List<CSVBlockInfo>> blockGroup
	{
		get{ return m_blockGroup; }
	}

	private Dictionary<int, CSVSkillInfo> m_skillInfo = new Dictionary<int, CSVSkillInfo>();
	public Dictionary<int, CSVSkillInfo> skillInfo
	{
		get{ return m_skillInfo; }
	}

	private Dictionary<int, CSVCharInfo> m_charInfo = new Dictionary<int, CSVCharInfo>();
	public Dictionary<int, CSVCharInfo> charInfo
	{
		get{ return m_charInfo; }
	}

	/// <summary>
	/// Holds the same objects as m_charInfo, restricted to rows whose type equals
	/// CSVCharInfo.TYPE_CHAR.
	/// </summary>
	private Dictionary<int, CSVCharInfo> m_charInfoCharOnly = new Dictionary<int, CSVCharInfo>();
	public Dictionary<int, CSVCharInfo> charInfoCharOnly
	{
		get{ return m_charInfoCharOnly; }
	}

	private Dictionary<int, CSVEffectInfo> m_effectInfo = new Dictionary<int, CSVEffectInfo>();
	public Dictionary<int, CSVEffectInfo> effectInfo
	{
		get{ return m_effectInfo; }
	}

	private Dictionary<int, CSVInAppPurchaseInfo> m_inAppPurchaseInfo = new Dictionary<int, CSVInAppPurchaseInfo>();
	public Dictionary<int, CSVInAppPurchaseInfo> inAppPurchaseInfo
	{
		get{ return m_inAppPurchaseInfo; }
	}

	/// <summary>
	/// Keyed by inAppPurchaseKey rather than by the row key, so one purchase can bundle several
	/// package rows.
	/// </summary>
	private Dictionary<int, List<CSVPackageInfo>> m_packageInfo = new Dictionary<int, List<CSVPackageInfo>>();
	public Dictionary<int, List<CSVPackageInfo>> packageInfo
	{
		get{ return m_packageInfo; }
	}

	/// <summary>
	/// One dictionary per gacha type, indexed by the GachaType value. The elements are null until
	/// LoadGachaProb creates them.
	/// </summary>
	private Dictionary<int, CSVGachaProb>[] m_gachaProb = new Dictionary<int, CSVGachaProb>[(int)CSVGachaProb.GachaType.Count];
	public Dictionary<int, CSVGachaProb>[] gachaProb
	{
		get{ return m_gachaProb; }
	}

	/// <summary>
	/// Total prob per gacha type over the accepted rows. It is the exclusive upper bound of the
	/// random draw in GetRandomGacha.
	/// </summary>
	int[] m_gachaProbSum = new int[(int)CSVGachaProb.GachaType.Count];

	private List<CSVGamePointMultiTable> m_gamePointMultiTable = new List<CSVGamePointMultiTable>();
	public List<CSVGamePointMultiTable> gamePointMultiTable
	{
		get{ return m_gamePointMultiTable; }
	}

	private Dictionary<int, CSVSoundInfo> m_soundInfo = new Dictionary<int, CSVSoundInfo>();
	public Dictionary<int, CSVSoundInfo> soundInfo
	{
		get{ return m_soundInfo; }
	}

	private List<CSVAchievementInfo> m_achiInfo = new List<CSVAchievementInfo>();
	public List<CSVAchievementInfo> achiInfo
	{
		get{ return m_achiInfo; }
	}

	private List<CSVInGameContinueInfo> m_inGameContinueInfo = new List<CSVInGameContinueInfo>();
	public List<CSVInGameContinueInfo> inGameContinueInfo
	{
		get{ return m_inGameContinueInfo; }
	}

	private List<CSVCountItemInfo> m_countItemInfo = new List<CSVCountItemInfo>();
	public List<CSVCountItemInfo> countItemInfo
	{
		get{ return m_countItemInfo; }
	}


	// Load Methods
	public void Load()
	{
		Debug.Log( "[CSVManager] Load!!" );

		// CSV Loader
		LoadSystemValue();
		// Blocks load before stages because LoadStageTable and LoadStageFixedTable count blocks
		// through m_blockInfo.
		LoadBlockInfo();
		// Skills must load before CheckCSV, which compares each level against the levelMax
		// computed here.
		LoadSkillInfo();
		LoadCharInfo();
		LoadInAppPurchaseInfo();
		LoadPackageInfo();
		// Characters and gacha rows must both be loaded before CheckCSV cross-checks them against
		// each other.
		LoadGachaProb();
		LoadChapterInfo();
		LoadStageTable();
		LoadStageFixedTable();
		LoadStageChallengeTable();
		LoadStageTutorialInfo();
		LoadEffectInfo();
		LoadGamePointMultiTable();
		LoadSoundInfo();
		LoadAchievenmentInfo();
		LoadInGameContinueInfo();
		LoadCountItemInfo();

		// Runs last because it reads skill, stage, fixed-stage, block, character and gacha tables
		// together.
		CheckCSV();
	}

	private CSVFile LoadCSVFile( string fileName )
	{
		CSVFile csvFile = null;

		// Plain CSV files under DevResources are read only inside the editor with useCSVEnc off.
		// Player builds always take the encrypted resource path.
		if( UnityEngine.Application.isEditor == true && Const.Inst.useCSVEnc == false )
		{
			csvFile = BaseCSVHelper.Load( "DevResources/Excels/" + fileName + ".csv" );
		}
		else
		{
			csvFile = BaseCSVHelper.LoadEncInResource( "CSV/" + fileName );
		}

		return csvFile;
	}

	// CSV Loader
	void LoadSystemValue()
	{
		m_systemValue.Clear();

		string csvFileName = "SystemValue";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		// The array has one slot per row, filled by row index, so its order follows the file
		// rather than the keys.
		Const.Inst.systemValueList = new CSVSystemValue[ csvFile.Data.Count ];
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVSystemValue csvFileData = new CSVSystemValue();
			var line = csvFile.Data[i];
			// Every loader follows this pattern: idx points at the next column and advances after
			// each read. A row with too few columns throws on indexing.
			int idx = 0;
			
			// Load
			csvFileData.key   = int.Parse( line[idx] );				++idx;
			csvFileData.name  = line[idx];							++idx;
			// Floats are parsed with InvariantCulture, so a decimal point reads the same on any
			// device locale. int.Parse uses the current culture.
			csvFileData.value = float.Parse( line[idx], CultureInfo.InvariantCulture );			++idx;

			// Local CSV Table Add
			m_systemValue.Add( csvFileData.key, csvFileData );
			// Dictionary.Add throws on a duplicate key, which aborts Load. SystemValue keys must
			// therefore be unique.
			Const.Inst.systemValueList[i] = csvFileData;
		}
	}

	void LoadChapterInfo()
	{
		m_chapterInfo.Clear();

		string csvFileName = "ChapterInfo";
		// chapterNum must be unique, since Add throws on a repeat.
		CSVFile csvFile = LoadCSVFile( csvFileName );
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVChapterInfo csvFileData = new CSVChapterInfo();
			var line = csvFile.Data[i];
			int idx = 0;
			
			// Load
			csvFileData.chapterNum		= int.Parse( line[idx] );	++idx;
			csvFileData.name			= line[idx];				++idx;
			csvFileData.blackOut		= int.Parse( line[idx] );	++idx;
			csvFileData.combo			= int.Parse( line[idx] );	++idx;
			csvFileData.gameBgAtlasIdx  = int.Parse( line[idx] );	++idx;
			csvFileData.gameBgSpriteName= line[idx];				++idx;
			csvFileData.chapterBgCount  = int.Parse( line[idx] );	++idx;

            
			// Local CSV Table Add
			m_chapterInfo.Add( csvFileData.chapterNum, csvFileData );
		}
	}

	void LoadStageTutorialInfo()
	{
		m_stageTutorialInfo.Clear();
		
		string csvFileName = "StageTutorialInfo";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		// Several rows may share a stageNum. They stay in file order, and GetStageTutorialInfo
		// filters them per stage.
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVStageTutorialInfo csvFileData = new CSVStageTutorialInfo();
			var line = csvFile.Data[i];
			int idx = 0;
			
			// Load
			csvFileData.stageNum = int.Parse( line[idx] );	++idx;
			csvFileData.gameTurn = int.Parse( line[idx] );	++idx;
			csvFileData.length   = float.Parse( line[idx], CultureInfo.InvariantCulture );++idx;
			csvFileData.angle    = float.Parse( line[idx], CultureInfo.InvariantCulture );++idx;
			
			// Local CSV Table Add
			m_stageTutorialInfo.Add( csvFileData );
		}
	}

	void LoadGamePointMultiTable()
	{
		m_gamePointMultiTable.Clear();
		
		string csvFileName = "GamePointMultiTable";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		// Rows are kept in file order with no key or sorting.
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVGamePointMultiTable csvFileData = new CSVGamePointMultiTable();
			var line = csvFile.Data[i];
			int idx = 0;
			
			// Load
			csvFileData.boxDestroyMin = int.Parse( line[idx] );		++idx;
			csvFileData.multiplePercent = int.Parse( line[idx] );	++idx;

			// Local CSV Table Add
			m_gamePointMultiTable.Add( csvFileData );
		}
	}

	void LoadEffectInfo()
	{
		m_effectInfo.Clear();
		
		string csvFileName = "EffectInfo";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVEffectInfo csvFileData = new CSVEffectInfo();
			var line = csvFile.Data[i];
			int idx = 0;
			
			// Load
			csvFileData.key								= int.Parse( line[idx] );	++idx;
			csvFileData.name							= line[idx];				++idx;
			string effectStr							= line[idx];				++idx;
			// An empty prefab column stores the row with a null prefab. A column naming a missing
			// prefab skips the row entirely, so its key is absent from m_effectInfo.
			if( effectStr.Length > 0 )
			{
				string path = "Prefabs/" + effectStr;
				GameObject effect = Resources.Load( path, typeof(GameObject) ) as GameObject;
				if( effect == null )
				{
					Debug.LogError( "[CSV] LoadEffectInfo, invaild prefab : " + path );
					continue;
				}
				else
				{
					csvFileData.prefab = effect;
				}
			}
			else
			{
				csvFileData.prefab = null;
			}

			// Local CSV Table Add
			if( m_effectInfo.ContainsKey( csvFileData.key ) )
			{
				// On duplicate keys the first row wins. Later rows are logged and dropped.
				Debug.LogError( "[CSV] LoadEffectInfo, duplicate block name(" + csvFileData.key + ", " + csvFileData.name + ")" );
			}
			else
			{
				m_effectInfo.Add( csvFileData.key, csvFileData );
			}
		}
	}

	void LoadAchievenmentInfo()
	{
		m_achiInfo.Clear();
		
		string csvFileName = "AchievementInfo";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		// Stored as a plain list in file order, with no duplicate-key check.
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVAchievementInfo csvFileData = new CSVAchievementInfo();
			var line = csvFile.Data[i];
			int idx = 0;
			
			// Load
			csvFileData.key								= int.Parse( line[idx] );	++idx;
			csvFileData.name							= line[idx];				++idx;
			csvFileData.achiType						= int.Parse( line[idx] );	++idx;
			csvFileData.param							= int.Parse( line[idx] );	++idx;
			csvFileData.googleKey						= line[idx];				++idx;
			csvFileData.iosKey							= line[idx];				++idx;
			
			// Local CSV Table Add
			m_achiInfo.Add( csvFileData );
		}
	}

	void LoadInGameContinueInfo()
	{
		m_inGameContinueInfo.Clear();
		
		string csvFileName = "InGameContinueInfo";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		// Stored as a plain list in file order, with no duplicate-key check.
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVInGameContinueInfo csvFileData = new CSVInGameContinueInfo();
			var line = csvFile.Data[i];
			int idx = 0;
			
			// Load
			csvFileData.key								= int.Parse( line[idx] );	++idx;
			csvFileData.name							= line[idx];				++idx;
			csvFileData.priceCash						= int.Parse( line[idx] );	++idx;
			csvFileData.priceCashOrigin					= int.Parse( line[idx] );	++idx;
			
			// Local CSV Table Add
			m_inGameContinueInfo.Add( csvFileData );
		}
	}

	void LoadBlockInfo()
	{
		m_blockInfo.Clear();
		m_blockGroup.Clear();

		string csvFileName = "BlockInfo";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVBlockInfo csvFileData = new CSVBlockInfo();
			var line = csvFile.Data[i];
			int idx = 0;
			
			// Load
			csvFileData.key					= int.Parse( line[idx] );	++idx;
			csvFileData.name				= line[idx];				++idx;
			csvFileData.blockType			= int.Parse( line[idx] );	++idx;
			csvFileData.blockIndex			= int.Parse( line[idx] );	++idx;
			// Prefab names are resolved under the Prefabs resource folder. A missing prefab skips
			// the row, so it enters neither m_blockInfo nor m_blockGroup.
			string prefab					= line[idx];				++idx;
			if( prefab.Length > 0 )
			{
				string path = "Prefabs/" + prefab;
				GameObject obj = Resources.Load( path, typeof(GameObject) ) as GameObject;
				if( obj == null )
				{
					Debug.LogError( "[CSV] LoadBlockInfo, invaild prefab : " + path );
					continue;
				}
				else
				{
					csvFileData.prefab = obj;
				}
			}
			else
			{
				csvFileData.prefab = null;
			}
			// The parameter columns follow the prefab column, and there are exactly
			// CSVBlockInfo.Param.Count of them.
			for( int j=0; j<(int)CSVBlockInfo.Param.Count; ++j )
			{
				csvFileData.param[j].Data	= int.Parse( line[idx] );	++idx;
			}

			// Local CSV Table Add
			if( m_blockInfo.ContainsKey( csvFileData.key ) )
			{
				Debug.LogError( "[CSV] LoadBlockInfo, duplicate block name(" + csvFileData.key + ", " + csvFileData.name + ")" );
			}
			else
			{
				m_blockInfo.Add( csvFileData.key, csvFileData );

				// build group
				List<CSVBlockInfo> list = null;
				// Grouping happens only for rows accepted into m_blockInfo, so duplicate keys
				// never appear twice in a group.
				if( m_blockGroup.TryGetValue( (Const.BlockType)csvFileData.blockType, out list ) )
				{
					list.Add( csvFileData );
				}
				else
				{
					list = new List<CSVBlockInfo>();
					list.Add( csvFileData );
					m_blockGroup.Add( (Const.BlockType)csvFileData.blockType, list );
				}
			}
		}
	}

	void LoadSoundInfo()
	{
		m_soundInfo.Clear();
		
		string csvFileName = "SoundInfo";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVSoundInfo csvFileData = new CSVSoundInfo();
			var line = csvFile.Data[i];
			int idx = 0;
			
			// Load
			csvFileData.key				= int.Parse( line[idx] );		++idx;
			csvFileData.name			= line[idx];					++idx;
			csvFileData.volumn			= float.Parse( line[idx], CultureInfo.InvariantCulture );		++idx;
			// loop is true only for the value 1. Any other number means false.
			csvFileData.loop			= (int.Parse( line[idx] )==1)?true:false; ++idx;
			csvFileData.maxCount		= int.Parse( line[idx] );		++idx;
			string resPath				= line[idx];					++idx;
			// resPath is used as given, with no folder prefix. Unlike prefabs, a missing clip
			// still stores the row, with a null clip.
			csvFileData.clip = Resources.Load( resPath, typeof(AudioClip) ) as AudioClip;
			if( csvFileData.clip == null )
			{
				Debug.LogError( "[CSV] Invalid AudioClip : " + resPath );
			}

			// Local CSV Table Add
			if( m_soundInfo.ContainsKey( csvFileData.key ) )
			{
				// On duplicate keys the first row wins. Later rows are logged and dropped.
				Debug.LogError( "[CSV] LoadskillInfo, duplicate block name(" + csvFileData.key + ", " + csvFileData.name + ")" );
			}
			else
			{
				m_soundInfo.Add( csvFileData.key, csvFileData );
			}
		}
	}

	void LoadSkillInfo()
	{
		// skillInfo
		m_skillInfo.Clear();
		
		string csvFileName = "SkillInfo";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		// Tracks the highest level seen per skillType. For example, rows of type 3 at levels 1, 2
		// and 3 leave helper[3] = 3.
		Dictionary<int, int> levelMaxHelper = new Dictionary<int, int>();
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVSkillInfo csvFileData = new CSVSkillInfo();
			var line = csvFile.Data[i];
			int idx = 0;
			
			// Load
			csvFileData.key					= int.Parse( line[idx] );	++idx;
			csvFileData.name				= line[idx];				++idx;
			csvFileData.skillType			= int.Parse( line[idx] );	++idx;
			csvFileData.openStageNum		= int.Parse( line[idx] );	++idx;
			csvFileData.shopOrder			= int.Parse( line[idx] );	++idx;
			csvFileData.challengeColor		= int.Parse( line[idx] );	++idx;
			csvFileData.challengeStep		= int.Parse( line[idx] );	++idx;
			csvFileData.level				= int.Parse( line[idx] );	++idx;
			csvFileData.price				= int.Parse( line[idx] );	++idx;
			csvFileData.nameKey				= int.Parse( line[idx] );	++idx;
			csvFileData.statKey				= int.Parse( line[idx] );	++idx;
			csvFileData.spriteName			= line[idx];				++idx;
			for( int j=0; j<(int)CSVSkillInfo.Param.Count; ++j )
			{
				csvFileData.param[j].Data	= int.Parse( line[idx] );	++idx;
			}

			// Local CSV Table Add
			if( m_skillInfo.ContainsKey( csvFileData.key ) )
			{
				Debug.LogError( "[CSV] LoadskillInfo, duplicate block name(" + csvFileData.key + ", " + csvFileData.name + ")" );
			}
			else
			{
				m_skillInfo.Add( csvFileData.key, csvFileData );

				// helper진행
				int findLevel = 0;
				// Only skills accepted into m_skillInfo update the helper, so rows dropped as
				// duplicates do not raise the cap.
				if( levelMaxHelper.TryGetValue( csvFileData.skillType, out findLevel ) )
				{
					if( csvFileData.level > findLevel )
					{
						levelMaxHelper[csvFileData.skillType] = csvFileData.level;
					}
				}
				else 
				{
					levelMaxHelper.Add( csvFileData.skillType, csvFileData.level );
				}
			}
		}


		// levelMax 체크
		foreach( KeyValuePair<int, CSVSkillInfo> pair in m_skillInfo )
		{
			// This second pass runs after all rows are read, so every skill of a type gets the
			// same final maximum. Every stored skill's type is present in the helper.
			CSVSkillInfo skillInfo = pair.Value;
			int maxLevel = 0;
			if( levelMaxHelper.TryGetValue( skillInfo.skillType, out maxLevel ) )
			{
				skillInfo.levelMax = maxLevel;
			}
		}
	}

	void LoadCharInfo()
	{
		// charInfo
		m_charInfo.Clear();
		m_charInfoCharOnly.Clear();
		
		string csvFileName = "CharInfo";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVCharInfo csvFileData = new CSVCharInfo();
			var line = csvFile.Data[i];
			int idx = 0;

			// Load
			csvFileData.key						= int.Parse( line[idx] );	++idx;
			csvFileData.name					= line[idx];				++idx;
			csvFileData.type					= int.Parse( line[idx] );	++idx;
			csvFileData.shopOrder				= int.Parse( line[idx] );	++idx;
			csvFileData.iconPosX				= float.Parse( line[idx], CultureInfo.InvariantCulture );	++idx;
			csvFileData.iconPosY				= float.Parse( line[idx], CultureInfo.InvariantCulture );	++idx;
			csvFileData.pageCharScale			= float.Parse( line[idx], CultureInfo.InvariantCulture );	++idx;
			csvFileData.nameKey					= int.Parse( line[idx] );	++idx;
			csvFileData.grade					= int.Parse( line[idx] );	++idx;
			csvFileData.purchaseItemCategory	= int.Parse( line[idx] );	++idx;
			csvFileData.purchasePrice			= int.Parse( line[idx] );	++idx;
			csvFileData.speed					= float.Parse( line[idx], CultureInfo.InvariantCulture );	++idx;
			csvFileData.size					= int.Parse( line[idx] );	++idx;
			csvFileData.rotation				= int.Parse( line[idx] );	++idx;
			csvFileData.addCount				= int.Parse( line[idx] );	++idx;
			csvFileData.addPointPercent			= int.Parse( line[idx] );	++idx;
			csvFileData.specialSkill			= int.Parse( line[idx] );	++idx;
			csvFileData.charAtlasIdx			= int.Parse( line[idx] );	++idx;
			csvFileData.charSpriteName			= line[idx];				++idx;
			csvFileData.ballSpriteName			= line[idx];				++idx;
			csvFileData.profileSpriteName		= line[idx];				++idx;
			csvFileData.prefabCharAni			= line[idx];				++idx;

			// Local CSV Table Add
			m_charInfo.Add( csvFileData.key, csvFileData );
			// Only TYPE_CHAR rows enter the char-only view. The Add above throws on a duplicate
			// key.
			if( csvFileData.type == CSVCharInfo.TYPE_CHAR )
			{
				m_charInfoCharOnly.Add( csvFileData.key, csvFileData );
			}
		}
	}

	void LoadInAppPurchaseInfo()
	{
		// inAppPurchaseInfo
		m_inAppPurchaseInfo.Clear();
		
		string csvFileName = "InAppPurchaseInfo";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		Dictionary<int, int> levelMaxHelper = new Dictionary<int, int>();
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVInAppPurchaseInfo csvFileData = new CSVInAppPurchaseInfo();
			var line = csvFile.Data[i];
			int idx = 0;
			
			// Load
			csvFileData.key					= int.Parse( line[idx] );			++idx;
			csvFileData.name				= line[idx];						++idx;
			csvFileData.itemCategory		= int.Parse( line[idx] );			++idx;
			csvFileData.itemIdx				= int.Parse( line[idx] );			++idx;
			csvFileData.shopOrder			= int.Parse( line[idx] );			++idx;
			csvFileData.count				= int.Parse( line[idx] );			++idx;
			csvFileData.originCount			= int.Parse( line[idx] );			++idx;
			csvFileData.salePlusPercent		= int.Parse( line[idx] );			++idx;
			// showShop is true only for the value 1.
			csvFileData.showShop			= int.Parse( line[idx] ) == 1 ? true : false;	++idx;
			csvFileData.priceWon			= int.Parse( line[idx] );			++idx;
			csvFileData.originPriceWon		= int.Parse( line[idx] );			++idx;
			csvFileData.salePriceWonPercent	= int.Parse( line[idx] );			++idx;
			csvFileData.priceDollar			= float.Parse( line[idx], CultureInfo.InvariantCulture );			++idx;
			csvFileData.originPriceDollar	= float.Parse( line[idx], CultureInfo.InvariantCulture );			++idx;
			csvFileData.salePriceDollarPercent= int.Parse( line[idx] );			++idx;
			csvFileData.spriteName			= line[idx];						++idx;
			csvFileData.nameKey				= int.Parse( line[idx] );			++idx;
			csvFileData.googleKey			= line[idx];						++idx;
			csvFileData.iOSKey				= line[idx];						++idx;

			// Local CSV Table Add
			if( m_inAppPurchaseInfo.ContainsKey( csvFileData.key ) )
			{
				Debug.LogError( "[CSV] LoadInAppPurcahseInfo, duplicate block name(" + csvFileData.key + ", " + csvFileData.name + ")" );
			}
			else
			{
				m_inAppPurchaseInfo.Add( csvFileData.key, csvFileData );
			}
		}
	}

	void LoadCountItemInfo()
	{
		// m_countItemInfo
		m_countItemInfo.Clear();
		
		string csvFileName = "CountItemInfo";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		Dictionary<int, int> levelMaxHelper = new Dictionary<int, int>();
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVCountItemInfo csvFileData = new CSVCountItemInfo();
			var line = csvFile.Data[i];
			int idx = 0;
			
			// Load
			csvFileData.key					= int.Parse( line[idx] );			++idx;
			csvFileData.name				= line[idx];						++idx;
			csvFileData.type				= int.Parse( line[idx] );			++idx;
			csvFileData.shopOrder			= int.Parse( line[idx] );			++idx;
			csvFileData.count				= int.Parse( line[idx] );			++idx;
			// showShop is true only for the value 1. Rows are stored in file order without a key
			// check.
			csvFileData.showShop			= int.Parse( line[idx] ) == 1 ? true : false;	++idx;
			csvFileData.priceCash			= int.Parse( line[idx] );			++idx;
			csvFileData.originPriceCash		= int.Parse( line[idx] );			++idx;
			csvFileData.salePriceCashPercent= int.Parse( line[idx] );			++idx;
			
			// Local CSV Table Add
			m_countItemInfo.Add( csvFileData );
		}
	}

	void LoadPackageInfo()
	{
		// packageInfo
		m_packageInfo.Clear();
		
		string csvFileName = "PackageInfo";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		Dictionary<int, int> levelMaxHelper = new Dictionary<int, int>();
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVPackageInfo csvFileData = new CSVPackageInfo();
			var line = csvFile.Data[i];
			int idx = 0;
			
			// Load
			csvFileData.key					= int.Parse( line[idx] );			++idx;
			csvFileData.name				= line[idx];						++idx;
			csvFileData.inAppPurchaseKey	= int.Parse( line[idx] );			++idx;
			csvFileData.itemCategory		= int.Parse( line[idx] );			++idx;
			csvFileData.itemIdx				= int.Parse( line[idx] );			++idx;
			csvFileData.count				= int.Parse( line[idx] );			++idx;

			List<CSVPackageInfo> list = null;
			// Rows sharing an inAppPurchaseKey are appended to one list in file order. The row key
			// itself is not checked for uniqueness.
			if( m_packageInfo.TryGetValue( csvFileData.inAppPurchaseKey, out list ) )
			{
				list.Add( csvFileData );
			}
			else
			{
				list = new List<CSVPackageInfo>();
				list.Add( csvFileData );
				m_packageInfo.Add( csvFileData.inAppPurchaseKey, list );
			}
		}
	}


	void LoadGachaProb()
	{
		// Creates each per-type dictionary on first use and resets its sum, so a reload does not
		// double-count probabilities.
		for( int i=0; i<(int)CSVGachaProb.GachaType.Count; ++i )
		{
			if( m_gachaProb[i] == null )
			{
				m_gachaProb[i] = new Dictionary<int, CSVGachaProb>();
			}
			m_gachaProb[i].Clear();
			m_gachaProbSum[i] = 0;
		}

		string csvFileName = "GachaProb";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVGachaProb csvFileData = new CSVGachaProb();
			var line = csvFile.Data[i];
			int idx = 0;
			
			// Load
			csvFileData.key				= int.Parse( line[idx] );		++idx;
			// gachaType indexes the per-type arrays directly, so it must lie between 0 and
			// GachaType.Count - 1, or indexing throws.
			csvFileData.gachaType		= int.Parse( line[idx] );		++idx;
			csvFileData.itemCategory	= int.Parse( line[idx] );		++idx;
			csvFileData.itemKey			= int.Parse( line[idx] );		++idx;
			csvFileData.count			= int.Parse( line[idx] );		++idx;
			csvFileData.prob			= int.Parse( line[idx] );		++idx;

			// Local CSV Table Add
			if( m_gachaProb[csvFileData.gachaType].ContainsKey( csvFileData.key ) )
			{
				Debug.LogError( "[CSV] LoadGachaProb, duplicate GachaProb (" + csvFileData.key + ", " + csvFileData.gachaType + ")" );
			}
			else
			{
				m_gachaProb[csvFileData.gachaType].Add( csvFileData.key, csvFileData );
				// The sum grows only for accepted rows, so it always equals the total prob of the
				// stored entries of that type.
				m_gachaProbSum[csvFileData.gachaType] += csvFileData.prob;
			}
		}
	}

	void LoadStageTable()
	{
		m_stageTable.Clear();
		m_stageTableGroup.Clear();

		string csvFileName = "StageTable";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		m_stageNumMax = 0;
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVStageTable csvFileData = new CSVStageTable();
			var line = csvFile.Data[i];
			int idx = 0;

			// Load
			csvFileData.stageNum			= int.Parse( line[idx] ); ++idx;
			csvFileData.type                = int.Parse( line[idx] ); ++idx;
			csvFileData.chapterNum			= int.Parse( line[idx] ); ++idx;
			// All gamePointPercent columns come first, one per star. The coin columns for each
			// star follow in a second run.
			for( int j=0; j<(int)CSVStageTable.Star.Count; ++j )
			{
				csvFileData.star[j].gamePointPercent = int.Parse( line[idx] ); ++idx;
			}
			for( int j=0; j<(int)CSVStageTable.Star.Count; ++j )
			{
				csvFileData.star[j].coin		= int.Parse( line[idx] ); ++idx;
			}
			csvFileData.guideBallCollisionCount= int.Parse( line[idx] ); ++idx;
			csvFileData.fixedTable	      = int.Parse( line[idx] ); ++idx;
			csvFileData.rowCnt            = int.Parse( line[idx] ); ++idx;
			csvFileData.ballCnt			    = int.Parse( line[idx] ); ++idx;
			csvFileData.durationNum         = int.Parse( line[idx] ); ++idx;
			csvFileData.box                 = int.Parse( line[idx] ); ++idx;
			csvFileData.blank               = int.Parse( line[idx] ); ++idx;
			csvFileData.triangle            = int.Parse( line[idx] ); ++idx;
			csvFileData.item                = int.Parse( line[idx] ); ++idx;
			csvFileData.coin                = int.Parse( line[idx] ); ++idx;
			csvFileData.doubleBox			= int.Parse( line[idx] ); ++idx;
			csvFileData.doublepointfiveBox	= int.Parse( line[idx] ); ++idx;
            csvFileData.firstRowCnt			= int.Parse( line[idx] ); ++idx;
            csvFileData.turnRowCnt			= int.Parse( line[idx] ); ++idx;
            csvFileData.durationOpt			= int.Parse( line[idx] ); ++idx;
            // Each special block takes three consecutive columns: key, duration and count.
            for( int j=0; j<(int)CSVStageTable.BLOCK_SPECIAL_MAX; ++j )
            {
            csvFileData.block_special[j].blockKey		    = int.Parse( line[idx] ); ++idx;
            csvFileData.block_special[j].blockDuration		= int.Parse( line[idx] ); ++idx;
            csvFileData.block_special[j].blockCount		    = int.Parse( line[idx] ); ++idx;
            }

			// calc
			int rowCnt = csvFileData.rowCnt;
			int firstRowCnt = csvFileData.firstRowCnt;
			int turnRowCnt = csvFileData.turnRowCnt;
			// This uses an integer ceiling: (n + d - 1) / d rounds n / d up. For rowCnt 20,
			// firstRowCnt 5 and turnRowCnt 3, min = 1 + 17 / 3 = 6 and max = 24 / 3 = 8. A
			// turnRowCnt of 0 throws DivideByZeroException.
			csvFileData.gameTurnMin = 1 + (rowCnt - firstRowCnt + (turnRowCnt-1)) / turnRowCnt;
			csvFileData.gameTurnMax =     (7 + rowCnt - firstRowCnt + (turnRowCnt-1)) / turnRowCnt;

			// Only the box, triangle, doubleBox and doublepointfiveBox counts add to the total.
			// The blank, item and coin counts do not.
			csvFileData.blockCount = 0;
			csvFileData.blockCount += csvFileData.box;
			csvFileData.blockCount += csvFileData.triangle;
			csvFileData.blockCount += csvFileData.doubleBox;
			csvFileData.blockCount += csvFileData.doublepointfiveBox;

			for( int j=0; j<(int)CSVStageTable.BLOCK_SPECIAL_MAX; ++j )
			{
				// A blockKey of 0 marks an unused special slot.
				if( csvFileData.block_special[j].blockKey == 0 )
				{
					continue;
				}
				CSVBlockInfo csvBlockInfo = null;
				if( m_blockInfo.TryGetValue( csvFileData.block_special[j].blockKey, out csvBlockInfo ) == false )
				{
					Debug.LogError( string.Format("[StageTable] Invalid BlockSpecial[{0}].blockKey:{1} in CSVBlockInfo", j, csvFileData.block_special[j].blockKey) );
					continue;
				}

				// A special block adds its count only when Const reports it as counted toward
				// boxes. Unknown keys are logged and skipped.
				if( Const.Inst.IsEnableBoxCount( csvBlockInfo ) == false )
				{
					continue;
				}

				csvFileData.blockCount += csvFileData.block_special[j].blockCount;
			}

			// Local CSV Table Add
			m_stageTable.Add( csvFileData.stageNum, csvFileData );

			// Every stage enters m_stageTable, where a duplicate stageNum throws. Only normal-type
			// stages are grouped by chapter and considered for m_stageNumMax.
			if( csvFileData.type == (int)Const.StageType.STAGE_TYPE_NORMAL )
			{
				List<CSVStageTable> list = null;
				if( m_stageTableGroup.TryGetValue( csvFileData.chapterNum, out list ) == false )
				{
					list = new List<CSVStageTable>();
					m_stageTableGroup.Add( csvFileData.chapterNum, list );
				}
				list.Add( csvFileData );

				if( m_stageNumMax < csvFileData.stageNum )
				{
					m_stageNumMax = csvFileData.stageNum;
				}
			}
		}
	}

	void LoadStageChallengeTable()
	{
		// Clears through the property, which returns the same list m_stageChallengeTable that is
		// filled below.
		stageChallengeTable.Clear();

		string csvFileName = "StageChallengeTable";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			CSVStageChallengeTable csvFileData = new CSVStageChallengeTable();
			var line = csvFile.Data[i];
			int idx = 0;

			// Load
			csvFileData.stageNum			= int.Parse( line[idx] );	++idx;
			csvFileData.rowCnt              = int.Parse( line[idx] );	++idx;
            csvFileData.box                 = int.Parse( line[idx] );	++idx;
            csvFileData.blank               = int.Parse( line[idx] );	++idx;
            csvFileData.triangle            = int.Parse( line[idx] );	++idx;
            csvFileData.item                = int.Parse( line[idx] );	++idx;
            csvFileData.coin                = int.Parse( line[idx] );	++idx;
			csvFileData.doubleBox			= int.Parse( line[idx] );	++idx;
			csvFileData.doublepointfiveBox	= int.Parse( line[idx] );	++idx;
			// Each special block here takes two columns, key and count, with no duration column as
			// in StageTable.
			for( int j=0; j<(int)CSVStageChallengeTable.BLOCK_SPECIAL_MAX; ++j )
			{
				csvFileData.block_special[j].blockKey		    = int.Parse( line[idx] ); ++idx;
				csvFileData.block_special[j].blockCount		    = int.Parse( line[idx] ); ++idx;
			}

			// Local CSV Table Add
			m_stageChallengeTable.Add( csvFileData );
		}
	}

	void LoadStageFixedTable()
	{
		m_stageFixedTable.Clear();

		string csvFileName = "StageFixedTable";
		CSVFile csvFile = LoadCSVFile( csvFileName );
		for( int i=0, iEnd=csvFile.Data.Count; i<iEnd; i++ )
		{
			var line = csvFile.Data[i];
			int idx = 0;

			// Load
			int stageNum	= int.Parse( line[idx] ); ++idx;
			int rowIdx		= int.Parse( line[idx] ); ++idx;
			int type		= int.Parse( line[idx] ); ++idx;
			// Both arrays are allocated, but only the one matching type is filled. The other stays
			// zero and is not written into the rows.
			int[] boxDuration = new int[(int)CSVStageTable.BASIC_BLOCK_CNT];
			int[] blockKeys = new int[(int)CSVStageTable.BASIC_BLOCK_CNT];
			// Each CSV row carries one kind of data for one stage row: either block keys or box
			// durations. Two CSV rows with the same stageNum and rowIdx, one of each type, fill
			// the same StageRow cells.
			switch( type )
			{
			case (int)Const.StageFixedTableType.BLOCK_KEY:
				for( int j=0; j<(int)CSVStageTable.BASIC_BLOCK_CNT; ++j )
				{
					blockKeys[j] = int.Parse( line[idx] );	++idx;
				}
				break;
				
			case (int)Const.StageFixedTableType.BOX_DURATION:
				for( int j=0; j<(int)CSVStageTable.BASIC_BLOCK_CNT; ++j )
				{
					boxDuration[j] = int.Parse( line[idx] );	++idx;
				}
				break;

			default:
				Debug.LogError( "[StageFixedTable] Invalid Type : " + type );
				break;
			}

			// Local CSV Table Add
			CSVStageFixedTable stageFixed = null;
			// The first row seen for a stage creates its entry, and later rows for that stage
			// reuse it.
			if( m_stageFixedTable.TryGetValue( stageNum, out stageFixed ) == false )
			{
				stageFixed = new CSVStageFixedTable();
				stageFixed.stageNum = stageNum;
				m_stageFixedTable.Add( stageNum, stageFixed );
			}

			CSVStageFixedTable.StageRow[] rows = null;
			// Each rowIdx gets an array of BASIC_BLOCK_CNT cells, created on first sight, so the
			// second CSV row for that rowIdx writes into the same cells.
			if( stageFixed.rows.TryGetValue( rowIdx, out rows ) == false )
			{
				rows = new CSVStageFixedTable.StageRow[CSVStageTable.BASIC_BLOCK_CNT];
				for( int j=0; j<rows.Length; ++j )
				{
					rows[j] = new CSVStageFixedTable.StageRow();
				}
				stageFixed.rows.Add( rowIdx, rows );
			}
			switch( type )
			{
			case (int)Const.StageFixedTableType.BLOCK_KEY:
				for( int j=0; j<(int)CSVStageTable.BASIC_BLOCK_CNT; ++j )
				{
					rows[j].blockKey = blockKeys[j];
					CSVBlockInfo blockInfo = null;
					// Keys found in m_blockInfo that pass IsEnableBoxCount raise the stage's
					// blockCount by one per cell. This relies on LoadBlockInfo having run first.
					if( Inst.blockInfo.TryGetValue( rows[j].blockKey, out blockInfo ) )
					{
						if( Const.Inst.IsEnableBoxCount(blockInfo) )
						{
							stageFixed.blockCount++;
						}
					}
				}
				break;
				
			case (int)Const.StageFixedTableType.BOX_DURATION:
				for( int j=0; j<(int)CSVStageTable.BASIC_BLOCK_CNT; ++j )
				{
					rows[j].boxDuration = boxDuration[j];
				}
				break;
				
			default:
				Debug.LogError( "[StageFixedTable] Invalid Type : " + type );
				break;
			}
		}
	}

	public CSVBlockInfo GetBlockInfoRandom( Const.BlockType blockType )
	{
		List<CSVBlockInfo> list = null;
		if( m_blockGroup.TryGetValue( blockType, out list ) )
		{
			// Random.Range with int arguments excludes the upper bound, so this gives a uniform
			// pick from 0 to Count - 1.
			int randomIndex = UnityEngine.Random.Range(0, list.Count);
			return list[randomIndex];
		}

		Debug.LogError( "[CSV] GetBlockInfoRandom, invalid BlockType : " + blockType );
		return null;
	}

	public float GetSystemValue( CSVSystemValue.Key key )
	{
		CSVSystemValue csvSystemValue = null;
		// A missing key logs at normal level rather than as an error and yields 0.
		if( m_systemValue.TryGetValue( (int)key, out csvSystemValue ) )
		{
			return csvSystemValue.value;
		}

		Debug.Log( "[CSVManager] GetSystemValue Invalid Key : " + key );
		return 0.0f;
	}

	void CheckCSV()
	{
		// Check CSVSkillInfo
		int prevSkillType = -1;
		int prevLevel = 0;
		foreach( KeyValuePair<int,CSVSkillInfo> pair in m_skillInfo )
		{
			CSVSkillInfo skillInfo = pair.Value;
			if( skillInfo.skillType != prevSkillType )
			{
				if( skillInfo.level != 1 )
				{
					Debug.LogError( "[CSVSkillInfo] skilltype need to LV.1 check CSVSkillInfo Key : " + skillInfo.key );
				}
			} 
			else
			{
				if( skillInfo.level != prevLevel + 1 )
				{
					Debug.LogError( "[CSVSkillInfo] skilltype order by level. check CSVSkillInfo Key : " + skillInfo.key );
				}
			}
			if( skillInfo.level > skillInfo.levelMax )
			{
				Debug.LogError( string.Format("[CSVSkillInfo] skilltype level={0}, levelMax={2} Error!!", skillInfo.level, skillInfo.levelMax) );
			}
			prevSkillType = skillInfo.skillType;
			prevLevel = skillInfo.level;
		}

		// Check CSVFixedStageTable
		foreach( KeyValuePair<int, CSVStageFixedTable> pair in m_stageFixedTable )
		{
			CSVStageFixedTable fixedStageTable = pair.Value;
			if( fixedStageTable == null )
			{
				Debug.LogError( "[StageFixedTable] Invalid CSV : " + pair.Key );
				continue;
			}
			if( fixedStageTable.rows == null )
			{
				Debug.LogError( "[StageFixedTable] Invalid CSV.m_rows : " + pair.Key );
				continue;
			}
			CSVStageTable stageTable = null;
			// A fixed table whose stageNum has no StageTable row is logged and skipped.
			m_stageTable.TryGetValue( fixedStageTable.stageNum, out stageTable );
			if( stageTable == null )
			{
				Debug.LogError( string.Format("[StageFixedTable] Invalid CSV.stageNum{0} in CSVStageTable", fixedStageTable.stageNum) );
				continue;
			}

			// Ends as one more than the index of the last row holding a box cell with a positive
			// duration. For example, valid boxes in rows 0 and 2 give 3.
			int fixedTableRowCnt = 0;	// check FixedTable.RowCnt
			int index = 0;
			foreach( KeyValuePair<int, CSVStageFixedTable.StageRow[]> pair2 in fixedStageTable.rows )
			{
				int index2 = pair2.Key;
				// Expects the fixed rows to be keyed 0, 1, 2 and so on in enumeration order. A gap
				// or a different order is logged, and checking continues.
				if( index != index2 )
				{
					Debug.LogError( "[StageFixedTable] Invalid CSV.rows[" + index + "] Index Error : " + index2 );
				}
				CSVStageFixedTable.StageRow[] row = pair2.Value;
				if( row == null )
				{
					Debug.LogError( "[StageFixedTable] Invalid CSV.rows[" + index + "] : " + pair.Key );
					continue;
				}
				for( int i=0; i<(int)CSVStageTable.BASIC_BLOCK_CNT; ++i )
				{
					CSVBlockInfo blockInfo = null;
					// Every cell's blockKey must exist in m_blockInfo. Otherwise that cell is
					// logged and skipped.
					if( m_blockInfo.TryGetValue( row[i].blockKey, out blockInfo ) == false )
					{
						Debug.LogError( "[StageFixedTable] LoadStageFixedTable Invalid Key, no BlockInfo, key = " + row[i].blockKey );
						continue;
					}
					
					// A box cell without a positive duration is logged and does not count toward
					// fixedTableRowCnt.
					if( Const.Inst.IsBlockBox( (Const.BlockType)blockInfo.blockType ) )
					{
						if( row[i].boxDuration <= 0 )
						{
							Debug.LogError( "[StageFixedTable] LoadStageFixedTable, BlockInfo is Box, but invalid Duration : key = " + row[i].blockKey );
							continue;
						}
						fixedTableRowCnt = index+1;
					}
				}
				index++;
			}

			// The row-count match is enforced only for stages whose fixedTable column is 1.
			if( stageTable.fixedTable == 1 )
			{
				if( stageTable.rowCnt != fixedTableRowCnt )
				{
					Debug.LogError( string.Format("[StageFixedTable] CSVStageTable row_cnt not match CSVFixedStageTable! Change CSVStageTable stageNum={0}, {1} -> {2}",
					                              stageTable.stageNum, stageTable.rowCnt, fixedTableRowCnt) );
				}
			}
		}

		// Check gachaProb
		foreach( KeyValuePair<int, CSVCharInfo> pair in Inst.charInfo )
		{
			CSVCharInfo charInfo = pair.Value;
			// Every TYPE_CHAR character must appear as an itemKey in gacha type 0.
			if( charInfo.type != CSVCharInfo.TYPE_CHAR )
			{
				continue;
			}

			if( m_gachaProb[0].Values.Any( gacha => gacha.itemKey == charInfo.key ) == false )
			{
				Debug.LogError( string.Format("[CharInfo] Cannot find GachaProb Data in CSVCharInfo key({0})", charInfo.key) );
				continue;
			}
		}
		// The reverse check: every type 0 gacha itemKey must be a key in m_charInfo, of any type.
		foreach( KeyValuePair<int, CSVGachaProb> pair in m_gachaProb[0] )
		{
			CSVGachaProb gacha = pair.Value;
			if( m_charInfo.ContainsKey( gacha.itemKey ) == false )
			{
				Debug.LogError( string.Format("[GachaProb] Cannot find CharInfo Data in CSVGachaProb ItemKey(key:{0}, itemkey:{1}", gacha.key, gacha.itemKey) );
				continue;
			}
		}
	}

	public List<CSVStageTutorialInfo> GetStageTutorialInfo( int stageNum )
	{
		// Builds a new list on each call. It is empty when the stage has no tutorial rows.
		List<CSVStageTutorialInfo> retval = new List<CSVStageTutorialInfo>();
		for( int i=0; i<m_stageTutorialInfo.Count; ++i )
		{
			if( m_stageTutorialInfo[i].stageNum == stageNum )
			{
				retval.Add( m_stageTutorialInfo[i] );
			}
		}

		return retval;
	}

	public GameObject GetEffectPrefab( Const.EffectType type )
	{
		CSVEffectInfo findInfo = null;
		// Returns null both for an unknown effect and for a row whose prefab column was empty.
		if( m_effectInfo.TryGetValue( (int)type, out findInfo ) )
		{
			return findInfo.prefab;
		}

		return null;
	}

	public CSVGachaProb GetRandomGacha( CSVGachaProb.GachaType type )
	{
		if( (int)type < 0 ||
		   (int)type >= (int)CSVGachaProb.GachaType.Count )
		{
			Debug.LogError( "[Gacha] Invalid GachaType : " + type );
			return null;
		}

		// Weighted draw: a number from 0 to sum - 1 is compared with running totals. With probs
		// 10, 30 and 60, a draw of 25 passes 10 and stops at 40, picking the second entry.
		int randomValue = UnityEngine.Random.Range( 0, m_gachaProbSum[(int)type] );
		int sum = 0;
		foreach( KeyValuePair<int, CSVGachaProb> pair in Inst.gachaProb[(int)type] )
		{
			CSVGachaProb gacha = pair.Value;
			sum += gacha.prob;
			if( randomValue < sum )
			{
				return gacha;
			}
		}

		// Reached only when no running total exceeds the draw, after logging.
		Debug.LogError( "[Gacha] Cannot RandomGacha, GachaType : " + type );
		return null;
	}

	public CSVGachaProb GetRandomGachaNoDuplication( CSVGachaProb.GachaType type )
	{
		if( (int)type < 0 ||
		   (int)type >= (int)CSVGachaProb.GachaType.Count )
		{
			Debug.LogError( "[Gacha] Invalid GachaType : " + type );
			return null;
		}

		List<CSVGachaProb> candidateList = new List<CSVGachaProb>();
		int candidateSum = 0;
		foreach( KeyValuePair<int, CSVGachaProb> pair in Inst.gachaProb[(int)type] )
		{
			CSVGachaProb gacha = pair.Value;
			// Character entries the player already holds in any status other than None are
			// excluded. Entries of other categories are always candidates.
			if( gacha.itemCategory == CSVGachaProb.ITEM_CATEGORY_CHAR )
			{
				int charKey = gacha.itemKey;

				if( UserData.Inst.inven.GetInvenCharStatus( charKey ) != Const.InvenCharStatus.None )
				{
					continue;
				}
			}
			candidateList.Add( gacha );
			// The sum covers only candidates, so the remaining weights are renormalized. If probs
			// 10, 30 and 60 remain after excluding the 30, the draw is over 0 to 69.
			candidateSum += gacha.prob;
		}

		// Returns null without logging when every entry was excluded.
		if( candidateList.Count == 0 )
		{
			return null;
		}

		int randomValue = UnityEngine.Random.Range( 0, candidateSum );
		int sum = 0;
		for( int i=0; i<candidateList.Count; ++i )
		{
			CSVGachaProb gacha = candidateList[i];
			sum += gacha.prob;
			if( randomValue < sum )
			{
				return gacha;
			}
		}
		
		Debug.LogError( "[Gacha] Cannot RandomGachaNoDuplication, GachaType : " + type );
		return null;
	}

	public CSVSkillInfo GetSkillInfo( int skillType, int level )
	{
		// A linear scan that returns the first match in enumeration order, or null when no skill
		// has that type and level.
		foreach( KeyValuePair<int, CSVSkillInfo> pair in m_skillInfo )
		{
			CSVSkillInfo skillInfo = pair.Value;
			if( skillInfo.skillType == skillType &&
			   skillInfo.level == level )
			{
				return skillInfo;
			}
		}

		return null;
	}
}
