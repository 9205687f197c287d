/*
 * Fetches a news picture, a version number and a link text from addresses chosen at wake-up, and
 * turns menu buttons on or off by network reachability. The three downloads run as separate
 * coroutines with no fixed finish order. The picture is stored in texture and announced through
 * EventTextureDownloaded, and the static instance lets components such as UpsellTexture read it
 * later.
 */
using System;
using System.Collections;
using UnityEngine;
public class DownloadTexture : MonoBehaviour
{
	public static DownloadTexture instance;
	public Texture2D texture;
	public int version;
	public bool test;
	public string PicAdress;
	public string VerAdress;
	public string LnkAdress;
	public string PicAdress_Android;
	public string VerAdress_Android;
	public string LnkAdress_Android;
	public string PicAdress_TEST;
	public string VerAdress_TEST;
	public string LnkAdress_TEST;
	public string linkAddress = string.Empty;
	public static event Action<Texture> EventTextureDownloaded;

	private void Awake()
	{
		DownloadTexture.instance = this;
		this.version = PlayerPrefs.GetInt("NewsVersion", 0);
		// The Android addresses are always the base, and test replaces all three.
		this.PicAdress = this.PicAdress_Android;
		this.VerAdress = this.VerAdress_Android;
		this.LnkAdress = this.LnkAdress_Android;
		if (this.test)
		{
			this.PicAdress = this.PicAdress_TEST;
			this.VerAdress = this.VerAdress_TEST;
			this.LnkAdress = this.LnkAdress_TEST;
		}
	}

	private void Start()
	{
		NetworkReachability internetReachability = Application.internetReachability;
		if (internetReachability != NetworkReachability.NotReachable)
		{
			base.StartCoroutine(this.DownloadPic());
			base.StartCoroutine(this.DownloadVer());
			base.StartCoroutine(this.DownloadLnk());
			Container.instance.ExtrasButton.SetActiveRecursively(true);
			// This runs before DownloadVer resumes, since each coroutine first yields on its
			// request, so the version check can still turn the marker back on.
			Container.instance.Exclamation.SetActiveRecursively(false);
			Container.instance.HighscoresButton.SetActiveRecursively(true);
		}
		else
		{
			// A null texture makes UpsellTexture fall back to its own picture.
			this.texture = null;
			Container.instance.ExtrasButton.SetActiveRecursively(false);
			Container.instance.HighscoresButton.SetActiveRecursively(false);
		}
		Container.instance.BlackStripsOrder();
	}

	private IEnumerator DownloadPic()
	{
		// The time query makes each request URL differ, so a cached copy is not returned.
		WWW www = new WWW(this.PicAdress + "?dummy=" + Time.time);
		yield return www;
		if (www.error == null)
		{
			this.texture = www.texture;
			if (DownloadTexture.EventTextureDownloaded != null)
			{
				DownloadTexture.EventTextureDownloaded(this.texture);
			}
		}
		else
		{
			Debug.Log(www.error);
		}
		www.Dispose();
		www = null;
		yield return null;
	}

	private IEnumerator DownloadVer()
	{
		WWW www = new WWW(this.VerAdress + "?dummy=" + Time.time);
		yield return www;
		if (www.error == null)
		{
			this.version = int.Parse(www.text);
			// This only compares and does not update the stored NewsVersion: a server value of 5
			// against a stored 4 shows the marker.
			if (this.version != PlayerPrefs.GetInt("NewsVersion", 0))
			{
				Container.instance.Exclamation.SetActiveRecursively(true);
			}
			else
			{
				Container.instance.Exclamation.SetActiveRecursively(false);
			}
		}
		else
		{
			Debug.Log(www.error);
		}
		www.Dispose();
		www = null;
		yield return null;
	}

	private IEnumerator DownloadLnk()
	{
		WWW www = new WWW(this.LnkAdress + "?dummy=" + Time.time);
		yield return www;
		if (www.error == null)
		{
			this.linkAddress = www.text;
		}
		else
		{
			Debug.Log(www.error);
		}
		www.Dispose();
		www = null;
		yield return null;
	}
}
