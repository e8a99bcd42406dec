/*
 * Connects the game to the sharing targets around one screenshot file path. Post either saves the
 * screenshot to the gallery at once (ME) or opens a PostButtonController popup whose share button
 * calls PostExec. PostExec sends Twitter posts to a native Android Java class and Facebook posts
 * to the Facebook SDK, and both get FILE_PATH as the image. FILE_PATH is set only in Awake, so an
 * SNSConnector must have awoken before any post, and TakeScreenShot must have written the file
 * first.
 */
using Facebook;
using System.IO;
using UnityEngine;

namespace Jallavik.Share{
	/// <summary>
	/// SNS と連携するためのブリッジクラス
	/// </summary>
	public class SNSConnector : MonoBehaviour {

		private static readonly string FILE_NAME_HEADER = "screenshot";
		private static string FILE_NAME = FILE_NAME_HEADER + ".png";
		private static string FILE_PATH;
		
		private static SNSConnector _instance;

		/// <summary>
		/// 初期化
		/// </summary>
		void Awake () {
			
			// piの内部ストレージからのファイルパスを作成
			SNSConnector.FILE_PATH = Application.persistentDataPath + "/" + SNSConnector.FILE_NAME;
			
			// piの DCIM フォルダからパスを直接指定
			SNSConnector.FILE_PATH = (Application.persistentDataPath + "/../../../../DCIM/" + SNSConnector.FILE_NAME);

			// 複数作成 -> 自身を削除
			if (_instance == null){
				// The first instance is kept as _instance, and any later one removes only this
				// component.
				_instance = this;
			} else {
				Destroy(this);
			}
		}

		/// <summary>
		/// SNS に ポストする。
		/// </summary>
		/// <param name="text">シェアするテキスト</param>
		/// <param name="type">SNS の種別</param>
		public static void Post(string text, SNSType type){
			
			// 高得点画像は確認無しに投稿する
			if(type == SNSType.ME){
				// Saving to the gallery skips the popup, so the text is not edited and no close
				// callback is set.
				PostExec(text, type);
				return;
			}

			Debug.Log("post : " + text);
			// The callback finds the share-image button by its clone name and makes it
			// interactable again, but only when the popup is closed without sharing.
			PostButtonController.CreateInstance(type, text, () => {
				GameObject.Find("ButtonShareImage(Clone)").GetComponent<CheckBadgeSetter>().SetInteractable(true);
			});	
			
		}

		public static void PostExec(string text, SNSType type){
			switch(type){

				case SNSType.FACEBOOK:
				PostFacebook(text);
				break;

				case SNSType.TWITTER:
				PostTwitter(text);
				break;

				// 画像保存
				case SNSType.ME:
				SaveCaptureScreen();
				break;
			}
		}
		
		public static Texture2D GetTexture(){
			
			Debug.Log("filepath : "+FILE_PATH);

			// 画像ファイル読み込み
			byte[] bytes = File.ReadAllBytes(FILE_PATH);
			
			// ImageからTexture2D作成
			Texture2D texture2d = new Texture2D(0, 0);
			texture2d.LoadImage(bytes);
			
			return texture2d;
		}

		public static void TakeScreenShot(){
			if (Application.platform == RuntimePlatform.Android) {
				// On Android the relative name leads into the same DCIM folder that FILE_PATH
				// points to, and on other platforms only the plain file name is used.
				Application.CaptureScreenshot("../../../../DCIM/" + FILE_NAME);
			} else {
				Application.CaptureScreenshot(FILE_NAME);
			}
		}

		private static void PostTwitter(string text) {
			SNSNativeBridge.twitter(text, FILE_PATH);
		}
		
		private static void PostFacebook(string text) {
			SNSNativeBridge.facebook(text, FILE_PATH);
		}
		
		
		public static void SaveCaptureScreen(){
			// Passes only the file name, and ScanMedia adds the external storage DCIM folder
			// before it asks the media scanner to register the file.
			ScreenCaptureSave.ScanMedia(FILE_NAME);
		}

		public static void DeleteTempScreenShot(){
			if (File.Exists(FILE_PATH))
			{
				File.Delete(FILE_PATH);
			}
		}

		public enum SNSType {
			FACEBOOK,TWITTER,ME
		}
	}
	
	/// <summary>
	/// 各種 SNS アプリケーションと連携するためのブリッジです。
	/// </summary>
	public class SNSNativeBridge {
	
