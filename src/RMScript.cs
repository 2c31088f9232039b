/*
 * Builds a scenario map and schedules its enemy waves through the engine's trigger system. Main
 * loads the scenario named by the scenarioFile variable and places the human player, or two co-op
 * players, with starting villagers. PostInitSetup then applies common setup and locks each human's
 * tech tree. The Sequencers call Core_SpawnGroup once per group. Each call creates or reuses an
 * army, adds spawn, delay or loop, movement and optional drop-off triggers, and advances the
 * shared m_CurrentGroupIndex. The GetRandomUnit family turns a civ, age range and factory
 * sub-types into one unit type string, weighting choices by repeating entries in the lists it
 * passes down.
 */
using System;
using System.Collections.Generic;

public partial class RMScript : RandomMap
{
	#region Sequencers

	/// <summary>
	/// Spawns nGroupCount patrolling, looping groups staggered by nGroupInterval, each from a
	/// random entry of SpawnLocList. Each group's spawn trigger id goes to ConditionalAction so the
	/// caller can attach more to it. Returns the last group's trigger id, or 0 when nGroupCount is
	/// 0 or less.
	/// </summary>
	public int UtilsWA_ConditionalSpawnPatrolLoop(
		float nDelay,
		int nPlayer,
		List<UnitDataSet> UnitData,
		int nGroupCount,
		float nGroupInterval,
		System.Action<int> ConditionalAction,
		List<string> SpawnLocList,
		List<string> PatrolLocList,
		float WaveLoopInterval )
	{
		int nTriggerId = 0;
		for ( int nCount = 0; nCount < nGroupCount; nCount++ )
		{
			// Group n starts at nDelay + n * nGroupInterval; with nDelay 10 and interval 5, three
			// groups start at 10, 15 and 20.
			float nThisDelay = nDelay + (nGroupInterval * nCount);

			// Determined Spawn Location.
			// RandInt takes inclusive bounds here, so the upper bound is Count - 1. An empty
			// SpawnLocList gives RandInt(0, -1) and then an out-of-range index.
			int nIndex = RandomMap.RandInt( 0, SpawnLocList.Count - 1 );
			// Each group draws its own spawn point, so groups of one call may share a location or
			// use different ones.
			string strSpawnLoc = SpawnLocList[nIndex];

			// Add all the triggers.
			nTriggerId = Core_SpawnGroup( nThisDelay, nPlayer, UnitData, strSpawnLoc, PatrolLocList, WaveLoopInterval, /*bLoopArmyCheck:*/ true, /*bPatrol:*/ true, /* Default to non-drop units */
				null, null, null, /* Do not provide a pre-existing army */-1 );

			// Add the "Conditional" action (I wanted a smoother progression).
			if ( ConditionalAction != null )
			{
				// Called after Core_SpawnGroup returns, so the id refers to a trigger that already
				// exists and m_CurrentGroupIndex has already moved on to the next group.
				ConditionalAction(nTriggerId); 
			}
		}
		// Only the final group's id is returned; earlier ids reach the caller only through
		// ConditionalAction.
		return nTriggerId;
	}

	public int UtilsWA_SpawnPatrolLoop(
		float nDelay,
		int nPlayer,
		List<UnitDataSet> UnitData,
		List<string> SpawnLocList,
		List<string> PatrolLocList,
		float WaveLoopInterval )
	{
		// Single-group form: forwards with a count of 1 and interval 0, so the one group starts at
		// nDelay.
		return UtilsWA_SpawnPatrolLoop(nDelay, nPlayer, UnitData, 1, 0.0f, SpawnLocList, PatrolLocList, WaveLoopInterval);
	}

	/// <summary>
	/// Same staggered spawning as the conditional version, without the per-group callback, so
	/// earlier groups' trigger ids are not handed out.
	/// </summary>
	public int UtilsWA_SpawnPatrolLoop(
		float nDelay,
		int nPlayer,
		List<UnitDataSet> UnitData,
		int nGroupCount,
		float nGroupInterval,
		List<string> SpawnLocList,
		List<string> PatrolLocList,
		float WaveLoopInterval )
	{
		int nTriggerId = 0;
		for ( int nCount = 0; nCount < nGroupCount; nCount++ )
		{
			float nThisDelay = nDelay + (nGroupInterval * nCount);

			// Determined Spawn Location.
			int nIndex = RandomMap.RandInt( 0, SpawnLocList.Count - 1 );
			string strSpawnLoc = SpawnLocList[nIndex];

			// Add all the triggers.
			nTriggerId = Core_SpawnGroup( nThisDelay, nPlayer, UnitData, strSpawnLoc, PatrolLocList, WaveLoopInterval, /*bLoopArmyCheck:*/ true, /*bPatrol:*/ true, /* Default to non-drop units */
				null, null, null, /* Do not provide a pre-existing army */-1 );
		}
		// Returns 0 when nGroupCount is 0 or less, since the loop body never runs.
		return nTriggerId;
	}

