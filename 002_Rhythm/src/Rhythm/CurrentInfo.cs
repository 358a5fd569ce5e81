/*
 * Plain holder of chip counts and long time values, including two part borders.
 */
namespace Rhythm {
	internal class CurrentInfo
	{
		public int m_maxChipNum;
		public int m_mcMaxChipNum;
		public long m_mcStartTime;
		public long m_mcEndTime;
		public long m_mcVoiceTime;
		public long[] m_partBorder = new long[2];
	}
	

}
