/*
 * Stands in for an SDK login screen during development by feeding a stored account line, or a
 * request for a new account, to an SDKCallback. CreateUI builds the single-user variant on a
 * GameObject that survives scene loads. Its Start either passes the saved line to the callback and
 * destroys itself, or requests a new account and stays alive until OnAccountCreated saves the
 * credentials issued for it. The multi-user variant lists saved account files in an IMGUI picker
 * and can auto-login to the last chosen one after a three-second countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CALRERO;
using SDK;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CALRERO
{
	public abstract class DevLoginProvider : MonoBehaviour
	{
		/// <summary>
		/// Set by CreateUI before Unity runs Start; each helper below does nothing while it is
		/// null.
		/// </summary>
		protected SDKCallback mCallback;

		/// <summary>
		/// Called once the new account exists; each implementation persists the credentials and
		/// destroys its own GameObject.
		/// </summary>
		public abstract void OnAccountCreated(string userName);

		public static DevLoginProvider CreateUI(SDKCallback callback)
		{
			GameObject go = new GameObject("{Login:Single}");
			var login = go.AddComponent<SingleUserImpl>();
			// An inactive GameObject never gets Start, so when LoginControl already holds an
			// account no file is read and the callback is not fired from here.
			if (LoginControl.GetInstance().Account.value != string.Empty)
			{
				go.SetActive(false);
			}
			login.mCallback = callback;
			// Keeps the provider alive across scene loads so OnAccountCreated can still reach it
			// after login proceeds.
			DontDestroyOnLoad(go);
			return login;
		}

		protected void CancelLogin()
		{
			if (mCallback != null)
			{
				// An empty string is how the callback learns the login was cancelled.
				mCallback.Invoke(string.Empty);
			}
		}

		protected void CreateNewAccount()
		{
			if (mCallback != null)
			{
				var guid = Guid.NewGuid();
				// Format "N" gives 32 hex digits with no hyphens, appended to the fixed prefix, so
				// each call asks for a different new account.
				var guidstr = guid.ToString("N");
				mCallback.Invoke(",suijiceshi," + guidstr);
			}
		}

		protected void SelectAccount(string data)
		{
			if (mCallback != null)
			{
				if (string.IsNullOrEmpty(data))
				{
					mCallback.Invoke(string.Empty);
				}

				mCallback.Invoke(data);
			}
		}

		protected void SaveAccount(string fileName)
		{
			// Writes one comma-joined line of account id, access token and auth token;
			// SingleUserImpl.Start later reads this first line back and hands it to SelectAccount.
			string login_data = string.Format("{0},{1},{2}", GAME.CurrentAID, GAME.GetInstance().Login_accToken, GAME.GetInstance().Login_authToken);
			PlatformSupport.SaveTextToFile(fileName, login_data);
		}

		private sealed class SingleUserImpl : DevLoginProvider
		{
			string storeFileName = Plugin.GetInstance().sdCardPathAos("userfile-dorvafen");

			private void Start()
			{
				// Only the first line is read; a missing or unreadable file gives null and so
				// leads to account creation.
				string name = PlatformSupport.LoadTextFromFile(storeFileName, true, true);

				if (mCallback != null)
				{
					if (string.IsNullOrEmpty(name))
					{
						CreateNewAccount();
					}
					else
					{
						SelectAccount(name);

						// A selected account needs no OnAccountCreated, so the object goes now; in
						// the create branch it stays until OnAccountCreated destroys it.
						Destroy(gameObject);
					}
				}
			}

			public override void OnAccountCreated(string userName)
			{
				SaveAccount(storeFileName);
				Destroy(gameObject);
			}
		}

		private sealed class MultiUserImpl : DevLoginProvider
		{
			/// <summary>
			/// Index into userfilelist, with -1 meaning no row is selected.
			/// </summary>
			private int selectedId = -1;

			private string userfilePostfix = ".dorvafen.txt";

			private string lastSelectedUserFile = "lastselecteduser-dorvafen";

			private Vector2 scrollPos;

			private System.Action drawer;

			private List<string> userfilelist = new List<string>();

			private float remainTimeAutoLogin;

			private IEnumerator corAutoLogin;

			void Start()
			{
				string autoLoginUser = PlatformSupport.LoadTextFromFile(this.lastSelectedUserFile, true, true);
				// Lists account files in the persistent data folder; the suffix is stripped for
				// display, so "S1-bob.dorvafen.txt" shows as "S1-bob".
				var files = Directory.GetFiles(PlatformSupport.GetPrivatePath(string.Empty), "*" + this.userfilePostfix);
				this.userfilelist.Clear();
				this.userfilelist.Capacity = files.Length + 1;
				for (int i = 0; i < files.Length; ++i)
				{
					string n = Path.GetFileName(files[i]);
					if (n.EndsWith(this.userfilePostfix))
					{
						n = n.Substring(0, n.Length - this.userfilePostfix.Length);
					}

					this.userfilelist.Add(n);
				}
				// Sorting fixes the row order that selectedId, the auto-login index and the GUI
				// rows all refer to.
				this.userfilelist.Sort();

				// IndexOf gives -1 when the last-user file is missing (null) or names an account
				// with no file, so auto-login starts only for a listed entry.
				this.selectedId = this.userfilelist.IndexOf(autoLoginUser);
				if (this.selectedId != -1)
				{
					// The enumerator is kept so CancelAutoLogin can stop this countdown.
					StartCoroutine(corAutoLogin = CoAutoLogin(3.0f, this.selectedId));
				}

				if (this.selectedId != -1)
				{
					this.drawer = OnGUI_dorvaFen_AutoLogin;
				}
				else
				{
					this.drawer = OnGUI_dorvaFen;
				}
			}

			/// <summary>
			/// Polls every 0.05 s to update remainTimeAutoLogin for the countdown button, then logs
			/// in as row index; with putoff 3 at Time.time 10 the end is 13, and at 12.2 the
			/// remainder shows 0.8.
			/// </summary>
			private IEnumerator CoAutoLogin(float putoff, int index)
			{
				var waiter = new WaitForSeconds(0.05f);
				float endtime = Time.time + putoff;

				while (true)
				{
					this.remainTimeAutoLogin = endtime - Time.time;
					if (this.remainTimeAutoLogin < 0)
					{
						break;
					}

					yield return waiter;
				}

				this.OnClickItem(index);
			}

			/// <summary>
			/// Reports cancellation to the callback and removes the picker.
			/// </summary>
			private void OnClickCancel()
			{
				CancelLogin();
				Destroy(gameObject);
			}

			private void OnClickCreateNew()
			{
				CancelAutoLogin();
				// Clearing the last-user file stops the next launch from auto-logging in; a null
				// drawer hides the picker while it waits for OnAccountCreated.
				PlatformSupport.SaveTextToFile(this.lastSelectedUserFile, string.Empty);
				CreateNewAccount();
				this.drawer = null;
			}

			private void OnClickItem(int index)
			{
				// Stopping the countdown first means a manual pick and the timer cannot both start
				// a login.
				CancelAutoLogin();
				this.selectedId = index;
				string n = this.userfilelist[index];
				PlatformSupport.SaveTextToFile(this.lastSelectedUserFile, n);
				StartCoroutine(CoContinueLogin(n));
			}

			public override void OnAccountCreated(string userName)
			{
				// Builds the file stem from server name and user name with '?' turned into '_',
				// e.g. "S1" and "bob" give "S1-bob.dorvafen.txt", and records it as the auto-login
				// choice.
				string n = NetClient.GetInstance().ReadableServerName + "-" + userName;
				n = n.Replace('?', '_');
				this.SaveAccount(n + this.userfilePostfix);
				PlatformSupport.SaveTextToFile(this.lastSelectedUserFile, n);
				Destroy(gameObject);
			}

			IEnumerator CoContinueLogin(string filename)
			{
				yield return new WaitForSeconds(0.2f);
				// Reads the whole file; a read failure passes null on to SelectAccount.
				SelectAccount(PlatformSupport.LoadTextFromFile(filename + this.userfilePostfix, false, true));
				Destroy(gameObject);
			}

			private void CancelAutoLogin()
			{
				if (corAutoLogin != null)
				{
					StopCoroutine(corAutoLogin);
					corAutoLogin = null;
				}

				// A zero remainder hides the cancel-auto-login button.
				this.remainTimeAutoLogin = 0.0f;
			}

			void OnGUI()
			{
				if (this.drawer != null)
				{
					drawer();
				}
			}

			private void OnGUI_dorvaFen_AutoLogin()
			{
				// Centered panel of 60% width and 80% height; on a 1000x800 screen it spans x 200,
				// y 80, 600 by 640.
				Rect rect = new Rect(Screen.width * 0.20f, Screen.height * 0.1f, Screen.width * 0.60f, Screen.height * 0.80f);

				var darkgreenSkin = new GUIStyle();
				darkgreenSkin.normal.background = Texture2D.whiteTexture;

				var titleSkin = new GUIStyle(darkgreenSkin);
				titleSkin.normal.textColor = Color.white;
				// Font sizes follow screen density: at 320 dpi the title is 57 px and text and
				// buttons 76 px.
				titleSkin.fontSize = (int)(Screen.dpi * 0.18f);
				titleSkin.padding = new RectOffset(5, 5, 5, 5);

				var textSkin = new GUIStyle(titleSkin);
				textSkin.fontSize = (int)(Screen.dpi * 0.24f);
				textSkin.padding = new RectOffset(3, 3, 3, 3);

				var buttonSkin = new GUIStyle(GUI.skin.button);
				buttonSkin.fontSize = (int)(Screen.dpi * 0.24f);
				
				var buttonSkin2 = new GUIStyle(buttonSkin);
				buttonSkin2.fontSize = (int)(Screen.dpi * 0.18f);

				GUI.backgroundColor = new Color(0, 0.592156863f, 0, 0.3f);
				GUILayout.BeginArea(rect, darkgreenSkin);

				GUI.backgroundColor = new Color(2.0f / 255, 95.0f / 255, 121.0f / 255, 0.8f);
				GUILayout.BeginHorizontal(darkgreenSkin);
				GUILayout.Label("Wanna Login", titleSkin);
				GUILayout.FlexibleSpace();
				if (GUILayout.Button("Cancel", buttonSkin2))
				{
					OnClickCancel();
				}
				GUILayout.EndHorizontal();

				GUI.backgroundColor = Color.white;
				scrollPos = GUILayout.BeginScrollView(scrollPos);

				if (GUILayout.Button("< NEW ACCOUNT >", buttonSkin))
				{
					OnClickCreateNew();
				}

				for (int i = 0; i < this.userfilelist.Count; ++i)
				{
					bool selected = this.selectedId == i;
					GUILayout.BeginHorizontal();

					// Even rows get no background and odd rows a faint white stripe.
					GUI.backgroundColor = ((i & 1) == 0) ? new Color(1, 1, 1, 0) : new Color(1, 1, 1, 0.1f);
					GUI.contentColor = (selected ? Color.red : Color.white);

					GUILayout.Label((selected ? "»" : string.Empty), textSkin, GUILayout.Width(0.20f * Screen.dpi));
					GUILayout.Label(this.userfilelist[i], textSkin, GUILayout.ExpandWidth(true));
					GUILayout.EndHorizontal();

					// Rows are labels, so a click is a MouseUp inside the rect of the row's
					// horizontal group just closed.
					bool clicked = Event.current.type == EventType.MouseUp && GUILayoutUtility.GetLastRect().Contains(Event.current.mousePosition);
					if (clicked)
					{
						OnClickItem(i);
					}
				}
				GUILayout.EndScrollView();

				// The cancel button appears only while a countdown is still running.
				if (this.remainTimeAutoLogin > 0)
				{
					GUI.backgroundColor = Color.red;
					GUI.contentColor = Color.magenta;
					if (GUILayout.Button(string.Format("Cancel auto-login ({0:F1})", this.remainTimeAutoLogin), buttonSkin))
					{
						CancelAutoLogin();
					}
				}

				GUILayout.EndArea();
			}

			private void OnGUI_dorvaFen()
			{
				OnGUI_dorvaFen_AutoLogin();
			}
		}
	}
}