	#endregion Sequencers

	#region Core Spawn



	// So we no longer tie spawn location to target location.  I am going to create new methods to reduce
	// my overloads for controlling behavior.
	private int Core_SpawnGroup(
		float nDelay,
		int nPlayer,
		List<UnitDataSet> UnitData,
		string strSpawnLoc,
		List<string> TargetLocList,
		float nWaveLoopInterval,
		bool bLoopArmyCheck,
		bool bPatrol,
		List<UnitDataSet> DropOffUnitData,
		string strDropLoc,
		string strAttackLoc,
		int PredefinedArmyID )
	{
		// Initialize Attack Management 
		UtilsAH_InitAttackManagement();

		// Predefined Army Id Passed?
		int nArmyNameIndex = PredefinedArmyID;
		// Builds one spawn group's trigger chain and returns its spawn trigger id. A negative
		// PredefinedArmyID asks for a new army; zero or more reuses that army, so several groups
		// can feed one army.
		if ( nArmyNameIndex < 0 )
		{	// Create an army.
			// The name suffix is the current group index, e.g. group 7 gets
			// "Enemy_SpawnedUnits_7", which stays distinct because the index is bumped at the end
			// of every call.
			nArmyNameIndex = RandomMap.CreateArmy( nPlayer,
				"Enemy_SpawnedUnits_" + m_CurrentGroupIndex );
		}

		// Centralize triggerId references.
		int nSpawnTriggerId;

		// Add Spawn trigger.
		nSpawnTriggerId = UtilsAH_AddTrigger_DEPLOY2( nArmyNameIndex, nPlayer, UnitData, strSpawnLoc, m_CurrentGroupIndex );

		// Patrol.
		if ( bPatrol && nWaveLoopInterval <= 0 )
		{	// Then we just patrol a single:
			// Reached when patrolling without a loop; only the delay trigger is tied to the spawn
			// trigger.
			UtilsAH_AddTrigger_DELAY( nDelay, nSpawnTriggerId, m_CurrentGroupIndex );
		}
		// WaveLoop
		else if ( nWaveLoopInterval > 0 )
		{	// Done this way because I only need the first Trigger Id.
			// Looping waves get the same delay first, then a loop trigger repeating every
			// nWaveLoopInterval, given the army index and bLoopArmyCheck. This branch runs whether
			// or not bPatrol is set.
			UtilsAH_AddTrigger_DELAY( nDelay, nSpawnTriggerId, m_CurrentGroupIndex );

			UtilsAH_AddTrigger_LOOP( nWaveLoopInterval, nSpawnTriggerId, m_CurrentGroupIndex, nArmyNameIndex, nPlayer, bLoopArmyCheck );
		}
		// A Spawn Group that is timed.
		else if ( nDelay > 0 )
		{
			// Only reached when bPatrol is false and nWaveLoopInterval is 0 or less; the spawn
			// trigger itself is made current and gets a timer condition. With nDelay 0 here, no
			// timing is added at all.
			RandomMap.SwitchToTrigger( nSpawnTriggerId );
			TriggerCondition_Timer( nDelay );
		}

		// Do we have drop off units to deliver?
		bool bDropoffGroup = false;
		// All three drop-off inputs must be non-null; if any one is missing the group is treated
		// as ordinary and DropOffUnitData is ignored.
		if ( DropOffUnitData != null && strDropLoc != null && strAttackLoc != null )
		{
			bDropoffGroup = true;
		}

		// And now the MOVEMENT:
		int nMovementTriggerId = UtilsAH_AddTrigger_MOVEMENT( nArmyNameIndex, nPlayer, TargetLocList, bPatrol, nSpawnTriggerId, m_CurrentGroupIndex,
			strSpawnLoc, bDropoffGroup );

		// Case - Dropoff units provided.
		if ( bDropoffGroup )
		{
			// Create an army.
			int nDropOffArmyIndex = RandomMap.CreateArmy( nPlayer, "Enemy_DropOffUnits_" + m_CurrentGroupIndex );

			// Add Trigger.
			UtilsAH_AddTrigger_DROPOFF( nArmyNameIndex, nDropOffArmyIndex, nPlayer, DropOffUnitData, strDropLoc, strAttackLoc, nMovementTriggerId, m_CurrentGroupIndex );

		}

		// Must stay last: every trigger and army name above used the pre-increment index, and the
		// next call needs a fresh one.
		m_CurrentGroupIndex++;
		// The spawn trigger id, not the movement or drop-off id, is what callers receive and what
		// the Sequencers pass to ConditionalAction.
		return nSpawnTriggerId;
	}
	#endregion

