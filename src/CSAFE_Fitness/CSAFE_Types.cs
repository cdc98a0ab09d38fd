/*
 * Declares CSAFE enums, including the frame start, stop and byte-stuffing flag bytes, and a
 * manager that holds the CSAFE_Session it was built with.
 */
namespace CSAFE_Fitness
{
    public enum MachineState
    {
        OffLine
    }

    public enum FrameStatus
    {
        prevNotRdy
    }

    public enum CSAFE_SPECIAL_CHARACTERS
    {
        CSAFE_FRAME_STANDARD_START_FLAG = 0xF0,
        CSAFE_FRAME_EXTENDED_START_FLAG = 0xF1,
        CSAFE_FRAME_STOP_FLAG = 0xF2,
        CSAFE_FRAME_BYTE_STUFFING_STUFF_CHAR = 0xF3
    }

    /// <summary>
    /// Keeps the session that a device's configuration data belongs to.
    /// </summary>
    public class CSAFE_ConfigurationDataManager
    {
        public CSAFE_Session Session;

        public CSAFE_ConfigurationDataManager(ref CSAFE_Session Session)
        {
            // The session is passed by ref but only copied here, so later reassigning the caller's
            // variable does not reach this field.
            this.Session = Session;
        }
    }
}
