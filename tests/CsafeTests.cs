/*
 * Checks CSAFE framing and the configuration data helper: byte stuffing of flag values in body and
 * checksum, refusal of a block past a frame's limit, and a round trip through SerializedConfigData
 * and DeSerializedConfigData. The assembly attribute stops xUnit running any tests of this
 * assembly in parallel, which matters because Game swaps the console and the working directory for
 * the whole process.
 */
using CSAFE_Fitness;
using TelreTo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CsafeTests
{
    [Fact]
    public void FormattedFrameStuffsEveryFlagByteAndTheChecksum()
    {
        var frame = new CSAFE_Frame();
        Assert.True(frame.AddCommandBlock(new byte[] { 0x10, 0xF0, 0xF1, 0xF2, 0xF3 }));

        // The result is the given first byte, the 0xF1 start flag, the body with each byte from
        // 0xF0 to 0xF3 sent as 0xF3 and its low two bits (0xF2 becomes F3 02), the checksum, and
        // the 0xF2 stop flag.
        byte[] data = frame.GetFormattedTXData(0x01);

        // checksum 0x10 ^ F0 ^ F1 ^ F2 ^ F3 = 0x10, then the stop flag
        Assert.Equal(new byte[] { 0x01, 0xF1, 0x10, 0xF3, 0x00, 0xF3, 0x01, 0xF3, 0x02, 0xF3, 0x03, 0x10, 0xF2 }, data);
    }

    [Fact]
    public void ChecksumEqualToAFlagIsStuffedToo()
    {
        var frame = new CSAFE_Frame();
        frame.AddCommandBlock(new byte[] { 0x01, 0xF0 });

        // 0x01 ^ 0xF0 = 0xF1, the extended start flag
        Assert.Equal(new byte[] { 0x02, 0xF1, 0x01, 0xF3, 0x00, 0xF3, 0x01, 0xF2 }, frame.GetFormattedTXData(0x02));
    }

    [Fact]
    public void BlockPastTheLengthLimitIsRefusedAndTheFrameKept()
    {
        // With a limit of 4, the 3-byte block fits but 2 more would make 5, so the second block is
        // refused.
        var frame = new CSAFE_Frame(4);
        Assert.True(frame.AddCommandBlock(new byte[] { 1, 2, 3 }));

        Assert.False(frame.AddCommandBlock(new byte[] { 4, 5 }));

        Assert.Equal(new byte[] { 1, 2, 3 }, frame.RawData);
        Assert.Equal("[  3] ---\n01 02 03 \n      ---   \n", frame.ToString());
    }

    [Fact]
    public void ConfigurationDataRoundTripsAndErrorCodeIsReadOnce()
    {
        var utils = new DALLELIX_Utils();
        var data = new CSAFE_ConfigurationData { WorkoutHours = 1, WorkoutMinutes = 2, WorkoutSeconds = 3, Calories = 42, FrameCount = true };

        byte[] bytes = utils.SerializedConfigData(data);
        CSAFE_ConfigurationData back = utils.DeSerializedConfigData(bytes);

        Assert.Equal(70, bytes.Length);
        Assert.Equal("01:02:03", back.WorkoutDuration);
        Assert.Equal(3723, back.WorkoutTotalSeconds);
        Assert.Equal(42, back.Calories);
        Assert.True(back.FrameCount);
        // The first read gives 0x9999 and the second 0, so reading the error code clears it.
        Assert.Equal(0x9999, back.ErrorCode);
        Assert.Equal(0, back.ErrorCode);
    }
}
