// Stand-in for Unity's Animator and Animation: nothing is animated; they keep the state and parameters they were
// told (Play sets the current state, parameters keep their values).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;
		internal int hash;

		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public float speed { get; internal set; }
		public bool loop => true;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		readonly HashSet<int> triggers = new HashSet<int>();
		readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

		public float speed { get; set; } = 1f;

		// The hash Unity uses for state and parameter names (here a stable hash of the name).
		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name ?? "")
					h = (h ^ c) * 16777619;
				return h;
			}
		}

		public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
		public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
		public void Play(string stateName, int layer, float normalizedTime) => SetState(stateName, StringToHash(stateName), layer, normalizedTime);
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => SetState(null, stateNameHash, layer, normalizedTime);

		void SetState(string name, int hash, int layer, float normalizedTime)
		{
			var info = GetCurrentAnimatorStateInfo(layer < 0 ? 0 : layer);
			info.stateName = name;
			info.hash = hash;
			info.speed = speed;
			if (!float.IsNegativeInfinity(normalizedTime))
				info.normalizedTime = normalizedTime;
			else
				info.normalizedTime = 0f;
			states[layer < 0 ? 0 : layer] = info;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
			states.TryGetValue(layerIndex, out var info) ? info : new AnimatorStateInfo { length = 1f, speed = 1f };

		public void SetFloat(string name, float value) => floats[StringToHash(name)] = value;
		public void SetFloat(int id, float value) => floats[id] = value;
		public float GetFloat(string name) => GetFloat(StringToHash(name));
		public float GetFloat(int id) => floats.TryGetValue(id, out var v) ? v : 0f;
		public void SetInteger(string name, int value) => ints[StringToHash(name)] = value;
		public void SetInteger(int id, int value) => ints[id] = value;
		public int GetInteger(string name) => GetInteger(StringToHash(name));
		public int GetInteger(int id) => ints.TryGetValue(id, out var v) ? v : 0;
		public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;
		public void SetBool(int id, bool value) => bools[id] = value;
		public void SetTrigger(string name) => triggers.Add(StringToHash(name));
		public void SetTrigger(int id) => triggers.Add(id);

		public void Rebind() { }
		public void Update(float deltaTime) { }
	}

	public sealed class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float speed { get; set; } = 1f;
		public float length => clip != null ? clip.length : 0f;
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class Animation : Behaviour, IEnumerable<AnimationState>
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		// Playing until Stop: nothing advances animation time here.
		public bool isPlaying => playing != null;

		public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : null;

		public bool Play() => Play(clip != null ? clip.name : "");

		public bool Play(string animation)
		{
			if (!states.TryGetValue(animation ?? "", out var state))
				states[animation ?? ""] = state = new AnimationState { name = animation ?? "", clip = clip != null && clip.name == animation ? clip : null };
			state.enabled = true;
			state.time = 0f;
			playing = state.name;
			return true;
		}

		public bool Play(PlayMode mode) => Play();
		public bool Play(string animation, PlayMode mode) => Play(animation);
		public bool IsPlaying(string name) => playing != null && playing == name;

		public void Stop()
		{
			playing = null;
			foreach (var s in states.Values)
				s.enabled = false;
		}

		public void Stop(string name)
		{
			if (states.TryGetValue(name, out var s))
				s.enabled = false;
			if (playing == name)
				playing = null;
		}

		public void Sample() { }

		public IEnumerator<AnimationState> GetEnumerator() => states.Values.GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
}
