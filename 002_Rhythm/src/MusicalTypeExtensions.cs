/// <summary>
/// Extension methods on MusicalData.Type: Next cycles through NORMAL to EXTRA and wraps from EXTRA
/// back to NORMAL, and ToName returns a selection label, which is empty for NO and MAX.
/// </summary>
public static class MusicalTypeExtensions
{
	public static MusicalData.Type Next( this MusicalData.Type _type )
	{
		int next = (int)_type + 1;
		MusicalData.Type nextType = (MusicalData.Type)next;
		if( nextType == MusicalData.Type.MAX )
		{
			nextType = MusicalData.Type.NORMAL;
		}
		return( nextType );
	}

	public static string ToName( this MusicalData.Type _type )
	{
		switch( _type )
		{
		case MusicalData.Type.NORMAL:	return( "選擇通常曲目" );	// 通常
		case MusicalData.Type.SPECIAL:	return( "選擇特別曲目" );	// 特殊
		case MusicalData.Type.EVENT:	return( "選擇活動曲目" );	// イベント
		case MusicalData.Type.EXTRA:	return( "選擇EXTRA曲目" );	// エクストラ
		default:				return( string.Empty );
		}
	}
}