	#region Math Randoms

				// 1 : Early (Ages 1 & 2)
				// 2 : Mid (Ages 3)
				// 3 : Late (Age 4)
				// Uses CIV Arrays/BaseClasses to abstract SubType/range Parameters.
				private string Core_GetCivUnitBySubTypeNoAdvisors(
					int playerId,
					FactorySubType subType,
					int nMinAge, int nMaxAge )
				{
					// Picks one non-advisor unit of the player's civ for subType within the age
					// range, returning the civ prefix plus unit type, or "INVALID". Ages below 1
					// are raised to 1.
					if ( nMinAge < 1 )
					{
						Info("UtilsCH Core_GetCivUnitBySubType: Invalid nMinAge... Forcing to Value 1");
						nMinAge = 1;
					}
					// A reversed range collapses onto nMaxAge, e.g. (4, 2) becomes (2, 2).
					if ( nMinAge > nMaxAge )
					{
						Info("UtilsCH Core_GetCivUnitBySubType: Invalid nMinAge... Forcing to Value nMaxAge");
						nMinAge = nMaxAge;
					}

					// Cool, so now determine our unit.
					string strCivName = GetPlayerCiv( playerId );
					// A civ not in m_CivNameArray falls back to index 0, so the lookups below then
					// use the first civ's data and prefix.
					int nCivIndex = Array.LastIndexOf( m_CivNameArray, strCivName );
					if ( nCivIndex < 0 )
					{
						Info("UtilsCH Core_GetCivUnitBySubType: Invalid CivArrayIndex... Forcing to Value 0");
						nCivIndex = 0;
					}

					string strRetVal = "INVALID";

					// Verify our structure arrays are valid.
					if ( m_MILITARY_UNITS[nCivIndex] == null )
					{
						Info("UtilsCH Core_GetCivUnitBySubType: m_MILITARY_UNITS has no valid entry for CivArrayIndex["+nCivIndex+"]");
						// Returns "INVALID" here without trying the age fallbacks further down.
						return strRetVal;
					}
					if ( m_MILITARY_FACTORIES[nCivIndex] == null )
					{
						Info("UtilsCH Core_GetCivUnitBySubType: m_MILITARY_FACTORIES has no valid entry for CivArrayIndex["+nCivIndex+"]");
						return strRetVal;
					}

					// Generate a list of candidate units.
					List<string> CandidateList = new List<string>();

					// Get a copy of our factory.
					FactorySubType FactoryUnitType = m_MILITARY_FACTORIES[nCivIndex][(int)subType].UnitProductionType;

					// Loop through our units.
					foreach( UnitTechInfo unitInfo in m_MILITARY_UNITS[nCivIndex] )
					{
						// Valid Range and Valid Factory.
						if ( unitInfo.SubType == FactoryUnitType && unitInfo.IsAdvisor == false
							&& unitInfo.MinAge >= nMinAge && unitInfo.MinAge <= nMaxAge )
						{
							// Matching uses the factory found by casting subType to an index into
							// the civ's factory array and taking its UnitProductionType. It checks
							// the unit's MinAge only, so a unit available from age 2 qualifies for
							// (2, 3) but not for (3, 3).
							CandidateList.Add( m_CivPrefixArray[nCivIndex] + unitInfo.UnitType );
						}
					}

					// Pick a random.
					int nCandidateCount = CandidateList.Count;
					if ( nCandidateCount > 0 )
					{
						// Uniform pick; RandInt's bounds are inclusive, hence Count - 1.
						strRetVal = CandidateList[RandInt( 0, nCandidateCount - 1 )];
					}
					else if ( nMinAge == nMaxAge && nMinAge > 1 )
					{
						// An empty single-age query steps one age down through
						// Core_GetCivUnitBySubType, e.g. (3, 3) retries as (2, 2).
						strRetVal = Core_GetCivUnitBySubType( playerId, subType, nMinAge - 1, nMinAge - 1 );
					}
					else if ( nMinAge != 1 || nMaxAge != 4 )
					{
						// Any other empty query that is not already the full 1 to 4 range retries
						// with it. An empty (1, 4) query, or an empty single-age query at age 1,
						// leaves "INVALID".
						strRetVal = Core_GetCivUnitBySubType( playerId, subType, 1, 4 );
					}
					// Logged on every call, including when the result is "INVALID".
					Info("UtilsCH Core_GetCivUnitBySubType: CIV["+strCivName+"]SubType["+FactoryUnitType+"] UnitType["+strRetVal+"]");
					return strRetVal;
				}

#region Random Units New 

