// Stands in for the engine's animation components (Animation, AnimationClip, AnimationState,
// Animator): they keep their state and draw nothing; a played legacy clip counts as finished at
// once, and an Animator moves through the states of its controller over game time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Legacy Animation only keeps named clip states and answers lookups on them. Animator plays a
	/// controller read from text: each GetCurrentAnimatorStateInfo call advances it, entering the
	/// first state if needed and taking at most four due transitions. Conditions are matched
	/// against bool parameters, and a trigger is cleared when it fires. Play jumps straight to the
	/// named state, or with no match reports that state as finished.
	/// </summary>
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 30f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
		/// <summary>
		/// The event is dropped here, while Unity stores it and calls its function when playback
		/// reaches its time.
		/// </summary>
		public void AddEvent(AnimationEvent evt) { }
	}

	public sealed class AnimationEvent
	{
		public string functionName { get; set; } = "";
		public float time { get; set; }
		public string stringParameter { get; set; } = "";
		public int intParameter { get; set; }
		public float floatParameter { get; set; }
	}

	public sealed class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; set; } = "";
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float speed { get; set; } = 1f;
		public float normalizedSpeed { get; set; } = 1f;
		public float length { get { return clip == null ? 0f : clip.length; } }
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		/// <summary>
		/// Always false here, and Play, CrossFade, Stop and Rewind change no state, while Unity
		/// reports true while a clip plays.
		/// </summary>
		public bool isPlaying { get { return false; } }

		public AnimationState this[string name] { get { return m_states.Find(s => s.name == name); } }

		public bool Play() { return clip != null; }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return this[animation] != null; }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { }
		public void CrossFade(string animation, float fadeLength) { }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { }
		public void Blend(string animation) { }
		public void Blend(string animation, float targetWeight) { }
		public void Blend(string animation, float targetWeight, float fadeLength) { }
		public AnimationState PlayQueued(string animation) { return this[animation]; }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return this[animation]; }
		public AnimationState CrossFadeQueued(string animation) { return this[animation]; }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return this[animation]; }
		public void Stop() { }
		public void Stop(string name) { }
		public void Rewind() { }
		public void Rewind(string name) { }
		public void Sample() { }
		public bool IsPlaying(string name) { return false; }
		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			m_states.Add(new AnimationState { clip = clip, name = newName });
		}
		/// <summary>
		/// The frame range is ignored and the whole clip is added, while Unity adds only those
		/// frames.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }
		public void RemoveClip(AnimationClip clip) { m_states.RemoveAll(s => s.clip == clip); }
		public int GetClipCount() { return m_states.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
	}

	// The controller asset: the states of the base layer (the first is the default) with their clip
	// lengths, and the transitions between them on the parameters. The stand-in reads it from a text
	// asset; Animator.DefaultControllerPath names the one an Animator without its own plays.
	public class RuntimeAnimatorController : Object
	{
		internal sealed class State { public string name; public float length; }
		internal sealed class Condition { public string parameter; public bool value; }
		internal sealed class Transition { public State from, to; public bool atEnd; public readonly List<Condition> conditions = new List<Condition>(); }

		internal readonly List<State> states = new List<State>();
		internal readonly List<Transition> transitions = new List<Transition>();

		/// <summary>
		/// Always empty here, while Unity lists the clips the controller uses.
		/// </summary>
		public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }

		// Lines: "state NAME [LENGTH]"; "FROM -> TO [at end] [when [!]PARAM ...]" ('#' starts a comment).
		internal static RuntimeAnimatorController Parse(string text)
		{
			RuntimeAnimatorController c = new RuntimeAnimatorController();
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line.StartsWith("state "))
				{
					string rest = line.Substring(6).Trim();
					int space = rest.LastIndexOf(' ');
					float length;
					if (space > 0 && float.TryParse(rest.Substring(space + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out length))
						c.states.Add(new State { name = rest.Substring(0, space).Trim(), length = length });
					else
						c.states.Add(new State { name = rest, length = 1f });
					continue;
				}
				int arrow = line.IndexOf("->", StringComparison.Ordinal);
				if (arrow < 0) { Debug.LogError("Animator controller: cannot read line '" + line + "'"); continue; }
				string target = line.Substring(arrow + 2);
				string conditions = "";
				int when = target.IndexOf(" when ", StringComparison.Ordinal);
				if (when >= 0) { conditions = target.Substring(when + 6); target = target.Substring(0, when); }
				Transition t = new Transition { from = c.Find(line.Substring(0, arrow).Trim()) };
				target = target.Trim();
				if (target.EndsWith(" at end", StringComparison.Ordinal)) { t.atEnd = true; target = target.Substring(0, target.Length - 7).Trim(); }
				t.to = c.Find(target);
				foreach (string p in conditions.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
					t.conditions.Add(new Condition { parameter = p.TrimStart('!'), value = !p.StartsWith("!") });
				if (t.from == null || t.to == null) { Debug.LogError("Animator controller: no state in '" + line + "'"); continue; }
				c.transitions.Add(t);
			}
			return c;
		}

		State Find(string name) { return states.Find(s => s.name == name); }
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash { get; internal set; }
		public int shortNameHash { get; internal set; }
		public int nameHash { get { return fullPathHash; } }
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public float speed { get { return 1f; } }
		public int tagHash { get; internal set; }
		/// <summary>
		/// Speed is always 1 and loop always false here, whatever the state.
		/// </summary>
		public bool loop { get { return false; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == fullPathHash || Animator.StringToHash(name) == shortNameHash; }
		public bool IsTag(string tag) { return Animator.StringToHash(tag) == tagHash; }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight { get; internal set; }
	}

	// Keeps its parameters and plays the states of its controller: a state's normalized time grows
	// with game time over its clip length, and a transition whose conditions hold (a trigger is used
	// up; an "at end" one once the clip has played through) moves it to the next state. Without a
	// controller (none set and no default asset), a state it is told to play counts as played
	// through (normalizedTime 1).
	public class Animator : Behaviour
	{
		// The controller every Animator without its own plays (the models that carry theirs are art
		// and not shipped): a text asset under Resources, read once.
		public const string DefaultControllerPath = "animator_controller";
		static RuntimeAnimatorController s_default;
		static string s_defaultRoot;

		readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();
		AnimatorStateInfo m_state = new AnimatorStateInfo { normalizedTime = 1f };
		RuntimeAnimatorController.State m_current;
		float m_stateStart;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		RuntimeAnimatorController Controller
		{
			get
			{
				if (runtimeAnimatorController != null) return runtimeAnimatorController;
				if (s_defaultRoot != Resources.Root)
				{
					s_defaultRoot = Resources.Root;
					TextAsset asset = Resources.Load<TextAsset>(DefaultControllerPath);
					s_default = asset == null ? null : RuntimeAnimatorController.Parse(asset.text);
				}
				return s_default;
			}
		}

		void Enter(RuntimeAnimatorController.State state)
		{
			m_current = state;
			m_stateStart = Time.time;
		}

		float NormalizedTime
		{
			get { return m_current.length <= 0f ? 1f : (Time.time - m_stateStart) * speed / m_current.length; }
		}

		// Takes the transitions that are due (a few at most a read, so no cycle runs away).
		void Advance()
		{
			RuntimeAnimatorController c = Controller;
			if (c == null || c.states.Count == 0) return;
			if (m_current == null || !c.states.Contains(m_current)) Enter(c.states[0]);
			for (int step = 0; step < 4; step++)
			{
				RuntimeAnimatorController.Transition taken = c.transitions.Find(t => t.from == m_current
					&& (!t.atEnd || NormalizedTime >= 1f) && t.conditions.TrueForAll(k => GetBool(k.parameter) == k.value));
				if (taken == null) return;
				foreach (RuntimeAnimatorController.Condition k in taken.conditions)
					if (m_parameters.ContainsKey(StringToHash(k.parameter) ^ TriggerMark)) { m_parameters.Remove(StringToHash(k.parameter)); m_parameters.Remove(StringToHash(k.parameter) ^ TriggerMark); }
				Enter(taken.to);
			}
		}

		// Marks a parameter set as a trigger (used up by the transition it fires).
		const int TriggerMark = 0x5a5a5a5a;
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public bool isInitialized { get { return true; } }
		public bool hasBoundPlayables { get { return false; } }
		public int layerCount { get { return 1; } }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }

		/// <summary>
		/// Uses string.GetHashCode, so these ids are not Unity's hash values, and ids saved or
		/// computed elsewhere will not match.
		/// </summary>
		public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

		T Get<T>(int id) { object v; return m_parameters.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
		public void SetBool(string name, bool value) { m_parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_parameters[id] = value; }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetFloat(string name, float value) { m_parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_parameters[id] = value; }
		/// <summary>
		/// Damping is ignored and the value is set at once.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		public void SetInteger(string name, int value) { m_parameters[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_parameters[id] = value; }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { m_parameters[id] = true; m_parameters[id ^ TriggerMark] = true; }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { m_parameters.Remove(id); m_parameters.Remove(id ^ TriggerMark); }
		public void Play(string stateName) { Play(StringToHash(stateName)); }
		public void Play(string stateName, int layer) { Play(stateName); }
		/// <summary>
		/// The layer and normalizedTime are ignored, so the state always starts from the beginning,
		/// while Unity starts it at the given time.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash); }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			RuntimeAnimatorController c = Controller;
			RuntimeAnimatorController.State state = c == null ? null : c.states.Find(st => StringToHash(st.name) == stateNameHash || StringToHash(ShortName(st.name)) == stateNameHash);
			if (state != null) { Enter(state); return; }
			m_current = null;
			m_state = new AnimatorStateInfo { fullPathHash = stateNameHash, shortNameHash = stateNameHash, normalizedTime = 1f };
		}

		static string ShortName(string name) { return name.Substring(name.LastIndexOf('.') + 1); }
		/// <summary>
		/// Cross-fades jump to the state at once, and IsInTransition is always false.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName); }
		public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Advance();
			if (m_current == null) return m_state;
			return new AnimatorStateInfo { fullPathHash = StringToHash(m_current.name), shortNameHash = StringToHash(ShortName(m_current.name)), normalizedTime = NormalizedTime, length = m_current.length };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
		public bool IsInTransition(int layerIndex) { return false; }
		public bool HasState(int layerIndex, int stateID) { return true; }
		public float GetLayerWeight(int layerIndex) { return 1f; }
		public void SetLayerWeight(int layerIndex, float weight) { }
		public int GetLayerIndex(string layerName) { return 0; }
		public void Rebind() { m_parameters.Clear(); m_current = null; }
		/// <summary>
		/// Does nothing here, because state time follows Time.time, while in Unity this call steps
		/// the Animator forward.
		/// </summary>
		public void Update(float deltaTime) { }
		public void StopPlayback() { }
	}

	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
}
