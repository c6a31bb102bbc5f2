/*
 * Talks to a remote JSON API through Unity's WWW class and holds the device's identity and the
 * signed-in user's record. Awake selects the release base address and, unless a login already
 * succeeded in this process, runs Login, which loads saved AuthData or first registers the device.
 * Most API_ methods join the base address, a path segment and the user ID, then call http, which
 * adds a NoCache field and runs ExecuteHttp as a coroutine with a ten-second real-time limit.
 * Errors and timeouts there hide the transmitting dialog and raise OnTimeout. API_FIND stores its
 * arguments so FindNext can request later pages.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using Boomlagoon.JSON;


public class ApiClient : MonoBehaviour
{
    public DialogTransmitting DialogTransmitting;

    /// <summary>
    /// Static so it survives scene loads; it is set only after a successful login reply, and Awake
    /// skips Login while it is true.
    /// </summary>
    private static bool LoggedIn;
    /// <summary>
    /// Raised by ExecuteHttp both on a request error and when the ten-second limit passes, so
    /// handlers cannot tell the two apart.
    /// </summary>
    public Action OnTimeout;

    private string APIBASEADDR_DEVEL = "http://staging.example/api/index.php";
    private string APIBASEADDR_RELEASE = "https://api.example/api/index.php";
    private static string APIBASEADDR;
	
    public string AuthDataFilePath
    {
        get { return Application.persistentDataPath + "/authinfo.xml"; }
    }

    public static string NO_CACHE = string.Empty;
    
    public static string STATUSCHECK = "https://api.example/status.php";
    public static string Status = string.Empty;
    
    public class AuthData
    {
        public string DeviceID = string.Empty;
        public string UserID = string.Empty;
    }

    /// <summary>
    /// Set by Login; the API_ methods read authData.UserID, so Login must have run before any of
    /// them.
    /// </summary>
    public static AuthData authData;
    public JSONObject UserRecord;

    private class FindParams
    {
        public int LimitFrom;
        public string Method;
        public string Value;
        public string Order;
        public Action<JSONArray> Fetch;
        public int NextCount;

        public int LimitCount = 10;
        public int MaxNextCount = 5;

        /// <summary>
        /// LimitFrom is stored already advanced by one page: limitFrom 0 with limitCount 10 stores
        /// 10, which is the offset the next FindNext requests.
        /// </summary>
        public void SetParams(string method, string value, string order, int limitFrom, int limitCount, Action<JSONArray> fetch)
        {
            Method = method;
            Value = value;
            Order = order;
            Fetch = fetch;
            LimitCount = limitCount;
            LimitFrom = limitFrom + LimitCount;
        }
    }

    /// <summary>
    /// Static, so all ApiClient instances share one paging state and each API_FIND replaces it.
    /// </summary>
    private static FindParams Next = new FindParams();

    void Awake()
    {
        ApiClient.APIBASEADDR = APIBASEADDR_RELEASE;

        if (!LoggedIn)
        {
            Login(() => { });
        }
    }

    void Update()
    {
    }

    public void Login(Action callback = null)
    {
        DialogTransmitting.Show();

        if (File.Exists(AuthDataFilePath))
        {
            authData = SerializeUtils.DeSerializeFromFile<AuthData>(AuthDataFilePath);
        }
        else
        {
            authData = new AuthData();
        }

        // A missing auth file gives a fresh AuthData with an empty UserID, which runs
        // registration, login and the device-info upload in that order before the callback.
        if (authData.UserID == string.Empty)
        {
            API_AddUser(() =>
                {
                    API_LOGIN(() =>
                        {
                            API_updateDeviceInfo();

                            if (callback != null) callback();

                            DialogTransmitting.Hide();
                        });
                });
        }
        else
        {
            API_LOGIN(callback);
            DialogTransmitting.Hide();
        }
    }
    
    /// <summary>
    /// Reissues the last search from the stored offset: after API_FIND(..., 0, 10, ...) successive
    /// calls request rows 10, 20, 30, 40 and 50, then return false without sending.
    /// </summary>
    public bool FindNext()
    {
        if (Next.NextCount < Next.MaxNextCount)
        {
            API_FIND(Next.Method, Next.Value, Next.Order, Next.LimitFrom, Next.LimitCount, Next.Fetch);
            Next.NextCount++;
            return true;
        }
        else
        {
            return false;
        }
    }

    public void API_FIND(string method, string value, string order, int limitFrom, int limitCount, Action<JSONArray> fetch)
    {
        var url = APIBASEADDR + "/Find/" + authData.UserID;

        // Only a search from row 0 resets the follow-up count; FindNext's own calls pass non-zero
        // offsets, so they keep counting.
        if (limitFrom == 0)
        {
            Next.NextCount = 0;
        }

        Next.SetParams(method, value, order, limitFrom, limitCount, fetch);

        var form = new WWWForm();
        form.AddField("Method", method);
        form.AddField("Value", value);
        form.AddField("Order", order);
        form.AddField("LimitFrom", limitFrom);
        form.AddField("LimitCount", limitCount);

        http(url, form, json =>
            {
                if (json.GetBoolean("Success"))
                {
                    if (fetch != null)
                    {
                        var recordList = json.GetArray("Data");
                        fetch(recordList);
                    }
                }

                DialogTransmitting.Hide();
            });
    }

    /// <summary>
    /// Does nothing until a caller starts it as a coroutine; it bypasses http, so there is no time
    /// limit, no NoCache field and no JSON parsing, and callback gets the raw bytes.
    /// </summary>
    public IEnumerator API_GETTHUMBNAIL(string StageID, Action<byte[]> callback)
    {
        var url = APIBASEADDR + "/GetThumbnail/" + authData.UserID + "/" + StageID;
        WWW www = new WWW(url);
        yield return www;

        if (callback != null)
        {
            callback(www.bytes);
        }

        www.Dispose();
    }
    public IEnumerator API_GETSTAGEDATA(string StageID, Action<byte[]> callback)
    {
        var url = APIBASEADDR + "/GetStageData/" + authData.UserID + "/" + StageID;
        WWW www = new WWW(url);
        yield return www;

        if (callback != null)
        {
            callback(www.bytes);
        }

        www.Dispose();
    }

    /// <summary>
    /// Sends the fields and two binary parts as one form; callback receives the whole parsed reply
    /// and must check Success itself.
    /// </summary>
    public void API_PostData(string StageID, string StageName, string StageSize, string BGID, int StarCount, string UserTagID, byte[] StageData, byte[] Thumbnail, Action<JSONObject> callback)
    {
        var url = APIBASEADDR + "/postData/" + authData.UserID;
        var form = new WWWForm();
        form.AddField("StageID", StageID);
        form.AddField("StageName", StageName);
        form.AddField("StageSize", StageSize);
        form.AddField("BGID", BGID);
        form.AddField("StarCount", StarCount);
        form.AddField("UserTagID", UserTagID);
        form.AddBinaryData("StageData", StageData, "StageData");
        form.AddBinaryData("Thumbnail", Thumbnail, "Thumbnail");

        http(url, form, response =>
            {
                if (callback != null)
                {
                    callback(response);
                }
            });
    }

    public void API_Reset(string StageID, Action OnCompleteReset)
    {
        var url = APIBASEADDR + "/Reset/" + authData.UserID + "/" + StageID;

        http(url, null, json =>
            {
                if (json.GetBoolean("Success"))
                {
                    if (OnCompleteReset != null) OnCompleteReset();
                }
            });
    }
    public void API_Close(Action OnSuccess, string StageID)
    {
        var url = APIBASEADDR + "/close/" + authData.UserID + "/" + StageID;

        http(url, null, json =>
            {
                if (json.GetBoolean("Success"))
                {
                    if (OnSuccess != null) OnSuccess();
                }
            });
    }

    /// <summary>
    /// Each call makes a new GUID device ID; the auth file is written only on Success, and on
    /// failure OnSuccess never runs, so Login's callback is skipped.
    /// </summary>
    private void API_AddUser(Action OnSuccess)
    {
        authData.DeviceID = Guid.NewGuid().ToString();
        var url = APIBASEADDR + "/addUser/" + authData.DeviceID;

        http(url, null, json =>
            {
                if (json.GetBoolean("Success"))
                {
                    authData.UserID = json.GetString("Data");
                    SerializeUtils.Serialize<AuthData>(AuthDataFilePath, authData);
                    
                    if (OnSuccess != null) OnSuccess();
                }
                else
                {
                    DialogTransmitting.Hide();
                }
            });
    }

    private void API_updateDeviceInfo()
    {
        // Each system value is wrapped in double quotes and joined by hyphens, giving text shaped
        // like "type"-"model"-"os".
        var deviceInfo = string.Format(@"""{0}""-""{1}""-""{2}""",
                                       SystemInfo.deviceType,
                                       SystemInfo.deviceModel,
                                       SystemInfo.operatingSystem);
        var url = string.Format("{0}/updateDeviceInfo/{1}", APIBASEADDR, authData.UserID);
        var form = new WWWForm();
        form.AddField("DeviceInfo", deviceInfo);

        http(url, form, (response) =>
            {
                Debug.Log(response);
            });
    }
    
	private void API_LOGIN(Action callbackLoginOK)
	{
		var url = string.Format("{0}/login/{1}/{2}", APIBASEADDR, authData.UserID, authData.DeviceID);
		http(url, null, json =>
            {
				if (json.GetBoolean("Success"))
				{
					UserRecord = json.GetObject("Data");
					// The callback runs before LoggedIn is set, so code inside it still sees
					// LoggedIn as false.
					if (callbackLoginOK != null) callbackLoginOK();
                    LoggedIn = true;
				}
                else
                {
                    Debug.Log("login ng");
                    DialogTransmitting.Hide();
                }
			});
	}
    
    public void API_IncValue(string field, string stageId)
    {
        var url = APIBASEADDR + "/IncValue/" + authData.UserID + "/" + stageId;

        var form = new WWWForm();
        form.AddField("Field", field);

        http(url, form, json =>
            {
                if (json.GetBoolean("Success"))
                {
                }
            });
    }

    public void API_KeyValue(string key, Action<string> callback)
    {
        var url = APIBASEADDR + "/KeyValue/" + key;
        string result = string.Empty;

        http(url, null, json =>
            {
                if (json.GetBoolean("Success"))
                {
                    result = json.GetValue("Data").Str;
                    // Unescapes JSON-escaped slashes, so a\/b becomes a/b.
                    result = result.Replace("\\/", "/");
                    callback(result);
                }
            });
    }

    public IEnumerator GET_BINARY(string key, Action<byte[]> callback)
    {
        var url = APIBASEADDR + "/KeyBinary/" + key;
        WWW www = new WWW(url);
        yield return www;

        if (callback != null)
        {
            callback(www.bytes);
        }

        www.Dispose();
    }

    /// <summary>
    /// Minimum delay before a reply is handled, shared by all requests: http sets it to 1 second,
    /// ExecuteHttp subtracts one frame's deltaTime, and the rest is waited out after the download
    /// finishes; with a deltaTime of 0.02 the wait is 0.98 seconds.
    /// </summary>
    private float DummyTimeCount;
    private void http(string url, WWWForm form, Action<JSONObject> callback)
    {

        DummyTimeCount = 1f;

        if (form == null) form = new WWWForm();
        // Because a null form is replaced here, every request carries NoCache and ExecuteHttp
        // always sends it as a form post.
        form.AddField("NoCache", NO_CACHE);

        StartCoroutine(ExecuteHttp(url, form, callback));
    }

    private IEnumerator ExecuteHttp(string url, WWWForm form, Action<JSONObject> callback)
    {
        DummyTimeCount -= Time.deltaTime;

        WWW www;
        if (form != null)
        {
            www = new WWW(url, form);
        }
        else
        {
            www = new WWW(url); 
        }


        // realtimeSinceStartup ignores Time.timeScale, so the limit still runs when timeScale is
        // zero.
        float timeOut = 10f;
        float endTime = Time.realtimeSinceStartup + timeOut;

        while (!www.isDone && (Time.realtimeSinceStartup < endTime))
        {
            yield return 0;
        }

        var loggedUrl = url;
        if (authData != null && !string.IsNullOrEmpty(authData.DeviceID))
        {
            loggedUrl = loggedUrl.Replace(authData.DeviceID, "***");
        }
        Debug.Log("url: " + loggedUrl);

        if (www.isDone)
        {
            // The counter is zeroed before waiting, so another request finishing during the wait
            // skips the delay unless a newer http call has reset it.
            if(DummyTimeCount > 0f)
            {
                var remainingWait = DummyTimeCount;
                DummyTimeCount = 0f;
                yield return new WaitForSeconds(remainingWait);
            }

            if (string.IsNullOrEmpty(www.error))
            {
                JSONObject json = JSONObject.Parse(www.text);
                if (callback != null)
                {
                    callback(json);
                }
            }
            else
            {
                // A request error is handled like a timeout: it is logged, the dialog is hidden,
                // OnTimeout is raised, and callback is not called.
                Debug.Log(www.error);
                DialogTransmitting.Hide();

                if (OnTimeout != null) OnTimeout();
            }
        }
        else
        {
            // After ten seconds the request is abandoned and disposed without calling callback.
            Debug.Log("timeout");
            DialogTransmitting.Hide();

            if (OnTimeout != null) OnTimeout();
        }

        www.Dispose();
    }
}
