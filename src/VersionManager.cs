using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

namespace GARRETRA
{
    /// <summary>
    /// Reads version_check.json from the server and tells the boot scene whether this build may
    /// go on, must be updated, meets a maintenance window or could not reach the server.
    /// </summary>
    public class VersionManager : MonoBehaviour
    {
        public enum VersionErrorType
        {
            None,
            NeedUpdate,
            ConnectionError,
            MaintenanceMode
        }

        private class VersionCheckData
        {
            [JsonProperty("version")] public string Version = "";
            [JsonProperty("maintenance")] public bool Maintenance;
            [JsonProperty("maintenance_message")] public string MaintenanceMessage = "";
        }

        public UnityAction<VersionErrorType> OnVersionChecked;

        public string MaintenanceMessage { get; private set; }

        public IEnumerator CheckVersion()
        {
            WWW www = new WWW(Settings.VersionUrl);
            yield return www;

            VersionErrorType result;
            try
            {
                if (!string.IsNullOrEmpty(www.error))
                {
                    throw new System.Exception(www.error);
                }

                VersionCheckData data = JsonConvert.DeserializeObject<VersionCheckData>(www.text);
                if (data.Maintenance)
                {
                    MaintenanceMessage = data.MaintenanceMessage;
                    result = VersionErrorType.MaintenanceMode;
                }
                else
                {
                    // Only a server version above this build's asks for an update.
                    result = new System.Version(Application.version) < new System.Version(data.Version)
                        ? VersionErrorType.NeedUpdate
                        : VersionErrorType.None;
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogErrorFormat("Version check has failed: {0}", ex.Message);
                result = VersionErrorType.ConnectionError;
            }

            if (OnVersionChecked != null)
                OnVersionChecked(result);
        }
    }
}
