// Stand-in for the Kakao SDK (KakaoFriends, KakaoLocalUser): no Kakao account here, so the friend
// lists are empty and the local user has not blocked messages.
using System.Collections.Generic;

public class KakaoFriends
{
	public static readonly KakaoFriends Instance = new KakaoFriends();

	public readonly List<Friend> friends = new List<Friend>();
	public readonly List<Friend> appFriends = new List<Friend>();

	public class Friend
	{
		public string userid;
		public string nickname;
		public string profileImageUrl;
		public string hashedTalkUserId;
		public bool messageBlocked;
	}
}

public class KakaoLocalUser
{
	public static readonly KakaoLocalUser Instance = new KakaoLocalUser();

	public bool messageBlocked;
}
