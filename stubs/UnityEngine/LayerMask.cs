// Stand-in for the Unity engine (not rebuilt): LayerMask and the 32 layer names.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		internal static readonly string[] names = BuiltinNames();

		int mask;

		public int value
		{
			get { return mask; }
			set { mask = value; }
		}

		static string[] BuiltinNames()
		{
			string[] n = new string[32];
			n[0] = "Default";
			n[1] = "TransparentFX";
			n[2] = "Ignore Raycast";
			n[4] = "Water";
			n[5] = "UI";
			return n;
		}

		/// <summary>Registers a project layer name (called by the host).</summary>
		internal static void SetName(int layer, string name) { names[layer] = name; }

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < 32 && names[layer] != null ? names[layer] : "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l != -1)
					m |= 1 << l;
			}
			return m;
		}

		public static implicit operator int(LayerMask mask) { return mask.mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m;
			m.mask = intVal;
			return m;
		}
	}
}
