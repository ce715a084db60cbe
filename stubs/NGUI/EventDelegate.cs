// Replaces NGUI: EventDelegate, a call to a method on a target behaviour (or to a C# callback).
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	/// <summary>The method's arguments, as a prefab sets them (numbers, enum names).</summary>
	public string[] parameters;

	private Callback m_callback;

	public EventDelegate() { }

	public EventDelegate(Callback call)
	{
		m_callback = call;
	}

	public bool isValid
	{
		get { return m_callback != null || (target != null && !string.IsNullOrEmpty(methodName)); }
	}

	public bool Execute()
	{
		if (m_callback != null)
		{
			m_callback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName))
			return false;
		int count = parameters == null ? 0 : parameters.Length;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo mi = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
				m => m.Name == methodName && m.GetParameters().Length == count);
			if (mi == null)
				continue;
			// Each argument is parsed from its string: an enum by name, any other type through
			// Convert with the invariant culture. NGUI's EventDelegate holds typed Parameter
			// objects instead.
			object[] args = count == 0 ? null : Array.ConvertAll(mi.GetParameters(), p => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, parameters[p.Position])
				: Convert.ChangeType(parameters[p.Position], p.ParameterType, CultureInfo.InvariantCulture));
			try
			{
				mi.Invoke(mi.IsStatic ? null : target, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}
		return false;
	}
}
