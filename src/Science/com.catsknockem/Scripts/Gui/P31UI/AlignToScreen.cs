/*
 * Sizes and places a UI object from screen data, either on Start or on every enable depending on
 * _WhenToAlign. Align picks a scale from the physical diagonal of the screen. It then converts
 * _Coordinates from screen fractions to a world position through _ReferenceCamera and raises
 * EventEndAlignToScreen after every run.
 */
using System;
using UnityEngine;

public class AlignToScreen : MonoBehaviour
{

    public enum EMonoMessages
    {
        START,
        ON_ENABLED
	}

	public Camera	_ReferenceCamera;
    public Vector3	_Coordinates;
    public EMonoMessages _WhenToAlign;

    public float _SmallScreenSize = 4.0f;
    public float _MediumScreenSize = 6.5f;
    public float _MediumScreenScale = 1.0f;
    public float _LargeScreenScale = 1.0f;

    public event Action EventEndAlignToScreen;

    /// <summary>
    /// Diagonal in inches; stays at 4 when dpi is unknown.
    /// </summary>
    float m_fScreenInches = 4.0f;


	void Start()
	{
        if (_WhenToAlign == EMonoMessages.START)
        {
            Align();
        }
	}

    void OnEnable()
    {
        if (_WhenToAlign == EMonoMessages.ON_ENABLED)
        {
            Align();
        }
    }

	void Align()
	{
        // Screen.dpi is 0 when the platform cannot report it, and scaling is skipped then.
        if (Screen.dpi != 0)
        {
            // e.g. 1920x1080 at 440 dpi: sqrt(1920² + 1080²) ≈ 2203 px, about 5.0 inches, which
            // lies between 4 and 6.5 and takes _MediumScreenScale.
            m_fScreenInches = Mathf.Sqrt(Mathf.Pow(Screen.width, 2) + Mathf.Pow(Screen.height, 2)) / Screen.dpi;
			// Diagonals at or below _SmallScreenSize keep the current scale.
			if (m_fScreenInches > _MediumScreenSize)
			{
                transform.localScale = Vector3.one * _LargeScreenScale;
            }
            else if (m_fScreenInches > _SmallScreenSize)
            {
                transform.localScale = Vector3.one * _MediumScreenScale;
            }
        }

        if (_ReferenceCamera != null)
        {
			// x and y are fractions of the screen and z is the distance from the camera, so (0.5,
			// 0.5, 10) is the screen centre 10 units in front.
			transform.position = _ReferenceCamera.ScreenToWorldPoint(new Vector3(_Coordinates.x * Screen.width, _Coordinates.y * Screen.height, _Coordinates.z));
        }

		if(EventEndAlignToScreen != null)
			EventEndAlignToScreen();
	}
}
