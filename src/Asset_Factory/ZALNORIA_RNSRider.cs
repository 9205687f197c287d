using UnityEngine;

/// <summary>
/// Komponent ten przesuwa obiekt wzd³u¿ œcie¿ki RNS.
/// </summary>
public class ZALNORIA_RNSRider : MonoBehaviour
{
/// <summary>
/// Referencja do Splajnu œcie¿ki wzorcowej RNS
/// </summary>
public ZALNORIA_RNS _Spline;

/// <summary>
/// Krzywa przeliczaj¹ca up³yw odtwarzania na wzglêdn¹ pozycjê na œcie¿ce. 
/// Wartoœæ 0 oznacza pocz¹tek œcie¿ki, wartoœæ 1 jej koniec; wartoœci spoza 
/// przedzia³u [0-1] s¹ przycinane do pocz¹tku lub koñca œcie¿ki.
/// </summary>
public AnimationCurve _PositionCurve;

/// <summary>
/// Prêdkoœæ odczytu œcie¿ki wzorcowej
/// </summary>
public float _Speed = 1f;

/// <summary>
/// Czy odtwarzanie ma siê rozpocz¹æ na starcie aplikacji
/// </summary>
public bool _PlayOnStart;

/// <summary>
/// Czy obiekt ma siê zwróciæ w kierunku ruchu podczas pracy animacji
/// </summary>
public bool _LookAlongPath;

/// <summary>
/// Iloœæ obiegów interpolowanego splajnu, ustaw na 0 je¿eli chcesz wykonywaæ pêtlê do nieskoñczonoœci
/// </summary>
public float _LoopsToPlay;

/// <summary>
/// Enumerator odtwarzania splajnu 
/// </summary>
private ZALNORIA_Enums.ERNSRiderState m_EState = ZALNORIA_Enums.ERNSRiderState.STOPPED;

/// <summary>
/// Transformata tego komponentu
/// </summary>
private Transform m_CoTransform;

/// <summary>
/// Bie¿¹ca wzglêdna pozycja odtwarzania
/// </summary>
private float m_fCurrentRelativePosition;

/// <summary>
/// Ostatnia pozycja obiektu
/// </summary>
private Vector3 m_vLastPosition;
	
void Start()
{
	m_CoTransform = transform;
	m_vLastPosition = m_CoTransform.position;
		
	if (_PlayOnStart)
		m_EState = ZALNORIA_Enums.ERNSRiderState.PLAYING;
			
	if (!_Spline)
		Debug.LogError("Nie przypisano ścieżki RNS do obiektu " + gameObject.name);
}

void Update()
{
	if (m_EState == ZALNORIA_Enums.ERNSRiderState.PLAYING)
	{	
		m_fCurrentRelativePosition += _Speed * Time.deltaTime;

		if (_LoopsToPlay != 0) 
		{
			if ((_LoopsToPlay > 0 && m_fCurrentRelativePosition > _LoopsToPlay) ||
				(_LoopsToPlay < 0 && m_fCurrentRelativePosition < _LoopsToPlay))
			{
				m_fCurrentRelativePosition = _LoopsToPlay;
				Stop();
			}
		}
		
		m_CoTransform.position = _Spline.GetPosition(_PositionCurve.Evaluate(m_fCurrentRelativePosition));
	}
		
	if (_LookAlongPath)
	{
		m_CoTransform.LookAt(2 * m_CoTransform.position - m_vLastPosition);
        m_vLastPosition = m_CoTransform.position;
	}
}

/// <summary>
/// Komenda: rozpocznij/wznów odtwarzanie
/// </summary>
public void Play()
{
	switch (m_EState)
	{
	case ZALNORIA_Enums.ERNSRiderState.STOPPED : m_fCurrentRelativePosition = 0; m_EState = ZALNORIA_Enums.ERNSRiderState.PLAYING; enabled = true; break;
	case ZALNORIA_Enums.ERNSRiderState.PAUSED  : m_EState = ZALNORIA_Enums.ERNSRiderState.PLAYING; break;
	default : return;
	}
}

/// <summary>
/// Komenda: zatrzymaj
/// </summary>
public void Stop()
{
	m_EState = ZALNORIA_Enums.ERNSRiderState.STOPPED;
	enabled = false;
}
		
/// <summary>
/// Komenda: wstrzymaj
/// </summary>
public void Pause()
{
	m_EState = ZALNORIA_Enums.ERNSRiderState.PAUSED;
}
}
