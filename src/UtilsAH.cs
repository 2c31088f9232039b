using System.Collections.Generic;

public partial class RMScript
{
	public class UnitDataSet
	{
		public string UnitType;
		public int Count;
	}

	// Names each group's armies and triggers; Core_SpawnGroup moves it on after each group.
	private int m_CurrentGroupIndex = 0;
	private bool m_bAttackManagementInitialized = false;

	private void UtilsAH_InitAttackManagement()
	{
		if ( m_bAttackManagementInitialized )
			return;
		m_bAttackManagementInitialized = true;
		Info("UtilsAH_InitAttackManagement: Attack management initialized");
	}

	// Active, run-once trigger that deploys every unit set into the army at the spawn location.
	private int UtilsAH_AddTrigger_DEPLOY2( int nArmyId, int nPlayer, List<UnitDataSet> UnitData, string strSpawnLoc, int nGroupIndex )
	{
		int nTriggerId = CreateTrigger( "Spawn_" + nGroupIndex, true, false, false, 4, false, false );
		foreach ( UnitDataSet unitData in UnitData )
		{
			TriggerEffect_ArmyDeploy( nArmyId, nPlayer, unitData.UnitType, unitData.Count, strSpawnLoc );
		}
		return nTriggerId;
	}

	private void UtilsAH_AddTrigger_DELAY( float nDelay, int nSpawnTriggerId, int nGroupIndex )
	{
		RandomMap.SwitchToTrigger( nSpawnTriggerId );
		TriggerCondition_Timer( nDelay );
	}

	// Looping trigger that re-arms the spawn trigger every interval (once the army is dead, when checked).
	private void UtilsAH_AddTrigger_LOOP( float nInterval, int nSpawnTriggerId, int nGroupIndex, int nArmyId, int nPlayer, bool bCheckArmy )
	{
		CreateTrigger( "Loop_" + nGroupIndex, true, false, true, 4, false, false );
		TriggerCondition_Timer( nInterval );
		if ( bCheckArmy )
		{
			TriggerCondition_ArmyDead( nArmyId );
		}
		TriggerEffect_ActivateTrigger( nSpawnTriggerId );
	}

	// Inactive trigger that the spawn trigger activates: a patrol from the spawn location through the
	// targets, or a move along them; drop-off carriers do not attack and return to the spawn location.
	private int UtilsAH_AddTrigger_MOVEMENT( int nArmyId, int nPlayer, List<string> TargetLocList, bool bPatrol, int nSpawnTriggerId, int nGroupIndex,
		string strSpawnLoc, bool bDropoffGroup )
	{
		int nTriggerId = CreateTrigger( "Move_" + nGroupIndex, false, false, false, 4, false, false );
		List<string> Route = new List<string>( TargetLocList );
		if ( bPatrol )
		{
			Route.Insert( 0, strSpawnLoc );
		}
		else if ( bDropoffGroup )
		{
			Route.Add( strSpawnLoc );
		}
		TriggerEffect_ArmyMove( nArmyId, Route, bPatrol || !bDropoffGroup, bPatrol );

		RandomMap.SwitchToTrigger( nSpawnTriggerId );
		TriggerEffect_ActivateTrigger( nTriggerId );
		return nTriggerId;
	}

	// Inactive trigger that the movement trigger activates: once the carriers reach the drop location,
	// the drop-off units are deployed there and sent to attack.
	private void UtilsAH_AddTrigger_DROPOFF( int nArmyId, int nDropOffArmyId, int nPlayer, List<UnitDataSet> DropOffUnitData, string strDropLoc,
		string strAttackLoc, int nMovementTriggerId, int nGroupIndex )
	{
		int nTriggerId = CreateTrigger( "DropOff_" + nGroupIndex, false, false, false, 4, false, false );
		TriggerCondition_ArmyAtLocation( nArmyId, strDropLoc );
		foreach ( UnitDataSet unitData in DropOffUnitData )
		{
			TriggerEffect_ArmyDeploy( nDropOffArmyId, nPlayer, unitData.UnitType, unitData.Count, strDropLoc );
		}
		TriggerEffect_ArmyMove( nDropOffArmyId, new List<string>{ strAttackLoc }, true, false );

		RandomMap.SwitchToTrigger( nMovementTriggerId );
		TriggerEffect_ActivateTrigger( nTriggerId );
	}
}
