/*
 * Runs a horizontal pager over the transforms in _Images. m_fCurrentPos is a scroll offset in
 * world units, and image i is centred when it equals i*_ImageWidth. Enable(true) animates from the
 * hidden offset to 0 (SHOWING, then ACTIVE). Outside input calls EvStartDrag, Drag and EvEndDrag,
 * which go through DRAG to MOVING and snap to a page. Enable(false) animates back out, hides every
 * image and raises EventEndHiding. Update only drives the animated states and disables the
 * component otherwise, while UpdateDrag lays out the selected image and its neighbours and
 * activates only those.
 */
using System;
using UnityEngine;

public class ImageSliderComponent : MonoBehaviour {

	public float _DragSpeed = 15.0f;
    /// <summary>
    /// Seconds within which a drag counts as a flick that turns one page.
    /// </summary>
    public float _SwitchPageTimeSensivity=0.15f;
    public float _ExtraWidth;
	public float _ImageWidth = 5.0f;
	
	public float _TimeShowHide =0.75f;
	public event System.Action EventEndHiding;
    public float _MinDistPlaySfx = 0.50f;
	
	public AudioSource _SfxPageSlide;
	public AnimationCurve  _Animation;	
	public Transform[] _Images;
	
	private enum EState
	{
		HIDE,	
		SHOWING,
		ACTIVE,
		DRAG,
		HIDING,
        MOVING,
	}
	
	EState m_eState = EState.HIDE;
	
	float m_fCurrentPos;
	int m_nSelectedImage = -1;
	int m_nPrevSelectedImage = 0;
	/// <summary>
	/// For example, 4 images of width 5 with _ExtraWidth 1 give 3*5+1 = 16.
	/// </summary>
	float m_fMaxPos = 1.0f;
	
	
	//temporary
	float m_fStartDragPos;
	float m_fDestPos;
	float m_fStartPos;
	
	int m_nPressedImage;
	Vector3 m_vPrevPos;
	
	float m_fTimer;
	float m_fTimeStartDrag;

	void Awake()
	{
		// Hidden offset two widths left of image 0. UpdateDrag clamps the index to 0, so image 0
		// is placed at x = +10 for width 5, off to the side.
		m_fCurrentPos = -_ImageWidth*2;
		m_fStartPos = m_fCurrentPos;
		m_fDestPos = m_fStartPos;
		
		m_fMaxPos = (_Images.Length-1) * _ImageWidth+_ExtraWidth;
		
		m_vSliderPos = transform.localPosition;
		
		m_vNextImageVec = Vector3.right * _ImageWidth;
		m_vPrevImageVec = Vector3.right * -_ImageWidth;
	}
	
	void Start()
	{
		UpdateDrag();
		// Lays out once, then stops Update until Enable sets enabled again.
		enabled = false;
	}
	
	public bool CanDrag
	{
		get
		{
			// True in ACTIVE, DRAG and MOVING, so a new drag can interrupt the snap animation.
			return(m_eState != EState.HIDE && m_eState != EState.HIDING && m_eState != EState.SHOWING);
		}
	}
	
	public bool Enable
	{
		set
		{
			if(value == true)
			{
				// Calling this again while SHOWING does nothing. From HIDING it reverses from the
				// current position.
				if(m_eState == EState.HIDE || m_eState == EState.HIDING)
				{
					m_fStartPos = m_fCurrentPos;
					m_fDestPos = 0.0f;
					m_fTimer = 0.0f;
					m_eState = EState.SHOWING;
					
					enabled = true;
				}
			}
			else
			{
				if(m_eState != EState.HIDE && m_eState != EState.HIDING)
				{
					m_eState = EState.HIDING;
					m_fStartPos = m_fCurrentPos;
					// Same offset as the hidden start set in Awake.
					m_fDestPos = -_ImageWidth*2.0f;
					m_fTimer = 0.0f;
					enabled = true;
				}
			}
		}
		get
		{
			return(m_eState != EState.HIDE && m_eState != EState.HIDING);
		}
	}
	
	void Update()
	{
		switch(m_eState)
		{
		case EState.HIDE:
			// States with no animation switch the component off. Enable and EvEndDrag switch it
			// back on.
			enabled = false; 
			break;
		case EState.HIDING:
			UpdateHiding();
			break;
		case EState.ACTIVE: 
			enabled = false;
			break;
		case EState.SHOWING:
			UpdateShowing();
			break;
		case EState.DRAG: 	
			enabled = false;
			break;
        case EState.MOVING:
            UpdateMoving();
			break;
		}
	}