		private const string CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
		private const string CONSUMER_SECRET_KEY = "YOUR_TWITTER_CONSUMER_SECRET";

		private const string PERMISSION = "publish_actions";
				
		private const string FACEBOOK_CALLBACK_OBJECT = "FacebookCallbackListener";

		/// <summary>
		/// Twitter と連携する Bridge 関数
		/// </summary>
		private static void twitter_(string text, string imagePath){	
				
			// Initialises the Java helper with the consumer keys, then shares, and the result
			// comes back as a message to TwitterCallbackListener's OnCompleteShare or
			// OnFailedShare.
			AndroidJavaClass twitter = new AndroidJavaClass("jp.co.cyberagent.twitterforunity.MyTwitter");
			twitter.CallStatic("init", CONSUMER_KEY, CONSUMER_SECRET_KEY);
			twitter.CallStatic(
				"share", 
				text, 
				imagePath,
				"TwitterCallbackListener", 
				"OnCompleteShare", 
				"OnFailedShare");
		}
		
		public static void twitter(string text, string imagePath){
			twitter_(text, imagePath);
		}
				
		private static void Login(FacebookDelegate callback){
			FB.Login(PERMISSION, callback);
		}

		/// <summary>
		/// 画像を取得してbyte[]に保存する。
		/// </summary>
		/// <returns>The bytes.</returns>
		/// <param name="path">Path.</param>
		private static byte[] LoadBytes(string path){
			
			FileStream stream = new FileStream(path, FileMode.Open); // FileModeは書き込みはだめでも読み込みオッケー
			BinaryReader br = new BinaryReader(stream); 
			byte[] ret = br.ReadBytes((int)br.BaseStream.Length); 
			br.Close();
			return ret;
		}

		/// <summary>
		/// Facebook に シェアする Bridge 関数
		/// </summary>
		private static void Post(string text, string imagePath, FacebookDelegate callback){
			// Each step calls Post again from its asynchronous callback (initialise, then log in,
			// then upload), so one share can pass through Post three times.
			if(!FB.IsInitialized){
				Debug.Log("初期化していませんでした。初期化を開始します.");
				FB.Init(()=>{
					Post(text, imagePath, callback);
				});
				
				return;
			}
			
			if(FB.IsLoggedIn){
				PostExec(text, imagePath, callback);
				return;
			}
			
			// ログインしていなかったら、ログインさせてあげる
			Login( (result) => {
				Debug.Log("facebook@LoginFinished result : " + result);
				
				// ログインできたら投稿させる
				if(FB.IsLoggedIn){
					Post(text, imagePath, callback);
				
				// ログインできなかったら投稿しない、Unity側に失敗を伝える
				} else {
					Debug.Log("Facebook に ログインできませんでした。");
					
					// A failed login is reported with the same OnFailedShare message as a failed
					// upload, and the caller's callback is not invoked.
					GameObject.Find(FACEBOOK_CALLBACK_OBJECT).SendMessage(
						"OnFailedShare",
						string.Empty
					);

				}
			});
			
		}
		
		/// <summary>
		/// FB上にシェアを行う。
		/// </summary>
		private static void PostExec(string text, string imagePath, FacebookDelegate callback){
			// Sends the image as the "image" field and the text as "message" to me/photos, using
			// the permission that Login requested.
			var wwwForm = new WWWForm();
			wwwForm.AddBinaryData("image", SNSNativeBridge.LoadBytes(imagePath), "screenshot.png");
			wwwForm.AddField("message", text);
			FB.API("me/photos", HttpMethod.POST, callback, wwwForm);
		}
		
		private static void facebook_(string text, string imagePath){	
			Post(text, imagePath, (result) => {
				// Any non-empty response text counts as a successful share.
				if(result.Text != string.Empty){
					GameObject.Find(FACEBOOK_CALLBACK_OBJECT).SendMessage(
						"OnCompleteShare",
						string.Empty
					);
					
				} else {

					GameObject.Find(FACEBOOK_CALLBACK_OBJECT).SendMessage(
						"OnFailedShare",
						string.Empty
					);
					
					Debug.Log("ポストできませんでした。公開設定などが原因の可能性あり");
				}
			});
		
		}

		public static void facebook(string text, string imagePath){
			facebook_(text, imagePath);
		}
		
	}
}
