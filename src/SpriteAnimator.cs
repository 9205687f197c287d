/*
 * Plays frame animations from a texture sheet of _FramesX by _FramesY cells by moving the
 * material's texture offset. Clips run in order, and each repeats its frame list a random number
 * of times between _MinLoops and _MaxLoops, rerolled when the clip ends. After the last clip,
 * _EndAnimAction stops, disables or restarts the sequence. Update advances at most one frame per
 * tick once _FrameTime has passed.
 */
using UnityEngine;

public class ZALNORIA_SpriteAnimations : MonoBehaviour
{
	[System.Serializable]
	public class FrameClipData
	{
		public int[] _Frames;
		public int _MinLoops = 1;
		public int _MaxLoops = 1;
		public float _FrameTime = 0.1f;

		[HideInInspector]
		public int _Loops = 1;
	}

	public enum EAnimEndAction
	{
		NOTHING = 0,
		DISABLE,
		LOOP
	}

	public FrameClipData[] _Clips;

	public int _FramesX = 1;
	public int _FramesY = 1;

	public bool _Autoplay = true;
	public EAnimEndAction _EndAnimAction = EAnimEndAction.LOOP;

	private int _CurrentFrame;
	private int _CurrentFrameIndex;
	private int _ClipIndex;
	private int _ClipLoop;

	//--------------
	private float _NextFrameAt = 1;

	private float _ScaleX = 1;
	private float _ScaleY = 1;


	//-------------------------------------------------------------------------
	private void Start()
	{
		if (_Clips.Length == 0 || _Clips[_ClipIndex]._Frames.Length == 0)
		{
			Debug.LogWarning("Uzupelnij klatki animacji!");
			return;
		}
		_ScaleX = 1.0f / _FramesX;
		_ScaleY = 1.0f / _FramesY;
		GetComponent<Renderer>().material.mainTextureScale = new Vector2(_ScaleX, _ScaleY);

		_NextFrameAt = Time.time + _Clips[_ClipIndex]._FrameTime;
		_CurrentFrame = _Clips[_ClipIndex]._Frames[0];


		for (int i = 0; i < _Clips.Length; i++)
		{
			// Integer Random.Range excludes its upper bound, hence the +1: min 1 and max 3 give 1,
			// 2 or 3 loops.
			_Clips[i]._Loops = Random.Range(_Clips[i]._MinLoops, _Clips[i]._MaxLoops + 1);
		}
	}


	//-------------------------------------------------------------------------
	private void Update()
	{
		if (_Autoplay == false)
		{
			return;
		}

		if (_Clips.Length == 0 || _Clips[_ClipIndex]._Frames.Length == 0)
		{
			return;
		}

		// The next deadline is measured from now, not from the missed one, so late frames are not
		// caught up.
		if (Time.time > _NextFrameAt)
		{
			if (_ClipLoop < _Clips[_ClipIndex]._Loops)
			{
				_CurrentFrameIndex++;
				_CurrentFrameIndex %= _Clips[_ClipIndex]._Frames.Length;
				// A loop counts when the index reaches the last frame. With 3 frames and 2 loops
				// the index runs 1, 2, 0, 1, 2, and the next tick moves on to the next clip; a
				// one-frame clip counts a loop every tick.
				if (_CurrentFrameIndex >= _Clips[_ClipIndex]._Frames.Length - 1)
				{
					_ClipLoop++;
				}
			}
			else
			{
				_ClipLoop = 0;
				_Clips[_ClipIndex]._Loops = Random.Range(_Clips[_ClipIndex]._MinLoops, _Clips[_ClipIndex]._MaxLoops + 1);
				_ClipIndex++;
				_CurrentFrameIndex = 0;
				if (_ClipIndex >= _Clips.Length)
				{
					switch (_EndAnimAction)
					{
						// Reset stops autoplay and rewinds to the first clip; the frame below is
						// still drawn once.
						case EAnimEndAction.NOTHING:
							Reset();
							break;
						case EAnimEndAction.DISABLE:
							// Keeps the index valid for the lines below, which show frame 0 of the
							// last clip before the component stops updating.
							_ClipIndex = _Clips.Length - 1;
							enabled = false;
							break;
						case EAnimEndAction.LOOP:
							_ClipIndex = 0;
							_CurrentFrameIndex = 0;

							_Clips[_ClipIndex]._Loops = Random.Range(_Clips[_ClipIndex]._MinLoops, _Clips[_ClipIndex]._MaxLoops + 1);
							break;
					}
				}
			}
			_CurrentFrame = _Clips[_ClipIndex]._Frames[_CurrentFrameIndex];

			_NextFrameAt = Time.time + _Clips[_ClipIndex]._FrameTime;
			MoveTexture();
		}
	}


	//-------------------------------------------------------------------------
	private void MoveTexture()
	{
		// Cell n sits in column n % _FramesX and row n / _FramesX. Example: _FramesX 4, _FramesY 2
		// and frame 5 give offset (0.25, 0.5).
		float offsetX = (((int)_CurrentFrame % _FramesX)) * _ScaleX;
		float offsetY = (((int)_CurrentFrame / _FramesX)) * _ScaleY;
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offsetX, offsetY);
	}


	//-------------------------------------------------------------------------
	public void Play()
	{
		_Autoplay = true;
	}


	//-------------------------------------------------------------------------
	public void Reset(bool play = false)
	{
		_Autoplay = play;
		_CurrentFrameIndex = 0;
		_ClipIndex = 0;
		_ClipLoop = 0;
		// Needs at least one clip with at least one frame, or the indexing throws.
		_NextFrameAt = Time.time + _Clips[_ClipIndex]._FrameTime;
		_CurrentFrame = _Clips[_ClipIndex]._Frames[0];
	}
}
