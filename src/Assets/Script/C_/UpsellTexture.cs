/*
 * At start, sets the renderer's main texture to the downloaded news picture if useDownloaded is
 * set and one exists, and otherwise to the Android texture. It swaps in a picture that finishes
 * downloading later and reads DownloadTexture.instance.
 */
using System;
using UnityEngine;
public class UpsellTexture : MonoBehaviour
{
	public Texture2D iOs;
	public Texture2D Android;
	public bool useDownloaded;

	private void Awake()
	{
		DownloadTexture.EventTextureDownloaded += new Action<Texture>(this.EvTextureDownloaded);
	}

	private void OnDestroy()
	{
		DownloadTexture.EventTextureDownloaded -= new Action<Texture>(this.EvTextureDownloaded);
	}

	private void Start()
	{
		if (DownloadTexture.instance.texture != null && this.useDownloaded)
		{
			base.renderer.material.SetTexture("_MainTex", DownloadTexture.instance.texture);
		}
		else
		{
			base.renderer.material.SetTexture("_MainTex", this.Android);
		}
	}

	private void EvTextureDownloaded(Texture coTexture)
	{
		if (coTexture != null && this.useDownloaded)
		{
			base.renderer.material.SetTexture("_MainTex", DownloadTexture.instance.texture);
		}
	}
}
