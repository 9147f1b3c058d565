// Stand-in for the Unity engine (not rebuilt): Animation/AnimationState, and Animator with a small host-built controller (no clips are evaluated).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopAll = 4
	}

	/// <summary>A clip's state: its time runs with the game clock while enabled; the host sets the clip's length. Copies keep the clip, stopped.</summary>
	[Serializable]
	public class AnimationState
	{
		float m_Time;
		double m_At;
		bool m_Enabled;

		public string name;
		public float length;

		float time
		{
			get { return m_Enabled ? m_Time + (float)(Time.now - m_At) : m_Time; }
			set { m_Time = value; m_At = Time.now; }
		}

		public bool enabled
		{
			get { return m_Enabled; }
			set { time = time; m_Enabled = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	/// <summary>States are created on demand by name; Play starts one (from its start if it was stopped). No clip is evaluated.</summary>
	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s = states.Find(x => x.name == name);
				if (s == null)
					states.Add(s = new AnimationState { name = name });
				return s;
			}
		}

		/// <summary>Plays the state and stops the others.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState played = this[animation];
			foreach (AnimationState s in states)
				if (s != played)
					s.enabled = false;
			if (!played.enabled)
				played.normalizedTime = 0f;
			played.enabled = true;
			return true;
		}

		public void Sample()
		{
		}
	}

	public enum AnimatorCullingMode
	{
		AlwaysAnimate = 0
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

	/// <summary>
	/// Base-layer state machine built by the host (stands in for the controller asset). The first state added is the default.
	/// Transitions are tried in the order added, only while no transition runs.
	/// </summary>
	public class AnimatorController : Object
	{
		internal class State
		{
			internal string next;
			internal float length = 1f, exitDuration;
			internal readonly Dictionary<int, Func<float, float>> curves = new Dictionary<int, Func<float, float>>();
		}

		internal class Transition
		{
			internal string from, to;
			internal int parameter;
			internal bool trigger, value;
			internal float duration;
		}

		internal readonly Dictionary<string, State> states = new Dictionary<string, State>();
		internal readonly List<Transition> transitions = new List<Transition>();
		internal string first;

		/// <summary>When its clip ends the state fades over exitDuration to next; without next it loops.</summary>
		public void AddState(string name, float clipLength, string next = null, float exitDuration = 0.1f)
		{
			states[name] = new State { length = clipLength, next = next, exitDuration = exitDuration };
			first = first ?? name;
		}

		/// <summary>From a state (null: any other state) when the trigger is set; the trigger is used up.</summary>
		public void AddTransition(string fromState, string trigger, string toState, float duration)
		{
			transitions.Add(new Transition { from = fromState, to = toState, parameter = Animator.StringToHash(trigger), trigger = true, duration = duration });
		}

		/// <summary>From a state (null: any other state) while the bool parameter has the value.</summary>
		public void AddBoolTransition(string fromState, string parameter, bool value, string toState, float duration)
		{
			transitions.Add(new Transition { from = fromState, to = toState, parameter = Animator.StringToHash(parameter), value = value, duration = duration });
		}

		/// <summary>While the state plays, the float parameter follows the curve of its normalized time (blended by weight in transitions).</summary>
		public void AddCurve(string state, string floatParameter, Func<float, float> curveOfNormalizedTime)
		{
			states[state].curves[Animator.StringToHash(floatParameter)] = curveOfNormalizedTime;
		}

		internal State Get(string name)
		{
			State s;
			return states.TryGetValue(name, out s) ? s : new State();
		}
	}

	/// <summary>
	/// Base layer only: a current state and at most one transition to a next state, with times in seconds.
	/// States missing from the controller last one second and loop. Updated by the engine each frame after Update.
	/// </summary>
	public class Animator : Behaviour
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		AnimatorController m_Controller;
		string current, next;
		float currentTime, nextTime, fadeTime, fadeDuration;

		public float speed { get; set; } = 1f;
		public AnimatorCullingMode cullingMode { get; set; }
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }

		/// <summary>Unity's runtimeAnimatorController; setting it enters its first state.</summary>
		public AnimatorController controller
		{
			get { return m_Controller; }
			set
			{
				m_Controller = value;
				current = value == null ? null : value.first;
				next = null;
				currentTime = 0f;
			}
		}

		/// <summary>CRC-32 of the name (the hash Unity uses); names are remembered so states played by hash know their name.</summary>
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
		public void SetLayerWeight(int layerIndex, float weight) { }

		/// <summary>Keeps the state's time if it already plays, else starts it.</summary>
		public void Play(int nameHash) { Play(nameHash, 0, float.NegativeInfinity); }

		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }

		public void Play(int nameHash, int layer, float normalizedTime)
		{
			string name = StateName(nameHash);
			if (name == null)
				return;
			if (!float.IsNegativeInfinity(normalizedTime) || name != current)
				currentTime = Math.Max(normalizedTime, 0f) * Length(name);
			current = name;
			next = null;
		}

		public void CrossFade(int nameHash, float transitionDuration) { CrossFade(nameHash, transitionDuration, 0, 0f); }

		public void CrossFade(int nameHash, float transitionDuration, int layer, float normalizedTime)
		{
			string name = StateName(nameHash);
			if (name != null)
				Fade(name, transitionDuration, normalizedTime);
		}

		/// <summary>The short state name of a "Base Layer.State" (or "State") hash; null if never hashed.</summary>
		static string StateName(int hash)
		{
			string name;
			lock (names)
				names.TryGetValue(hash, out name);
			return name == null ? null : name.Substring(name.LastIndexOf('.') + 1);
		}

		float Length(string state) { return m_Controller == null ? 1f : m_Controller.Get(state).length; }

		void Fade(string to, float duration, float normalizedTime)
		{
			if (current == null || duration <= 0f)
			{
				Play(StringToHash(to), 0, normalizedTime);
				return;
			}
			next = to;
			nextTime = normalizedTime * Length(to);
			fadeTime = 0f;
			fadeDuration = duration;
		}

		/// <summary>Starts a transition whose condition holds (using up its trigger), advances the times by deltaTime * speed,
		/// ends a finished transition or starts the exit of a finished clip, then sets the curve-driven floats.</summary>
		public void Update(float deltaTime)
		{
			if (current == null)
				return;
			deltaTime *= speed;
			if (next == null && m_Controller != null)
				foreach (AnimatorController.Transition t in m_Controller.transitions)
				{
					bool value;
					bools.TryGetValue(t.parameter, out value);
					if ((t.from == current || (t.from == null && t.to != current)) && value == (t.trigger || t.value))
					{
						if (t.trigger)
							bools[t.parameter] = false;
						Fade(t.to, t.duration, 0f);
						break;
					}
				}
			currentTime += deltaTime;
			if (next != null)
			{
				nextTime += deltaTime;
				fadeTime += deltaTime;
				if (fadeTime >= fadeDuration)
				{
					current = next;
					currentTime = nextTime;
					next = null;
				}
			}
			else if (m_Controller != null)
			{
				AnimatorController.State s = m_Controller.Get(current);
				if (s.next != null && currentTime >= s.length)
					Fade(s.next, s.exitDuration, 0f);
			}
			float w = Weight();
			Curves(current, currentTime, 1f - w, false);
			Curves(next, nextTime, w, true);
		}

		float Weight() { return next == null ? 0f : Math.Min(fadeTime / fadeDuration, 1f); }

		/// <summary>Sets each float the state drives to the weighted curve value (the current state first, the next one adds).</summary>
		void Curves(string state, float time, float weight, bool isNext)
		{
			if (state == null || m_Controller == null)
				return;
			AnimatorController.State s = m_Controller.Get(state);
			float t = time / s.length;
			t = s.next != null ? Math.Min(t, 1f) : t - (float)Math.Floor(t);
			foreach (KeyValuePair<int, Func<float, float>> c in s.curves)
			{
				bool add = isNext && m_Controller.Get(current).curves.ContainsKey(c.Key);
				floats[c.Key] = (add ? GetFloat(c.Key) : 0f) + weight * c.Value(t);
			}
		}

		internal static void UpdateAll(float deltaTime)
		{
			foreach (Animator a in FindObjectsOfType<Animator>())
				if (a.enabled)
					a.Update(deltaTime);
		}

		public void StartRecording(int frameCount) { }
		public void StopRecording() { }
		public void StartPlayback() { }
		public void StopPlayback() { }

		AnimatorStateInfo Info(string state, float time)
		{
			if (state == null)
				return default(AnimatorStateInfo);
			return new AnimatorStateInfo { fullHash = StringToHash("Base Layer." + state), shortHash = StringToHash(state), time = time / Length(state) };
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(current, currentTime); }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return Info(next, nextTime); }

		/// <summary>One clip per state; no state (no transition for next) gives none.</summary>
		static AnimationInfo[] Clips(string state, float weight)
		{
			return state == null ? new AnimationInfo[0] : new AnimationInfo[] { new AnimationInfo { weight = weight } };
		}

		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex) { return Clips(current, 1f - Weight()); }
		public AnimationInfo[] GetNextAnimationClipState(int layerIndex) { return Clips(next, Weight()); }
	}
}
