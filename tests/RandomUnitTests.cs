/*
 * Samples GetRandomUnit repeatedly and compares the set of distinct results against expectations
 * about civ prefixes, age windows, the fallback search and errors. The checks are on reachability,
 * not frequency; 300 draws make it very unlikely that any one of a few candidates is never drawn,
 * but the tests remain probabilistic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using F = RMScript.FactorySubType;

public class RandomUnitTests
{
	/// <summary>
	/// The set keeps only distinct names, so the tests assert which units can appear.
	/// </summary>
	private static HashSet<string> Picks( Func<string> pick )
	{
		return Enumerable.Range( 0, 300 ).Select( _ => pick() ).ToHashSet();
	}

	[Fact]
	public void EveryCivAndStageGivesAUnitOfThatCiv()
	{
		string[] astrCivs = { "Greek", "Egyptian", "Celtic", "Persian", "Babylonian", "Norse" };
		string[] astrPrefixes = { "Gr_", "Eg_", "Ce_", "Pe_", "Ba_", "No_" };
		for ( int nCiv = 0; nCiv < astrCivs.Length; nCiv++ )
		{
			RMScript script = Host.NewScript( astrCivs[nCiv] );
			foreach ( RMScript.EnumGameOfUnit stage in Enum.GetValues<RMScript.EnumGameOfUnit>() )
			{
				foreach ( string strUnit in Picks( () => script.GetRandomUnit( 1, stage ) ).Union( Picks( () => script.GetRandomUnit( 1, stage, true ) ) ) )
					Assert.StartsWith( astrPrefixes[nCiv], strUnit );
			}
		}
	}

	[Fact]
	public void SiegeAndCivLinesJoinFromAgeThree()
	{
		RMScript script = Host.NewScript( "Egyptian" );
		HashSet<string> Late = Picks( () => script.GetRandomUnit( 1, 3, 4, true ) );
		Assert.Contains( "Eg_Sie_Ram", Late );
		Assert.Contains( "Eg_Inf_Medjay", Late );
		Assert.Contains( "Eg_Cav_RoyalChariot", Late );
		// Only the three age-1 Egyptian units appear here, so the age-2 advisor is not among the
		// picks for this call.
		Assert.Equal( new[] { "Eg_Arc_Bowman", "Eg_Cav_Scout", "Eg_Inf_Spearman" }, Picks( () => script.GetRandomUnit( 1, 1, 2, true ) ).Order() );
		Assert.Contains( "Eg_Sie_Palintone", Picks( () => script.GetRandomUnit( 1, 4, 4, true ) ) );

		script = Host.NewScript( "Persian" );
		// The Immortal's first age is 3, and these two calls with different windows are expected
		// to differ on it.
		Assert.Contains( "Pe_Inf_Immortal", Picks( () => script.GetRandomUnit( 1, 3, 4, false ) ) );
		Assert.DoesNotContain( "Pe_Inf_Immortal", Picks( () => script.GetRandomUnit( 1, 2, 4, false ) ) );
	}

	[Fact]
	public void MissingAgesFallBackAndOnlyTheFallbackMayGiveAnAdvisor()
	{
		RMScript script = Host.NewScript( "Greek" );
		// No non-advisor archer at 2: one age lower, without the age-2 advisor.
		Assert.Equal( new[] { "Gr_Arc_Toxotes" }, Picks( () => script.GetRandomUnit( 1, 2, 2, new List<F>{ F.ARC01 } ) ) );
		// None at 3: the advisor variant looks at age 2, where only the advisor is.
		Assert.Equal( new[] { "Gr_Arc_Advisor" }, Picks( () => script.GetRandomUnit( 1, 3, 3, new List<F>{ F.ARC01 } ) ) );
		// A factory the civ lacks uses its stand-in type.
		Assert.Equal( new[] { "Gr_Cav_Prodromos" }, Picks( () => script.GetRandomUnit( 1, 1, 1, new List<F>{ F.CAV02 } ) ) );

		// Nothing in 1..2, nor at 1: the whole range 1..4.
		script = Host.NewScript( "Egyptian" );
		// The camel rider's first age is 3. The window 1 to 2 finds nothing and goes straight to 1
		// to 4; the window 2 to 2 steps down to 1 to 1, finds nothing, and then searches 1 to 4,
		// so both calls return it.
		Assert.Equal( new[] { "Eg_Cav_CamelRider" }, Picks( () => script.GetRandomUnit( 1, 1, 2, new List<F>{ F.SPC02 } ) ) );
		Assert.Equal( new[] { "Eg_Cav_CamelRider" }, Picks( () => script.GetRandomUnit( 1, 2, 2, new List<F>{ F.SPC02 } ) ) );
	}

	[Fact]
	public void EmptyListsThrowAndUnknownCivsFallBackOrThrow()
	{
		// "Roman" is not in the civ table: the stage-based call rejects it with "Civ Not
		// Supported", while the factory-based calls below treat it as Greek.
		RMScript script = Host.NewScript( "Roman" );
		// An empty factory list and an empty RandomInfo list both throw a plain Exception.
		Assert.Throws<Exception>( () => script.GetRandomUnit( 1, 1, 4, new List<F>() ) );
		Assert.Throws<Exception>( () => script.GetRandomUnit( 1, new List<RMScript.RandomInfo>() ) );
		Assert.Equal( "Civ Not Supported", Assert.Throws<Exception>( () => script.GetRandomUnit( 1, RMScript.EnumGameOfUnit.Early ) ).Message );

		Assert.Equal( new[] { "Gr_Inf_Hoplite" }, Picks( () => script.GetRandomUnit( 1, 1, 1, new List<F>{ F.INF01 } ) ) );
		Assert.StartsWith( "Gr_", script.GetRandomUnit( 1, new List<RMScript.RandomInfo>{ new RMScript.RandomInfo(){ MinAge = 3, MaxAge = 3, ThisFactory = F.SIE01 } } ) );
	}
}
