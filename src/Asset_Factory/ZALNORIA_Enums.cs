using UnityEngine;

/// <summary>
/// Zawartoœæ wszystkich enumeratorów u¿ywanych przez pakiet Asset Factory
/// </summary>
public class ZALNORIA_Enums
{
public enum EMaterialInstance { INSTANCE, SHARED }

/// <summary>
/// Okreœla sposób, w jaki ustawiane jest UV mapping w linii renderuj¹cej: 
/// <para> &#160;&#160;&#160;&#160; CONTINUOUS - mapping ci¹g³y, </para>
/// <para> &#160;&#160;&#160;&#160; SECTIONS - rozbity na sekcje wg parametrów: _Section1UV, _Section2UV, _Section2Interval </para>
/// </summary>
public enum ERNSMapping	{ CONTINUOUS, SECTIONS }

/// <summary>
/// Enumerator do komponentu SplineRider, okreœla stan odtwarzania animacji.
/// <para> &#160;&#160;&#160;&#160; PLAYING - animacja jest odtwarzana, </para>
/// <para> &#160;&#160;&#160;&#160; STOPPED - animacja jest zatrzymana, dajac mo¿liwoœæ wywo³ania metody Play, </para>
/// <para> &#160;&#160;&#160;&#160; PAUSED - animacja wstrzymana, z mo¿liwoœci¹ wznowienia animacji przez komendê Play. </para>
/// </summary>
public enum ERNSRiderState	{ PLAYING, PAUSED, STOPPED }

/// <summary>
/// Enumerator przezczaj¹cy efekt ShiftChannel
/// </summary>
public enum EShiftChannels { TEXTURE, UV }

/// <summary>
/// Enumerator okreœlajacy UV0 lub UV1
/// </summary>
public enum EUVChannel { UV, UV2 }

/// <summary>
/// Enumerator okreœlajacy 6 osi w przestrzeni œwiata
/// </summary>
public enum EWorldAxes
{
	X_PLUS, 
	X_MINUS, 
	Y_PLUS, 
	Y_MINUS, 
	Z_PLUS, 
	Z_MINUS 
}

/// <summary>
/// Enumerator okreœlaj¹cy 3 górne p³aszczyzny w przestrzeni œwiata
/// </summary>
public enum EWorldPlanes { XY, XZ, YZ }

/// <summary>
/// Enumerator okreœlaj¹cy ró¿ne punkty kotwicy tworzeniu komponentu QuadMesh
/// </summary>
public enum EMeshAnchor
{
	CENTER,
	TOP_LEFT, TOP_MIDDLE, TOP_RIGHT, 
	MIDDLE_LEFT, MIDDLE_RIGHT, 
	BOTTOM_LEFT, BOTTOM_MIDDLE, BOTTOM_RIGHT
}

/// <summary>
/// Enumerator okreœlaj¹cy typ adnotacji komponentu Note
/// </summary>
public enum ENoteType { NONE, INFO, WARNING, ERROR }
}
