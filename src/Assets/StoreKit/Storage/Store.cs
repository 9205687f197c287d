/*
 * Declares an empty Store type whose behaviour all comes from TSingleton<Store>.
 */
using UnityEngine;

public class Store : TSingleton<Store>
{
}
