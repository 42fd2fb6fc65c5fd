// Stands in for the engine's animation components (Animation, AnimationClip, AnimationState,
// Animator): they keep their state and play nothing; a played clip counts as finished at once.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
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
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }
		public void RemoveClip(AnimationClip clip) { m_states.RemoveAll(s => s.clip == clip); }
		public int GetClipCount() { return m_states.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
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
		public bool loop { get { return false; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == fullPathHash || Animator.StringToHash(name) == shortNameHash; }
		public bool IsTag(string tag) { return Animator.StringToHash(tag) == tagHash; }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight { get; internal set; }
	}

	// Keeps its parameters; a state it is told to play counts as played through (normalizedTime 1).
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();
		AnimatorStateInfo m_state = new AnimatorStateInfo { normalizedTime = 1f };

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public bool isInitialized { get { return true; } }
		public bool hasBoundPlayables { get { return false; } }
		public int layerCount { get { return 1; } }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }

		public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

		T Get<T>(int id) { object v; return m_parameters.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
		public void SetBool(string name, bool value) { m_parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_parameters[id] = value; }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetFloat(string name, float value) { m_parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_parameters[id] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
		public float GetFloat(int id) { return Get<float>(id); }
		public void SetInteger(string name, int value) { m_parameters[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_parameters[id] = value; }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetTrigger(string name) { m_parameters[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_parameters[id] = true; }
		public void ResetTrigger(string name) { m_parameters.Remove(StringToHash(name)); }
		public void ResetTrigger(int id) { m_parameters.Remove(id); }
		public void Play(string stateName) { Play(StringToHash(stateName)); }
		public void Play(string stateName, int layer) { Play(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash); }
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			m_state = new AnimatorStateInfo { fullPathHash = stateNameHash, shortNameHash = stateNameHash, normalizedTime = 1f };
		}
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName); }
		public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return m_state; }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
		public bool IsInTransition(int layerIndex) { return false; }
		public bool HasState(int layerIndex, int stateID) { return true; }
		public float GetLayerWeight(int layerIndex) { return 1f; }
		public void SetLayerWeight(int layerIndex, float weight) { }
		public int GetLayerIndex(string layerName) { return 0; }
		public void Rebind() { m_parameters.Clear(); }
		public void Update(float deltaTime) { }
		public void StopPlayback() { }
	}

	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
}
