/*
 * Firebase-backed provider that spaces connection attempts by an interval in minutes, read from
 * its own "configMinutesFirebase" setting with a default of 60. Initialize runs once while
 * Octahedron.firebaseDeps is set and then calls TryConnect. FetchComplete moves the timer
 * according to how the task ended. HasValue answers false and each getter returns the default it
 * is given.
 */
using System.Threading.Tasks;
using UnityEngine;
public class ServerProvider_Firebase : ServerProvider
{
    public ServerProvider_Firebase() {
        provider = ServerConfigs.ProviderType.Firebase;
    }

    public override void Initialize() {
        if (!initialized && Octahedron.firebaseDeps) {
            minutesInterval = new ServerInt("configMinutesFirebase", 60, ServerConfigs.ProviderType.Firebase);
            // Backdating lastTime by a full interval lets the first TryConnect pass. With
            // Time.time at 5 and 60 minutes, lastTime is -3595, and 5 - (-3595) = 3600 seconds.
            lastTime = Time.time-(minutesInterval.content*60);
            // This is set before TryConnect runs, because TryConnect calls Initialize again; the
            // flag stops that round trip.
            initialized = true;
            TryConnect();
        }
    }

    public override void TryConnect() {
        Initialize();
        if (initialized && Octahedron.firebaseDeps && Time.time-lastTime >= (minutesInterval.content*60)) {
            lastTime = Time.time;
        }
    }

    public override void Process() {
        if (Octahedron.firebaseDeps) {
            foreach(string key in ServerConfigs.serverVars.Keys) {
                ServerVar svar = ServerConfigs.serverVars[key];
            }
        }
    }

    public override string Name() {
        return "firebase";
    }

    public override bool Enabled() {
        return true;
    }

    void FetchComplete(Task fetchTask) {
        if (fetchTask.IsCanceled) {
            Debug.Log("Fetch canceled.");
            // Backdating by half the interval (60 minutes gives 1800 seconds) lets a retry pass
            // after half the usual wait.
            lastTime = Time.time-(minutesInterval.content*30);
        } else if (fetchTask.IsFaulted) {
            Debug.Log("Fetch encountered an error.");
            lastTime = Time.time-(minutesInterval.content*30);
        } else if (fetchTask.IsCompleted) {
            Debug.Log("Fetch completed successfully!");
            lastTime = Time.time;
        }
    }

    public override bool HasValue(string _key) {
        // Returning false sends the variable constructors down their Reset path for this provider.
        return false;
    }

    public override int GetInt(string _key, int _default) {
        return _default;
    }
    public override bool GetBool(string _key, bool _default) {
        return _default;
    }
    public override string GetString(string _key, string _default) {
        return _default;
    }
    public override float GetFloat(string _key, float _default) {
        return _default;
    }
}
