/// <summary>
/// Values passed as RequestToServer's connecting_vc_type: 1 shows the waiting overlay, 2 the
/// second overlay, 0 none (background requests).
/// </summary>
public enum SERVER_NUMBER { SERVER0, SERVER1, SERVER2 }

/// <summary>
/// A request the player waits for: POST shows the waiting overlay (connecting_vc_type 1).
/// </summary>
public enum NETWORK_METHOD { POST = 1 }

/// <summary>
/// A request the player waits for: POST shows the waiting overlay (connecting_vc_type 1).
/// </summary>
public enum ConnProtocol { POST = 1 }

/// <summary>
/// Message indexes (msg_N of the language file) of the network error boxes; both add the error
/// text on a second line.
/// </summary>
public enum ERROR_MESSAGE { NETWORK_ERROR = 0, NETWORK_ERROR_RECONNECT = 1 }

/// <summary>
/// Message index shown when the server answers "turn_over".
/// </summary>
public enum NOTICE_MESSAGE { TURN_OVER = 2 }
