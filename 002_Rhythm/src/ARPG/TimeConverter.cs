using UnityEngine;
using System;

namespace ARPG
{
  public class TimeConverter
  {
    /// <summary>
    /// unixタイムのbase timestamp.
    /// 2010/01/01 00:00:00
    /// </summary>
    private const long UNIX_BASE = 1262304000L;

    /// <summary>
    /// Dateタイムのbase timestamp( .net ).
    /// 2010/01/01 00:00:00
    /// </summary>
    private const long DATI_BASE = 633979008000000000L;

    /// <summary>
    /// arpgタイムをunixタイムへ変換する
    /// </summary>
    public static long arpg2unix(int arpg_time)
    {
      // Example: arpg 60 gives unix 1262304060.
      return (long)arpg_time + UNIX_BASE;
    }

    /// <summary>
    /// unixタイムをarpgタイムへ変換する
    /// </summary>
    public static int unix2arpg(long unix_time)
    {
      // The cast to int keeps only the low 32 bits, so only times within the int range around the
      // base convert back correctly.
      return (int)(unix_time - UNIX_BASE);
    }

    /// <summary>
    /// arpgタイムをnetのDateTimeへ変換する
    /// </summary>
    public static DateTime arpg2datetime(int arpg_time)
    {
      // A DateTime tick is 100 ns, so one second is 10,000,000 ticks; the result has an
      // unspecified Kind.
      return new DateTime((long)arpg_time * 10000000L + DATI_BASE);
    }

    /// <summary>
    /// netのDateTimeをarpgタイムへ変換する
    /// </summary>
    public static int datetime2arpg(DateTime datetime)
    {
      // Integer division drops sub-second ticks, and times before the base round toward zero.
      return (int)((datetime.Ticks - DATI_BASE) / 10000000L);
    }
  }
}
