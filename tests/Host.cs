using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The stand-in engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

internal static class Host
{
	// Resets the stand-in with players 1, 2, ... of these civs, as the example does: "Norse:ai" is not human.
	public static RMScript NewScript( params string[] astrPlayers )
	{
		RandomMap.Reset();
		for ( int nIndex = 0; nIndex < astrPlayers.Length; nIndex++ )
		{
			string[] astrCiv = astrPlayers[nIndex].Split( ':' );
			RandomMap.PlayerCivs[nIndex + 1] = astrCiv[0];
			if ( astrCiv.Length == 1 )
				RandomMap.HumanPlayers.Add( nIndex + 1 );
		}
		return new RMScript();
	}

	// Asserts that each line is in the record, after the one before it.
	public static void AssertInOrder( params string[] astrLines )
	{
		int nFrom = 0;
		foreach ( string strLine in astrLines )
		{
			int nAt = RandomMap.Record.IndexOf( strLine, nFrom );
			Assert.True( nAt >= 0, "missing in order: " + strLine );
			nFrom = nAt + 1;
		}
	}

	public static int TriggerId( string strName )
	{
		string strLine = RandomMap.Record.Single( line => line.StartsWith( "CreateTrigger " ) && line.Contains( " " + strName + " " ) );
		return int.Parse( Regex.Match( strLine, @"^CreateTrigger (\d+) " ).Groups[1].Value );
	}
}
