/*
 * Fetches server data such as a version, a news story and a list of sales. The request body is
 * JSON carrying the platform name and two flags read through Encryption.ReadEncrypted. It is
 * posted with a timeout through Utilities.TimedWWW, and the reply goes to WWWHandler. WWWHandler
 * parses the reply into DataResponse and hands the result to the caller's callback. It then marks
 * loading as started and raises the static loaded event. That event and its started flag are
 * static, so every loader instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using NordeVex.Encryption;
using NordeVex.News;
using NordeVex.Promotions;
using JetBrains.Annotations;
using Dorlezo.Util.LitJson;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

namespace Assets.Scripts {
    public class RemoteDataLoader : MonoBehaviour {
        #region Inspector
        [SerializeField]
        private string URL;
        [SerializeField]
        private float timeout = 5f;
        #endregion

        #region Events

        /// <summary>
        /// Set when any response arrives, including one that fails to parse, and never reset. From
        /// then on, new OnDataLoaded subscribers run at once instead of being stored.
        /// </summary>
        private static bool started;
        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check.
        /// </summary>
        private static event Action onDataLoaded = () => { };

        public static event Action OnDataLoaded {
            // A handler added after started is set runs immediately and is not kept, so it will
            // not run again on later loads.
            add {
                if(started) value();
                else      onDataLoaded += value;
            }
            remove { onDataLoaded -= value; }
        }

        #endregion

        private static Action aap;

        public void loadData(Action<DataResponse> callback) {
            Debug.Log("Loading server data.");

            // Form Data//

            var data = new Dictionary<string, object> {
                                                          { "os", Application.platform.ToString() },
                                                          { "iapUser", Encryption.ReadEncrypted("Paying", false) },
                                                          { "saleUser", Encryption.ReadEncrypted("Promo", false) }
                                                      };

            var dataString = JsonMapper.ToJson(data);

            var headers = new Dictionary<string, string> {
                                                             { "Content-Type", "application/json" },
                                                             { "x-api-key", "YOUR_API_KEY" }
                                                         };

            var sendData = Encoding.UTF8.GetBytes(dataString);

            // Passing a body and headers makes WWW send a POST with them.
            var www = new WWW(URL, sendData, headers);

            StartCoroutine(Utilities.TimedWWW.Start(www, timeout, (w, success) => WWWHandler(w, success, callback)));
        }

        private void WWWHandler(WWW www, bool success, Action<DataResponse> callback) {
            // A failed request hands null to the caller and leaves started and the loaded event
            // untouched.
            if(!success) {
                callback(null);
                return;
            }

            DataResponse response = null;
            // A parse error is logged and swallowed, so the callback gets null but started is
            // still set and the event still fires.
            try {
                response = JsonMapper.ToObject<DataResponse>(www.text);
            }
            catch(Exception e) {
                Debug.LogError("Failed to parse data response.\n" + e.Message);
            }

            callback(response);
            // The callback runs before started is set and before the event is raised.
            started = true;
            onDataLoaded();
        }

        public class DataResponse {
            public Version version;
            public Story news;

            public List<Promotion> sales;
        }
    }
}
