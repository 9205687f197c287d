using UnityEngine;

using System.IO;

using System;
using System.Collections;

public class DynamicLoader : MonoBehaviour {

	public string BundleURL = "https://www.game-downloads.example/DLC/CanKnockdown/DLC.unity3d";
	bool internet;
	bool bundle_loaded;

	void Start () {
	}
 
	void GetInternetBundle()
	{
		StartCoroutine(LoadWeb());
	}

	 
	IEnumerator LoadWeb()
	{
		print("LoadWeb");

		if (!bundle_loaded)
		{ 
			bundle_loaded = true;
			WWW download = new WWW(BundleURL);
		
			yield return download;
		 
			print("error = "+download.error);
			print("download.assetBundle = "+ download);

			// Only an error-free download with a non-null bundle is saved and instantiated; after
			// a failure bundle_loaded stays true, so this instance will not try again.
			if (download.error == null)
			{
				if(download.assetBundle != null)
				{
					AssetBundle bundle = download.assetBundle;
					if (bundle != null)
					{
						File.WriteAllBytes(GetMasterPath() + "/DLC.unity3d", download.bytes);
						print("safuje na " + GetMasterPath() + "/DLC.unity3d");
					 
						Instantiate(bundle.mainAsset, transform.position, Quaternion.identity);
					}
				}
			}
			download.Dispose();
		}
	}

	IEnumerator LoadDisk()
	{
		print("LoadDisk");

		if (!bundle_loaded)
		{  
			bundle_loaded = true;
		 
			WWW download = new WWW("file://" + GetMasterPath() + "/DLC.unity3d");
		
			print("loaduje z file://" + GetMasterPath() + "/DLC.unity3d");
			yield return download;
		 
			if (download.error == null)
			{
				AssetBundle bundle = download.assetBundle;
				print("1");
				if (bundle != null)
				{
					print("2");
					Instantiate(bundle.mainAsset, transform.position, Quaternion.identity);
				}
			}
			download.Dispose();
		}
	}

	string getToday()
	{
		DateTime myDT = DateTime.Now;
		string myDTString = string.Format("{0:ddMMyyyy}", myDT);
		return myDTString;
	}

	/// <summary>
	/// Cuts five characters off Application.dataPath and then drops the last path segment; e.g.
	/// /games/app/Game_Data becomes /games/app/Game and then /games/app.
	/// </summary>
	public static string GetMasterPath()
	{ 
		string app_path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
		app_path = app_path.Substring(0, app_path.LastIndexOf('/'));
		return app_path;
	}
}
