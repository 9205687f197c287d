/*
 * Chooses and shows rewarded video ads for named locations, each of which holds a list of ad
 * provider nodes. Awake builds the location table from inspector data or from settings cached in
 * secure prefs, creates the adapter component and normalizes priorities. InitAds must then be
 * called to initialize locations and subscribe to the adapter events, while Start fetches a JSON
 * config whose result is cached for the next launch. ShowAd picks a provider either by weighted
 * random draw or as the first ready one in priority order, caches it on the location, and clears
 * it after a finished video so that the next show selects again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Prime31;

public class IDRewardedAdsManager : TSingleton<IDRewardedAdsManager> 
{
	public static bool _IsTablet = false;

	/// <summary>
	/// One provider entry of a location: the adapter type, the ad id handed to that adapter, and a
	/// 0..1 priority that serves as a random weight or as a sort key.
	/// </summary>
	[Serializable]
	public class AdsNode
	{
		public eAdsAdapterType		_Adapter;
		public string				_AdID;
		[Range(0, 1)]
		public float				_Priority;
		/// <summary>
		/// Filled by NormalizePriorities as this node's share of the location's summed priorities;
		/// SelectAdapter accumulates it.
		/// </summary>
		[NonSerialized]
		public float				_NormalizedPriority;
		/// <summary>
		/// Set by InitializeLocation to the matching adapter component, or null when none is
		/// registered under the type's name.
		/// </summary>
		private IDAdsAdapter		m_Adapter;

		public IDAdsAdapter Adapter
		{
			get { return m_Adapter; }
			set { m_Adapter = value; }
		}
		public string GetAdID()
		{
			return _AdID;
		}
	}
	/// <summary>
	/// A named place in the game that can offer a rewarded ad. _Adapters is the list actually used:
	/// Awake copies _AdaptersAndroid into it, and LoadLocations fills it directly from cached
	/// prefs.
	/// </summary>
	[Serializable]
	public class AdsLocation
	{
		public string			_LocationName;
		[HideInInspector]
		public AdsNode[]		_Adapters;
		public AdsNode[]		_AdaptersIPhone;
		public AdsNode[]		_AdaptersIPad;
		public AdsNode[]		_AdaptersAndroid;
		/// <summary>
		/// True selects by weighted random draw; false tries nodes in descending priority.
		/// </summary>
		public bool				_RandomAdapter = true;
		/// <summary>
		/// Such locations are skipped by InitAds and must be started through the static
		/// InitializeLocation(name).
		/// </summary>
		public bool				_ManualInitialization;
		/// <summary>
		/// These runtime fields cache the adapter and ad id chosen for the next show, and whether
		/// this location's adapters have been initialized.
		/// </summary>
		[NonSerialized]
		public IDAdsAdapter		_ActiveRewardedAdAdapter;
		[NonSerialized]
		public string			_ActiveRewardedAdID;
		[NonSerialized]
		public bool				_Initialized;
	}

	/// <summary>
	/// The member names serve as adapter dictionary keys, as the whitelist for names in the
	/// downloaded config, and as the strings stored in prefs; the numeric values are never saved.
	/// </summary>
	public enum eAdsAdapterType
	{
		None				= 0,
		iAds				= 1,
		AdMob				= 2,
		Chartboost			= 3,
		Vungle				= 4,
		Supersonic			= 5,
		Flurry				= 6,
		Amazon				= 7,
		UnityAds			= 8,
		Offline				= 100
	}
	public string					_AdsConfigURL_Android;
	public string					_AdsConfigURL_iPad;
	public string					_AdsConfigURL_iPhone;
	/// <summary>
	/// Inspector-defined locations; replaced by cached ones in Awake when present, and set to null
	/// when ads are removed.
	/// </summary>
	public AdsLocation[]			_AdsLocations;
	
	/// <summary>
	/// Adapter components keyed by AdapterName, which must equal an eAdsAdapterType name for
	/// InitializeLocation to find them.
	/// </summary>
	private Dictionary<string, IDAdsAdapter>		m_AdaptersDict = new Dictionary<string, IDAdsAdapter>();
	/// <summary>
	/// Locations keyed by _LocationName; a duplicate name makes Dictionary.Add in Awake throw.
	/// </summary>
	private Dictionary<string, AdsLocation>			m_LocationsDict = new Dictionary<string, AdsLocation>();
	/// <summary>
	/// Location whose video is playing, set when ShowRewardedVideo succeeds and cleared by the
	/// finish handler.
	/// </summary>
	private AdsLocation								m_CurrenRewardedAdLocation;
	/// <summary>
	/// Static so that AdsEnabled and RemoveAds work without an instance.
	/// </summary>
	private static bool								m_bNoAds;
	private bool									m_bInitialized;

	// UPDATE
	private int										m_nAdsVersion;
	/// <summary>
	/// Enum member names, filled in Awake and used to filter adapter names in the downloaded
	/// config.
	/// </summary>
	private List<string>							m_SupportedAdapters;

	/// <summary>
	/// Re-raised from the adapter events; the finish event carries the reward amount reported by
	/// the adapter.
	/// </summary>
	public static event Action<int>		EventRewardedAdDidFinish;
	public static event Action			EventRewardedAdDidFailed;
	public static event Action			EventRewardedAdDidSkipped;

	public static bool AdsEnabled {
		get { return !m_bNoAds; }
	}

	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
		
		m_SupportedAdapters = new List<string>(Enum.GetNames(typeof(eAdsAdapterType)));
		
		
		// full version - no ads
		if (PlayerPrefs.GetInt("IAP_ANDROID") == 1)
		{
			// Returning here leaves m_LocationsDict empty and creates no adapter, so InitAds
			// returns false and every static entry point finds no location.
			m_bNoAds = true; // Enable for FULL VERSION
			return;
		}
		else
		{
			for (int i = 0; i < _AdsLocations.Length; ++i)
			{
				// Points each location at its Android list; everything after this reads only
				// _Adapters.
				_AdsLocations[i]._Adapters = _AdsLocations[i]._AdaptersAndroid;
			}
		}
		
		
		// Load last ads settings
		m_bNoAds = PlayerPrefsWrapper.GetIntSecure("NoAds", 0) == 0 ? false : true;
		// With the stored NoAds flag set, locations are dropped and m_bInitialized is raised, so
		// InitAds returns false without touching them.
		if (m_bNoAds)
		{
			_AdsLocations = null;
			m_bInitialized = true;
			return;
		}
		
		// A config cached by an earlier UpdateAdsProviders run wins over the inspector data;
		// LoadLocations returns null when nothing is cached or the cache cannot be parsed.
		AdsLocation[] savedLocations = LoadLocations();
		if (savedLocations != null) _AdsLocations = savedLocations;
		// Only one adapter component is created; nodes whose type name differs from its
		// AdapterName end up with a null Adapter.
		CreateAdapter<IDAdsAdapter_UnityAds>();
		
		if (_AdsLocations != null)
		{
			for (int i = 0; i < _AdsLocations.Length; ++i)
			{
				m_LocationsDict.Add(_AdsLocations[i]._LocationName, _AdsLocations[i]);
			}
		}
		
		// Must run after m_LocationsDict is filled, because it walks that dictionary and reorders
		// the _Adapters arrays in place.
		NormalizePriorities();
	}
	
	// Call as early as possible
	public bool InitAds()
	{
		bool bResult = false;
		
		// Returns true only on the first successful call; repeated calls, removed ads or null
		// locations return false. Because the adapter events are subscribed here rather than in
		// Awake, finish and init callbacks reach this manager only after InitAds.
		if (!m_bInitialized)
		{
			if (_AdsLocations != null && m_bNoAds == false)
			{
				m_bInitialized = true;
				bResult = true;

				for (int i = 0; i < _AdsLocations.Length; ++i)
				{
					if (!_AdsLocations[i]._ManualInitialization)
						InitializeLocation(_AdsLocations[i]);
				}
			
				IDAdsAdapter.EventRewardedAdDidFinish += EvRewardedAdDidFinish;
				IDAdsAdapter.EventRewardedAdDidInit += EvRewardedAdDidInit;
				IDAdsAdapter.EventRewardedAdDidSkipped += EvRewardedAdDidSkipped;
				IDAdsAdapter.EventRewardedAdDidFailed += EvRewardedAdDidFailed;
			}
		}

		return bResult;
	}
	
	/// <summary>
	/// Entry point for locations flagged _ManualInitialization. Unknown names, removed ads or a
	/// missing singleton are ignored, and an already initialized location is left as it is.
	/// </summary>
	public static void InitializeLocation(string sLocationName)
	{
		if (AdsEnabled == true && TSingleton<IDRewardedAdsManager>.singleton != null &&
			TSingleton<IDRewardedAdsManager>.singleton.m_LocationsDict.ContainsKey(sLocationName))
		{
			AdsLocation location = TSingleton<IDRewardedAdsManager>.singleton.m_LocationsDict[sLocationName];
			TSingleton<IDRewardedAdsManager>.singleton.InitializeLocation(location);
		}
	}

	private void InitializeLocation(AdsLocation location)
	{
		if (location != null && !location._Initialized)
		{
			// Marked before the loop, so a location's adapters are initialized once whether
			// InitAds or the by-name call reaches it first.
			location._Initialized = true;
			for (int i = 0; i < location._Adapters.Length; ++i)
			{
				string sAdapter = location._Adapters[i]._Adapter.ToString();
				IDAdsAdapter adapter = null;
				if (m_AdaptersDict.ContainsKey(sAdapter))
				{
					adapter = m_AdaptersDict[sAdapter];
				}
				if (adapter != null && m_bNoAds == false)
				{
					adapter.InitRewarded(location._Adapters[i].GetAdID());
				}
				
				// A null here makes SelectAdapter return null when this node is drawn, and makes
				// SelectAdapterFromQueue skip the node.
				location._Adapters[i].Adapter = adapter != null ? adapter : null;
			}
		}
	}

	protected override void OnDestroy()
	{
		// Removing a handler that was never added is a no-op, so this is fine even when InitAds
		// never subscribed.
		IDAdsAdapter.EventRewardedAdDidFinish -= EvRewardedAdDidFinish;
		IDAdsAdapter.EventRewardedAdDidInit -= EvRewardedAdDidInit;
		IDAdsAdapter.EventRewardedAdDidSkipped -= EvRewardedAdDidSkipped;
		IDAdsAdapter.EventRewardedAdDidFailed -= EvRewardedAdDidFailed;
	
		base.OnDestroy();
	}

	/// <summary>
	/// Adds T as a component on this object and registers it under its AdapterName; a second
	/// adapter with the same name makes Add throw.
	/// </summary>
	private void CreateAdapter<T>() 
	{
		string sName = typeof(T).Name.Replace("IDAdsAdapter_", string.Empty);
		IDAdsAdapter adapter = (IDAdsAdapter)gameObject.AddComponent(typeof(T));
		m_AdaptersDict.Add(adapter.AdapterName, adapter);
	}
	
	private void Start()
	{
		// Try to download actual SDK settings if possible
		StartCoroutine(UpdateAdsProviders());
    }

	private void NormalizePriorities()
	{
		Dictionary<string, AdsLocation>.Enumerator it = m_LocationsDict.GetEnumerator();
		while (it.MoveNext())
		{
			AdsLocation location = it.Current.Value;
			// Locations with zero or one node are left untouched; SelectAdapter then uses index 0
			// without reading _NormalizedPriority.
			if (location._Adapters.Length > 1)
			{
				if (location._RandomAdapter)
				{
					float fSum = 0;
					for (int i = 0; i < location._Adapters.Length; ++i)
					{
						fSum += location._Adapters[i]._Priority;
					}
					
					// A near-zero total falls back to equal shares; e.g. three nodes with priority
					// 0 get 1/3 each.
					if (fSum <= 0.01f)
					{
						for (int i = 0; i < location._Adapters.Length; ++i)
						{
							location._Adapters[i]._NormalizedPriority = 1.0f / (float)(location._Adapters.Length);
						}
					}
					else
					{
						// E.g. priorities 0.5, 0.5 and 1.0 sum to 2.0 and become 0.25, 0.25 and
						// 0.5.
						for (int i = 0; i < location._Adapters.Length; ++i)
						{
							location._Adapters[i]._NormalizedPriority = location._Adapters[i]._Priority / fSum;
						}
					}
				}
				else
				{	// sort
					// In-place swap sort, highest priority first; equal priorities are not
					// swapped. E.g. 0.3, 0.9, 0.5 becomes 0.9, 0.3, 0.5 and then 0.9, 0.5, 0.3, so
					// SelectAdapterFromQueue tries the 0.9 node first.
					for (int i = 0; i < location._Adapters.Length; ++i)
					{
						for (int j = i + 1; j < location._Adapters.Length; ++j)
						{
							if (location._Adapters[i]._Priority < location._Adapters[j]._Priority)
							{
								AdsNode node = location._Adapters[i];
								location._Adapters[i] = location._Adapters[j];
								location._Adapters[j] = node;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Unknown locations, a missing singleton or removed ads make this a no-op; the outcome arrives
	/// only through the adapter-driven events.
	/// </summary>
	public static void ShowAd(string sLocationName)
	{
		if (TSingleton<IDRewardedAdsManager>.singleton != null && 
		    TSingleton<IDRewardedAdsManager>.singleton.m_LocationsDict.ContainsKey(sLocationName))
		{
			AdsLocation location = TSingleton<IDRewardedAdsManager>.singleton.m_LocationsDict[sLocationName];
			
			if (AdsEnabled == true)
				TSingleton<IDRewardedAdsManager>.singleton.ShowAd(location);
		}
	}

	private void ShowAd(AdsLocation location)
	{
		bool bResult = false;
		if (location != null && location._Adapters.Length > 0)
		{
			string ad_id = string.Empty;

			// Reuses an adapter already chosen by IsAdvertAvailable or by an earlier call; a new
			// one is picked only when none is cached.
			IDAdsAdapter activeAdapter = location._ActiveRewardedAdAdapter;
			if (activeAdapter == null)
			{
				if (location._RandomAdapter)
				{
					activeAdapter = SelectAdapter(location, ref ad_id);
				}
				else
				{
					// SelectAdapterFromQueue stores its choice on the location instead of
					// returning it, so both fields are read back; when no node is ready
					// activeAdapter stays null and nothing is shown.
					SelectAdapterFromQueue(location);
					activeAdapter = location._ActiveRewardedAdAdapter;
					ad_id = location._ActiveRewardedAdID;
				}
			}
			else
			{
				ad_id = location._ActiveRewardedAdID;
			}
			
			if (activeAdapter != null)
			{
				bResult = activeAdapter.ShowRewardedVideo(ad_id);
				if (bResult)
				{
					m_CurrenRewardedAdLocation = location;
				}
				else
				{
					// A refused show clears the cached choice, so the next call selects afresh
					// instead of retrying the same adapter.
					location._ActiveRewardedAdAdapter = null;
					location._ActiveRewardedAdID = null;
					m_CurrenRewardedAdLocation = null;
				}
			}
		}
	}

	/// <summary>
	/// Walks nodes in the order NormalizePriorities sorted them and caches the first whose adapter
	/// reports a ready video; when none is ready, the location's cached fields are left unchanged.
	/// </summary>
	private void SelectAdapterFromQueue(AdsLocation location)
	{
		for (int i = 0; i < location._Adapters.Length; ++i)
		{
			AdsNode node = location._Adapters[i];
			IDAdsAdapter adapter = location._Adapters[i].Adapter;
			if (adapter != null && adapter.IsRewardedVideoReady(node.GetAdID()))
			{
				location._ActiveRewardedAdAdapter = adapter;
				location._ActiveRewardedAdID = node.GetAdID();
				break;
			}
		}
	}

	private IDAdsAdapter SelectAdapter(AdsLocation location, ref string ad_id)
	{
		int nSelected = 0;
		if (location._Adapters.Length > 1)
		{
			// Weighted draw: with weights 0.25, 0.25 and 0.5, a draw of 0.6 passes the running
			// sums 0.25 and 0.5 and stops at 1.0, picking index 2. If rounding leaves the total
			// just below the draw, nSelected stays 0.
			float fRnd = UnityEngine.Random.Range(0.0f, 1.0f);
			float fSumm = 0;
			nSelected = 0;
			for (int i = 0; i < location._Adapters.Length; ++i)
			{
				fSumm += location._Adapters[i]._NormalizedPriority;
				if (fRnd <= fSumm)
				{
					nSelected = i;
					break;
				}
			}
		}
		
		// A null adapter on the drawn node returns null without trying other nodes, and leaves
		// ad_id and the cached fields unchanged.
		IDAdsAdapter adapter = location._Adapters[nSelected].Adapter;
		if (adapter != null)
		{
			ad_id = location._Adapters[nSelected].GetAdID();
			// If the drawn video is not ready, a load is requested for it and the first ready node
			// in array order is used instead; if no node is ready, the drawn pick is still cached
			// and returned.
			if (!adapter.IsRewardedVideoReady(ad_id))
			{	// last chance to show video
				adapter.RequestRewardedVideo(ad_id);
				for (int i = 0; i < location._Adapters.Length; ++i)
				{
					if (location._Adapters[i].Adapter != null)
					{
						if (location._Adapters[i].Adapter.IsRewardedVideoReady(location._Adapters[i].GetAdID()))
						{
							adapter = location._Adapters[i].Adapter;
							ad_id = location._Adapters[i].GetAdID();
							break;
						}
					}
				}
			}

			location._ActiveRewardedAdAdapter = adapter;
			location._ActiveRewardedAdID = ad_id;
		}
		return adapter;
	}
	
	/// <summary>
	/// Besides answering, this selects and caches an adapter for the location and may start a load,
	/// so calling it before ShowAd fixes which provider ShowAd will use.
	/// </summary>
	public static bool IsAdvertAvailable(string sLocationName)
	{
		bool bResult = false;
		if (TSingleton<IDRewardedAdsManager>.singleton)
		{
			if (TSingleton<IDRewardedAdsManager>.singleton.m_LocationsDict.ContainsKey(sLocationName))
			{
				AdsLocation location = TSingleton<IDRewardedAdsManager>.singleton.m_LocationsDict[sLocationName];
				if (AdsEnabled == true)
					bResult = TSingleton<IDRewardedAdsManager>.singleton.IsAdvertAvailable(location);
			}
		}
		return bResult;
	}

	private bool IsAdvertAvailable(AdsLocation location)
	{
		bool bResult = false;
		if (location != null)
		{
			// Uses Unity's object-to-bool conversion, so a destroyed adapter component also counts
			// as absent.
			if (!location._ActiveRewardedAdAdapter)
			{
				string link = string.Empty;
				if (location._RandomAdapter)
				{
					SelectAdapter(location, ref link);
				}
				else
				{
					SelectAdapterFromQueue(location);
				}
			}
			
			if (location._ActiveRewardedAdAdapter)
			{
				bResult = location._ActiveRewardedAdAdapter.IsRewardedVideoReady(location._ActiveRewardedAdID);
				// Not ready yet: ask the cached adapter to load, so that a later query can return
				// true.
				if (!bResult)
				{
					location._ActiveRewardedAdAdapter.RequestRewardedVideo(location._ActiveRewardedAdID);
				}
			}
		}
		return bResult;
	}

	/// <summary>
	/// The static flag blocks ShowAd, IsAdvertAvailable and InitializeLocation at once; the secure
	/// pref lets the next Awake skip building locations.
	/// </summary>
	public static void RemoveAds(bool bRemove)
	{
		m_bNoAds = bRemove;
		PlayerPrefsWrapper.SetIntSecure("NoAds", bRemove ? 1 : 0);
	}

	
	// UPDATE
	private void SaveObject(JsonObject location, string sKey, string sSaveName)
	{
		// Copies one JSON value into secure prefs, choosing the setter by its runtime type: int or
		// long as int, string as string, bool as 1 or 0, float or double as float. A missing key,
		// a null value or any other type writes nothing. A long outside int range throws from
		// int.Parse, and UpdateAdsProviders' catch handles that.
		object obj = null;
		if (location.ContainsKey(sKey))
		{
			obj = location[sKey];
		}
		
		if (obj != null)
		{
			if (obj.GetType() == typeof(int) || obj.GetType() == typeof(long) || obj.GetType() == typeof(Int32))
			{
				PlayerPrefsWrapper.SetIntSecure(sSaveName, int.Parse(obj.ToString()));
			}
			else if (obj.GetType() == typeof(string))
			{
				PlayerPrefsWrapper.SetStringSecure(sSaveName, obj.ToString());
			}
			else if (obj.GetType() == typeof(bool))
			{
				PlayerPrefsWrapper.SetIntSecure(sSaveName, bool.Parse(obj.ToString()) == true ? 1 : 0);
			}
			else if (obj.GetType() == typeof(float) || obj.GetType() == typeof(double))
			{
				PlayerPrefsWrapper.SetFloatSecure(sSaveName, float.Parse(obj.ToString()));
			}
		}
		return ;
	}

	private IEnumerator UpdateAdsProviders()
	{
		string config_path;
		
		// Only the Android URL is fetched; a failed request or an empty body leaves the cached
		// prefs as they were.
		config_path = _AdsConfigURL_Android;
		
		WWW www = new WWW(config_path);
		yield return www;
		

		if (www.error == null && !string.IsNullOrEmpty(www.text)) 
		{
			try
			{
				// Expected shape: an object with a Locations array, where each entry has Name,
				// ManualInit, RandomAdapter and an Adapters array of objects with Name, Id and
				// Prio.
				JsonObject data = (JsonObject)Json.decode(www.text);
				
				JsonArray locations = (JsonArray)data["Locations"];
				
				// The count is written before the per-location keys; if anything below throws, the
				// catch deletes it, so LoadLocations sees zero and ignores the half-written keys.
				PlayerPrefsWrapper.SetIntSecure("RewardedAdsLocations", locations.Count);
				for (int i = 0; i < locations.Count; ++i)
				{
					string loc_id = "RewAdsLoc" + i.ToString() + "_";
					object location_obj = locations[i];
					JsonObject location = Json.decode<JsonObject>(location_obj.ToString());

					SaveObject(location, "Name", loc_id + "Name");
					SaveObject(location, "ManualInit", loc_id + "ManualInit");
					SaveObject(location, "RandomAdapter", loc_id + "RandomAdapter");

					JsonArray adapters = (JsonArray)location["Adapters"];
					// idx counts only accepted adapters, so saved node keys stay contiguous; e.g.
					// entries UnityAds, Foo, Vungle are saved as Adapter0 and Adapter1 with
					// AdaptersNum 2.
					int idx = 0;
					for (int j = 0; j < adapters.Count; ++j)
					{
						string node_id = loc_id + "Adapter" + idx.ToString();
						object adapter_obj = adapters[j];
						JsonObject adapter = Json.decode<JsonObject>(adapter_obj.ToString());
						// Names are matched case-sensitively against the enum names collected in
						// Awake.
						if (adapter.ContainsKey("Name") == true && m_SupportedAdapters.Contains(adapter["Name"].ToString()))
						{
							SaveObject(adapter, "Name", node_id);
							SaveObject(adapter, "Id", node_id + "Id");
							SaveObject(adapter, "Prio", node_id + "Prio");
							idx++;
						}
					}
					PlayerPrefsWrapper.SetIntSecure(loc_id + "AdaptersNum", idx);
				}
				PlayerPrefsWrapper.SetIntSecure("RewardedAdsVersion", m_nAdsVersion);
				
			}
			catch
			{
				// Any parse or cast error deletes only the location count, which is enough for
				// LoadLocations to treat the cache as empty.
				PlayerPrefsWrapper.DeleteKeySecure("RewardedAdsLocations");
			}
		}
	}

	private AdsLocation[] LoadLocations()
	{
		AdsLocation[] locations = null;
		
		// Rebuilds locations from the keys written by UpdateAdsProviders; returns null when no
		// count is stored.
		int locNum = PlayerPrefsWrapper.GetIntSecure("RewardedAdsLocations", 0);
		try
		{
			if (locNum > 0)
			{
				locations = new AdsLocation[locNum];
				for (int i = 0; i < locNum; ++i)
				{
					AdsLocation location = new AdsLocation();
					string loc_id = "RewAdsLoc" + i.ToString() + "_";
					location._LocationName = PlayerPrefsWrapper.GetStringSecure(loc_id + "Name", string.Empty);
					int nAdaptersNum = PlayerPrefsWrapper.GetIntSecure(loc_id + "AdaptersNum", 0);
					List<AdsNode> adaptersList = new List<AdsNode>();
					for (int j = 0; j < nAdaptersNum; ++j)
					{
						string node_id = loc_id + "Adapter" + j.ToString();
						// An unknown or empty stored name makes Enum.Parse throw; the catch then
						// discards the whole cache and deletes its count.
						eAdsAdapterType type = (eAdsAdapterType)(int)Enum.Parse(typeof(eAdsAdapterType), PlayerPrefsWrapper.GetStringSecure(node_id, string.Empty));
						string id = PlayerPrefsWrapper.GetStringSecure(node_id + "Id", string.Empty);
						bool bEnabled = true;
						if (bEnabled)
						{
							AdsNode node = new AdsNode();
							// A missing Prio reads as 0; when every node of a random location
							// reads 0, NormalizePriorities gives them equal shares.
							node._Priority = PlayerPrefsWrapper.GetFloatSecure(node_id + "Prio", 0.0f);
							node._Adapter = type;
							node._AdID = id;

							adaptersList.Add(node);
						}
					}
					// Cached locations carry their own _Adapters; the per-platform arrays stay
					// null for them.
					location._Adapters = adaptersList.ToArray();
					// Missing flags read as 0, meaning automatic initialization and
					// priority-ordered selection, unlike the inspector default of _RandomAdapter =
					// true.
					location._ManualInitialization = PlayerPrefsWrapper.GetIntSecure(loc_id + "ManualInit", 0) == 0 ? false : true;
					location._RandomAdapter = PlayerPrefsWrapper.GetIntSecure(loc_id + "RandomAdapter", 0) == 0 ? false : true;
					locations[i] = location;
				}
			}
		}
		catch
		{
			locations = null;
			PlayerPrefsWrapper.DeleteKeySecure("RewardedAdsLocations");
		}
		
		return locations;
	}

	private bool JsonGetInt(JsonObject ob, string sKey, out int nValue)
	{
		// Parses the value's string form; returns false with nValue 0 when the key is missing or
		// the text is not an integer.
		bool bResult = false;
		nValue = 0;
		if (ob.ContainsKey(sKey) && int.TryParse(ob[sKey].ToString(), out nValue))
		{
			bResult = true;
		}
		return bResult;
	}
	
	private bool JsonGetFloat(JsonObject ob, string sKey, out float fValue)
	{
		bool bResult = false;
		fValue = 0.0f;
		if (ob.ContainsKey(sKey) && float.TryParse(ob[sKey].ToString(), out fValue))
		{
			bResult = true;
		}
		return bResult;
	}
	
	private bool JsonGetString(JsonObject ob, string sKey, out string sValue)
	{
		bool bResult = false;
		sValue = string.Empty;
		if (ob.ContainsKey(sKey))
		{
			sValue = ob[sKey].ToString();
			bResult = true;
		}
		return bResult;
	}
	
	private bool JsonGetBool(JsonObject ob, string sKey, out bool bValue)
	{
		// bool.TryParse accepts only true or false in any letter case, so a numeric 1 or 0 fails
		// and leaves bValue false.
		bool bResult = false;
		bValue = false;
		if (ob.ContainsKey(sKey) && bool.TryParse(ob[sKey].ToString(), out bValue))
		{
			bResult = true;
		}
		return bResult;
	}

	private void EvRewardedAdDidFinish(IDAdsAdapter adapter, int nReward)
	{
		if (EventRewardedAdDidFinish != null)
		{
			EventRewardedAdDidFinish(nReward);
		}
		
		// Clears the location's cached choice and asks the finishing adapter to load the same ad
		// id again, so the next ShowAd selects afresh while a new video loads. Without a current
		// location, only the event fires.
		if (m_CurrenRewardedAdLocation != null)
		{
			string sAdID = m_CurrenRewardedAdLocation._ActiveRewardedAdID;
			m_CurrenRewardedAdLocation._ActiveRewardedAdAdapter = null;
			m_CurrenRewardedAdLocation._ActiveRewardedAdID = null;
			adapter.RequestRewardedVideo(sAdID);
			m_CurrenRewardedAdLocation = null;
		}
	}

	private void EvRewardedAdDidSkipped(IDAdsAdapter adapter)
	{
		// Skips and failures are only forwarded; the location keeps its cached adapter, so the
		// next ShowAd reuses it.
		if (EventRewardedAdDidSkipped != null)
		{
			EventRewardedAdDidSkipped();
		}
	}
	
	private void EvRewardedAdDidFailed(IDAdsAdapter adapter)
	{
		if (EventRewardedAdDidFailed != null)
		{
			EventRewardedAdDidFailed();
		}
	}
	
	private void EvRewardedAdDidInit(IDAdsAdapter coAdapter)
	{
		// When an adapter raises its init event, each priority-ordered location listing that
		// adapter type reruns SelectAdapterFromQueue; random locations pick again only at their
		// next SelectAdapter call.
		foreach(AdsLocation loc in _AdsLocations)
		{
			if (!loc._RandomAdapter)
			{	// Find if earlier loaded adapter available
				bool founded = false;
				for (int i = 0; i < loc._Adapters.Length; ++i)
				{
					if (coAdapter.AdapterName == loc._Adapters[i]._Adapter.ToString())
					{
						founded = true;
						break;
					}
				}
				if (founded)
				{
					SelectAdapterFromQueue(loc);
				}
			}
		}
	}

	#region Debug

	/// <summary>
	/// Calls to this method are compiled out unless ENABLE_LOGS is defined.
	/// </summary>
	[Conditional("ENABLE_LOGS")]
	static private void Log(string log)
	{
		UnityEngine.Debug.Log("RewardedAdsManager: " + log);
	}
	#endregion
}
