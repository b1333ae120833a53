//------------------------------------------------------------------------------
// ProtocolError : why a request to the game server failed
// (its numbers differ from the state values that callbacks also receive)
//------------------------------------------------------------------------------
public enum ProtocolError
{
    None = 0,
    Err_NoGetVersion = 101,
    Err_AlreadyRequest = 102,
    Err_SaveWaitTimeOut = 103,
    Err_Network = 104,
    Err_Timeout = 105,
    Err_ResponseCode = 106,
}
