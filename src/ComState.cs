/// <summary>
/// States of the communication with ErgRace. The first one is the default, on which WS_Client.Update does nothing.
/// </summary>
public enum ComState
{
    ErrorConnectionNotOpen,
    ErrorDisconnected,
    ReadyToDiscover,
    WaitingDiscover,
    TestingDiscover,
    ReadyToNumber,
    WaitingNumberAll,
    GetNumbering,
    ReceiveNumbering,
    NumberingDone,
    ReadyToPrepare,
    Prepare,
    ReadyToStart,
    Starting,
    StartReady,
    StartSet,
    ReceivedFalseStart,
    FalseStart,
    Racing,
    ReceiveDataUpdate,
    ReceiveDataResults,
    RaceFinished,
    Results
}
