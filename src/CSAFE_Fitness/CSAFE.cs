/*
 * Holds the state reported by a CSAFE fitness machine, ties each HID device to a shared session,
 * and builds outgoing frames. Callers add command blocks to a CSAFE_Frame (usually the session's
 * TxFrame) with AddCommandBlock until the length limit refuses one. GetFormattedTXData then wraps
 * the collected bytes with a report ID, an extended start flag, byte stuffing, an XOR checksum and
 * a stop flag. CSAFE_ConfigurationData keeps raw integer fields and exposes converted values
 * through read-only properties.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace CSAFE_Fitness
{
    [Serializable]
    public class CSAFE_ConfigurationData
    {
        public bool FrameCount = false;

        public bool StatusReservedFlag = false;
        
        public int PM3ExtensionCode = 0;

        #region PM4 Configuration Data

        // Workout Time (Hours, Minutes, Seconds)
        public int WorkoutHours = 0;
        public int WorkoutMinutes = 0;
        public int WorkoutSeconds = 0;
        
        /// <summary>
        /// Raw and units fields are internal so code in the same assembly, such as the serializer,
        /// can copy them directly; the public getters below convert only the raw values.
        /// </summary>
        internal int _WorkoutDistanceRaw = 0;
        internal int _WorkoutDistanceUnits = 0;
        internal int _PaceRaw = 0;
        internal int _PaceUnits = 0;
        internal int _PowerRaw = 0;
        internal int _PowerUnits = 0;
        public int Calories = 0;
        internal int _CadenceRaw = 0;
        internal int _CadenceUnits = 0;
        #endregion PM4 Configuration Data

        public int HeartRateBPM = 0;

        public MachineState SlaveState = MachineState.OffLine;

        public FrameStatus PrevFrameStatus = FrameStatus.prevNotRdy;
      
        /// <summary>
        /// This is the value returned by the first ErrorCode read if nothing has written the field
        /// before.
        /// </summary>
        internal int _ErrorCode = 0x9999;
        /// <summary>
        /// Reading is destructive: the getter returns the stored code and sets it to 0, so a second
        /// read returns 0 until the field is written again.
        /// </summary>
        public int ErrorCode
        {
            get
            {
                int Return = _ErrorCode;
                _ErrorCode = 0;
                return Return; // Note: ErrorCode resets after first read.
            }
        }
        /// <summary>
        /// Example: 1 h 2 min 3 s gives 3600 + 120 + 3 = 3723.
        /// </summary>
        public int WorkoutTotalSeconds
        {
            get
            {
                return (WorkoutHours * 60 * 60) + (WorkoutMinutes * 60) + WorkoutSeconds;
            }
        }


        /// <summary>
        /// The "00" format pads each part to two digits, so 1, 2 and 3 become "01:02:03".
        /// </summary>
        public string WorkoutDuration
        {
            get
            {
                string r = $"{WorkoutHours.ToString("00"),2}:{WorkoutMinutes.ToString("00"), 2}:{WorkoutSeconds.ToString("00"), 2}";
                return r;
            }
        }


        public int WorkoutDistanceMeters
        {
            get
            {
                return _WorkoutDistanceRaw;
            }
        }

        /// <summary>
        /// The raw pace is in half-seconds; a raw value of 250 gives 125.0 seconds.
        /// </summary>
        public double PaceSecPer500
        {
            get
            {
                return (double)_PaceRaw / 2.0;
            }
        }

        public int PowerWatts
        {
            get
            {
                return _PowerRaw;
            }
        }

        public int Cadence
        {
            get
            {
                return _CadenceRaw;
            }
        }


    }

    /// <summary>
    /// The parameterless constructor leaves Device, Stream and ConfigData null.
    /// </summary>
    public class CSAFE_Device
    {
        public HidSharp.HidDevice Device;
        public HidSharp.HidStream Stream;
        public CSAFE_ConfigurationDataManager ConfigData;

        public CSAFE_Device()
        {

        }
        /// <summary>
        /// Session is passed by ref into the configuration manager, which is built before Device is
        /// assigned.
        /// </summary>
        public CSAFE_Device(ref CSAFE_Session Session,HidSharp.HidDevice NewDevice)
        {
            ConfigData = new CSAFE_ConfigurationDataManager(ref Session);
            Device = NewDevice;
        }
        /// <summary>
        /// The finalizer flushes, closes and disposes the stream only if one was assigned, so a
        /// device that never opened a stream finalizes without touching it.
        /// </summary>
        ~CSAFE_Device()
        {
            if (Stream == null) return;
            Stream.Flush();
            Stream.Close();
            Stream.Dispose();
        }
    }
    /// <summary>
    /// Devices are keyed by an int chosen by the caller, and all of them share the single TxFrame.
    /// </summary>
    public class CSAFE_Session
    {
        public Dictionary<int,CSAFE_Device> Devices = new Dictionary<int, CSAFE_Device>();


        public CSAFE_Frame TxFrame = new CSAFE_Frame();


        public CSAFE_Session()
        {

        }
    }

    /// <summary>
    /// Accumulates unstuffed command bytes in RawData and produces the wire form on demand.
    /// </summary>
    public class CSAFE_Frame
    {
        public int RawDataLength { get { return RawData.Length; } }
        TelreTo.DALLELIX_Utils _Utils = new TelreTo.DALLELIX_Utils();
        /// <summary>
        /// The limit counts only the unstuffed RawData bytes, not the report ID, flags, stuffing or
        /// checksum added by GetFormattedTXData.
        /// </summary>
        int _MAX_TX_FRAME_LENGTH = 120;
        public byte[] RawData = new byte[0];
        public CSAFE_Frame()
        {
        }
        public CSAFE_Frame(int MaxLength)
        {
            _MAX_TX_FRAME_LENGTH = MaxLength;
        }

        public void ResetFrame()
        {
            RawData = new byte[0];
        }

        /// <summary>
        /// Returns false and leaves RawData unchanged if the block would push the total past the
        /// limit. For example, with a limit of 120, 118 stored bytes plus a 3-byte block gives 121
        /// and is refused. Otherwise it copies the old bytes and the block into a new array.
        /// </summary>
        public bool AddCommandBlock(byte[] CmdBlock)
        {
            int NewLength = RawData.Length + CmdBlock.Length;
            if (NewLength > _MAX_TX_FRAME_LENGTH)
            {
                return false;
            }
            byte[] Temp = new byte[NewLength];
            System.Array.Copy(RawData, 0, Temp, 0, RawData.Length);
            System.Array.Copy(CmdBlock, 0, Temp, RawData.Length, CmdBlock.Length);
            RawData = Temp;

            return true;
        }

        /// <summary>
        /// A unified frame complies with the Communication Protocol,  that begins 
        /// with an extended start flag (F1), includes application byte stuffing and accounts for the length limitations of the HID.
        /// </summary>
        public byte[] GetFormattedTXData(byte Report)
        {
            // The checksum is the XOR of the unstuffed payload bytes, so an empty RawData gives 0.
            byte XORedByte = 0;
            // Writing starts at index 2 because index 0 holds the report ID and index 1 holds the
            // start flag.
            uint Count = 2; 
            byte[] TempArray = new byte[1024];

            TempArray[0] = Report; // Report ID, Not Defined in CSAFE
            TempArray[1] = (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_EXTENDED_START_FLAG; // Extended Start Flag (F1)

            // Byte Stuffing, Usage Guide for Byte Stuffing Character (F3)
            foreach (byte b in RawData)
            {
                XORedByte ^= b;
                // Each payload byte that equals a flag or the stuff character becomes two bytes:
                // the stuff character, then 0x00 to 0x03 identifying which one it was.
                switch (b)
                {
                    case (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_STANDARD_START_FLAG: TempArray[Count++] = (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_BYTE_STUFFING_STUFF_CHAR; TempArray[Count++] = 0x00; break;
                    case (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_EXTENDED_START_FLAG: TempArray[Count++] = (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_BYTE_STUFFING_STUFF_CHAR; TempArray[Count++] = 0x01; break;
                    case (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_STOP_FLAG: TempArray[Count++] = (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_BYTE_STUFFING_STUFF_CHAR; TempArray[Count++] = 0x02; break;
                    case (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_BYTE_STUFFING_STUFF_CHAR: TempArray[Count++] = (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_BYTE_STUFFING_STUFF_CHAR; TempArray[Count++] = 0x03; break;
                    default: TempArray[Count++] = b; break;
                }
            }

            // XOR Checksum
            switch (XORedByte)
            {
                // The checksum byte is escaped the same way, because an unescaped flag value here
                // would end or restart the frame early.
                case (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_STANDARD_START_FLAG: TempArray[Count++] = (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_BYTE_STUFFING_STUFF_CHAR; TempArray[Count++] = 0x00; break;
                case (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_EXTENDED_START_FLAG: TempArray[Count++] = (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_BYTE_STUFFING_STUFF_CHAR; TempArray[Count++] = 0x01; break;
                case (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_STOP_FLAG: TempArray[Count++] = (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_BYTE_STUFFING_STUFF_CHAR; TempArray[Count++] = 0x02; break;
                case (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_BYTE_STUFFING_STUFF_CHAR: TempArray[Count++] = (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_BYTE_STUFFING_STUFF_CHAR; TempArray[Count++] = 0x03; break;
                default: TempArray[Count++] = XORedByte; break;
            }

            //End
            TempArray[Count++] = (int)CSAFE_SPECIAL_CHARACTERS.CSAFE_FRAME_STOP_FLAG; // Stop Flag (F2)


            //Pull out the formatted frame
            byte[] TXFormattedFrame = new byte[Count];
            // Count is the exact formatted length. For three ordinary payload bytes and an
            // ordinary checksum it is 2 + 3 + 1 + 1 = 7.
            Array.Copy(TempArray, TXFormattedFrame, Count);

            return TXFormattedFrame;
        }


        public string DumpTXFrame(byte Report)
        {
            // The dump is built from a freshly formatted frame each call, so it always reflects
            // the current RawData.
            return _Utils.DumpHex(GetFormattedTXData(Report));
        }

        public override string ToString()
        {
            return _Utils.DumpHex(RawData);
        }
    }
}
