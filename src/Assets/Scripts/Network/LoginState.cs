//------------------------------------------------------------------------------
// LoginState : state of the login
//------------------------------------------------------------------------------
public enum LoginState
{
    /// <summary>
    /// Members after None count up from 0, so Waiting is 1 and Error is 6.
    /// </summary>
    None = 0,
    Waiting,
    Ok,
    Join,
    OkDiffTimestamp,
    ErrorDiffVersionNum,
    Error,
}
