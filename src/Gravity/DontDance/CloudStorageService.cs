/*
 * Keeps the cloud copy of the four save documents (player, inventory, state, version) in step with
 * local data. Initialize stores the package the server is taken to hold and creates a worker whose
 * job is DoSyncToServer, and Sync asks that worker to run it. Each run rebuilds localPackage from
 * DatabaseService and either uploads it whole (Full) or sends a per-document JSON diff against
 * serverPackage (Diff). The reply handlers make localPackage the new serverPackage on success, so
 * the next diff is taken against what the server accepted, and they fall back to Full after a
 * failed diff sync.
 */
using System;
using Newtonsoft.Json;
using JsonDiffPatchDotNet;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Gravity.DontDance
{
    public class CloudStorageService : MonoBehaviour
    {
        public enum SyncMode
        {
            Full,
            Diff
        }

        /// <summary>
        /// Seconds; copied into the timer in Awake.
        /// </summary>
        public float syncPeriod = 60f;
        /// <summary>
        /// Number of failed uploads tolerated before syncing is switched off; see
        /// OnReplyUploadCloudDocument.
        /// </summary>
        public int uploadRetry = 2;
        public bool enableDebug = true;

        /// <summary>
        /// Baseline for Diff mode: the package passed to Initialize, or the one the server last
        /// acknowledged. It must be non-null before a Diff sync, because CreatePatch reads every
        /// document from it.
        /// </summary>
        private CloudDocumentPackage serverPackage;
        /// <summary>
        /// Package built by the latest DoSyncToServer run; it replaces serverPackage only once the
        /// server reports success.
        /// </summary>
        private CloudDocumentPackage localPackage;

        private JsonDiffPatch jdp;
        private SyncMode syncMode;
        private bool initialized;
        private bool enableSync;

        /// <summary>
        /// Consecutive upload failures; reset to zero by a successful upload.
        /// </summary>
        private int uploadCounter;
        private WorkerThread worker;

        private Timer timer;

        private Stopwatch sw;

        public bool EnableSync
        {
            get { return enableSync; }
            set { enableSync = value; }
        }

        private static CloudStorageService instance;

        public static CloudStorageService Instance
        {
            get
            {
                // Searches the scene when Awake has not run yet or OnDisable cleared the field. If
                // no object has this component, it logs and returns null.
                if (!instance)
                {
                    instance = FindObjectOfType(typeof(CloudStorageService)) as CloudStorageService;
                    if (!instance)
                    {
                        Debug.Log("Can not find CloudStorageService instance");
                    }
                }

                return instance;
            }
        }

        void Awake()
        {
            // Stored directly so Instance needs no scene search once this object is awake.
            instance = this;

            timer.Duration = this.syncPeriod;

            jdp = new JsonDiffPatch();

            //Create stopwatch instance
            sw = new Stopwatch();
        }

        private void OnEnable()
        {
            ClientNetworkService.Instance.ReplySyncCloudDocumentEvent += OnReplySyncCloudDocument;
            ClientNetworkService.Instance.ReplyUploadCloudDocumentEvent += OnReplyUploadCloudDocument;
        }

        private void OnDisable()
        {
            instance = null;
            ClientNetworkService.Instance.ReplySyncCloudDocumentEvent -= OnReplySyncCloudDocument;
            ClientNetworkService.Instance.ReplyUploadCloudDocumentEvent -= OnReplyUploadCloudDocument;
        }

        // No package is known on the server at start, so the first sync uploads the whole package.
        private void Start()
        {
            Initialize(null, SyncMode.Full);
        }

        // Every syncPeriod seconds, while syncing is enabled.
        private void Update()
        {
            timer.Update();
            if (enableSync && timer.IsEnd)
            {
                timer.Reset();
                Sync();
            }
        }

        public void Initialize(CloudDocumentPackage serverPackage, SyncMode mode)
        {
            // Must be called before Sync, which refuses to run otherwise.
            initialized = true;

            this.serverPackage = serverPackage;

            this.syncMode = mode;
            this.enableSync = true;

            this.worker = new WorkerThread(() => { DoSyncToServer(); });
            this.worker.Start();
        }

        public void Shutdown()
        {
            initialized = false;
            enableSync = false;
            serverPackage = null;
            localPackage = null;
            this.worker.Stop();
        }

        public void Sync()
        {
            if (!initialized)
            {
                Debug.LogError("CloudStorageService is not initialized.");
                return;
            }

            // Only wakes the worker; the sync itself happens in the worker's job, DoSyncToServer.
            this.worker.DoWork();
        }

        private void OnReplySyncCloudDocument(CloudStorageResult result)
        {
            // A failed diff sync leaves serverPackage untouched and forces the next run to upload
            // everything, so the server is brought back in line whichever patch it missed.
            if (result != CloudStorageResult.Success)
            {
                Debug.LogErrorFormat("OnReplySyncCloudDocument, result={0}", result);
                // Next time Full sync
                this.syncMode = SyncMode.Full;
                return;
            }

            // The local package becomes the new diff baseline, including the patched data and
            // hashes that CalculatePatch wrote into it.
            this.serverPackage = this.localPackage;
            // Next time Diff sync
            this.syncMode = SyncMode.Diff;
        }

        private void OnReplyUploadCloudDocument(CloudStorageResult result)
        {
            if (result != CloudStorageResult.Success)
            {
                Debug.LogErrorFormat("OnReplyUploadCloudDocument, result={0}", result);
                // Upload was not successful, upload again
                if (uploadCounter >= uploadRetry)
                {
                    this.enableSync = false;
                    return;
                }

                uploadCounter++;
                return;
            }

            // A successful upload clears the retry count and makes the uploaded package the
            // baseline for later diff syncs.
            uploadCounter = 0;
            // Next time Diff sync
            this.syncMode = SyncMode.Diff;
            this.serverPackage = this.localPackage;
        }

        private void DoSyncToServer()
        {
            if (enableDebug)
            {
                sw.Reset();
                sw.Start();
            }

            // Rebuilt on every run so the package reflects the current documents and their
            // metadata counters.
            this.localPackage = DatabaseService.Instance.CreateDocumentPackage();
            bool needSync = true;
            if (this.syncMode == SyncMode.Full)
            {
                ClientNetworkService.Instance.ServerService.UploadCloudDocument(this.localPackage);
            }
            else
            {
                var patch = CreatePatch();
                if (CheckChanged(patch))
                {
                    ClientNetworkService.Instance.ServerService.SyncCloudDocument(patch);
                }
                else
                {
                    // No document differs in version or content, so nothing is sent; needSync only
                    // feeds the debug log.
                    needSync = false;
                }
            }

            if (enableDebug)
            {
                sw.Stop();
                Debug.LogFormat("SyncToServer, elapsed={0}ms, mode={1}, changed={2}", sw.Elapsed.TotalMilliseconds, this.syncMode, needSync);
            }
        }

        private bool CheckChanged(CloudPatchPackage package)
        {
            // Uses |= so all four documents are checked; the package counts as changed if any one
            // of them did.
            bool changed = false;
            changed |= CheckChanged(package.player);
            changed |= CheckChanged(package.inventory);
            changed |= CheckChanged(package.state);
            changed |= CheckChanged(package.version);

            return changed;
        }

        private bool CheckChanged(CloudPatch patch)
        {
            // A version bump counts as a change even when the JSON is identical, so the server
            // still learns the new docVersion.
            if (patch.sourceDocVersion != patch.targetDocVersion)
            {
                return true;
            }
            // CalculatePatch sets diff only when the JSON contents differ.
            if (patch.diff != null)
            {
                return true;
            }

            return false;
        }

        private CloudPatchPackage CreatePatch()
        {
            CloudPatchPackage cloudPatch = new CloudPatchPackage();
            // Each CloudPatch is filled in place, and CalculatePatch also rewrites the matching
            // document of localPackage.
            CalculatePatch(this.serverPackage.player, this.localPackage.player, cloudPatch.player);
            CalculatePatch(this.serverPackage.inventory, this.localPackage.inventory, cloudPatch.inventory);
            CalculatePatch(this.serverPackage.state, this.localPackage.state, cloudPatch.state);
            CalculatePatch(this.serverPackage.version, this.localPackage.version, cloudPatch.version);

            return cloudPatch;
        }

        public static string FormatString(string str)
        {
            // Turns Windows line breaks into LF so the hash is taken over LF-only text; for
            // example, "a\r\nb" becomes "a\nb".
            return str.Replace("\r\n", "\n");
        }

        /// <summary>
        /// Records both docVersions and diffs the server JSON against the local JSON; a null diff
        /// leaves the patch with no diff and the target unchanged.
        /// </summary>
        private void CalculatePatch(CloudDocument source, CloudDocument target, CloudPatch patch)
        {
            patch.sourceDocVersion = source.docVersion;
            patch.targetDocVersion = target.docVersion;
            string diff = this.jdp.Diff(source.data, target.data);
            if (diff != null)
            {
                // When there is a diff, the local data is rebuilt by applying that diff to the
                // server copy, then normalised and hashed. The data and hash kept locally then
                // match what the server gets from applying the same patch to its copy.
                string newDoc = this.jdp.Patch(source.data, diff);
                newDoc = CloudStorageService.FormatString(newDoc);
                string hash = HashUtility.GetMD5Hash(newDoc);

                target.data = newDoc;
                target.hash = hash;

                patch.diff = diff;
                patch.hash = hash;
            }
        }
    }
}
