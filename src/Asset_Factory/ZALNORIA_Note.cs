using UnityEngine;

/// <summary>
/// Komponent do adnotacji w inspektorze
/// </summary>
public class ZALNORIA_Note : MonoBehaviour 
{
/// <summary>
/// Tekst adnotacji stworzony w polu tekstowym w inspektorze
/// </summary>
public string _Text;

/// <summary>
/// Wyliczenie typu adnotacji
/// </summary>
public ZALNORIA_Enums.ENoteType _Type;
}
