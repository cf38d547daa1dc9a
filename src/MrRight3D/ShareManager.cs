/*
 * Shares a screenshot with a localized message and a store link through the platform share call;
 * the system and Weibo methods differ only in the translation key. WXShareImage only logs a
 * warning. The coroutine pair captures the share render texture into a JPG in persistent data and
 * passes its path to HEShareKit.WXShareImage after a one-second delay.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FensaTra;

namespace MrRight3D
{
	public class ShareManager : Singleton<ShareManager>
	{
		public Text descTxt;
		public Transform avatorContainer;
		public RenderTexture shareTexture;

		public void SystemShareImage ()
		{
			
			HEPlatform.ShareWithScreenshot(HESingleton<Localizatron>.Instance.Translate("system_share_text"),
			                               "https://play.google.com/store/apps/details?id=com.example.mrright3d");
			
		}

		public void WeiboShareImage ()
		{
			HEPlatform.ShareWithScreenshot(HESingleton<Localizatron>.Instance.Translate("weibo_share_text"),
			                               "https://play.google.com/store/apps/details?id=com.example.mrright3d");
		}

		public void WXShareImage ()
		{
			Debug.Log ("Warning: Weichat share only support on IOS platform for now!");
		}

		private IEnumerator WXShareImageCoroutine ()
		{
			
			for (int i=0; i<3; i++) {
				yield return new WaitForEndOfFrame ();
			}
			
			// ReadPixels copies from whatever RenderTexture.active is, so this must be set before
			// the read.
			RenderTexture.active = shareTexture;
		
			Texture2D texture2D = new Texture2D (shareTexture.width, shareTexture.height, TextureFormat.RGB24, false);
			texture2D.ReadPixels (new Rect (0, 0, shareTexture.width, shareTexture.height), 0, 0);
			texture2D.Apply ();
			
			byte[] bytes = texture2D.EncodeToJPG ();
			
			string filename = Path.Combine (Application.persistentDataPath, "Screenshot.jpg");
			Debug.Log ("screenshotPath:" + filename);
			File.WriteAllBytes (filename, bytes);

			StartCoroutine(ScreenShotShare (filename));
		}
		
		private IEnumerator ScreenShotShare (string imagePath)
		{
			
			yield return new WaitForSeconds (1f);
			
			HEShareKit.WXShareImage (imagePath, 1);
		}
	}
}
