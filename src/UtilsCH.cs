/*
 * Holds per-civ unit tables and the helpers that turn a player's civ into unit and tech names for
 * trigger effects. A player's civ name is looked up in m_CivNameArray, and the index it gets
 * selects the prefix, the factory row and the unit row, so all four tables must list the civs in
 * the same order. Core_GetCivUnitBySubType maps a requested factory type through the civ's factory
 * row to a production type, then picks at random among units of that type whose first age lies in
 * the requested range, widening the range when nothing matches. The remaining helpers emit forbid,
 * enable and tech-status effects from the same civ index.
 */
using System;
using System.Collections.Generic;

public partial class RMScript
{
	/// <summary>
	/// The numeric value of each member indexes a row of m_MILITARY_FACTORIES, so each row has
	/// exactly ten entries in this order; a new member needs a new entry in every row.
	/// </summary>
	public enum FactorySubType { INF01, INF02, ARC01, CAV01, CAV02, SPC01, SPC02, SIE01, PALI, FORT }

	// 1 : Early (Ages 1 & 2), 2 : Mid (Age 3), 3 : Late (Age 4).
	public enum EnumGameOfUnit { Early = 1, Mid = 2, Late = 3 }

	public class RandomInfo
	{
		public int MinAge;
		public int MaxAge;
		public FactorySubType ThisFactory;
	}

	/// <summary>
	/// One row of the unit table; MinAge is the only age a unit carries, and the lookup matches it
	/// against the requested range, so a unit first available in age 1 is not a candidate for a
	/// range of 3 to 4.
	/// </summary>
	public class UnitTechInfo
	{
		public FactorySubType SubType;
		/// <summary>
		/// Core_GetCivUnitBySubType does not read this flag, so it offers advisors like any other
		/// unit.
		/// </summary>
		public bool IsAdvisor;
		public int MinAge;
		public string UnitType;

		public UnitTechInfo( FactorySubType subType, bool bIsAdvisor, int nMinAge, string strUnitType )
		{
			SubType = subType;
			IsAdvisor = bIsAdvisor;
			MinAge = nMinAge;
			UnitType = strUnitType;
		}
	}

	/// <summary>
	/// Wraps a single production type so that a factory row is an array of these, one per
	/// FactorySubType.
	/// </summary>
	public class FactoryTechInfo
	{
		public FactorySubType UnitProductionType;
	}

	/// <summary>
	/// Index order here must match m_CivPrefixArray, m_MILITARY_FACTORIES and m_MILITARY_UNITS; the
	/// names are also used as the start of tech keys such as "GreekAge3".
	/// </summary>
	private static readonly string[] m_CivNameArray = { "Greek", "Egyptian", "Celtic", "Persian", "Babylonian", "Norse" };
	private static readonly string[] m_CivPrefixArray = { "Gr_", "Eg_", "Ce_", "Pe_", "Ba_", "No_" };

	// Per civ, one entry per FactorySubType in enum order: the production type that civ uses for it.
	private static readonly FactoryTechInfo[][] m_MILITARY_FACTORIES =
	{
		UtilsCH_Factories( FactorySubType.INF01, FactorySubType.INF01, FactorySubType.ARC01, FactorySubType.CAV01, FactorySubType.CAV01,
			FactorySubType.INF01, FactorySubType.CAV01, FactorySubType.SIE01, FactorySubType.PALI, FactorySubType.INF01 ),
		UtilsCH_Factories( FactorySubType.INF01, FactorySubType.INF01, FactorySubType.ARC01, FactorySubType.CAV01, FactorySubType.CAV01,
			FactorySubType.INF01, FactorySubType.SPC02, FactorySubType.SIE01, FactorySubType.PALI, FactorySubType.FORT ),
		UtilsCH_Factories( FactorySubType.INF01, FactorySubType.INF01, FactorySubType.ARC01, FactorySubType.CAV01, FactorySubType.CAV01,
			FactorySubType.SPC01, FactorySubType.CAV01, FactorySubType.SIE01, FactorySubType.PALI, FactorySubType.INF01 ),
		UtilsCH_Factories( FactorySubType.INF01, FactorySubType.INF02, FactorySubType.ARC01, FactorySubType.CAV01, FactorySubType.CAV01,
			FactorySubType.INF01, FactorySubType.CAV01, FactorySubType.SIE01, FactorySubType.PALI, FactorySubType.INF01 ),
		UtilsCH_Factories( FactorySubType.INF01, FactorySubType.INF01, FactorySubType.ARC01, FactorySubType.CAV01, FactorySubType.CAV01,
			FactorySubType.INF01, FactorySubType.CAV01, FactorySubType.SIE01, FactorySubType.PALI, FactorySubType.INF01 ),
		UtilsCH_Factories( FactorySubType.INF01, FactorySubType.INF01, FactorySubType.ARC01, FactorySubType.CAV01, FactorySubType.CAV02,
			FactorySubType.INF01, FactorySubType.CAV01, FactorySubType.SIE01, FactorySubType.PALI, FactorySubType.INF01 ),
	};

