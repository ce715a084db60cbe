// Value wrappers the game keeps its counters in (gold, cubic, stats ...); they convert to and
// from their plain type, so arithmetic and comparisons run on the plain values.
namespace UtilSys
{
	/// <summary>
	/// A default JInt holds 0, and assigning one copies the struct, so two variables never share
	/// one counter.
	/// </summary>
	public struct JInt
	{
		private int m_nValue;
		public JInt(int nValue) { m_nValue = nValue; }
		public static implicit operator JInt(int nValue) { return new JInt(nValue); }
		public static implicit operator int(JInt jValue) { return jValue.m_nValue; }
		/// <summary>
		/// Printing the wrapped number lets a JInt be joined into text directly and show its value,
		/// not the type name.
		/// </summary>
		public override string ToString() { return m_nValue.ToString(); }
	}

	public struct JByte
	{
		private byte m_byValue;
		public JByte(byte byValue) { m_byValue = byValue; }
		/// <summary>
		/// Any int converts, but in the default unchecked context only its low eight bits stay: 300
		/// becomes 44.
		/// </summary>
		public static implicit operator JByte(int nValue) { return new JByte((byte)nValue); }
		public static implicit operator byte(JByte jValue) { return jValue.m_byValue; }
		public override string ToString() { return m_byValue.ToString(); }
	}
}

public struct JShort
{
	private short m_sValue;
	public JShort(short sValue) { m_sValue = sValue; }
	/// <summary>
	/// Likewise only the low sixteen bits stay here, so 40000 becomes -25536.
	/// </summary>
	public static implicit operator JShort(int nValue) { return new JShort((short)nValue); }
	public static implicit operator short(JShort jValue) { return jValue.m_sValue; }
	public override string ToString() { return m_sValue.ToString(); }
}

public struct JFloat
{
	private float m_fValue;
	public JFloat(float fValue) { m_fValue = fValue; }
	/// <summary>
	/// Gives the same value as the implicit float conversion, for callers that ask for it by name.
	/// </summary>
	public float get() { return m_fValue; }
	public static implicit operator JFloat(float fValue) { return new JFloat(fValue); }
	public static implicit operator float(JFloat jValue) { return jValue.m_fValue; }
	public override string ToString() { return m_fValue.ToString(); }
}
