/*
 * Drives the end-of-trip screen. It shows today's date and the dream name. It lets the player
 * start a new dream, which is capped by a count limit that an in-app purchase lifts, or return to
 * the ship scene. It can also share a screenshot to VK or Facebook. Both shares capture Cam to PNG
 * with objectsNotShare hidden, upload the image, then post it. The VK path chains callbacks:
 * message window, auth, upload URL, HTTP upload, photo save, wall post. preloaderShadow covers SDK
 * setup and auth, and sharingShadow covers the upload and post until a handler hides it.
 */
using RENDATIA;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Xml.Linq;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using WyrmTale;

public class EndTripScreenController : LocalSingletonBehaviour<EndTripScreenController>
{
	public const string OUT_ALBUM_NAME = "Dreamfly";
	public const string OUT_ALBUM_DESC = "Dreamfly album";

	Camera cam;
	string vkMessage;
	
	[SerializeField]
	GameObject preloaderShadow;

	[SerializeField]
	GameObject sharingShadow;

	[SerializeField]
	GameObject[] objectsNotShare;

	public TextMeshProUGUI dateTimeText;
	public TextMeshProUGUI nameDreamText;

	/// <summary>
	/// Falls back to Camera.main whenever the cached camera is unset or destroyed, so assigning
	/// null makes the next read resolve Camera.main again.
	/// </summary>
	public Camera Cam
	{
		get
		{
			if (cam == null)
				cam = Camera.main;

			return cam;
		}
		set
		{
			cam = value;
		}
	}
	
	IEnumerator Start ()
	{
		// ToShortDateString formats with the current culture, so the layout of the date follows
		// the device settings.
		dateTimeText.text = DateTime.Now.ToShortDateString ();
		nameDreamText.text = UserData.I.NameDream;
		yield return null;
	}

