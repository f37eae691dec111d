/*
 * Reads three remote settings (an on/off flag, an icon URL and a link URL), loads the icon as this
 * object's main texture, and opens the link on tap. Values are read in Start and read again
 * whenever RemoteSettings raises Updated. The handler is subscribed in Start and removed in
 * OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonitorLoader : MonoBehaviour
{
	private bool isEnable;
	private string promoURL;
	private string promoTextureURL;
	/// <summary>
	/// The key names are set in the inspector and indexed by RemoteSettingKeys; Max gives the array
	/// three slots.
	/// </summary>
	public string[] remoteSettingKeys = new string[(int)RemoteSettingKeys.Max];

	private enum RemoteSettingKeys
	{
		Enable,
		IconURL,
		AppURL,
		Max
	};
	void Start ()
	{
		RemoteSettings.Updated += new RemoteSettings.UpdatedEventHandler (RemoteSettingsUpdated);
		// The flag falls back to true when the key is absent.
		isEnable = RemoteSettings.GetBool(remoteSettingKeys[(int)RemoteSettingKeys.Enable], true);
		promoTextureURL = RemoteSettings.GetString(remoteSettingKeys[(int)RemoteSettingKeys.IconURL]);
		promoURL = RemoteSettings.GetString(remoteSettingKeys[(int)RemoteSettingKeys.AppURL]);
		// The URLs are stored even when the flag is off, so OnTap still opens promoURL.
		if(!isEnable){
			return;
		}
		if (!string.IsNullOrEmpty (promoTextureURL)) {
			StartCoroutine (LoadTexture (promoTextureURL));
		}
	}

	void RemoteSettingsUpdated(){
		Debug.Log ("***** GOT NEW REMOTE SETTINGS ******");
		Debug.Log (remoteSettingKeys[(int)RemoteSettingKeys.Enable] + " : " + RemoteSettings.GetBool (remoteSettingKeys[(int)RemoteSettingKeys.Enable]));
		Debug.Log (remoteSettingKeys[(int)RemoteSettingKeys.IconURL] + " : " + RemoteSettings.GetString (remoteSettingKeys[(int)RemoteSettingKeys.IconURL]));
		Debug.Log (remoteSettingKeys[(int)RemoteSettingKeys.AppURL]+ " : " + RemoteSettings.GetString (remoteSettingKeys[(int)RemoteSettingKeys.AppURL]));
		isEnable = RemoteSettings.GetBool(remoteSettingKeys[(int)RemoteSettingKeys.Enable], true);
		promoTextureURL = RemoteSettings.GetString(remoteSettingKeys[(int)RemoteSettingKeys.IconURL]);
		promoURL = RemoteSettings.GetString(remoteSettingKeys[(int)RemoteSettingKeys.AppURL]);
		// As in Start, a disabled promo or an empty icon URL loads nothing.
		if (isEnable && !string.IsNullOrEmpty (promoTextureURL)) {
			StartCoroutine (LoadTexture (promoTextureURL));
		}
	}

	void OnDestroy ()
	{
		// A new delegate for the same method and instance compares equal, so this removes the
		// handler added in Start.
		RemoteSettings.Updated -= new RemoteSettings.UpdatedEventHandler (RemoteSettingsUpdated);
	}

	IEnumerator LoadTexture(string url){
		WWW texture = new WWW (url);
		// Yielding the WWW suspends the coroutine until the download completes.
		yield return texture;
		Renderer renderer = GetComponent<Renderer> ();
		renderer.material.mainTexture = texture.texture;
	}

	public void OnTap(){
		Debug.Log ("On Tap Monitor");
		Application.OpenURL (promoURL);
	}
}
