// Result codes of a reply (int16 on the wire). eFRET_OK and eFRET_SUCCESS are the same value:
// handlers return eFRET_OK and Dispatch takes eFRET_SUCCESS as a successful reply.
namespace JEvtSys
{
	public enum JError : short
	{
		eFRET_SUCCESS = 0,
		eFRET_OK = eFRET_SUCCESS,
		eFRET_FAILED = 1,
		eFRET_HACK_DETECTED,
		eFRET_WRONG_AUTH_CODE,
		eFRET_FRIEND_DAY_DEL_MAX,
		eFRET_GUILD_RAID_JOIN_NOT,
		eFRET_GUILD_RAID_NOT_GENERATE,
		eFRET_WORLD_BOSS_NOT_GENERATE,
	}
}