	void UpdateHiding()
	{
		m_fTimer += GameInput.DeltaTimeNoScale;
		if(m_fTimer >= _TimeShowHide)
		{
			// Clamping keeps the curve input at no more than 1.
			m_fTimer = _TimeShowHide;
			m_eState = EState.HIDE;
			
			SetAllVisible(false);
			
			m_fCurrentPos =  m_fDestPos;
			
			// With -1 the next UpdateDrag always sees a changed index and refreshes which images
			// are active.
			m_nSelectedImage = -1;
			
			
			if(EventEndHiding!=null)
				EventEndHiding();
		}
		else
		{
			m_fCurrentPos = Mathf.Lerp(m_fStartPos,m_fDestPos,_Animation.Evaluate(m_fTimer/_TimeShowHide)); 
			
			UpdateDrag();
		}

	}

    void UpdateMoving()
    {
        m_fTimer += GameInput.DeltaTimeNoScale;
        if (m_fTimer >= _TimeShowHide)
        {
            m_fTimer = _TimeShowHide;
            m_eState = EState.ACTIVE;
        }
        float fPrevPos = m_fCurrentPos;
        m_fCurrentPos = Mathf.Lerp(m_fStartPos, m_fDestPos, _Animation.Evaluate(m_fTimer / _TimeShowHide));
        CheckSfxZapadkaOut(fPrevPos,m_fCurrentPos);
        UpdateDrag();
    }


	void UpdateShowing()
	{
		m_fTimer += GameInput.DeltaTimeNoScale;
		if(m_fTimer >= _TimeShowHide)
		{
			m_fTimer = _TimeShowHide;
			m_eState = EState.ACTIVE;
		}
		float fPrevPos = m_fCurrentPos;
		m_fCurrentPos = Mathf.Lerp(m_fStartPos,m_fDestPos,_Animation.Evaluate(m_fTimer/_TimeShowHide));
        //check the slider between the zapadki
		CheckSfxZapadkaIn(fPrevPos,m_fCurrentPos);

		UpdateDrag();
	}

	void CheckSfxZapadkaIn(float fPrevPos, float fCurrPos)
	{
		if(_SfxPageSlide)
		{
			// Plays when the position enters the threshold around the selected stop. With width 5,
			// selected 0 and threshold 0.5, moving from 0.8 to 0.3 plays it.
			float fPrevDist = Mathf.Abs(fPrevPos -  m_nSelectedImage*_ImageWidth);
			//if we are far from the zapadka and less than zapadka treshold
			if(fPrevDist>_MinDistPlaySfx)
			{
				float fCurrDist = Mathf.Abs(fCurrPos -  m_nSelectedImage*_ImageWidth);
				if(fCurrDist<=_MinDistPlaySfx)
				{
					_SfxPageSlide.Play();
				}
				
			}
		}
	}

	void CheckSfxZapadkaOut(float fPrevPos, float fCurrPos)
	{
		if(_SfxPageSlide)
		{
			
			// The opposite of the check above: plays when the position leaves the threshold zone.
			float fPrevDist = Mathf.Abs(fPrevPos -  m_nSelectedImage*_ImageWidth);
			//if we are close to the zapadka
			if(fPrevDist<_MinDistPlaySfx)
			{
				float fCurrDist = Mathf.Abs(fCurrPos -  m_nSelectedImage*_ImageWidth);
				if(fCurrDist>=_MinDistPlaySfx)
				{
					_SfxPageSlide.Play();
				}
				
			}
		}
	}

