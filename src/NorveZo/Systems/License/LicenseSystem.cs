/*
 * Checks and activates a device license against a remote server. CheckLicense and RegisterLicense
 * share three flags: Checking blocks overlapping requests, Valid turns later calls into no-ops
 * once the license is accepted, and Checked tells whether a server answer arrived. Each call
 * starts an async HTTP POST. Its callback updates the flags and raises OnSuccess, or raises
 * OnError with a code name. Initialize starts a check right away.
 */
using System;
using System.Net.Http;
using UnityEngine;
using UnityEngine.Networking;

namespace NorveZo.Systems.License
{
	public class LicenseSystem : ILicenseSystem
	{
		public bool IsLicenseValid { get; private set; }
		public bool IsLicenseChecked { get; private set; }
		public bool IsLicenseChecking { get; private set; }

		public event Action OnSuccess;
		public event Action<string> OnError;

		public string ServerURL = "https://app.licensing.example/api/api.php/";

		/// <summary>
		/// Values are compared with the server's integer "result" field through a cast, so they
		/// must match its codes. NoInternetConnection is also reported locally when the network is
		/// unreachable.
		/// </summary>
		public enum Codes
		{
			NoInternetConnection = 0,
			ServerIsNotResponding = 1,
			NoOperation = 10,
			BadRequestType = 11,
			RequiredFieldsMissing = 12,
			EmptyArguments = 13,
			IncorrectGameVersion = 14,
			IsNotActivated = 15,
			IsActivated = 16,
			IncorrectLicenceCode = 17,
			WasAlreadyActivated = 18,
			ActivationComplete = 19,
			IncorrectLicenceCodeWithDelay = 20
		}

		public void Initialize()
		{
			CheckLicense();
		}

		public void RegisterLicense(string code)
		{
			// Returns silently while a request is in flight or once the license is accepted, so
			// neither event fires.
			if (IsLicenseChecking || IsLicenseValid)
			{
				return;
			}

			Debug.Log("Registering license");
			// When offline, all flags are reset, Checked stays false because no server answered,
			// and OnError receives the enum name "NoInternetConnection".
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				IsLicenseValid = false;
				IsLicenseChecking = false;
				IsLicenseChecked = false;
				OnError?.Invoke(Codes.NoInternetConnection.ToString());

				return;
			}

			// Set before the request starts, so a second call made during the await is ignored.
			IsLicenseChecking = true;
			// On success the license is marked valid and checked. On failure it is marked checked
			// but invalid, which leaves later calls free to try again.
			RegisterCoroutine(code, () =>
				{
					IsLicenseChecking = false;
					IsLicenseChecked = true;
					IsLicenseValid = true;
					Debug.Log("License registration success");
					OnSuccess?.Invoke();
				}, error =>
				{
					IsLicenseChecking = false;
					IsLicenseChecked = true;
					IsLicenseValid = false;
					Debug.LogWarning($"License: {error}");
					OnError?.Invoke(error);
				}
			);
		}

		public void CheckLicense()
		{
			if (IsLicenseChecking || IsLicenseValid)
			{
				return;
			}

			Debug.Log("Checking license");
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				IsLicenseValid = false;
				IsLicenseChecking = false;
				IsLicenseChecked = false;
				Debug.LogError("No internet connection");
				OnError?.Invoke(Codes.NoInternetConnection.ToString());

				return;
			}

			IsLicenseChecking = true;
			CheckCoroutine(() =>
				{
					IsLicenseChecking = false;
					IsLicenseChecked = true;
					IsLicenseValid = true;
					Debug.Log("License check success");
					OnSuccess?.Invoke();
				}, error =>
				{
					IsLicenseChecking = false;
					IsLicenseChecked = true;
					IsLicenseValid = false;
					Debug.LogWarning($"License: {error}");
					OnError?.Invoke(error);
				}
			);
		}

		/// <summary>
		/// Posts JSON with the device identifier, OS name, the fixed ver value EDU and the key to
		/// ServerURL plus "register". The whole body is read as text, and its "result" field is
		/// mapped to Codes.
		/// </summary>
		private async void RegisterCoroutine(string license, Action onSuccess, Action<string> onError)
		{
			string responseBody;
			using (HttpClient httpClient = new HttpClient())
			{
				using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"), ServerURL + "register"))
				{
					string body =
						$"{{\"dev-id\":\"{SystemInfo.deviceUniqueIdentifier}\", \"dev-os\":\"{SystemInfo.operatingSystem}\", \"ver\":\"EDU\", \"license-key\":\"{license}\"}}";

					request.Content = new StringContent(body);
					request.Content.Headers.ContentType =
						System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
					HttpResponseMessage response = await httpClient.SendAsync(request);
					responseBody = await response.Content.ReadAsStringAsync();
				}
			}

			Codes code = (Codes) I2.Loc.SimpleJSON.JSON.Parse(responseBody)["result"].AsInt;
			// For example, {"result":18} maps to WasAlreadyActivated and counts as success, like
			// 19. Codes 17 and 20 report their enum names, and any other code logs the body and
			// reports "-1".
			if (code == Codes.ActivationComplete || code == Codes.WasAlreadyActivated)
			{
				onSuccess?.Invoke();
			}
			else if (code == Codes.IncorrectLicenceCode)
			{
				onError?.Invoke(Codes.IncorrectLicenceCode.ToString());
			}
			else if (code == Codes.IncorrectLicenceCodeWithDelay)
			{
				onError?.Invoke(Codes.IncorrectLicenceCodeWithDelay.ToString());
			}
			else
			{
				Debug.LogWarning($"Unexpected result code: {code}.\t{responseBody}");
				onError?.Invoke("-1");
			}
		}

		/// <summary>
		/// Sends the same request shape without OS and key to "check". Result 16 reports success,
		/// and 15 reports "IsNotActivated".
		/// </summary>
		private async void CheckCoroutine(Action onSuccess, Action<string> onError)
		{
			string responseBody;
			using (HttpClient httpClient = new HttpClient())
			{
				using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod("POST"), ServerURL + "check"))
				{
					string body =
						$"{{\"dev-id\":\"{SystemInfo.deviceUniqueIdentifier}\", \"ver\":\"EDU\"}}";

					request.Content = new StringContent(body);
					request.Content.Headers.ContentType =
						System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
					HttpResponseMessage response = await httpClient.SendAsync(request);
					responseBody = await response.Content.ReadAsStringAsync();
				}
			}

			Codes code = (Codes) I2.Loc.SimpleJSON.JSON.Parse(responseBody)["result"].AsInt;
			if (code == Codes.IsActivated)
			{
				onSuccess?.Invoke();
			}
			else if (code == Codes.IsNotActivated)
			{
				onError?.Invoke(Codes.IsNotActivated.ToString());
			}
		}
	}
}