		/// <summary>
		/// Resolves each RandomInfo entry to one concrete unit, then picks among those results
		/// uniformly, so each entry has equal weight whatever its age range. An empty list throws.
		/// An "INVALID" lookup result is kept as a candidate and can be returned.
		/// </summary>
		public string GetRandomUnit(int playerId, List<RandomInfo> randomList)
		{
			if(randomList.Count < 1)
				throw new Exception("Invalid randomList");
				
			List<string> candidateList = new List<string>();
			foreach(var info in randomList)
			{
				candidateList.Add(Core_GetCivUnitBySubTypeNoAdvisors(playerId, info.ThisFactory, info.MinAge, info.MaxAge));
			}
			
			return candidateList[RandomMap.RandInt(0, candidateList.Count - 1)];
		}
		
		/// <summary>
		/// Same two-stage pick with one shared age range; listing a sub-type twice doubles its
		/// weight, e.g. INF01 twice among four entries gives it a 2 in 4 chance.
		/// </summary>
		public string GetRandomUnit(int playerId, int minAge, int maxAge, List<FactorySubType> factorySubTypes)
		{
			if(factorySubTypes.Count < 1)
				throw new Exception("Invalid factorySubTypes");
				
			List<string> candidateList = new List<string>();
			foreach(var subType in factorySubTypes)
			{
				candidateList.Add(Core_GetCivUnitBySubTypeNoAdvisors(playerId, subType, minAge, maxAge));
			}
			
			return candidateList[RandomMap.RandInt(0, candidateList.Count - 1)];
		}

		/// <summary>
		/// Default mix of three sub-types; from minAge 3, Egyptian and Persian players get one
		/// extra civ-specific entry.
		/// </summary>
		public string GetRandomUnit(int playerId, int minAge, int maxAge, bool alsoSiege)
		{
			List<FactorySubType> defaultFactorySubTypes = new List<FactorySubType>
				{FactorySubType.ARC01, FactorySubType.CAV01, FactorySubType.INF01};

			string civ = GetPlayerCiv(playerId);
			if(civ == "Egyptian" && minAge >= 3)
				defaultFactorySubTypes.Add(FactorySubType.FORT);
			if(civ == "Persian" && minAge >= 3)
				defaultFactorySubTypes.Add(FactorySubType.INF02);

			// The siege entry depends on minAge alone: 3 adds SIE01, 4 adds PALI, and any other
			// minAge adds nothing even when alsoSiege is set.
			if(alsoSiege)
				switch (minAge)
				{
					case 3:
						defaultFactorySubTypes.Add(FactorySubType.SIE01);
						break;
					case 4:
						defaultFactorySubTypes.Add(FactorySubType.PALI);
						break;
				}

			return GetRandomUnit(playerId, minAge, maxAge, defaultFactorySubTypes);
		}
		
		/// <summary>
		/// Dispatches on the civ string from GetPlayerCiv; any civ outside the six cases throws.
		/// autoBuildings is passed to the per-civ tables, where it lets late-stage picks roll for
		/// siege.
		/// </summary>
		public string GetRandomUnit(int playerId, EnumGameOfUnit stage, bool autoBuildings)
		{
			string theCiv = GetPlayerCiv( playerId );
			switch ( theCiv )
			{
			case "Greek":
				return GreekRandomUnit(playerId, stage, autoBuildings);

			case "Egyptian":
				return EgyptianRandomUnit(playerId, stage, autoBuildings);

			case "Celtic":
				return CelticRandomUnit(playerId, stage, autoBuildings);

			case "Persian":
				return PersianRandomUnit(playerId, stage, autoBuildings);

			case "Babylonian":
				return BabylonianRandomUnit(playerId, stage, autoBuildings);

			case "Norse":
				return NorseRandomUnit(playerId, stage, autoBuildings);

			default:
				throw new Exception("Civ Not Supported");
			}
 		}
		
