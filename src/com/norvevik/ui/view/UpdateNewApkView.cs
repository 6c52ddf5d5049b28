/*
 * Shows an update panel that opens by scaling up, then downloads an APK from the stored URL into
 * the APK folder under the external path, showing progress on a slider and label, and hands the
 * finished file to the platform installer. The URL and version must be set before the opening
 * tween completes, or a toast is shown instead. A failed download or install, or returning to the
 * app after the installer was launched, shows a toast and collapses the panel after three seconds.
 */
using DG.Tweening;
using LitJson;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using com.norvevik.comm.net;
using com.norvevik.util;

namespace com.norvevik.ui.view
{
    public class UpdateNewApkView : MonoBehaviour
    {
        public Text mText;
        public Slider mSlider;
        private string mUrl;
        private string mVersion;
        private bool bOnInstallNewApk = false;

        /// <summary>
        /// Stays -1 until the first check runs and is 0 afterwards, so OnEnable replays the opening
        /// only on later activations while Start covers the first.
        /// </summary>
        private int state = -1;

        void Awake()
        {
            // Starts with zero height so the DOScaleY tween opens the panel from nothing.
            transform.localScale = new Vector3(1, 0, 1);
            state = -1;
        }

        void Start()
        {
            transform.DOScaleY(1, 0.25f).OnComplete(CheckNewApk);
        }

        void OnEnable()
        {
            if (state == 0)
            {
                transform.DOScaleY(1, 0.25f).OnComplete(CheckNewApk);
            }
        }

        private void CheckNewApk()
        {
            state = 0;

            if (string.IsNullOrEmpty(mUrl) || string.IsNullOrEmpty(mVersion))
            {
                ToastUtil.Show("系统异常，无法更新!");
            }
            else
            {
                StartDownloadApk(mUrl, mVersion);
            }
        }

        /// <summary>
        /// A non-string argument makes the cast throw InvalidCastException.
        /// </summary>
        private void SetDownloadApkUrl(object url)
        {
            mUrl = (string)url;
        }

        private void SetDownloadApkVersion(object version)
        {
            mVersion = (string)version;
        }

        private void StartDownloadApk(string url, string version)
        {
            mSlider.value = 0;
            mText.text = "下载中：0%";

            mUrl = url;
            mVersion = version;

            DownloadFile file = new DownloadFile(url);
            string downloadPath = FileUtil.GetExternalPath();
            downloadPath = Path.Combine(downloadPath, AppConfig.ApkDir);
            file.Start(downloadPath, null, null);

            // The first callback updates the display and returns file.MoveNext() to keep going;
            // the second runs at the end. With format 00.0, a progress of 0.456 shows 45.6 and
            // 0.05 shows 05.0.
            Utils.StartAsyncEvent(
                () =>
                {
                    mSlider.value = file.Progress;
                    mText.text = string.Format("下载中：{0:00.0}%", file.Progress * 100);
                    return file.MoveNext();
                },
                () =>
                {
                    mText.text = string.Format("下载中：{0:00.0}%", file.Progress * 100);
                    bool installed = false;
                    string text = "下载失败!";

                    if (string.IsNullOrEmpty(file.Error) && !string.IsNullOrEmpty(file.filePath))
                    {
                        installed = PlatfromUtil.InstallNewApk(file.filePath);
                        // Lets OnApplicationPause recognise a resume that comes after the
                        // installer was launched.
                        bOnInstallNewApk = installed;

                        if (!installed)
                        {
                            text = "安装失败!";
                        }
                    }

                    if (!installed)
                    {
                        ToastUtil.Show(text);
                        Invoke("Hide", 3);
                    }
                }
                );
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // A resume while the flag is set is reported as a cancelled install, and the flag is
            // cleared so it reports only once.
            if (bOnInstallNewApk && !pauseStatus)
            {
                bOnInstallNewApk = false;
                ToastUtil.Show("取消安装!");
                Invoke("Hide", 3);
            }
        }

        /// <summary>
        /// Deactivates only after the shrink finishes; a later OnEnable with state 0 reopens the
        /// panel and starts the download again.
        /// </summary>
        private void Hide()
        {
            transform.DOScaleY(0, 0.25f).OnComplete(
                () =>
                {
                    gameObject.SetActive(false);
                });
        }
    }
}
