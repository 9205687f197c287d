using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A singleton component holding a dictionary of game objects keyed by string.
/// </summary>
public class Collection : TSingleton<Collection> {
	Dictionary<string, GameObject> m_vCollectionItems = new Dictionary<string, GameObject>();
	
	void Awake () {
	}
}