		/// <summary>
		/// Default form with autoBuildings false.
		/// </summary>
		public string GetRandomUnit(int playerId, EnumGameOfUnit stage)
		{
			return GetRandomUnit(playerId, stage, false);
		}
		

		
		private string GreekRandomUnit( int playerId, EnumGameOfUnit stage, bool autoBuildings )
		{
			switch ( stage )
			{
				case EnumGameOfUnit.Early:
					// INF01 appears twice among four entries, so infantry is chosen half the time.
					return GetRandomUnit( playerId, 1, 2, new List<FactorySubType>{
						FactorySubType.INF01,
						FactorySubType.INF01,
						FactorySubType.ARC01,
						FactorySubType.CAV01 } );

				case EnumGameOfUnit.Mid:
					// Each entry carries its own age range, so INF01 is sampled once from age 2
					// and once from age 3.
					return GetRandomUnit( playerId, new List<RandomInfo>{
						new RandomInfo(){ MinAge = 2, MaxAge = 2, ThisFactory = FactorySubType.INF01 },
						new RandomInfo(){ MinAge = 3, MaxAge = 3, ThisFactory = FactorySubType.INF01 },
						new RandomInfo(){ MinAge = 2, MaxAge = 3, ThisFactory = FactorySubType.ARC01 },
						new RandomInfo(){ MinAge = 3, MaxAge = 3, ThisFactory = FactorySubType.CAV01 } } );

				case EnumGameOfUnit.Late:
					if(autoBuildings)
					{
						if(RandInt(1,2) == 2) //50% chance to spawn siege instead
							return GetRandomSiege(playerId);

						// Unlike the list in the else branch, SIE01 is absent here; with
						// autoBuildings, siege comes only from the roll above.
						return GetRandomUnit(playerId,4,4, new List<FactorySubType>{
						FactorySubType.CAV01,
						FactorySubType.ARC01
						});
					}
					else
					{
						return GetRandomUnit(playerId, 4, 4, new List<FactorySubType>{
							FactorySubType.SIE01,
							FactorySubType.CAV01,
							FactorySubType.ARC01} );
					}

				default:
					throw new Exception("No stage found");
			}
		}
		
		private string EgyptianRandomUnit( int playerId, EnumGameOfUnit stage, bool autoBuildings )
		{
			switch ( stage )
			{
				case EnumGameOfUnit.Early:
					return GetRandomUnit( playerId, 1, 2, new List<FactorySubType>{
						FactorySubType.INF01,
						FactorySubType.INF01,
						FactorySubType.ARC01,
						FactorySubType.CAV01 } );

				case EnumGameOfUnit.Mid:
					// CAV01 is three of five entries, a 3 in 5 chance; FORT and SPC02 get 1 in 5
					// each.
					return GetRandomUnit( playerId, 3, 3, new List<FactorySubType>{
						FactorySubType.CAV01,
						FactorySubType.CAV01,
						FactorySubType.CAV01,
						FactorySubType.FORT,
						FactorySubType.SPC02 } );

				case EnumGameOfUnit.Late:
					if(autoBuildings)
					{
						if(RandInt(1,2) == 2) //50% chance to spawn siege instead
							return GetRandomSiege(playerId);

						// Both entries use FORT, split evenly between an age 3 and an age 4 unit.
						return GetRandomUnit(playerId, new List<RandomInfo>{
							new RandomInfo(){ MinAge = 3, MaxAge = 3, ThisFactory = FactorySubType.FORT },
							new RandomInfo(){ MinAge = 4, MaxAge = 4, ThisFactory = FactorySubType.FORT } } );
					}
					else
					{
						return GetRandomUnit( playerId, new List<RandomInfo>{ 
							new RandomInfo(){ MinAge = 3, MaxAge = 3, ThisFactory = FactorySubType.FORT },
							new RandomInfo(){ MinAge = 4, MaxAge = 4, ThisFactory = FactorySubType.FORT },
							new RandomInfo(){ MinAge = 4, MaxAge = 4, ThisFactory = FactorySubType.SIE01 } } );
					}

				default:
					throw new Exception("No Stage Found");
			}
		}
		
		private string CelticRandomUnit( int playerId, EnumGameOfUnit stage, bool autoBuildings )
		{
			switch ( stage )
			{
				case EnumGameOfUnit.Early:
					return GetRandomUnit( playerId, 1, 2, new List<FactorySubType>{
						FactorySubType.INF01,
						FactorySubType.INF01,
						FactorySubType.ARC01,
						FactorySubType.SPC01 } );

				case EnumGameOfUnit.Mid:
					return GetRandomUnit( playerId, 2, 3, new List<FactorySubType>{
						FactorySubType.INF01,
						FactorySubType.INF01,
						FactorySubType.INF01,
						FactorySubType.ARC01,
						FactorySubType.ARC01,
						FactorySubType.SPC01,
						FactorySubType.CAV01 } );

				case EnumGameOfUnit.Late:
					// The && short-circuits, so RandInt is only drawn when autoBuildings is true;
					// without it this stage always uses the list below.
					if(autoBuildings && RandInt(1,3) == 3) //33% chance to spawn siege instead
						return GetRandomSiege(playerId);
						
					return GetRandomUnit( playerId, 3, 4, new List<FactorySubType>{
						FactorySubType.INF01, 
						FactorySubType.CAV01 } );

				default:
					throw new Exception("No Stage Found");
			}
		}
		
