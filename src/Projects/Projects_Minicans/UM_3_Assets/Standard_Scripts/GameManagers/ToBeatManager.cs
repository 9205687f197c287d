/*
 * Shows on an avatar panel the friend the player must beat next, as chosen by TGameCenterWrapper
 * from the local high score read from PlayerPrefs. Start requests the friend list and the target.
 * The panel appears at the first game start if the wrapper is ready and the network is reachable,
 * or later when retrieval finishes after that start. Can-hit events raise the in-memory high score
 * during play and pick the target again. Each change of target plays the switch animation and
 * raises EventNewPlayerToBeat; handlers are added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToBeatManager : MonoBehaviour
{
	public static event System.Action<string>	EventNewPlayerToBeat;
	
	public Texture2D	_AvatarDefaultTexture;
	public Renderer		_AvatarToBeat;
	public TextMesh		_AliasToBeat;
	public Animation	_AvatarSwitch;
	public DialogScaleInOut	_ScaleInOut;	
	
	private bool		m_bRetrieveFriendsDidFinished;
	private bool		m_bWasStartGame;
	private int			m_nLocalHiScore;
	private Material	m_COMaterialAvatarToBeat;
	private string		m_strInitTextToBeat = string.Empty;
	private string		m_strLastIdToBeat = string.Empty;

	void Awake()
	{
		m_nLocalHiScore 				= PlayerPrefs.GetInt( "CK3HiScore", 0 );
		m_COMaterialAvatarToBeat 		= _AvatarToBeat.material;
		// Captured before Start overwrites the label with localized text, and used later as the
		// string.Format template that takes the alias and the score.
		m_strInitTextToBeat 			= _AliasToBeat.text;
		
		CanHitManager.EventHitCorrectCan		+= EvHitCorrectCan;
		CanHitManager.EventHitCanInSlowMotion	+= EveHitCanInSlowMotion;
		CanHitManager.EventStartGame			+= EvStartGame;
		
		TGameCenterWrapper.EventRetrieveFriendsToBeatFinished	+= EvRetrieveFriendsToBeatFinished;
		TGameCenterWrapper.EventProfilePhotoLoaded				+= EvProfilePhotoLoaded;
	}
	
	void OnDestroy()
	{
		CanHitManager.EventHitCorrectCan		-= EvHitCorrectCan;
		CanHitManager.EventHitCanInSlowMotion	-= EveHitCanInSlowMotion;
		CanHitManager.EventStartGame			-= EvStartGame;
		
		TGameCenterWrapper.EventRetrieveFriendsToBeatFinished	-= EvRetrieveFriendsToBeatFinished;
		TGameCenterWrapper.EventProfilePhotoLoaded				-= EvProfilePhotoLoaded;
	}
	
	void Start()
	{
		Debug.Log( " TO BEAT - START" );
		
		TSingleton<TGameCenterWrapper>.singleton.RetrieveFriends( true );
		TSingleton<TGameCenterWrapper>.singleton.RetrieveFriendToBeatAndChallenge( "minicans", m_nLocalHiScore );
		TGameCenterWrapper.LoadProfilePhotoForLocalPlayer();
		
		_AliasToBeat.text = TSingleton<LocalizationManager>.singleton.GetText( "CK1_038" );
		_ScaleInOut.SetVisible( false );
	}
	
	/// <summary>
	/// Requests the target again on both pause and resume, using the high score held in memory.
	/// </summary>
	void OnApplicationPause( bool bPause )
	{
		TSingleton<TGameCenterWrapper>.singleton.RetrieveFriendToBeatAndChallenge( "minicans", m_nLocalHiScore );
	}
	
	private void EvStartGame( int nPlayTime )
	{
		if( TGameCenterWrapper.IsGameCenterReady() && Application.internetReachability != NetworkReachability.NotReachable )
		{
			UpdateAvatar( m_nLocalHiScore );
			_ScaleInOut.Visible = true;
		}
		else
		{
			_ScaleInOut.Visible = false;	
		}
		
		// Unsubscribes itself so only the first game start is handled; m_bWasStartGame lets a
		// later EvRetrieveFriendsToBeatFinished show the panel.
		CanHitManager.EventStartGame 		-= EvStartGame;	
		m_bWasStartGame						= true;
	}
	
	public void EvRetrieveFriendsToBeatFinished( string strCategory, List< TGameCenterWrapper.GCFriend > vFriendsToBeat )
	{
		_ScaleInOut.SetVisible( false );
		m_bRetrieveFriendsDidFinished = true;

		if( m_bWasStartGame )
		{
			UpdateAvatar( m_nLocalHiScore );
			_ScaleInOut.Visible = true;
		}
	}
	
	private void EvHitCorrectCan( CharCan coCan, int nPoints, int nMultiplier, int nLetterIndex )
	{
		// Tracks the running score only while there are friends to beat. The raised value stays in
		// memory and is not written to PlayerPrefs here.
		if( nPoints > m_nLocalHiScore )
		{
			if( TSingleton<TGameCenterWrapper>.singleton.NumFriendsToBeat > 0 )
			{
				m_nLocalHiScore = nPoints;
				UpdateAvatar( m_nLocalHiScore );
			}
		}
	}
	
	private void EveHitCanInSlowMotion( CharCan coCan, int nPoints, int nMultiplier, int nCanPoints )
	{
		if( nPoints > m_nLocalHiScore )
		{
			if( TSingleton<TGameCenterWrapper>.singleton.NumFriendsToBeat > 0 )
			{
				m_nLocalHiScore = nPoints;
				UpdateAvatar( m_nLocalHiScore );
			}
		}
	}
	
	private void UpdateAvatar( int nHiScore )
	{
		TGameCenterWrapper.GCFriend	coFriendToBeat	= TSingleton<TGameCenterWrapper>.singleton.GetFriendToBeat( nHiScore );
		
		if( coFriendToBeat != null )
		{
			// The animation and event fire only when the target's ID changes; the label below is
			// refreshed on every call.
			if( coFriendToBeat._Id != m_strLastIdToBeat )
			{
				UpdateToBeatPhoto( coFriendToBeat._Id );
				
				_AvatarSwitch.Play();
				m_strLastIdToBeat = coFriendToBeat._Id;
				
				if( EventNewPlayerToBeat != null )
				{
					EventNewPlayerToBeat( m_strLastIdToBeat );
				}
			}
			
			_AliasToBeat.text = string.Format( m_strInitTextToBeat, coFriendToBeat._Alias, coFriendToBeat._Value );
		}
		else
		{
			// With no friend above nHiScore, the local player becomes the target, labelled with
			// their own alias and nHiScore.
			if( m_strLastIdToBeat != TGameCenterWrapper.GetPlayerIdentifier() )
			{
				UpdateToBeatPhoto( TGameCenterWrapper.GetPlayerIdentifier() );
				
				_AvatarSwitch.Play();
				m_strLastIdToBeat = TGameCenterWrapper.GetPlayerIdentifier();
				
				if( EventNewPlayerToBeat != null )
				{
					EventNewPlayerToBeat( m_strLastIdToBeat );
				}
			}

			_AliasToBeat.text = string.Format( m_strInitTextToBeat, TGameCenterWrapper.GetPlayerAlias(), nHiScore  );
		}
	}
	
	/// <summary>
	/// Photos load asynchronously, so a photo that arrives for the current target replaces whatever
	/// texture was shown in the meantime.
	/// </summary>
	private void EvProfilePhotoLoaded( string strPlayerID )
	{
		if( m_strLastIdToBeat == strPlayerID )
		{
			UpdateToBeatPhoto( strPlayerID );	
		}
	}
	
	public void UpdateToBeatPhoto( string id )
	{
		// The previous texture is destroyed once replaced, unless it is null, the default texture,
		// or the same texture assigned again.
		Texture2D	coTextureToDestroy = ( Texture2D )m_COMaterialAvatarToBeat.mainTexture;
		Texture2D	coAvatarToBeat = null;
		
		// An empty ID skips the lookup and falls back to _AvatarDefaultTexture, as a null photo
		// does.
		if( id != string.Empty )
		{
			coAvatarToBeat = TSingleton<TGameCenterWrapper>.singleton.GetPlayerPhoto( id );
		}
		
		if( coAvatarToBeat )
		{
			m_COMaterialAvatarToBeat.mainTexture = coAvatarToBeat;
		}
		else
		{
			m_COMaterialAvatarToBeat.mainTexture = _AvatarDefaultTexture;
		}
		
		if( m_COMaterialAvatarToBeat.mainTexture != coTextureToDestroy &&
			coTextureToDestroy != null &&
			coTextureToDestroy != _AvatarDefaultTexture )
		{
			Destroy( coTextureToDestroy );
		}
	}
}
