namespace JDict
{
	// JData.Boss and JData.WorldBoss hand these out, but no caller reads a member of either, so
	// they hold no table.
	public class JDictBoss
	{
	}

	public class JDictWorldBoss
	{
	}
}
