using System.IO;

namespace com.norvevik.util
{
    /// <summary>
    /// Voice chat side of AudioUtil. Recordings are kept in the RecordingDir folder under the
    /// external path; nothing in the client records yet, so only the cleanup has work to do.
    /// </summary>
    public class VoiceEngine
    {
        /// <summary>
        /// 录音文件目录，相对于外部路径
        /// </summary>
        public const string RecordingDir = "Voice";

        /// <summary>
        /// Deletes everything inside the recording folder and keeps the folder. Does nothing
        /// before FileUtil is ready, since the external path is not known yet.
        /// </summary>
        public static void ClearRecordingDir()
        {
            if (!FileUtil.Ready)
            {
                return;
            }
            FileUtil.ClearDir(Path.Combine(FileUtil.GetExternalPath(), RecordingDir));
        }

        /// <summary>
        /// Called every frame by AudioUtil; there is no recording or playback to drive.
        /// </summary>
        public static void Loop()
        {
        }

        /// <summary>
        /// No recording to pause or resume.
        /// </summary>
        public static void OnApplicationPause(bool pauseStatus)
        {
        }

        /// <summary>
        /// No recording to stop or release.
        /// </summary>
        public static void OnDestroy()
        {
        }
    }
}
