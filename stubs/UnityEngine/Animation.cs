// Stand-in for the Unity engine (not rebuilt): Animation/AnimationState and Animator (parameters and current state only).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public class AnimationState
	{
		float m_NormalizedTime;

		public string name { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get; set; }
		public bool enabled { get; set; }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : m_NormalizedTime; }
			set { m_NormalizedTime = value; time = value * length; }
		}
	}

	/// <summary>States are created on demand by name; Play marks one playing. No clip is evaluated.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
					states[name] = s = new AnimationState { name = name };
				return s;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states.Values)
					if (s.enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s;
			return states.TryGetValue(name, out s) && s.enabled;
		}

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			foreach (AnimationState s in states.Values)
				s.enabled = false;
			this[animation].enabled = true;
			return true;
		}

		public void Sample()
		{
		}
	}

	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1
	}

	public struct AnimatorStateInfo
	{
		internal int fullHash, shortHash;
		internal float time;

		public int nameHash { get { return fullHash; } }
		public float normalizedTime { get { return time; } }

		/// <summary>True for the state's short name or its "Layer.State" path, as in Unity.</summary>
		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == fullHash || h == shortHash;
		}
	}

	public struct AnimationInfo
	{
		public float weight { get; internal set; }
	}

	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		AnimatorStateInfo current;

		public float speed { get; set; } = 1f;
		public AnimatorCullingMode cullingMode { get; set; }
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }

		/// <summary>CRC-32 of the name (the hash Unity uses); names are remembered so states played by hash know their short name.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			int hash = (int)~crc;
			lock (names)
				names[hash] = name;
			return hash;
		}

		public void SetBool(int id, bool value) { bools[id] = value; }
		public void SetFloat(int id, float value) { floats[id] = value; }

		public float GetFloat(int id)
		{
			float f;
			return floats.TryGetValue(id, out f) ? f : 0f;
		}

		public void SetTrigger(int id) { bools[id] = true; }
		public void ResetTrigger(int id) { bools[id] = false; }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

		public void Play(int nameHash) { Play(nameHash, 0, 0f); }

		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }

		public void Play(int nameHash, int layer, float normalizedTime)
		{
			string name;
			lock (names)
				names.TryGetValue(nameHash, out name);
			current = new AnimatorStateInfo { fullHash = nameHash, shortHash = nameHash, time = normalizedTime };
			if (name == null)
				return;
			int dot = name.LastIndexOf('.');
			if (dot >= 0)
				current.shortHash = StringToHash(name.Substring(dot + 1));
			else if (layer == 0)
				current.fullHash = StringToHash("Base Layer." + name);
		}

		public void CrossFade(int nameHash, float transitionDuration) { Play(nameHash, 0, 0f); }
		public void CrossFade(int nameHash, float transitionDuration, int layer, float normalizedTime) { Play(nameHash, layer, normalizedTime); }

		/// <summary>Advances the current state's time as if its clip lasted one second.</summary>
		public void Update(float deltaTime) { current.time += deltaTime * speed; }

		public void StartRecording(int frameCount) { }
		public void StopRecording() { }
		public void StartPlayback() { }
		public void StopPlayback() { }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return current; }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex) { return new AnimationInfo[] { new AnimationInfo { weight = 1f } }; }
		public AnimationInfo[] GetNextAnimationClipState(int layerIndex) { return new AnimationInfo[] { new AnimationInfo { weight = 0f } }; }
	}
}
