// The project's payload serializer, one byte layout for the client and the stand-in server:
// little-endian; bool/byte/sbyte 1 byte; short/ushort/char 2; int/uint/float 4; long/ulong/double 8;
// DateTime as int64 ToBinary; string = int16 UTF-8 byte count + bytes; enum = its underlying type;
// JInt/JShort/JByte/JFloat = their plain value; array, List<T> = int16 count + elements;
// Dictionary<K,V> = int16 count + (key, value) pairs; any other class or struct = its public
// instance fields, base class first, each class's fields in declaration order.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

public partial class JEventBuff
{
	/// <summary>
	/// Written bytes accumulate here. Put appends and Get reads from m_nReadIdx, so writing never
	/// moves the read position.
	/// </summary>
	public List<byte> m_listBuff;
	/// <summary>
	/// Read cursor into m_listBuff; each Get moves it past what it consumed.
	/// </summary>
	protected int m_nReadIdx = 0;

	/// <summary>
	/// Per-type field order, built once by GetFields; the concurrent dictionary lets several
	/// threads fill and read the cache at once.
	/// </summary>
	private static ConcurrentDictionary<Type, FieldInfo[]> s_dictFields = new ConcurrentDictionary<Type, FieldInfo[]>();

	public JEventBuff()
	{
		m_listBuff = new List<byte>();
	}

	public JEventBuff(byte[] byBuff)
	{
		// The List constructor copies the array, so later changes to byBuff do not reach this
		// buffer.
		m_listBuff = new List<byte>(byBuff);
	}

	public void ResetReadIdx()
	{
		// Lets the same bytes be decoded again from the start.
		m_nReadIdx = 0;
	}

	public JEventBuff Put<T>(T value)
	{
		// The layout follows the static type T, not the runtime type, so an object put as its base
		// class writes only the base fields.
		Write(typeof(T), value);
		return this;
	}

	public JEventBuff Get<T>(ref T value)
	{
		// The current value is passed in so lists, dictionaries and class objects are refilled in
		// place; arrays, strings and plain values are replaced.
		value = (T)Read(typeof(T), value);
		return this;
	}

	private void PutRaw(ulong uValue, int nSize)
	{
		for (int i = 0; i < nSize; i++)
		{
			// Lowest byte first. A short -2 arrives sign-extended as 0xFFFFFFFFFFFFFFFE, and only
			// its low two bytes, FE FF, are written.
			m_listBuff.Add((byte)(uValue >> (8 * i)));
		}
	}

	private ulong GetRaw(int nSize)
	{
		// Checked before anything is consumed, so a short buffer throws with the cursor unchanged.
		if (m_nReadIdx + nSize > m_listBuff.Count)
		{
			throw new InvalidOperationException("JEventBuff read past end (" + m_nReadIdx + "+" + nSize + " > " + m_listBuff.Count + ")");
		}
		ulong uValue = 0;
		for (int i = 0; i < nSize; i++)
		{
			// Rebuilds the value low byte first; the caller's cast to a signed type restores the
			// sign, so FE FF read as a short is -2.
			uValue |= (ulong)m_listBuff[m_nReadIdx + i] << (8 * i);
		}
		m_nReadIdx += nSize;
		return uValue;
	}