	// Per civ, the military units by production type and first age; names are without the civ prefix.
	private static readonly UnitTechInfo[][] m_MILITARY_UNITS =
	{
		new[] {
			new UnitTechInfo( FactorySubType.INF01, false, 1, "Inf_Hoplite" ),
			new UnitTechInfo( FactorySubType.INF01, false, 3, "Inf_Phalangite" ),
			new UnitTechInfo( FactorySubType.ARC01, false, 1, "Arc_Toxotes" ),
			new UnitTechInfo( FactorySubType.ARC01, true,  2, "Arc_Advisor" ),
			new UnitTechInfo( FactorySubType.ARC01, false, 4, "Arc_Cretan" ),
			new UnitTechInfo( FactorySubType.CAV01, false, 1, "Cav_Prodromos" ),
			new UnitTechInfo( FactorySubType.CAV01, false, 3, "Cav_Companion" ),
			new UnitTechInfo( FactorySubType.SIE01, false, 3, "Sie_Lithobolos" ),
			new UnitTechInfo( FactorySubType.PALI,  false, 4, "Sie_Palintone" ) },
		new[] {
			new UnitTechInfo( FactorySubType.INF01, false, 1, "Inf_Spearman" ),
			new UnitTechInfo( FactorySubType.INF01, false, 3, "Inf_Khopesh" ),
			new UnitTechInfo( FactorySubType.INF01, true,  2, "Inf_Advisor" ),
			new UnitTechInfo( FactorySubType.ARC01, false, 1, "Arc_Bowman" ),
			new UnitTechInfo( FactorySubType.ARC01, false, 3, "Arc_Nubian" ),
			new UnitTechInfo( FactorySubType.CAV01, false, 1, "Cav_Scout" ),
			new UnitTechInfo( FactorySubType.CAV01, false, 3, "Cav_Chariot" ),
			new UnitTechInfo( FactorySubType.SPC02, false, 3, "Cav_CamelRider" ),
			new UnitTechInfo( FactorySubType.FORT,  false, 3, "Inf_Medjay" ),
			new UnitTechInfo( FactorySubType.FORT,  false, 4, "Cav_RoyalChariot" ),
			new UnitTechInfo( FactorySubType.SIE01, false, 3, "Sie_Ram" ),
			new UnitTechInfo( FactorySubType.PALI,  false, 4, "Sie_Palintone" ) },
		new[] {
			new UnitTechInfo( FactorySubType.INF01, false, 1, "Inf_Warrior" ),
			new UnitTechInfo( FactorySubType.INF01, false, 3, "Inf_Swordsman" ),
			new UnitTechInfo( FactorySubType.ARC01, false, 1, "Arc_Slinger" ),
			new UnitTechInfo( FactorySubType.ARC01, false, 3, "Arc_Skirmisher" ),
			new UnitTechInfo( FactorySubType.CAV01, false, 1, "Cav_Rider" ),
			new UnitTechInfo( FactorySubType.CAV01, true,  2, "Cav_Advisor" ),
			new UnitTechInfo( FactorySubType.CAV01, false, 4, "Cav_Noble" ),
			new UnitTechInfo( FactorySubType.SPC01, false, 2, "Inf_Gaesatae" ),
			new UnitTechInfo( FactorySubType.SIE01, false, 3, "Sie_Ram" ),
			new UnitTechInfo( FactorySubType.PALI,  false, 4, "Sie_Palintone" ) },
		new[] {
			new UnitTechInfo( FactorySubType.INF01, false, 1, "Inf_Takabara" ),
			new UnitTechInfo( FactorySubType.INF01, false, 3, "Inf_Sparabara" ),
			new UnitTechInfo( FactorySubType.INF02, false, 3, "Inf_Immortal" ),
			new UnitTechInfo( FactorySubType.ARC01, false, 1, "Arc_Archer" ),
			new UnitTechInfo( FactorySubType.ARC01, false, 3, "Arc_Saka" ),
			new UnitTechInfo( FactorySubType.CAV01, false, 1, "Cav_Scout" ),
			new UnitTechInfo( FactorySubType.CAV01, true,  2, "Cav_Advisor" ),
			new UnitTechInfo( FactorySubType.CAV01, false, 4, "Cav_Cataphract" ),
			new UnitTechInfo( FactorySubType.SIE01, false, 3, "Sie_Ram" ),
			new UnitTechInfo( FactorySubType.PALI,  false, 4, "Sie_Palintone" ) },
		new[] {
			new UnitTechInfo( FactorySubType.INF01, false, 1, "Inf_Spearman" ),
			new UnitTechInfo( FactorySubType.INF01, false, 4, "Inf_Guard" ),
			new UnitTechInfo( FactorySubType.ARC01, false, 1, "Arc_Bowman" ),
			new UnitTechInfo( FactorySubType.ARC01, true,  2, "Arc_Advisor" ),
			new UnitTechInfo( FactorySubType.ARC01, false, 3, "Arc_Composite" ),
			new UnitTechInfo( FactorySubType.CAV01, false, 1, "Cav_Chariot" ),
			new UnitTechInfo( FactorySubType.CAV01, false, 3, "Cav_HeavyChariot" ),
			new UnitTechInfo( FactorySubType.SIE01, false, 3, "Sie_Ram" ),
			new UnitTechInfo( FactorySubType.PALI,  false, 4, "Sie_Palintone" ) },
		new[] {
			new UnitTechInfo( FactorySubType.INF01, false, 1, "Inf_Raider" ),
			new UnitTechInfo( FactorySubType.INF01, true,  2, "Inf_Advisor" ),
			new UnitTechInfo( FactorySubType.INF01, false, 4, "Inf_Berserker" ),
			new UnitTechInfo( FactorySubType.ARC01, false, 1, "Arc_Bowman" ),
			new UnitTechInfo( FactorySubType.ARC01, false, 3, "Arc_Skirmisher" ),
			new UnitTechInfo( FactorySubType.CAV01, false, 1, "Cav_Scout" ),
			new UnitTechInfo( FactorySubType.CAV01, false, 3, "Cav_Rider" ),
			new UnitTechInfo( FactorySubType.CAV02, false, 2, "Cav_Huntsman" ),
			new UnitTechInfo( FactorySubType.SIE01, false, 3, "Sie_Ram" ),
			new UnitTechInfo( FactorySubType.PALI,  false, 4, "Sie_Palintone" ) },
	};

