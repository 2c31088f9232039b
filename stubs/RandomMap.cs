// Stand-in for the game engine's random-map scripting base. The real engine is not available here:
// this one places nothing and runs no game. Each call that is not a question appends one readable
// line to RandomMap.Record, so a host (the example or a test) can read what the script asked of the map.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public enum STATUS { Disabled, Done }

public class Class
{
	public readonly string Name;

	public Class( string strName )
	{
		Name = strName;
	}
}

public class ObjectDef
{
	private readonly string m_strName;

	public ObjectDef( string strName )
	{
		m_strName = strName;
	}

	public void AddItem( string strUnit, int nCount, float nClusterDistance )
	{
		RandomMap.Log( $"ObjectDef {m_strName}: AddItem {strUnit} x{nCount}, cluster distance {nClusterDistance}" );
	}

	public void SetMinDistance( float nDistance )
	{
		RandomMap.Log( $"ObjectDef {m_strName}: SetMinDistance {nDistance}" );
	}

	public void SetMaxDistance( float nDistance )
	{
		RandomMap.Log( $"ObjectDef {m_strName}: SetMaxDistance {nDistance}" );
	}

	public void PlaceAtLoc( int nPlayer, float nX, float nZ, int nTimes )
	{
		RandomMap.Log( $"ObjectDef {m_strName}: PlaceAtLoc player {nPlayer} at ({nX}, {nZ}) x{nTimes}" );
	}
}

public abstract class RandomMap
{
	// Host side: filled by the example or a test before Main().
	public static readonly Dictionary<string, string> Variables = new Dictionary<string, string>();
	public static readonly Dictionary<int, string> PlayerCivs = new Dictionary<int, string>();
	public static readonly HashSet<int> HumanPlayers = new HashSet<int>();
	public static readonly List<string> Record = new List<string>();

	public static readonly Dictionary<string, int> TechTreeId = new Dictionary<string, int>();

	private static readonly Random _random = new Random();
	private static readonly List<string> _armies = new List<string>();
	private static readonly List<string> _triggers = new List<string>();
	private static readonly Dictionary<int, float[]> _playerLocs = new Dictionary<int, float[]>();
	private static int _nCurrentTrigger = -1;
	private static bool _bSkipBeautify;

	static RandomMap()
	{
		string[] astrTechs = { "TechMarketTribute1", "TechMarketTribute2", "RomanTechAbacus", "TechTower2", "TechTower3",
			"TechGatherBerry1", "TechHunting1", "TechGatherWood1", "TechGatherWood2", "TechGatherGold1", "TechGatherGold2",
			"TechGatherStone1", "TechGatherStone2", "TechGatherStone3", "TechGatherFarm1", "TechGatherFarm2" };
		foreach ( string strTech in astrTechs )
			TechTreeId[strTech] = TechTreeId.Count;
		foreach ( string strCiv in new[] { "Greek", "Egyptian", "Celtic", "Persian", "Babylonian", "Norse" } )
			for ( int nAge = 1; nAge <= 4; nAge++ )
				TechTreeId[strCiv + "Age" + nAge] = TechTreeId.Count;
	}

	public static void Reset()
	{
		Variables.Clear();
		PlayerCivs.Clear();
		HumanPlayers.Clear();
		Record.Clear();
		_armies.Clear();
		_triggers.Clear();
		_playerLocs.Clear();
		_nCurrentTrigger = -1;
		_bSkipBeautify = false;
	}

	internal static void Log( FormattableString text )
	{
		Record.Add( text.ToString( CultureInfo.InvariantCulture ) );
	}

	// Conditions and effects go to the current trigger, or apply at map start while none is current.
	private static void LogToTrigger( FormattableString text )
	{
		string strTarget = _nCurrentTrigger < 0 ? "map start" : "trigger " + _triggers[_nCurrentTrigger];
		Record.Add( strTarget + ": " + text.ToString( CultureInfo.InvariantCulture ) );
	}

	public abstract void Main();

	public static string region => Variables.TryGetValue( "region", out string strRegion ) ? strRegion : "";

	public static int RandInt( int nMin, int nMax )
	{
		return _random.Next( nMin, nMax + 1 );
	}

	public static T VariableGet<T>( string strName, T defaultValue )
	{
		if ( !Variables.TryGetValue( strName, out string strValue ) )
			return defaultValue;
		return (T)Convert.ChangeType( strValue, typeof(T), CultureInfo.InvariantCulture );
	}

	public static string GetPlayerCiv( int nPlayer )
	{
		return PlayerCivs.TryGetValue( nPlayer, out string strCiv ) ? strCiv : "";
	}