	private static FieldInfo[] GetFields(Type type)
	{
		return s_dictFields.GetOrAdd(type, t =>
		{
			List<Type> listTypes = new List<Type>();
			// Walks up the base chain and inserts at the front, so the root base class's fields
			// come out first; object and ValueType contribute nothing.
			for (Type cur = t; cur != null && cur != typeof(object) && cur != typeof(ValueType); cur = cur.BaseType)
			{
				listTypes.Insert(0, cur);
			}
			List<FieldInfo> listFields = new List<FieldInfo>();
			foreach (Type cur in listTypes)
			{
				FieldInfo[] fields = cur.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				// Type.GetFields promises no order, so fields are sorted by metadata token to get
				// the same order on both ends.
				Array.Sort(fields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
				listFields.AddRange(fields);
			}
			return listFields.ToArray();
		});
	}

	private void Write(Type type, object value)
	{
		if (type.IsEnum)
		{
			type = Enum.GetUnderlyingType(type);
			value = value == null ? Activator.CreateInstance(type) : Convert.ChangeType(value, type);
		}

		if (type == typeof(bool)) PutRaw((bool)value ? 1UL : 0UL, 1);
		else if (type == typeof(byte)) PutRaw((byte)value, 1);
		else if (type == typeof(sbyte)) PutRaw((ulong)(sbyte)value, 1);
		else if (type == typeof(short)) PutRaw((ulong)(short)value, 2);
		else if (type == typeof(ushort)) PutRaw((ushort)value, 2);
		else if (type == typeof(char)) PutRaw((char)value, 2);
		else if (type == typeof(int)) PutRaw((ulong)(int)value, 4);
		else if (type == typeof(uint)) PutRaw((uint)value, 4);
		else if (type == typeof(long)) PutRaw((ulong)(long)value, 8);
		else if (type == typeof(ulong)) PutRaw((ulong)value, 8);
		else if (type == typeof(float)) PutRaw((uint)BitConverter.SingleToInt32Bits((float)value), 4);
		else if (type == typeof(double)) PutRaw((ulong)BitConverter.DoubleToInt64Bits((double)value), 8);
		else if (type == typeof(DateTime)) PutRaw((ulong)((DateTime)value).ToBinary(), 8);
		else if (type == typeof(UtilSys.JInt)) PutRaw((ulong)(int)(UtilSys.JInt)value, 4);
		else if (type == typeof(UtilSys.JByte)) PutRaw((byte)(UtilSys.JByte)value, 1);
		else if (type == typeof(JShort)) PutRaw((ulong)(short)(JShort)value, 2);
		else if (type == typeof(JFloat)) PutRaw((uint)BitConverter.SingleToInt32Bits((JFloat)value), 4);
		else if (type == typeof(string))
		{
			byte[] byStr = Encoding.UTF8.GetBytes((string)value ?? string.Empty);
			PutRaw((ulong)byStr.Length, 2);
			m_listBuff.AddRange(byStr);
		}
		else if (type == typeof(List<byte>))
		{
			// Same layout as a List<T> of bytes, written in one block; null goes out as count 0.
			List<byte> listByte = (List<byte>)value ?? new List<byte>();
			PutRaw((ulong)listByte.Count, 2);
			m_listBuff.AddRange(listByte);
		}
		else if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
		{
			Type elemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
			IList list = (IList)value;
			// A null array or list is written as count 0, so it reads back empty, not null.
			int nCount = list == null ? 0 : list.Count;
			PutRaw((ulong)nCount, 2);
			for (int i = 0; i < nCount; i++)
			{
				Write(elemType, list[i]);
			}
		}
		else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
		{
			Type[] kvTypes = type.GetGenericArguments();
			IDictionary dict = (IDictionary)value;
			PutRaw((ulong)(dict == null ? 0 : dict.Count), 2);
			if (dict != null)
			{
				// Pairs go out in the dictionary's enumeration order.
				foreach (DictionaryEntry entry in dict)
				{
					Write(kvTypes[0], entry.Key);
					Write(kvTypes[1], entry.Value);
				}
			}
		}
		else
		{
			if (value == null)
			{
				// A null object is written as a default instance, so the number and order of
				// fields on the wire stay fixed.
				value = Activator.CreateInstance(type);
			}
			foreach (FieldInfo field in GetFields(type))
			{
				Write(field.FieldType, field.GetValue(value));
			}
		}
	}

	private object Read(Type type, object current)
	{
		if (type.IsEnum)
		{
			return Enum.ToObject(type, Read(Enum.GetUnderlyingType(type), null));
		}

		if (type == typeof(bool)) return GetRaw(1) != 0;
		if (type == typeof(byte)) return (byte)GetRaw(1);
		if (type == typeof(sbyte)) return (sbyte)GetRaw(1);
		if (type == typeof(short)) return (short)GetRaw(2);
		if (type == typeof(ushort)) return (ushort)GetRaw(2);
		if (type == typeof(char)) return (char)GetRaw(2);
		if (type == typeof(int)) return (int)GetRaw(4);
		if (type == typeof(uint)) return (uint)GetRaw(4);
		if (type == typeof(long)) return (long)GetRaw(8);
		if (type == typeof(ulong)) return GetRaw(8);
		if (type == typeof(float)) return BitConverter.Int32BitsToSingle((int)GetRaw(4));
		if (type == typeof(double)) return BitConverter.Int64BitsToDouble((long)GetRaw(8));
		if (type == typeof(DateTime)) return DateTime.FromBinary((long)GetRaw(8));
		if (type == typeof(UtilSys.JInt)) return (UtilSys.JInt)(int)GetRaw(4);
		if (type == typeof(UtilSys.JByte)) return (UtilSys.JByte)(byte)GetRaw(1);
		if (type == typeof(JShort)) return (JShort)(short)GetRaw(2);
		if (type == typeof(JFloat)) return (JFloat)BitConverter.Int32BitsToSingle((int)GetRaw(4));
		if (type == typeof(string))
		{
			// The length is read as unsigned, so a string can span 0 to 65535 bytes.
			int nLen = (ushort)GetRaw(2);
			if (m_nReadIdx + nLen > m_listBuff.Count)
			{
				throw new InvalidOperationException("JEventBuff string past end");
			}
			string str = Encoding.UTF8.GetString(m_listBuff.GetRange(m_nReadIdx, nLen).ToArray());
			m_nReadIdx += nLen;
			return str;
		}

		int nCount;
		if (type == typeof(List<byte>))
		{
			nCount = (ushort)GetRaw(2);
			if (m_nReadIdx + nCount > m_listBuff.Count)
			{
				throw new InvalidOperationException("JEventBuff byte list past end");
			}
			List<byte> listByte = (List<byte>)current ?? new List<byte>();
			listByte.Clear();
			listByte.AddRange(m_listBuff.GetRange(m_nReadIdx, nCount));
			m_nReadIdx += nCount;
			return listByte;
		}
		if (type.IsArray)
		{
			nCount = (ushort)GetRaw(2);
			// Arrays are always built new at the read length, and current is ignored.
			Array array = Array.CreateInstance(type.GetElementType(), nCount);
			for (int i = 0; i < nCount; i++)
			{
				array.SetValue(Read(type.GetElementType(), null), i);
			}
			return array;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			nCount = (ushort)GetRaw(2);
			// An existing list is cleared and reused, so references held elsewhere see the new
			// contents.
			IList list = (IList)(current ?? Activator.CreateInstance(type));
			list.Clear();
			for (int i = 0; i < nCount; i++)
			{
				list.Add(Read(type.GetGenericArguments()[0], null));
			}
			return list;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
		{
			nCount = (ushort)GetRaw(2);
			Type[] kvTypes = type.GetGenericArguments();
			IDictionary dict = (IDictionary)(current ?? Activator.CreateInstance(type));
			dict.Clear();
			for (int i = 0; i < nCount; i++)
			{
				object key = Read(kvTypes[0], null);
				// Uses the indexer, not Add, so a key that appears twice keeps its last value.
				dict[key] = Read(kvTypes[1], null);
			}
			return dict;
		}

		object obj = current ?? Activator.CreateInstance(type);
		foreach (FieldInfo field in GetFields(type))
		{
			// Each field's current value is passed down too, so nested lists and objects are
			// reused. A struct is filled inside its boxed copy, and that box is what is returned.
			field.SetValue(obj, Read(field.FieldType, field.GetValue(obj)));
		}
		return obj;
	}
}
