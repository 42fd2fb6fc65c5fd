/*
 * Wraps one audio clip for the resource cache. _set stores the clip and computes a base size
 * estimate the first time it is set as an archetype. _destroy asks the cache's factory to unload
 * the clip, but only when one is held.
 */
using UnityEngine;

public class AudioResourceHandle : ResourceHandle {
	
	protected uint baseMemEstimateBytes;
	
	protected AudioClip resource = null;
	
	
	
	public AudioResourceHandle(string name, InternalResourceCache internalResourceCache) : base(name, internalResourceCache) {
	}
	
	public AudioClip Resource {
		get { return resource; }
	}
	
	
	
	public override Object Get() {
		return resource;
	}
	
	public override void _destroy() {
		if (resource == null) {
			return;
		}
		
		internalResourceCache.GetFactory().Unload(this);
	}
	
	public override void Clean() {}
	
	public override void Disable() {}
	
	public override void Enable() {}
	
	public override void _set(Object resource, bool isArchetype = false) {
		this.resource = (AudioClip) resource;
		
		if (isArchetype && baseMemEstimateBytes == 0) {
			baseMemEstimateBytes = EstimateBaseMemBytes(this.resource);
		}
	}
	
	public override uint GetBaseSizeBytes() {
		return baseMemEstimateBytes;
	}
	
	public override uint GetInstanceSizeBytes() {
		return 0;
	}
	
	
	
	protected uint EstimateBaseMemBytes(AudioClip clip) {
		if (clip == null) {
			return 0;
		}
		
		// Integer division drops the remainder: 44100 samples, 2 channels, 44100 Hz and 1 second
		// give 44100*2*5512*1 = 486158400.
		uint size = (uint)(clip.samples * clip.channels * (clip.frequency / 8) * clip.length);
		
		return size;
	}

	protected uint EstimateInstanceMemBytes(GameObject go) {
		return 0;
	}

}
