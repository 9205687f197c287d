/*
 * Plays a list of clips on the required AudioSource through a small state machine: public methods
 * set the state, and Update advances a fade or the playlist each frame. Fade volume follows
 * _FadeInOutCurve multiplied by the current volume. Fade timers advance by
 * GameInput.DeltaTimeNoScale, so fades keep real-time pace whatever Time.timeScale is. The
 * component disables itself when there is nothing to animate (STOP, PAUSE, or PLAY with one song),
 * and the public calls re-enable it. Awake stores the last awakened instance in the static
 * instance field.
 */
using UnityEngine;
using System.Collections;

[RequireComponent( typeof( AudioSource ) )]
public class MusicManager : MonoBehaviour
{
	private enum EState
	{
		STOP		= 0,
		PAUSE,
		PLAY,
		FADE_IN,
		FADE_OUT,
	}
	
	public static MusicManager			instance;
	
	public AnimationCurve	_FadeInOutCurve;
	public AudioClip[]		_Songs;
	
	public float		_TimeFadeIn 		= 2;
	public float		_TimeFadeOut 		= 1;
	public float		_Volume 			= 1;
	public bool			_FadeInOnAwake		= true;
	
	private AudioSource	m_COAudioSource;
	private EState		m_eState;
	private AudioClip	m_CONextAudioClip;
	private int			m_nCurrentSongIndex;
	private float		m_fFadeInOutTimer;
	private float		m_fCurrentVolume	= 1;
	
	public AudioClip COInitClip { get { return _Songs[ m_nCurrentSongIndex ]; } }
	
	void Awake()
	{
		instance = this;	
		
		m_COAudioSource	= GetComponent<AudioSource>();
		
		// An empty list gets the AudioSource's own clip as its only entry, so COInitClip and the
		// playlist index stay valid.
		if( _Songs.Length == 0 )
		{
			_Songs		= new AudioClip[ 1 ];
			_Songs[ 0 ]	= m_COAudioSource.clip;
		}
		
		m_fCurrentVolume			= _Volume;
		m_COAudioSource.volume		= m_fCurrentVolume;
		
		// Without playOnAwake the state keeps its default STOP, and the first Update disables the
		// component.
		if( m_COAudioSource.playOnAwake )
		{
			if( _FadeInOnAwake )
			{
				FadeIn();
			}
			else
			{
				m_eState 	= EState.PLAY;
			}
		}
	}
	
	void OnDestroy()
	{
	}
	
	void Update()
	{
		switch( m_eState )
		{
			case EState.FADE_IN :
				UpdateFadeIn();
			break;
			
			case EState.FADE_OUT :
				UpdateFadeOut();
			break;
			
			case EState.PAUSE :
				enabled = false;
			break;
			
			case EState.PLAY :
				UpdatePlay();
			break;
			
			case EState.STOP :
				enabled = false;
			break;
		}		
	}
	
	private void UpdateFadeIn()
	{
		m_fFadeInOutTimer += GameInput.DeltaTimeNoScale;
		
		// Clamped so the curve is never sampled beyond 1. With _TimeFadeIn 2 and a timer of 1, the
		// volume is Evaluate(0.5) times the current volume.
		if( m_fFadeInOutTimer >= _TimeFadeIn )
		{
			m_fFadeInOutTimer 	= _TimeFadeIn;
			m_eState 			= EState.PLAY;
			enabled				= true;
		}
		
		m_COAudioSource.volume = _FadeInOutCurve.Evaluate( m_fFadeInOutTimer / _TimeFadeIn ) * m_fCurrentVolume;
	}
	
	private void UpdateFadeOut()
	{
		m_fFadeInOutTimer -= GameInput.DeltaTimeNoScale;
		
		if( m_fFadeInOutTimer <= 0 )
		{
			m_fFadeInOutTimer 	= 0;
			// Disabled and set to STOP before FadeIn runs, because FadeIn only starts from STOP or
			// PAUSE; it then restarts with the queued clip and re-enables the component.
			enabled				= false;
			m_eState 			= EState.STOP;
			m_COAudioSource.Stop();
			
			if( m_CONextAudioClip != null )
			{
				m_COAudioSource.clip	= m_CONextAudioClip;
				m_CONextAudioClip 		= null;
				
				FadeIn();
			}
		}
		
		m_COAudioSource.volume = _FadeInOutCurve.Evaluate( m_fFadeInOutTimer / _TimeFadeOut ) * m_fCurrentVolume;
	}
	
