/*
 * Runs Main for a Greek human and a Norse AI, then builds enemy waves for player 2 and checks the
 * armies and triggers in the record. Groups are numbered by an index on the script instance that
 * continues across calls. Each group gets a spawn trigger with a timer, an inactive movement
 * trigger that the spawn trigger activates, and, when a loop interval is given, a looping trigger
 * that re-arms the spawn.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class WaveTests
{
	private static readonly List<RMScript.UnitDataSet> Units = new List<RMScript.UnitDataSet>{
		new RMScript.UnitDataSet(){ UnitType = "No_Inf_Raider", Count = 5 },
		new RMScript.UnitDataSet(){ UnitType = "No_Arc_Bowman", Count = 3 } };
	private static readonly List<string> Spawns = new List<string>{ "SpawnA", "SpawnB" };
	private static readonly List<string> Patrol = new List<string>{ "Gate", "Village" };

	private static RMScript NewMap()
	{
		RMScript script = Host.NewScript( "Greek", "Norse:ai" );
		RandomMap.Variables["scenarioFile"] = "Quest01";
		script.Main();
		return script;
	}

	[Fact]
	public void PatrolGroupsSpawnStaggeredAndPatrolFromTheirSpawn()
	{
		RMScript script = NewMap();
		// Three groups, starting at 10 s and spaced 5 s apart, with a loop interval of 0; group
		// 2's timer is therefore 10 + 5 * 2 = 20 s.
		int nReturned = script.UtilsWA_SpawnPatrolLoop( 10, 2, Units, 3, 5, Spawns, Patrol, 0 );

		for ( int nGroup = 0; nGroup < 3; nGroup++ )
		{
			string strDeploy = RandomMap.Record.Single( line => line.StartsWith( $"trigger Spawn_{nGroup}: effect ArmyDeploy Enemy_SpawnedUnits_{nGroup} player 2 No_Inf_Raider x5 at " ) );
			// Each group picks its spawn point at random from Spawns, so the test reads it back
			// from the record and checks the rest against it.
			string strSpawn = Regex.Match( strDeploy, @"at (\w+)$" ).Groups[1].Value;
			Assert.Contains( strSpawn, Spawns );
			// The army numbers equal the group numbers, since the record shows no army created
			// before group 0; a patrol route starts at the group's own spawn point.
			Host.AssertInOrder(
				$"CreateArmy {nGroup} Enemy_SpawnedUnits_{nGroup} for player 2",
				$"CreateTrigger {Host.TriggerId( "Spawn_" + nGroup )} Spawn_{nGroup} active=True runImmediately=False loop=False priority=4",
				strDeploy,
				$"trigger Spawn_{nGroup}: effect ArmyDeploy Enemy_SpawnedUnits_{nGroup} player 2 No_Arc_Bowman x3 at {strSpawn}",
				$"trigger Spawn_{nGroup}: condition Timer {10 + 5 * nGroup} s",
				$"CreateTrigger {Host.TriggerId( "Move_" + nGroup )} Move_{nGroup} active=False runImmediately=False loop=False priority=4",
				$"trigger Move_{nGroup}: effect ArmyMove Enemy_SpawnedUnits_{nGroup} via {strSpawn} -> Gate -> Village attack=True patrol=True",
				$"trigger Spawn_{nGroup}: effect ActivateTrigger Move_{nGroup}" );
		}
		Assert.Equal( Host.TriggerId( "Spawn_2" ), nReturned );
		// With a loop interval of 0 no Loop_ trigger is created, and exactly three groups are
		// made.
		Assert.DoesNotContain( RandomMap.Record, line => line.Contains( "Loop_" ) || line.Contains( "Spawn_3" ) );
	}

	[Fact]
	public void WaveLoopReArmsTheSpawnOnceTheArmyIsDead()
	{
		RMScript script = NewMap();
		// A single group with a 60 s loop that also waits for the army's death before re-arming
		// Spawn_0.
		int nReturned = script.UtilsWA_SpawnPatrolLoop( 10, 2, Units, Spawns, Patrol, 60 );

		Assert.Equal( Host.TriggerId( "Spawn_0" ), nReturned );
		Host.AssertInOrder(
			"trigger Spawn_0: condition Timer 10 s",
			$"CreateTrigger {Host.TriggerId( "Loop_0" )} Loop_0 active=True runImmediately=False loop=True priority=4",
			"trigger Loop_0: condition Timer 60 s",
			"trigger Loop_0: condition ArmyDead Enemy_SpawnedUnits_0",
			"trigger Loop_0: effect ActivateTrigger Spawn_0" );
		Assert.DoesNotContain( RandomMap.Record, line => line.Contains( "Spawn_1" ) );
	}

	[Fact]
	public void ConditionalActionGetsEachGroupsSpawnTriggerAndNumberingGoesOn()
	{
		RMScript script = NewMap();
		script.UtilsWA_SpawnPatrolLoop( 0, 2, Units, Spawns, Patrol, 0 );
		List<int> TriggerIds = new List<int>();
		// The earlier call used group 0, so these groups are 1 and 2; the callback receives each
		// group's spawn trigger id in order.
		int nReturned = script.UtilsWA_ConditionalSpawnPatrolLoop( 0, 2, Units, 2, 5, TriggerIds.Add, Spawns, Patrol, 0 );

		Assert.Equal( new[] { Host.TriggerId( "Spawn_1" ), Host.TriggerId( "Spawn_2" ) }, TriggerIds );
		Assert.Equal( TriggerIds[1], nReturned );
		// The initialization message is logged once, although two calls each set up attack
		// management on the same script.
		Assert.Single( RandomMap.Record, line => line.StartsWith( "Info: UtilsAH_InitAttackManagement" ) );
	}
}
