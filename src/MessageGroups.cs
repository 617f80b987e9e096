/// <summary>
/// Message box groups (see MessageMgr.show): 1 notice, 2 error, 3 question.
/// </summary>
public static class InfoMessageController
{
	public const int TYPE_INFO = 1;
	public const int TYPE_CORRECT = 2;
	public const int TYPE_QUESTION = 3;
}

/// <summary>
/// Message box groups for server results; both show a notice box (group 1).
/// </summary>
public static class MESSAGE_TYPE
{
	public const int ServerSentence = 1;
	public const int NotSet = 1;
}
