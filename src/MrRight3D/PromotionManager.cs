/*
 * Fetches a remote promotion config and its image, then reports through the callback stored by
 * GetAppConfig. The request carries a language tag, Traditional Chinese or English, and a platform
 * name, and the JSON reply must hold an ImageUrl string. The image is cached in persistent data
 * under a name built from an MD5 hash of its URL, so later runs read it from disk. Each path ends
 * in one callback call: "failed" with nulls, or "success" with bundle id, link and texture.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace MrRight3D
{
	public class PromotionManager : FensaTra.Singleton<PromotionManager>
	{
		private System.Action<string, string, string, Texture2D> m_Delegate;

		public void GetAppConfig ( System.Action<string, string, string, Texture2D> callback)
		{
			// Only one callback is held, so a second call replaces it and replies to an earlier
			// request reach the newer callback.
			m_Delegate = callback;
			StartCoroutine(LoadRemoteConfig());
		}

		private IEnumerator LoadRemoteConfig ()
		{
			string lan = "en-US";
			if(Application.systemLanguage == SystemLanguage.ChineseTraditional)
			{
				lan = "zh-TW";
			}

			string platform = "ios";
			platform = "android";
			
			WWW w = new WWW ("http://promotion.example/promotion.php?bundleId=com.example.mrright3d_"+lan+"&platform="+platform);
			yield return w;
			if (!string.IsNullOrEmpty (w.error)) {
				Debug.Log ("LoadRemoteConfig--->download failed");
				m_Delegate("failed",null,null,null);
			}
			else {
				if(w.text.Trim().Length>0)
				{
					Hashtable ht = MiniJSON.jsonDecode (w.text) as Hashtable;
					if (ht == null || !(ht["ImageUrl"] is string)) {
						m_Delegate("failed",null,null,null);
						yield break;
					}
					string linkUrl = ht["LinkUrl"] as string;
					string imageUrl = ht["ImageUrl"] as string;
					string bundleId = ht["bundleId"] as string;
					
					MD5 md5 = new MD5CryptoServiceProvider ();
					byte[] result = md5.ComputeHash (Encoding.UTF8.GetBytes (imageUrl));
					string fileMD5 = string.Empty;
					
					foreach (byte b in result) {
						fileMD5 += Convert.ToString (b, 16);
					}
					string imageName = fileMD5;
					
					string filePath = Path.Combine (Application.persistentDataPath, imageName + ".png");
					Debug.Log ("LoadRemoteConfig--->filePath is" + filePath);
					Debug.Log ("LoadRemoteConfig--->linkUrl is " + linkUrl + " imageUrl is " + imageUrl+" bundleId is "+bundleId);
					if (File.Exists (filePath)) {
						Debug.Log ("LoadRemoteConfig--->System.IO.File.Exists ");
						byte[] fileData = File.ReadAllBytes (filePath);
						Texture2D texture2D = new Texture2D (0, 0);
						// LoadImage replaces the zero size with the decoded image's dimensions.
						texture2D.LoadImage (fileData);
						m_Delegate("success",bundleId,linkUrl,texture2D);
					} else {
						StartCoroutine(LoadRemoteImage (imageUrl, bundleId, linkUrl, filePath));
					}
				}
				else {
					m_Delegate("failed",null,null,null);
				}
				
			}
		}
		
		private IEnumerator LoadRemoteImage (string imageUrl, string bundleId, string linkUrl, string filePath)
		{
			Debug.Log ("LoadRemoteImage--->begin download");
			WWW w = new WWW (imageUrl);
			yield return w;
			if (!string.IsNullOrEmpty (w.error)) {
				Debug.Log ("LoadRemoteImage--->download failed");
				
				m_Delegate("failed",null,null,null);
			}
			else {
				
				Texture2D texture2D = w.texture;
				byte[] pngData = texture2D.EncodeToPNG ();
				// The download is re-encoded as PNG and written to the hash-named path that the
				// config step checks before downloading.
				File.WriteAllBytes (filePath, pngData);
				
				m_Delegate("success",bundleId,linkUrl,texture2D);
				
			}
		}
	}
}