		private string PersianRandomUnit( int playerId, EnumGameOfUnit stage, bool autoBuildings )
		{
			switch ( stage )
			{
				case EnumGameOfUnit.Early:
					return GetRandomUnit( playerId, 1, 2, new List<FactorySubType>{
						FactorySubType.INF01, 
						FactorySubType.ARC01,
						FactorySubType.CAV01 } );

				case EnumGameOfUnit.Mid:
					// INF01 is drawn from age 1 only, while the other entries use ages 2 or 3.
					return GetRandomUnit( playerId, new List<RandomInfo>{ 
						new RandomInfo(){ MinAge = 1, MaxAge = 1, ThisFactory = FactorySubType.INF01 },
						new RandomInfo(){ MinAge = 3, MaxAge = 3, ThisFactory = FactorySubType.INF02 },
						new RandomInfo(){ MinAge = 3, MaxAge = 3, ThisFactory = FactorySubType.ARC01 },
						new RandomInfo(){ MinAge = 2, MaxAge = 3, ThisFactory = FactorySubType.CAV01 } } );

				case EnumGameOfUnit.Late:
					// Persian siege comes from SIE01 at ages 3 and 4 directly rather than through
					// GetRandomSiege, so PALI is never picked by this roll.
					if(autoBuildings && RandInt(1,3) == 3) //33% chance to spawn siege instead
						return GetRandomUnit( playerId, new List<RandomInfo>{ 
							new RandomInfo(){ MinAge = 3, MaxAge = 3, ThisFactory = FactorySubType.SIE01 },
							new RandomInfo(){ MinAge = 4, MaxAge = 4, ThisFactory = FactorySubType.SIE01 } } );

					// SIE01 also stays in the normal list, so siege can come out even when the
					// roll fails or autoBuildings is false.
					return GetRandomUnit( playerId, 4, 4, new List<FactorySubType>{
						FactorySubType.CAV01, 
						FactorySubType.SIE01 } );

				default:
					throw new Exception("No Stage Found");
			}
		}
		
		private string BabylonianRandomUnit( int playerId, EnumGameOfUnit stage, bool autoBuildings )
		{
			switch ( stage )
			{
				case EnumGameOfUnit.Early:
					return GetRandomUnit( playerId, 1, 2, new List<FactorySubType>{
						FactorySubType.INF01, 
						FactorySubType.ARC01,
						FactorySubType.CAV01 } );

				case EnumGameOfUnit.Mid:
					// INF01 is left out of the mid stage here.
					return GetRandomUnit( playerId, 2, 3, new List<FactorySubType>{
						FactorySubType.ARC01, 
						FactorySubType.CAV01 } );

				case EnumGameOfUnit.Late:
					if(autoBuildings && RandInt(1,3) == 3) //33% chance to spawn siege instead
						return GetRandomSiege(playerId);
						
					return GetRandomUnit( playerId, 4, 4, new List<FactorySubType>{
						FactorySubType.INF01, 
						FactorySubType.CAV01 } );

				default:
					throw new Exception("No Stage Found");
			}
		}
		
		private string NorseRandomUnit( int playerId, EnumGameOfUnit stage, bool autoBuildings )
		{
			switch ( stage )
			{
				case EnumGameOfUnit.Early:
					return GetRandomUnit( playerId, 1, 2, new List<FactorySubType>{
						FactorySubType.INF01, 
						FactorySubType.INF01, 
						FactorySubType.INF01, 
						FactorySubType.ARC01,
						FactorySubType.CAV01,
						FactorySubType.CAV02 } );

				case EnumGameOfUnit.Mid:
					return GetRandomUnit( playerId, 2, 3, new List<FactorySubType>{ 
						FactorySubType.INF01, 
						FactorySubType.INF01,
						FactorySubType.INF01,
						FactorySubType.ARC01,
						FactorySubType.CAV01 } );

				case EnumGameOfUnit.Late:
					// With autoBuildings, 1 in 4 goes to siege, then 1 in 3 of the rest returns
					// the fixed string, 1 in 4 overall, leaving INF01 half. Without autoBuildings
					// the split is 1 in 3 fixed and 2 in 3 INF01.
					if(autoBuildings && RandInt(1,4) == 4) //25% chance to spawn siege instead
						return GetRandomSiege(playerId);
						
					// The fixed string is returned as is, without the civ prefix or the age
					// tables.
					if(RandInt(1,3) == 3)
						return "No_Inf_Berserker";
					
					return GetRandomUnit( playerId, 4, 4, new List<FactorySubType>{
						FactorySubType.INF01 } );

				default:
					throw new Exception("No Stage Found");
			}
		}

