// Plays the host's part: sets up the stand-in engine from the arguments, runs the script's Main()
// and prints what the script asked of the map.
//   Name=Value        a host variable (scenarioFile, MainPlayerID, CoopPlayerID, IsREPEAT, region, ...)
//   P<n>=<Civ>[:ai]   player n of that civ, human unless ":ai" follows
using System;

RandomMap.Reset();
foreach ( string strArg in args )
{
	int nEquals = strArg.IndexOf( '=' );
	if ( nEquals < 1 )
	{
		Console.Error.WriteLine( "usage: Name=Value ... P<n>=<Civ>[:ai] ..." );
		return 1;
	}
	string strName = strArg.Substring( 0, nEquals );
	string strValue = strArg.Substring( nEquals + 1 );
	if ( strName.StartsWith( "P" ) && int.TryParse( strName.Substring( 1 ), out int nPlayer ) )
	{
		string[] astrCiv = strValue.Split( ':' );
		RandomMap.PlayerCivs[nPlayer] = astrCiv[0];
		if ( astrCiv.Length == 1 || astrCiv[1] != "ai" )
			RandomMap.HumanPlayers.Add( nPlayer );
	}
	else
	{
		RandomMap.Variables[strName] = strValue;
	}
}

new RMScript().Main();
foreach ( string strLine in RandomMap.Record )
	Console.WriteLine( strLine );
return 0;
