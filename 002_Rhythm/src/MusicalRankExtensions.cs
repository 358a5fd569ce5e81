/*
 * Extension methods on MusicalData.Rank for cycling difficulties and getting their display name
 * and label colour.
 */
using UnityEngine;

public static class MusicalRankExtensions
{
	public static MusicalData.Rank Next( this MusicalData.Rank _rank )
	{
		// MASTER wraps round to EASY. NO, value 0, also steps to EASY.
		int next = (int)_rank + 1;
		MusicalData.Rank nextRank = (MusicalData.Rank)next;
		if( nextRank == MusicalData.Rank.MAX )
		{
			nextRank = MusicalData.Rank.EASY;
		}
		return( nextRank );
	}

	public static string ToName( this MusicalData.Rank _rank )
	{
		switch( _rank )
		{
		case MusicalData.Rank.EASY:		return( "EASY" );
		case MusicalData.Rank.NORMAL:	return( "NORMAL" );
		case MusicalData.Rank.HARD:		return( "HARD" );
		case MusicalData.Rank.EXPERT:	return( "EXPERT" );
		case MusicalData.Rank.MASTER:	return( "MASTER" );
		default:				return( "NO" );
		}
	}

	public static Color32 ToColor( this MusicalData.Rank _rank )
	{
		switch( _rank )
		{
		case MusicalData.Rank.EASY:		return( new Color32( 0x47, 0xC3, 0xCB, 0xFF ) );
		case MusicalData.Rank.NORMAL:	return( new Color32( 0x8B, 0xC0, 0x3F, 0xFF ) );
		case MusicalData.Rank.HARD:		return( new Color32( 0xF9, 0x92, 0x4B, 0xFF ) );
		case MusicalData.Rank.EXPERT:	return( new Color32( 0xEA, 0x2B, 0x2B, 0xFF ) );
		case MusicalData.Rank.MASTER:	return( new Color32( 0xB5, 0x4C, 0xCC, 0xFF ) );
		// Values outside EASY to MASTER reuse the EASY colour.
		default:						return( new Color32( 0x47, 0xC3, 0xCB, 0xFF ) );	// ありえないけど
		}
	}
}
