using System;
using UnityEngine;

/// <summary>
/// The pack-opening animation in the world scene: it shows each revealed unit's prefab in turn
/// and calls back when the last one is shown (or at once when skipped to the end).
/// </summary>
public class MockPackOpenControl : MonoBehaviour
{
	private const float REVEAL_SECONDS = 1.0f;

	public ResourceHandle currentUnitPrefabHandle;

	private ResourceHandle[] _handles;
	private Action _finished;
	private GameObject _shown;
	private int _index;
	private float _nextRevealTime;

	public void InitializeAndPlay(ResourceHandle[] prefabHandles, Action finished)
	{
		Cleanup();
		_handles = prefabHandles ?? new ResourceHandle[0];
		_finished = finished;
		_index = -1;
		ShowNext();
	}

	public bool IsReadyForSkipToEnd()
	{
		return _finished != null;
	}

	public void SkipToEnd(bool silent = false)
	{
		if (_handles == null)
		{
			return;
		}
		while (_finished != null)
		{
			ShowNext();
		}
	}

	public void Cleanup()
	{
		if (_shown != null)
		{
			Destroy(_shown);
			_shown = null;
		}
		currentUnitPrefabHandle = null;
		_handles = null;
		_finished = null;
	}

	private void Update()
	{
		if (_finished != null && Time.time >= _nextRevealTime)
		{
			ShowNext();
		}
	}

	private void ShowNext()
	{
		_index++;
		if (_index >= _handles.Length)
		{
			Action finished = _finished;
			_finished = null;
			if (finished != null)
			{
				finished();
			}
			return;
		}

		if (_shown != null)
		{
			Destroy(_shown);
		}
		currentUnitPrefabHandle = _handles[_index];
		GameObject prefab = currentUnitPrefabHandle != null ? currentUnitPrefabHandle.Get() as GameObject : null;
		_shown = prefab != null ? (GameObject)Instantiate(prefab, transform) : null;
		_nextRevealTime = Time.time + REVEAL_SECONDS;
	}
}
