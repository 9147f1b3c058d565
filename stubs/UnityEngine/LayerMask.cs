// Stand-in for the Unity engine (not rebuilt): LayerMask and the 32 layer names.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		internal static readonly string[] names = BuiltinNames();

		public int value { get; set; }

		/// <summary>
		/// Only the built-in layer names exist here; Unity also knows the project's own layers.
		/// </summary>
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

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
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

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
	}
}