	/// <summary>
	/// Turns the ten types into a factory row in the same order; for the Greek row, CAV02 at index
	/// 4 maps to CAV01, so a CAV02 request draws from Greek cavalry.
	/// </summary>
	private static FactoryTechInfo[] UtilsCH_Factories( params FactorySubType[] ProductionTypes )
	{
		return Array.ConvertAll( ProductionTypes, productionType => new FactoryTechInfo(){ UnitProductionType = productionType } );
	}

	// The player's civ as an index into the civ arrays; an unknown civ falls back to the first civ.
	private int UtilsCH_GetCivIndex( int playerId )
	{
		// Matching is exact and case sensitive; the names are distinct, so the last match is the
		// only match. A civ absent from the array, for example "Roman", gives -1 and is then
		// treated as Greek.
		int nCivIndex = Array.LastIndexOf( m_CivNameArray, GetPlayerCiv( playerId ) );
		if ( nCivIndex < 0 )
		{
			Info("UtilsCH_GetCivIndex: Invalid CivArrayIndex... Forcing to Value 0");
			nCivIndex = 0;
		}
		return nCivIndex;
	}

	// As Core_GetCivUnitBySubTypeNoAdvisors, with advisor units among the candidates.
	private string Core_GetCivUnitBySubType( int playerId, FactorySubType subType, int nMinAge, int nMaxAge )
	{
		int nCivIndex = UtilsCH_GetCivIndex( playerId );
		FactorySubType FactoryUnitType = m_MILITARY_FACTORIES[nCivIndex][(int)subType].UnitProductionType;

		List<string> CandidateList = new List<string>();
		foreach ( UnitTechInfo unitInfo in m_MILITARY_UNITS[nCivIndex] )
		{
			// Both age bounds are inclusive and compare only the unit's first age.
			if ( unitInfo.SubType == FactoryUnitType && unitInfo.MinAge >= nMinAge && unitInfo.MinAge <= nMaxAge )
			{
				CandidateList.Add( m_CivPrefixArray[nCivIndex] + unitInfo.UnitType );
			}
		}

		// The upper bound Count - 1 treats RandInt's maximum as reachable, so each candidate index
		// from 0 to Count - 1 can be chosen.
		if ( CandidateList.Count > 0 )
			return CandidateList[RandInt( 0, CandidateList.Count - 1 )];
		// A single age with no match steps down one age at a time. For Greek ARC01 at age 3
		// nothing matches (Toxotes 1, Advisor 2, Cretan 4), so age 2 is tried and gives
		// Gr_Arc_Advisor.
		if ( nMinAge == nMaxAge && nMinAge > 1 )
			return Core_GetCivUnitBySubType( playerId, subType, nMinAge - 1, nMinAge - 1 );
		// A range with no match, or a single-age search that has stepped down to age 1 without a
		// match, retries the whole range 1 to 4. For Egyptian SPC02 at 1 to 2, only the camel
		// rider (age 3) exists, so this retry returns it.
		if ( nMinAge != 1 || nMaxAge != 4 )
			return Core_GetCivUnitBySubType( playerId, subType, 1, 4 );
		// Reached only when the whole range 1 to 4 has already been searched, which ends the
		// recursion; the caller gets this string rather than an exception.
		return "INVALID";
	}