	public void EvStartDrag(Vector3 vPos)
	{
		if(CanDrag)
		{
			m_fStartDragPos = m_fCurrentPos;
			m_fDestPos = m_fCurrentPos;
			
			m_vPrevPos = vPos;
			
			m_eState = EState.DRAG;
			
			m_nPressedImage = m_nSelectedImage;
			m_fTimeStartDrag = Time.realtimeSinceStartup;
		}

	}
	public void Drag(Vector3 vPos,Camera coCam)
	{
		
		if(m_eState == EState.DRAG)
		{
            // Converting both points to world space turns pointer movement into the same units as
            // _ImageWidth. Subtracting it means dragging right moves toward earlier images.
            Vector3 vDelta = coCam.ScreenToWorldPoint(vPos) - coCam.ScreenToWorldPoint(m_vPrevPos);
			m_vPrevPos = vPos;
			float fPrev = m_fCurrentPos;
			m_fDestPos -= vDelta.x;
			m_fDestPos = Mathf.Clamp(m_fDestPos,-_ExtraWidth, m_fMaxPos);
			// The t value is _DragSpeed*delta, for example 15*0.016 = 0.24 of the remaining gap
			// per call. Mathf.Lerp clamps t above 1.
			m_fCurrentPos = Mathf.Lerp(m_fCurrentPos, m_fDestPos, _DragSpeed*GameInput.DeltaTimeNoScale);
			CheckSfxZapadkaOut(fPrev,m_fCurrentPos);
            UpdateDrag();
        }
	}
	public void EvEndDrag(Vector3 vPos)
	{
        // Sets MOVING without checking the current state.
        m_eState = EState.MOVING;
		float fDelta = m_fCurrentPos - m_fStartDragPos;
		float fTimeDetla = Time.realtimeSinceStartup - m_fTimeStartDrag;

		// A quick drag turns one page from the image pressed at the start. A slow drag keeps the
		// index that UpdateDrag rounded. With width 5 and pressed image 1, moving from 5 to 6 in
		// 0.1 s selects 2 (dest 10). Done slowly, 6/5 rounds to 1 (dest 5).
		if(fDelta>0&&fTimeDetla<=_SwitchPageTimeSensivity)
		{
			if(m_nPressedImage<_Images.Length-1)
				m_nSelectedImage = m_nPressedImage + 1;
		}
		
		if(fDelta<0&&fTimeDetla<=_SwitchPageTimeSensivity)
		{
			if(m_nPressedImage>0)
				m_nSelectedImage = m_nPressedImage - 1;
		}
        m_fStartPos = m_fCurrentPos;
        // The destination is computed before UpdateDrag below recomputes m_nSelectedImage from the
        // current position, so this order matters.
        m_fDestPos = m_nSelectedImage * _ImageWidth;
        m_fTimer = 0.0f;
        enabled = true;
        UpdateDrag();

	}
	
	void UpdateDrag()
	{
		
		m_nPrevSelectedImage = m_nSelectedImage;
		
		// Nearest page, for example 7.4/5 = 1.48 rounds to 1 and 7.6/5 rounds to 2. The clamp maps
		// negative offsets such as the hidden -10 to 0.
		m_nSelectedImage = Mathf.RoundToInt(m_fCurrentPos/_ImageWidth);
		
		m_nSelectedImage = Mathf.Clamp(m_nSelectedImage,0,_Images.Length-1);
		
		
		
		Vector3 vPos = Vector3.zero;
		
		// The selected image's offset from its own stop, with its neighbours kept one width away
		// on each side.
		vPos.x = -m_fCurrentPos + m_nSelectedImage * _ImageWidth;
		
		_Images[m_nSelectedImage].localPosition = vPos;
		
		
		if(m_nSelectedImage<_Images.Length-1)
			_Images[m_nSelectedImage+1].localPosition = _Images[m_nSelectedImage].localPosition + m_vNextImageVec;
		
		if(m_nSelectedImage>0)
			_Images[m_nSelectedImage-1].localPosition = _Images[m_nSelectedImage].localPosition + m_vPrevImageVec;
		
		
		//enable only btns that are closest
		if(m_nPrevSelectedImage!=m_nSelectedImage)
		{
			_Images[m_nSelectedImage].gameObject.SetActive(true);
			
			if(m_nSelectedImage>0)
				_Images[m_nSelectedImage-1].gameObject.SetActive(true);
			
			if(m_nSelectedImage<_Images.Length-1)
				_Images[m_nSelectedImage+1].gameObject.SetActive(true);
			
			// Runs only when the index changes and deactivates every image except the selected one
			// and its two neighbours.
			for(int i=0;i<_Images.Length;i++)
			{
				if(i!=m_nSelectedImage-1&&i!=m_nSelectedImage&&i!=m_nSelectedImage+1)
					_Images[i].gameObject.SetActive(false);
			}
			
		}
	}
	
	public void SetAllVisible(bool bVisible)
	{
		for(int i=0;i<_Images.Length;i++)
		{
			_Images[i].gameObject.SetActive(bVisible);
		}
	}
	
	
	
	
	
	private Vector3 m_vSliderPos;
	
	/// <summary>
	/// Computed once in Awake, like m_fMaxPos, so changing _ImageWidth later does not update them.
	/// </summary>
	Vector3 m_vNextImageVec;
	Vector3 m_vPrevImageVec;
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// The red line shows one image width. The blue line shows the sound threshold.
		Gizmos.DrawLine(transform.position,transform.position + Vector3.right*_ImageWidth);
		
		Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position+Vector3.up, transform.position + new Vector3(_MinDistPlaySfx,1,0));
		
	}
	
	
	/// <summary>
	/// Editor context-menu action that fills _Images from the direct children in hierarchy order.
	/// </summary>
	[ContextMenu("InitImages")]
	public void InitImages()
	{
		_Images = new Transform[transform.childCount];
		for(int i=0;i<transform.childCount;i++)
		{
			_Images[i] = transform.GetChild(i);
		}
	}
	
}
