namespace iWebAssistLib
{
    /// <summary>
    /// Event interface of the helper control; no event is used, so it declares none.
    /// </summary>
    public interface _DiWebAssistEvents
    {
    }
}