	/// <summary>
	/// Without the unlock, a new dream is allowed only while CountChangesDreams is below
	/// MaxCountNewDreams. With a max of 3, counts 0, 1 and 2 proceed, and at count 3 the purchase
	/// offer opens instead.
	/// </summary>
	public void CreateNewDream ()
	{
		AudioManager.I.PlayAudio ("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);

		if (!UserData.I.LimitUnclocked) {
			if (UserData.I.CountChangesDreams >= UserData.I.MaxCountNewDreams) {
				UIManager.I.WindowCommon2.Init (RENDATIA_LocalizationManager.I.GetLocalizedString ("lbl_msg_buyUnlock_title"), RENDATIA_LocalizationManager.I.GetLocalizedString ("lbl_msg_buyUnlock_message"), RENDATIA_LocalizationManager.I.GetLocalizedString ("btn_buy_unlock"));
				UIManager.I.WindowCommon2.SetCallbackResult (this.Unlock);
				RENDATIA_WindowManager.I.OpenWindow (null, null, "WindowCommon2", false, true, false);
			} else {
				CreateNewDreamAction ();
			}
		} else {
			CreateNewDreamAction ();
		}
	}

	/// <summary>
	/// Receives the offer window's result, where true means buy. A fresh OnPurchased subscription
	/// is added for each buy and dropped by OnPurchasedUnlock on its first report.
	/// </summary>
	void Unlock(bool value) {
		UIManager.I.WindowCommon2.SetCallbackResult (null);
		RENDATIA_WindowManager.I.CloseWindow (null, null, "WindowCommon2", false, false);

		if (value)
		{
			PurchasingManager.I.OnPurchased += OnPurchasedUnlock;
			
			PurchasingManager.I.BuyProduct(PurchasingManager.inappDreamsId);
		}
	}

	void OnPurchasedUnlock (bool success, string id)
	{
		// Unsubscribes on the first report of any product, so a report for another id ends this
		// listener without creating a dream.
		PurchasingManager.I.OnPurchased -= OnPurchasedUnlock;

		if (!id.Equals(PurchasingManager.inappDreamsId))
			return;
		
		if (success) {
			UserData.I.LimitUnclocked = true;
			UserData.I.SaveUser ();
			CreateNewDreamAction ();
		} else {
			// A failed purchase keeps the limit locked and leaves this screen for the ship scene.
			TransitionManager.I.LoadShipScene ();
		}
	}

	/// <summary>
	/// Counts the change toward the limit, clears the name and saves before flagging NewDream and
	/// loading the ship scene. The counter still rises after the unlock, when it is no longer
	/// checked.
	/// </summary>
	void CreateNewDreamAction() {
		AudioManager.I.PlayAudio ("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);
		UserData.I.CountChangesDreams++;
		UserData.I.NameDream = string.Empty;
		UserData.I.SaveAll (true);
		TransitionManager.I.NewDream = true;
		TransitionManager.I.LoadShipScene ();
	}

	public void Close ()
	{
		AudioManager.I.PlayAudio ("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);
		TransitionManager.I.LoadShipScene ();
	}

	public void ShareVK ()
	{
		AudioManager.I.PlayAudio ("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);
		// When offline the button only plays its sound.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}

		WindowVkPost w = RENDATIA_WindowManager.I.GetWindow ("WindowVkPost").GetComponent<WindowVkPost> ();
		// Removing before adding keeps a single subscription across repeated presses, so
		// OnPostResult runs once per post.
		w.OnPost -= OnPostResult;
		w.OnPost += OnPostResult;
		w.Init ();
		RENDATIA_WindowManager.I.OpenWindow (null, null, "WindowVkPost", false, true, false);
	}

	void OnPostResult (string text)
	{
		// An empty text ends the share before VK is contacted. Otherwise the text is kept in
		// vkMessage for the final wall post.
		if (text.Equals (string.Empty))
			return;
		vkMessage = text;
		preloaderShadow.gameObject.SetActive (true);
		// The preloader stays up until the OnAuthComplete callback hides it, and ContinueShareVK
		// carries the share onward.
		VKManager.I.Auth (ContinueShareVK, OnAuthComplete);
	}

	void OnAuthComplete ()
	{
		preloaderShadow.gameObject.SetActive (false);
	}

	/// <summary>
	/// Reads response.upload_url from the reply and starts the upload coroutine on this behaviour.
	/// </summary>
	void HandlerWallUploadServer (string response)
	{
		Debug.Log ("Response from vk (HandlerWallUploadServer): \n" + response);
		JSON j = new JSON ();
		j.serialized = response;
		JSON result = j.ToJSON ("response");
		
		StartCoroutine (RequestUploadWallImage (result.ToString ("upload_url")));
	}
	
	void HandlerSaveWallPhoto (string response)
	{
		Debug.Log ("Response from vk (HandlerSaveWallPhoto): \n" + response);
		JSON j = new JSON ();
		j.serialized = response;
		// The first saved photo's id is shared; a failed save (no photo) ends the share.
		JSON[] result = j.ToArray<JSON> ("response");
		if (result.Length == 0) {
			HandlerShare ();
			return;
		}
		// The post body is three lines joined by "\n\r": the localized title, the localized
		// sharing message, then the player's text.
		VKManager.I.Share (string.Format ("{0}\n\r{1}\n\r{2}", RENDATIA_LocalizationManager.I.GetLocalizedString ("lbl_dreamfly"),
			RENDATIA_LocalizationManager.I.GetLocalizedString ("lbl_sharing_message"),
			vkMessage), result [0].ToString ("id"), HandlerShare);
	}

	void HandlerShare() {
		sharingShadow.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Sends the screenshot as the form field "photo". A network error hides sharingShadow and
	/// stops here. The reply's photo, server and hash values go unchanged to SaveWallPhoto, whose
	/// answer reaches HandlerSaveWallPhoto.
	/// </summary>
	IEnumerator RequestUploadWallImage (string url)
	{
		WWWForm form = new WWWForm ();
		form.AddBinaryData ("photo", CaptureScreenPng (), "screenShot.png", "image/png");
		
		string response = string.Empty;
		
		// Return the JSON from the POST-request.
		using (UnityWebRequest request = UnityWebRequest.Post (url, form)) {
			yield return request.Send ();
			
			if (request.isError) {
				Debug.Log ("RequestUploadWallImage photo: " + request.error);
				HandlerShare ();
				yield break;
			} else {
				response = request.downloadHandler.text;
			}
		}
		
		Debug.Log ("RequestUploadWallImage: " + response);
		JSON j = new JSON ();
		j.serialized = response;
		VKManager.I.SaveWallPhoto (HandlerSaveWallPhoto, j.ToString ("photo"), j.ToString ("server"), j.ToString ("hash"));
	}
	
	/// <summary>
	/// Runs after VK auth; it asks for the wall upload URL, which HandlerWallUploadServer receives.
	/// </summary>
	void ContinueShareVK ()
	{
		sharingShadow.gameObject.SetActive (true);
		VKManager.I.GetUrlWallUploadServer (HandlerWallUploadServer);
	}

	public void ShareFB ()
	{
		AudioManager.I.PlayAudio ("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			return;
		}

		// The preloader stays until ContinueShareFB runs. On first use the SDK is initialized with
		// it as the callback; later presses log app activation and continue at once.
		preloaderShadow.gameObject.SetActive (true);
		if (!FB.IsInitialized) {
			FB.Init (ContinueShareFB);
		}
		else
		{
			FB.ActivateApp ();
			ContinueShareFB ();
		}
	}

	void ContinueShareFB() {
		preloaderShadow.gameObject.SetActive (false);
        string message = String.Format("OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",
            FB.IsLoggedIn, FB.IsInitialized);
        Debug.Log(message);
        if (AccessToken.CurrentAccessToken != null)
        {
            Debug.Log(AccessToken.CurrentAccessToken.ToString());
        }
        // LoginHandleResult does not read its argument, so null is passed.
        LoginHandleResult(null);
	}

	/// <summary>
	/// WebClient.UploadValues is synchronous and blocks the calling thread until the host replies.
	/// The PNG goes base64-encoded with a Client-ID header. The host's base URL comes from the
	/// GAME_IMAGE_HOST environment variable when that is set. The link element under the XML
	/// reply's root is the URL that gets shared.
	/// </summary>
	private void LoginHandleResult(ILoginResult result)
	{
		sharingShadow.gameObject.SetActive (true);
		var png = CaptureScreenPng ();
		
		ServicePointManager.ServerCertificateValidationCallback = MyRemoteCertificateValidationCallback;
		using (var w = new WebClient())
		{
			const string clientId = "YOUR_IMGUR_CLIENT_ID";
			
			var values = new NameValueCollection
			{
				{ "image", Convert.ToBase64String(png) },
				{ "type", "base64" }
			};
			w.Headers.Add("Authorization", "Client-ID " + clientId);

			var response = w.UploadValues((Environment.GetEnvironmentVariable("GAME_IMAGE_HOST") ?? "https://api.imgur.com") + "/3/image.xml", values);

			XDocument xmlDoc = XDocument.Load(new MemoryStream(response));
			ShareWallFacebook (xmlDoc.Root.Element("link").Value);
		}
	}

	public bool MyRemoteCertificateValidationCallback(System.Object sender,
		System.Security.Cryptography.X509Certificates.X509Certificate certificate,
		System.Security.Cryptography.X509Certificates.X509Chain chain,
		System.Net.Security.SslPolicyErrors sslPolicyErrors)
	{
		if ((sslPolicyErrors & (System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch | System.Net.Security.SslPolicyErrors.RemoteCertificateNotAvailable)) != 0)
			return false;

		bool isOk = true;
		// If there are errors in the certificate chain, 
		// look at each error to determine the cause.
		if (sslPolicyErrors != System.Net.Security.SslPolicyErrors.None) {
			if (chain == null)
				return false;
			for (int i = 0; i < chain.ChainStatus.Length; i++) {
				if (chain.ChainStatus [i].Status != System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.NoError &&
					chain.ChainStatus [i].Status != System.Security.Cryptography.X509Certificates.X509ChainStatusFlags.RevocationStatusUnknown) {
					isOk = false;
				}
			}
		}
		return isOk;
	}

	private void ShareWallFacebook (string imageUri)
	{
		// The uploaded image URL serves as both the shared link and its picture, with
		// OUT_ALBUM_NAME as the title.
		FB.ShareLink(new Uri (imageUri), OUT_ALBUM_NAME, "Look I'm sharing a link", new Uri (imageUri), HandleResultShareWallFacebook);
	}

	private void HandleResultShareWallFacebook(IResult result)
	{
		// Hides the sharing overlay whatever the result, cancelled or failed included.
		sharingShadow.gameObject.SetActive (false);
	}

	/// <summary>
	/// The screen as PNG bytes; the captured texture is destroyed once encoded.
	/// </summary>
	byte[] CaptureScreenPng ()
	{
		Texture2D shot = CaptureScreen ();
		byte[] png = shot.EncodeToPNG ();
		Destroy (shot);
		return png;
	}

	/// <summary>
	/// Renders Cam once into a screen-sized render texture and reads it back. RenderTexture.active
	/// and the camera target are then restored so later frames draw to the screen again. Every
	/// object in objectsNotShare is activated afterwards, even one that was inactive before. The
	/// caller owns the returned texture and must destroy it, as CaptureScreenPng does.
	/// </summary>
	Texture2D CaptureScreen ()
	{
		SetActiveObjects (objectsNotShare, false);

		RenderTexture renderTexture = new RenderTexture (Screen.width, Screen.height, 0);
		RenderTexture previousActive = RenderTexture.active;
		RenderTexture.active = renderTexture;
		Cam.targetTexture = renderTexture;
		Cam.Render ();
		Texture2D img = new Texture2D (renderTexture.width, renderTexture.height);
		img.ReadPixels (new Rect (0, 0, img.width, img.height), 0, 0);
		img.Apply ();
		RenderTexture.active = previousActive;
		Cam.targetTexture = null;
		Destroy (renderTexture);

		SetActiveObjects (objectsNotShare, true);
		return img;
	}

	/// <summary>
	/// Applies the value to every element in order, and a null entry would throw partway through.
	/// </summary>
	void SetActiveObjects(GameObject[] objects, bool value) {
		for (int i = 0, max = objects.Length; i < max; i++) {
			objects [i].SetActive (value);
		}
	}
}