	private void UpdatePlay()
	{
		if( _Songs.Length > 1 )
		{
			// Starts the cross-fade _TimeFadeOut seconds before the clip ends. A 120 s clip with
			// _TimeFadeOut 1 switches at 119 s, and the index wraps from the last song back to 0.
			if( m_COAudioSource.time >= m_COAudioSource.clip.length - _TimeFadeOut )
			{
				m_nCurrentSongIndex++;
			
				if( m_nCurrentSongIndex >= _Songs.Length )
				{
					m_nCurrentSongIndex = 0;
				}	
				
				FadeOutFadeIn( _Songs[ m_nCurrentSongIndex ] );
			}
		}
		else
		{
			// With one song there is no per-frame work, so any looping is left to the AudioSource.
			enabled = false;
		}
	}
	
	public void Stop()
	{
		m_COAudioSource.Stop();
		m_eState = EState.STOP;
	}
	
	public void Pause()
	{
		m_COAudioSource.Pause();
		m_eState = EState.PAUSE;
	}
	
	public void Resume()
	{
		if( m_eState == EState.PAUSE || m_eState == EState.STOP )
		{
			m_COAudioSource.volume	= m_fCurrentVolume;
			m_COAudioSource.Play();
			
			m_eState = EState.PLAY;
			enabled	 = true;
		}
	}
	
	public void Play()
	{
		m_COAudioSource.volume	= m_fCurrentVolume;
		m_COAudioSource.Play();
		m_eState				= EState.PLAY;
		enabled					= true;
	}
	
	/// <summary>
	/// Unlike Play(), this leaves the current volume untouched; delay is passed straight to
	/// AudioSource.Play(ulong).
	/// </summary>
	public void Play( ulong delay )
	{
		m_COAudioSource.Play( delay );
		m_eState					= EState.PLAY;
		enabled						= true;
	}
	
	public void FadeOut()
	{
		if( m_eState == EState.PLAY )
		{
			m_eState 			= EState.FADE_OUT;
			m_fFadeInOutTimer	= _TimeFadeOut;
			enabled				= true;
		}
		else if( m_eState == EState.FADE_IN )
		{
			m_eState 			= EState.FADE_OUT;
			// Keeps the fade fraction when reversing: at 1 s into a 2 s fade-in, the fade-out
			// resumes at 0.5 s of its 1 s.
			m_fFadeInOutTimer	= m_fFadeInOutTimer / _TimeFadeIn * _TimeFadeOut;	
		}
		
		// Clearing the queue makes a plain FadeOut end in STOP; FadeOutFadeIn sets the queue only
		// after calling this.
		m_CONextAudioClip	= null;
	}
	
	public void FadeOutFadeIn( AudioClip coNextMusic )
	{
		// Does nothing when a clip with the same name is already in PLAY.
		if( coNextMusic.name != m_COAudioSource.clip.name || m_eState != EState.PLAY )
		{
			FadeOut();
			
			// STOP here means the source was already stopped, so the new clip is swapped in at
			// once. Otherwise the clip waits in m_CONextAudioClip until UpdateFadeOut finishes.
			if( m_eState == EState.STOP )
			{
				m_COAudioSource.clip 	= coNextMusic;
			
				FadeIn();
			}
			else
			{
				m_CONextAudioClip = coNextMusic;
			}
		}
	}
	
	public void FadeIn()
	{
		if( m_eState == EState.STOP || m_eState == EState.PAUSE )
		{
			m_eState 					= EState.FADE_IN;
			m_fFadeInOutTimer			= 0;
			m_COAudioSource.volume		= _FadeInOutCurve.Evaluate( 0 ) * m_fCurrentVolume;
			m_COAudioSource.Play();
			
			enabled						= true;
		}
		else if( m_eState == EState.FADE_OUT )
		{
			m_eState			= EState.FADE_IN;
			// Reverses the fraction mapping used by FadeOut. From PLAY or FADE_IN this method does
			// nothing.
			m_fFadeInOutTimer	= m_fFadeInOutTimer / _TimeFadeOut * _TimeFadeIn;
		}
	}
	
	public bool IsPlaying()
	{
		return m_COAudioSource.isPlaying;
	}
	
	/// <summary>
	/// Sets the global AudioListener volume, so it mutes or restores all audio, not only this
	/// music.
	/// </summary>
	public static void EnableSound( bool bEnabled )
	{
		if( bEnabled )
		{
			AudioListener.volume = 1;
		}
		else
		{
			AudioListener.volume = 0;
		}
	}
	
	private IEnumerator Load( string strSampleName, int nIndex ) 
	{
		strSampleName += ".ogg";
		print( "Laduje muzyke o nazwie " + strSampleName );
		
		WWW www = new WWW( "file://" + Application.dataPath + "/TempSfx/" + strSampleName );
		yield return www;
				
		if( www.size > 0 )
		{
			_Songs[ nIndex ] = www.GetAudioClip( false );	
			
			if( nIndex == 0 )
			{
				m_COAudioSource.clip = _Songs[ nIndex ];
				FadeIn();
			}			
		}
		else
		{
			FadeIn();
		}
	}
}