	/// <summary>
	/// The villager name is the civ prefix plus "Villager", for example "Gr_Villager".
	/// </summary>
	private string UtilsCH_GetVillager( int playerId )
	{
		return m_CivPrefixArray[UtilsCH_GetCivIndex( playerId )] + "Villager";
	}

	/// <summary>
	/// Forbids the villager and every military unit in the civ's row; a Greek player gets ten
	/// forbid effects (one villager plus nine units). The effects go to whichever trigger the
	/// caller has made current, which the tests show as both map start and a trigger.
	/// </summary>
	private void UtilsCH_ForbidAllUnits( int playerId )
	{
		int nCivIndex = UtilsCH_GetCivIndex( playerId );
		TriggerEffect_ForbidUnit( playerId, UtilsCH_GetVillager( playerId ), true );
		foreach ( UnitTechInfo unitInfo in m_MILITARY_UNITS[nCivIndex] )
		{
			TriggerEffect_ForbidUnit( playerId, m_CivPrefixArray[nCivIndex] + unitInfo.UnitType, true );
		}
	}

	/// <summary>
	/// Re-allows one unit or building given the name without its prefix, for example "Bldg_Farm"
	/// becomes "Gr_Bldg_Farm".
	/// </summary>
	private void UtilsCH_EnableUnitTypeBySuffix( int playerId, string strSuffix )
	{
		TriggerEffect_ForbidUnit( playerId, m_CivPrefixArray[UtilsCH_GetCivIndex( playerId )] + strSuffix, false );
	}

	private void UtilsCH_DisableAllCivTech( int playerId )
	{
		string strCivName = m_CivNameArray[UtilsCH_GetCivIndex( playerId )];
		// Disables every tech whose key starts with the civ name, including its four age techs;
		// generic techs that do not start with a civ name are left alone.
		foreach ( KeyValuePair<string, int> tech in TechTreeId )
		{
			if ( tech.Key.StartsWith( strCivName ) )
			{
				TriggerEffect_SetTechStatus( playerId, tech.Value, (int)STATUS.Disabled );
			}
		}
	}

	private int UtilsCH_GetAgeTechID( int playerId, int nAge )
	{
		// Builds the key as civ name, "Age" and the number, so Greek and 3 give "GreekAge3".
		return TechTreeId[m_CivNameArray[UtilsCH_GetCivIndex( playerId )] + "Age" + nAge];
	}
}
