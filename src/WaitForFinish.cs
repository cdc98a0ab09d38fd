/// <summary>
/// Steps of the wait for the ergometers' results at the end of a race.
/// </summary>
public enum WaitForFinish
{
    Waiting,
    Received,
    Done
}
