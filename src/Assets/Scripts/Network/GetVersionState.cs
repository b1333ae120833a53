//------------------------------------------------------------------------------
// GetVersionState : state of the version check
//------------------------------------------------------------------------------
public enum GetVersionState
{
    None = 0,
    Waiting,
    Ok,
    OkBinaryUpdate,
    Error,
}