		/// <summary>
		/// Draws one unit from SIE01 and one from PALI within ages 3 to 4, then picks between them
		/// evenly.
		/// </summary>
		private string GetRandomSiege(int playerId)
		{
			List<FactorySubType> factorySubTypes = new List<FactorySubType>
			{FactorySubType.SIE01, FactorySubType.PALI};
			
			return GetRandomUnit(playerId, 3, 4, factorySubTypes);
		}
#endregion End Random Units
		#endregion Math Randoms

	#region OVERRIDES
		/// <summary>
		/// Setting flags read from scenario variables in Main; PostInitSetup logs them and passes
		/// them to CommonMapSetup.
		/// </summary>
		private bool _bIsLegendary;
		private bool _bIsRepeat;
		private bool _bIsElite;
		/// <summary>
		/// _mainPlayerId falls back to 1 when MainPlayerID is unset.
		/// </summary>
		private int _mainPlayerId;
		private int _coopPlayerId;
		/// <summary>
		/// True only when CoopPlayerID was given and that player is human. It decides co-op
		/// placement, the villager split and whether a second player gets SetupHumanPlayer.
		/// </summary>
		private bool _isMapCoop;

		/// <summary>
		/// Stock params are saved before the scenario loads and restored after the external objects
		/// are placed; all player setup comes after that.
		/// </summary>
		public override void Main()
		{
			// Pre-Init: Save Stock Params.
			UtilsGT_PreInit();
			
			SetStatusText( "", 0.01f );

			_bIsLegendary	= VariableGet("IsLEGENDARY", false);
			_bIsRepeat		= VariableGet("IsREPEAT", false);
			_bIsElite		= VariableGet("bIsELITE", false);
			
			string map = VariableGet("scenarioFile", "");
			// A missing or empty scenarioFile stops here with an error status, before terrain or
			// scenario loading, so no players are placed.
			if(string.IsNullOrEmpty(map)) {
				SetStatusText("Failed to load. Invalid scenarioFile.", 1f);
				return;
			}
				
			GetTerrain("Roman Country");
			InitializeFromScenario( map );
			
			// General Result Collection: Load Triggers.
			SetSkipBeautify(true);
			Class questTargets = new Class("questTargets");
			// Places the objects of the scenario's questTargets class, passing 5.0f.
			PlaceExternalObjects(questTargets, 5.0f);

			// Post-Init: Restore Stock Params.
			UtilsGT_Init();

			_mainPlayerId = VariableGet("MainPlayerID", -1);
			if(_mainPlayerId == -1) {
				Info("No MainPlayerID specified, defaulting to 1");
				_mainPlayerId = 1;
			}

			_coopPlayerId = VariableGet("CoopPlayerID", -1);
			// A coop id that names a non-human player is ignored and the map runs as
			// single-player.
			_isMapCoop = _coopPlayerId != -1 && IsPlayerHuman(_coopPlayerId);

			// Place Players
			PlacePlayer(_mainPlayerId, .38f, .40f);

			if(_isMapCoop) {
				PlacePlayer(_coopPlayerId, .27f, .40f);
			}
			
			// In co-op each player's villager group uses 25 and 7.0 instead of the solo 50 and
			// 8.0. Zero min and max distance center each group on that player's location.
			if( _isMapCoop )
			{	// Co-Op Setting.
				// Starting Villagers
				ObjectDef settlerGroup1 = new ObjectDef("starting villagers");
				settlerGroup1.AddItem(UtilsCH_GetVillager( _mainPlayerId ), 25, 7.0f);
				settlerGroup1.SetMinDistance(0.0f);
				settlerGroup1.SetMaxDistance(0.0f);
				settlerGroup1.PlaceAtLoc(_mainPlayerId, PlayerLocXFraction(_mainPlayerId), PlayerLocZFraction(_mainPlayerId), 1);
				// Starting Villagers
				ObjectDef settlerGroup2 = new ObjectDef("starting villagers2");
				settlerGroup2.AddItem(UtilsCH_GetVillager( _coopPlayerId ), 25, 7.0f);
				settlerGroup2.SetMinDistance(0.0f);
				settlerGroup2.SetMaxDistance(0.0f);
				settlerGroup2.PlaceAtLoc(_coopPlayerId, PlayerLocXFraction(_coopPlayerId), PlayerLocZFraction(_coopPlayerId), 1);
			}
			else
			{	// NOT Co-Op Setting.
				// Starting Villagers
				ObjectDef settlerGroup1 = new ObjectDef("starting villagers");
				settlerGroup1.AddItem(UtilsCH_GetVillager( _mainPlayerId ), 50, 8.0f);
				settlerGroup1.SetMinDistance(0.0f);
				settlerGroup1.SetMaxDistance(0.0f);
				settlerGroup1.PlaceAtLoc(_mainPlayerId, PlayerLocXFraction(_mainPlayerId), PlayerLocZFraction(_mainPlayerId), 1);
			}

			// PostInit Data Overrides.
			PostInitSetup();
			
			// Only reached on the success path; the early return above leaves the failure text
			// showing.
			SetStatusText("Done.", 1.0f);
		}
		// =======================================================
		void PostInitSetup()
		{
			// Debug Info.
			if(_isMapCoop) {
				// The co-op log adds the coop id; otherwise both messages match.
				Info("MAP SETTINGS: bIsREPEAT:[" + _bIsRepeat + "], bIsELITE:[" + _bIsElite
					+ "], bIsLEGENDARY:[" + _bIsLegendary + "], region:[" + region
					+  "], MainPlayerID:[" + _mainPlayerId
					+  "], CoopPlayerID:[" + _coopPlayerId
					+ "]");
			} else {
				Info("MAP SETTINGS: bIsREPEAT:[" + _bIsRepeat + "], bIsELITE:[" + _bIsElite
					+ "], bIsLEGENDARY:[" + _bIsLegendary + "], region:[" + region
					+  "], MainPlayerID:[" + _mainPlayerId
					+ "]");
			}

			// Always run this call first.
			CommonMapSetup(_bIsRepeat, _bIsElite, _bIsLegendary);

			// Each human player, main and co-op, gets the same restrictions.
			SetupHumanPlayer(_mainPlayerId);
			if(_isMapCoop) {
				SetupHumanPlayer(_coopPlayerId);
			}
		}

