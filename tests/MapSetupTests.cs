using System.Linq;
using Xunit;

public class MapSetupTests
{
	private static void Run( string strMainPlayer, string strCoopPlayer, bool bWithScenario = true )
	{
		RMScript script = Host.NewScript( strMainPlayer, strCoopPlayer );
		if ( bWithScenario )
			RandomMap.Variables["scenarioFile"] = "Quest01";
		RandomMap.Variables["MainPlayerID"] = "1";
		RandomMap.Variables["CoopPlayerID"] = "2";
		RandomMap.Variables["IsLEGENDARY"] = "true";
		script.Main();
	}

	[Fact]
	public void SinglePlayerMapPlacesAndRestrictsTheHuman()
	{
		// ":ai" keeps player 2 out of HumanPlayers, which selects the single-player layout.
		Run( "Greek", "Norse:ai" );

		Host.AssertInOrder(
			"GetTerrain Roman Country",
			"InitializeFromScenario Quest01",
			"SetSkipBeautify True",
			"PlaceExternalObjects questTargets distance 5",
			"SetSkipBeautify False",
			"PlacePlayer 1 at (0.38, 0.4)",
			"ObjectDef starting villagers: AddItem Gr_Villager x50, cluster distance 8",
			"ObjectDef starting villagers: PlaceAtLoc player 1 at (0.38, 0.4) x1",
			"CommonMapSetup repeat=False elite=False legendary=True",
			"map start: effect ForbidUnit player 1 Gr_Villager True",
			"map start: effect ForbidUnit player 1 Gr_Sie_Palintone True",
			"map start: effect SetTechStatus player 1 GreekAge4 Disabled",
			"map start: effect ForbidUnit player 1 Gr_Bldg_StoreHouse False",
			"map start: effect ForbidUnit player 1 Gr_Bldg_GuardTower False",
			"map start: effect ForbidUnit player 1 Gr_Bldg_Farm False",
			"map start: effect SetTechStatus player 1 TechGatherFarm2 Disabled",
			"CreateTrigger 0 Force_Age_3_P1 active=True runImmediately=True loop=False priority=4",
			"trigger Force_Age_3_P1: effect SetTechStatus player 1 GreekAge1 Done",
			"trigger Force_Age_3_P1: effect SetTechStatus player 1 GreekAge3 Done",
			"Status: \"Done.\" (1)" );
		// Ten forbids: the Greek villager plus the nine Greek military units.
		Assert.Equal( 10, RandomMap.Record.Count( line => line.StartsWith( "map start: effect ForbidUnit player 1 Gr_" ) && line.EndsWith( " True" ) ) );
		Assert.Equal( 20, RandomMap.Record.Count( line => line.EndsWith( " Disabled" ) ) );
		// The AI partner gets no placement or restriction at all.
		Assert.DoesNotContain( RandomMap.Record, line => line.Contains( "player 2" ) || line.Contains( "No_" ) );
	}

	[Fact]
	public void CoopMapNeedsAHumanPartner()
	{
		Run( "Greek", "Norse" );

		Host.AssertInOrder(
			"PlacePlayer 1 at (0.38, 0.4)",
			"PlacePlayer 2 at (0.27, 0.4)",
			"ObjectDef starting villagers: AddItem Gr_Villager x25, cluster distance 7",
			"ObjectDef starting villagers2: AddItem No_Villager x25, cluster distance 7",
			"ObjectDef starting villagers2: PlaceAtLoc player 2 at (0.27, 0.4) x1",
			"Info: MAP SETTINGS: bIsREPEAT:[False], bIsELITE:[False], bIsLEGENDARY:[True], region:[], MainPlayerID:[1], CoopPlayerID:[2]",
			"trigger Force_Age_3_P1: effect ForbidUnit player 2 No_Villager True",
			"trigger Force_Age_3_P1: effect SetTechStatus player 2 NorseAge1 Disabled",
			"trigger Force_Age_3_P2: effect SetTechStatus player 2 NorseAge3 Done" );

		// The second run starts from a cleared record, so these checks see only the AI-partner
		// run.
		Run( "Greek", "Norse:ai" );
		Assert.Contains( "ObjectDef starting villagers: AddItem Gr_Villager x50, cluster distance 8", RandomMap.Record );
		Assert.DoesNotContain( RandomMap.Record, line => line.StartsWith( "PlacePlayer 2" ) );
	}

	[Fact]
	public void MissingScenarioFileStopsBeforeAnythingIsPlaced()
	{
		Run( "Greek", "Norse", bWithScenario: false );

		// The record must be exactly these two status lines, so nothing else may be logged before
		// the failure.
		Assert.Equal( new[] { "Status: \"\" (0.01)", "Status: \"Failed to load. Invalid scenarioFile.\" (1)" }, RandomMap.Record );
	}
}
