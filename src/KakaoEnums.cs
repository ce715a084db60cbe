/// <summary>
/// Enumerates account, friend, messaging, leaderboard and game-data operations, with Unknown as the
/// zero default, and separates link messages from game messages.
/// </summary>
public enum KakaoAction
{
	Unknown = 0,
	Init = 1,
	Authorized = 2,
	Login = 3,
	LocalUser = 4,
	Friends = 5,
	SendLinkMessage = 6,
	PostToKakaoStory = 7,
	Logout = 8,
	Unregister = 9,
	Token = 10,
	ShowAlertMessage = 11,
	Test = 12,
	LoadGameInfo = 13,
	LoadGameUserInfo = 14,
	UpdateUser = 15,
	UseHeart = 16,
	UpdateResult = 17,
	UpdateMultipleResults = 18,
	LoadLeaderboard = 19,
	BlockMessage = 20,
	SendGameMessage = 21,
	SendInviteGameMessage = 22,
	LoadGameFriends = 23,
	LoadGameMessages = 24,
	AcceptGameMessage = 25,
	AcceptAllGameMessages = 26,
	DeleteUser = 27,
}

public enum KakaoMessageType
{
	Unknown = 0,
	LinkMessage = 1,
	GameMessage = 2,
}
