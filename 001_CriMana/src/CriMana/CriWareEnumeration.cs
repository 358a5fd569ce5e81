/*
 * Value types for CriMana: enums with explicit integer values for alpha composition and codec
 * kind, and structs holding audio properties and event-point data.
 */
namespace CriMana {
    public enum AlphaType {
        CompoOpaq           = 0,
        CompoAlphaFull      = 1,
        CompoAlpha3Step     = 2,
        CompoAlpha32Bit     = 3
    }

    public struct AudioInfo {
        public uint             samplingRate;
        public uint             numChannels;
        public uint             totalSamples;
    }

    public enum CodecType {
        Unknown                 = 0,
        SofdecPrime             = 1,
        H264                    = 5
    }

    public struct EventPoint {
        /// <summary>
        /// Both IntPtr fields are raw pointers paired with size fields; nothing here reads or frees
        /// them.
        /// </summary>
        public System.IntPtr cueName;
        public uint          cueNameSize;
        public ulong         time;
        public ulong         tunit;
        public int           type;
        public System.IntPtr paramString;
        public uint          paramStringSize;
        public uint          cntCallback;
    }

}
