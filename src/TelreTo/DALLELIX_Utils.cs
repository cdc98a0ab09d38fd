/*
 * Gives a readable hex dump for frame bytes and a fixed binary layout for saving and restoring
 * CSAFE_ConfigurationData. The serializer and deserializer walk the same fields in the same order,
 * so the two methods must change together.
 */
using System.IO;
using CSAFE_Fitness;
using static CSAFE_Fitness.CSAFE_ConfigurationData;

namespace TelreTo
{
    
    public class DALLELIX_Utils
    {
        /// <summary>
        /// Writes a header with the byte count, then each byte as two lowercase hex digits,
        /// breaking the line after every 16th byte; 20 bytes give one line of 16 and one of 4.
        /// </summary>
        public string DumpHex(byte[] buff)
        {
            int I = 0;
            string S = string.Format("[{0,03}] ---\n", buff.Length);
            foreach (byte b in buff)
            {
                S += string.Format("{0:x02} ", b);
                if (((++I) % 16) == 0)
                {
                    S += "\n";
                }
            }
            S += "\n      ---   \n";
            return S;
        }

        /// <summary>
        /// BinaryWriter writes each bool as 1 byte and each int as 4 little-endian bytes, so the 2
        /// bools and 17 ints here always total 70 bytes.
        /// </summary>
        public byte[] SerializedConfigData(CSAFE_Fitness.CSAFE_ConfigurationData Data)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(ms))
            {
                writer.Write(Data.FrameCount);
                writer.Write(Data.StatusReservedFlag);
                writer.Write(Data.PM3ExtensionCode);
                writer.Write(Data.WorkoutHours);
                writer.Write(Data.WorkoutMinutes);
                writer.Write(Data.WorkoutSeconds);
                writer.Write(Data._WorkoutDistanceRaw);
                writer.Write(Data._WorkoutDistanceUnits);
                writer.Write(Data._PaceRaw);
                writer.Write(Data._PaceUnits);
                writer.Write(Data._PowerRaw);
                writer.Write(Data._PowerUnits);
                writer.Write(Data.Calories);
                writer.Write(Data._CadenceRaw);
                writer.Write(Data._CadenceUnits);
                writer.Write(Data.HeartRateBPM);
                // Enums are stored as their int values and cast back on reading.
                writer.Write((int)Data.SlaveState);
                writer.Write((int)Data.PrevFrameStatus);
                // The field is read directly, so serializing does not clear the error code the way
                // the ErrorCode property does.
                writer.Write(Data._ErrorCode);
                writer.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Reads fields in exactly the order they were written. Input shorter than 70 bytes makes
        /// BinaryReader throw EndOfStreamException, and any bytes after the last field are ignored.
        /// </summary>
        public CSAFE_Fitness.CSAFE_ConfigurationData DeSerializedConfigData(byte[] SerialData)
        {
            CSAFE_Fitness.CSAFE_ConfigurationData Data = new CSAFE_Fitness.CSAFE_ConfigurationData();
            using (BinaryReader reader = new BinaryReader(new MemoryStream(SerialData)))
            {
                Data.FrameCount = reader.ReadBoolean();
                Data.StatusReservedFlag = reader.ReadBoolean();
                Data.PM3ExtensionCode = reader.ReadInt32();
                Data.WorkoutHours = reader.ReadInt32();
                Data.WorkoutMinutes = reader.ReadInt32();
                Data.WorkoutSeconds = reader.ReadInt32();
                Data._WorkoutDistanceRaw = reader.ReadInt32();
                Data._WorkoutDistanceUnits = reader.ReadInt32();
                Data._PaceRaw = reader.ReadInt32();
                Data._PaceUnits = reader.ReadInt32();
                Data._PowerRaw = reader.ReadInt32();
                Data._PowerUnits = reader.ReadInt32();
                Data.Calories = reader.ReadInt32();
                Data._CadenceRaw = reader.ReadInt32();
                Data._CadenceUnits = reader.ReadInt32();
                Data.HeartRateBPM = reader.ReadInt32();
                Data.SlaveState = (MachineState)reader.ReadInt32();
                Data.PrevFrameStatus = (FrameStatus)reader.ReadInt32();
                Data._ErrorCode = reader.ReadInt32();
            }
            return Data;
        }

    }
}