	public static bool IsPlayerHuman( int nPlayer )
	{
		return HumanPlayers.Contains( nPlayer );
	}

	public static void Info( string strText )
	{
		Log( $"Info: {strText}" );
	}

	public static void SetStatusText( string strText, float nProgress )
	{
		Log( $"Status: \"{strText}\" ({nProgress})" );
	}

	public static void GetTerrain( string strName )
	{
		Log( $"GetTerrain {strName}" );
	}

	public static void InitializeFromScenario( string strName )
	{
		Log( $"InitializeFromScenario {strName}" );
	}

	public static void SetSkipBeautify( bool bSkip )
	{
		_bSkipBeautify = bSkip;
		Log( $"SetSkipBeautify {bSkip}" );
	}

	public static bool GetSkipBeautify()
	{
		return _bSkipBeautify;
	}

	public static void PlaceExternalObjects( Class objectClass, float nDistance )
	{
		Log( $"PlaceExternalObjects {objectClass.Name} distance {nDistance}" );
	}

	public static void PlacePlayer( int nPlayer, float nX, float nZ )
	{
		_playerLocs[nPlayer] = new[] { nX, nZ };
		Log( $"PlacePlayer {nPlayer} at ({nX}, {nZ})" );
	}

	public static float PlayerLocXFraction( int nPlayer )
	{
		return _playerLocs[nPlayer][0];
	}

	public static float PlayerLocZFraction( int nPlayer )
	{
		return _playerLocs[nPlayer][1];
	}

	// The quest system's common setup: here it only records the quest mode.
	public static void CommonMapSetup( bool bIsRepeat, bool bIsElite, bool bIsLegendary )
	{
		Log( $"CommonMapSetup repeat={bIsRepeat} elite={bIsElite} legendary={bIsLegendary}" );
	}

	public static int CreateArmy( int nPlayer, string strName )
	{
		_armies.Add( strName );
		Log( $"CreateArmy {_armies.Count - 1} {strName} for player {nPlayer}" );
		return _armies.Count - 1;
	}

	public static int CreateTrigger( string strName, bool bActive, bool bRunImmediately, bool bLoop, int nPriority, bool bUnknown1, bool bUnknown2 )
	{
		_triggers.Add( strName );
		_nCurrentTrigger = _triggers.Count - 1;
		Log( $"CreateTrigger {_nCurrentTrigger} {strName} active={bActive} runImmediately={bRunImmediately} loop={bLoop} priority={nPriority}" );
		return _nCurrentTrigger;
	}

	public static void SwitchToTrigger( int nTriggerId )
	{
		_nCurrentTrigger = nTriggerId;
		Log( $"SwitchToTrigger {_triggers[nTriggerId]}" );
	}

	public static void TriggerCondition_Timer( float nSeconds )
	{
		LogToTrigger( $"condition Timer {nSeconds} s" );
	}

	public static void TriggerCondition_ArmyDead( int nArmy )
	{
		LogToTrigger( $"condition ArmyDead {_armies[nArmy]}" );
	}

	public static void TriggerCondition_ArmyAtLocation( int nArmy, string strLocation )
	{
		LogToTrigger( $"condition ArmyAtLocation {_armies[nArmy]} at {strLocation}" );
	}

	public static void TriggerEffect_SetTechStatus( int nPlayer, int nTechId, int nStatus )
	{
		string strTech = TechTreeId.First( tech => tech.Value == nTechId ).Key;
		LogToTrigger( $"effect SetTechStatus player {nPlayer} {strTech} {(STATUS)nStatus}" );
	}

	public static void TriggerEffect_ForbidUnit( int nPlayer, string strUnitType, bool bForbid )
	{
		LogToTrigger( $"effect ForbidUnit player {nPlayer} {strUnitType} {bForbid}" );
	}

	public static void TriggerEffect_ActivateTrigger( int nTriggerId )
	{
		LogToTrigger( $"effect ActivateTrigger {_triggers[nTriggerId]}" );
	}

	public static void TriggerEffect_ArmyDeploy( int nArmy, int nPlayer, string strUnitType, int nCount, string strLocation )
	{
		LogToTrigger( $"effect ArmyDeploy {_armies[nArmy]} player {nPlayer} {strUnitType} x{nCount} at {strLocation}" );
	}

	public static void TriggerEffect_ArmyMove( int nArmy, List<string> Route, bool bAttack, bool bPatrol )
	{
		LogToTrigger( $"effect ArmyMove {_armies[nArmy]} via {string.Join( " -> ", Route )} attack={bAttack} patrol={bPatrol}" );
	}
}
