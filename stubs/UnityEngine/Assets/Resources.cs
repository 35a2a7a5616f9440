// Stand-in for the Unity engine (UnityEngine.Resources): loads from the game's resources folder
// (Engine.ResourcesPath). A ".prefab" file is a plain text prefab (see PrefabReader); text files give a
// TextAsset; a request for art (any other asset type) that has no file gives a blank placeholder of that
// type; a missing prefab or text gives null, as Unity does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Resources
	{
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		static readonly string[] s_TextExtensions = { ".txt", ".csv", ".json", ".xml", ".bytes", ".html", ".htm", ".yaml", ".tsv" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			string relative = path.Replace('\\', '/');
			int slash = relative.LastIndexOf('/');
			string dir = FindDirectory(slash < 0 ? "" : relative.Substring(0, slash)), name = relative.Substring(slash + 1);
			if (dir != null)
			{
				foreach (string file in Directory.GetFiles(dir))
				{
					if (!string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)) continue;
					Object asset = LoadFile(file, type);
					if (asset != null) return asset;
				}
			}
			return Placeholder(path, type);
		}

		// Resource paths are not case-sensitive, as in Unity.
		static string FindDirectory(string relative)
		{
			string dir = Engine.ResourcesPath;
			foreach (string part in relative.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!Directory.Exists(dir)) return null;
				dir = Array.Find(Directory.GetDirectories(dir), d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
				if (dir == null) return null;
			}
			return Directory.Exists(dir) ? dir : null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string dir = FindDirectory(path.Replace('\\', '/'));
			if (dir != null)
			{
				foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
				{
					Object asset = LoadFile(file, systemTypeInstance ?? typeof(Object));
					if (asset != null) found.Add(asset);
				}
			}
			else
			{
				Object asset = Load(path, systemTypeInstance);
				if (asset != null) found.Add(asset);
			}
			return found.ToArray();
		}

		/// <summary>
		/// The operation is already finished when returned, whereas Unity's runs asynchronously
		/// over later frames; nothing is unloaded here.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_IsDone = true;
			op.m_Progress = 1f;
			return op;
		}

		/// <summary>
		/// The body is empty: nothing is freed and the asset stays in s_Cache, while Unity unloads
		/// the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		static Object LoadFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			Object asset;
			if (!s_Cache.TryGetValue(file, out asset))
			{
				if (ext == ".prefab")
				{
					asset = PrefabReader.Read(name, file);
				}
				else if (Array.IndexOf(s_TextExtensions, ext) >= 0)
				{
					asset = new TextAsset(File.ReadAllBytes(file));
				}
				else if (ext == ".controller")
				{
					asset = RuntimeAnimatorController.Read(File.ReadAllText(file));
				}
				else
				{
					Type art = ext == ".png" || ext == ".jpg" || ext == ".jpeg" || ext == ".tga" || ext == ".psd" ? typeof(Texture2D)
						: ext == ".wav" || ext == ".mp3" || ext == ".ogg" ? typeof(AudioClip)
						: ext == ".ttf" || ext == ".otf" ? typeof(Font) : ext == ".mat" ? typeof(Material) : null;
					if (art != null && type.IsAssignableFrom(art)) type = art;
					return typeof(Component).IsAssignableFrom(type) ? null : Placeholder(file, type);
				}
				asset.name = name;
				s_Cache[file] = asset;
			}
			if (type.IsInstanceOfType(asset)) return asset;
			GameObject go = asset as GameObject;
			return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}

		/// <summary>A blank asset of an art type (and a blank prefab for a component type such as an atlas).</summary>
		static Object Placeholder(string path, Type type)
		{
			if (type.IsAbstract || type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset) || !typeof(Object).IsAssignableFrom(type)) return null;
			string key = path + "|" + type.FullName;
			Object asset;
			if (s_Cache.TryGetValue(key, out asset)) return asset;
			string name = Path.GetFileNameWithoutExtension(path);
			if (typeof(Component).IsAssignableFrom(type))
			{
				Engine.s_BuildingAsset++;
				try
				{
					asset = new GameObject(name).AddComponent(type);
				}
				finally
				{
					Engine.s_BuildingAsset--;
				}
			}
			else
			{
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
			}
			s_Cache[key] = asset;
			return asset;
		}

		/// <summary>Finds a type by its name or full name in the loaded assemblies.</summary>
		static bool s_ScriptsLoaded;

		// Unity loads every script assembly at start; here the assemblies beside the running program are loaded.
		static void LoadScriptAssemblies()
		{
			if (s_ScriptsLoaded) return;
			s_ScriptsLoaded = true;
			foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
			{
				try
				{
					Assembly.Load(AssemblyName.GetAssemblyName(dll));
				}
				catch (Exception)
				{
				}
			}
		}

		internal static Type FindType(string name, Type baseType)
		{
			Type found;
			if (s_Types.TryGetValue(name, out found)) return found;
			LoadScriptAssemblies();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && (t.FullName == name || t.Name == name) && baseType.IsAssignableFrom(t))
					{
						s_Types[name] = t;
						return t;
					}
				}
			}
			return null;
		}
	}
}
