// Stand-in for the Unity engine: finds Unity message methods (any access level) by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class MessageCache
	{
		internal static readonly Action Nothing = delegate { };

		static Dictionary<string, MethodInfo> sCache = new Dictionary<string, MethodInfo>();

		// A method of that name with no parameter, or one parameter that takes the argument.
		internal static MethodInfo Find(Type type, string name, object arg)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + (arg == null ? "" : arg.GetType().FullName);
			MethodInfo found;
			if (sCache.TryGetValue(key, out found))
			{
				return found;
			}
			const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			MethodInfo no_parameter = null;
			MethodInfo one_parameter = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(kFlags))
				{
					if (method.Name != name || method.IsGenericMethodDefinition)
					{
						continue;
					}
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length == 0 && no_parameter == null)
					{
						no_parameter = method;
					}
					else if (parameters.Length == 1 && one_parameter == null
						&& (arg == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(arg)))
					{
						one_parameter = method;
					}
				}
				if (no_parameter != null || one_parameter != null)
				{
					break;
				}
			}
			found = arg != null ? (one_parameter ?? no_parameter) : (no_parameter ?? one_parameter);
			sCache[key] = found;
			return found;
		}
	}
}
