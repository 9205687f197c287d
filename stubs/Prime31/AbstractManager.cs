// Stand-in for Prime31's AbstractManager: the MonoBehaviour base of the plug-in managers, and initialize(Type)
// that puts a manager component on its own GameObject that lives across scene loads. Not Prime31's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class AbstractManager : MonoBehaviour
	{
		static readonly Dictionary<Type, MonoBehaviour> managers = new Dictionary<Type, MonoBehaviour>();

		static AbstractManager()
		{
			Host.Resetting += managers.Clear;
		}

		// Returns the live component of this type made earlier, or a new GameObject (named after the type) holding one.
		public static MonoBehaviour initialize(Type type)
		{
			MonoBehaviour existing;
			if (managers.TryGetValue(type, out existing) && existing != null)
				return existing;

			var go = new GameObject(type.Name);
			var component = (MonoBehaviour)go.AddComponent(type);
			UnityEngine.Object.DontDestroyOnLoad(go);
			managers[type] = component;
			return component;
		}
	}
}