		// =======================================================
		// Restricts the human player's units and technologies.
		void SetupHumanPlayer(int playerId)
		{
			// Forbids and disables come first so the three building enables after them are not
			// undone. The techs below are then looked up by name in TechTreeId and set to Disabled
			// one by one.
			UtilsCH_ForbidAllUnits( playerId );
			UtilsCH_DisableAllCivTech( playerId );
			UtilsCH_EnableUnitTypeBySuffix( playerId, "Bldg_StoreHouse" );
			UtilsCH_EnableUnitTypeBySuffix( playerId, "Bldg_GuardTower" );
			UtilsCH_EnableUnitTypeBySuffix( playerId, "Bldg_Farm" );

			// Market Tribute 1 and 2
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechMarketTribute1"], (int)STATUS.Disabled);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechMarketTribute2"], (int)STATUS.Disabled);
			// Abacus
			TriggerEffect_SetTechStatus(playerId, TechTreeId["RomanTechAbacus"],	(int)STATUS.Disabled);        
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechTower2"],			(int)STATUS.Disabled);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechTower3"],			(int)STATUS.Disabled);
			// Gather Berry, Hunting1.
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechGatherBerry1"],	(int)STATUS.Disabled);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechHunting1"],		(int)STATUS.Disabled);
			// Woodcutting
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechGatherWood1"],	(int)STATUS.Disabled);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechGatherWood2"],	(int)STATUS.Disabled);
			// Gold Mining
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechGatherGold1"],	(int)STATUS.Disabled);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechGatherGold2"],	(int)STATUS.Disabled);
			// Stone Mining
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechGatherStone1"],	(int)STATUS.Disabled);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechGatherStone2"],	(int)STATUS.Disabled);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechGatherStone3"],	(int)STATUS.Disabled);
			// Farm 1, 2
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechGatherFarm1"],	(int)STATUS.Disabled);
			TriggerEffect_SetTechStatus(playerId, TechTreeId["TechGatherFarm2"],	(int)STATUS.Disabled);

			// Research Age Progression
			CreateTrigger("Force_Age_3_P" + playerId, true, true, false, 4, false, false);
			TriggerEffect_SetTechStatus(playerId, UtilsCH_GetAgeTechID( playerId, 1), (int)STATUS.Done);
			TriggerEffect_SetTechStatus(playerId, UtilsCH_GetAgeTechID( playerId, 2), (int)STATUS.Done);
			TriggerEffect_SetTechStatus(playerId, UtilsCH_GetAgeTechID( playerId, 3), (int)STATUS.Done);
		}
	#endregion
}
