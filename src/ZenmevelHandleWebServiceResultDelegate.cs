/// <summary>
/// Receives the result data of a web service call as a string.
/// </summary>
public delegate void ZenmevelHandleWebServiceResultDelegate( string ResultData );
