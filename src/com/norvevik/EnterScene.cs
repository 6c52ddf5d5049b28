/*
 * Drives the boot screen. It fits the canvas to the screen and waits for file and config setup. It
 * then plays a logo sequence, asks a server whether a newer app package exists, and runs a content
 * update through Updater, which reports back through the OnUpdaterListener methods here. Two flags
 * shared across these paths, IsLogoShowEnded and updateEnded, are polled every 0.2 s by
 * StartCheckEnv. It starts the Lua VM once both flags are set and the file and HTTP utilities
 * report ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;
using DG.Tweening;
using System;
using LitJson;
using com.norvevik.ui.entity;
using com.norvevik.comm;
using com.norvevik.comm.net;
using com.norvevik.util;
using com.norvevik.luacore;

namespace com.norvevik
{
    public class EnterScene : MonoBehaviour, OnUpdaterListener
    {
        public Image mLogo;
        private bool IsLogoShowEnded = false;
        /// <summary>
        /// Per-logo timing is a 1.5 s fade in, 2 s fully shown and a 1 s fade out, so each logo
        /// takes about 4.5 s and three logos about 13.5 s before the package check starts.
        /// </summary>
        private static float mLogoFadeInTime = 1.5f;
        private static float mLogoShowTime = 2.0f;
        private static float mLogoFadeOutTime = 1.0f;
        private Updater updater;
        /// <summary>
        /// Set when the content update finishes, is skipped, fails without blocking, or is
        /// declined; StartCheckEnv waits for it.
        /// </summary>
        private bool updateEnded = false;
        public Slider mLoadingSlider;
        public Text mLoadingText;
        /// <summary>
        /// Set once the package installer was launched; the next resume in OnApplicationPause
        /// clears it and continues with the content update.
        /// </summary>
        private bool bOnInstallNewApk = false;

        private void Awake()
        {
            // Keeps the screen awake during long downloads and caps rendering at 30 frames per
            // second.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 30;
        }

        IEnumerator Start()
        {
            CanvasScaler scaler = transform.root.GetComponent<CanvasScaler>();
            // Only scalers that already scale with screen size in width-or-height match mode are
            // adjusted; others keep their configured values.
            if (scaler != null && scaler.uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize 
                && scaler.screenMatchMode == CanvasScaler.ScreenMatchMode.MatchWidthOrHeight)
            {
                int w = Screen.width;
                int h = Screen.height;
                float scaleWidthHeight = (float)w / (float)h;
                float x = scaler.referenceResolution.x;
                float y = scaler.referenceResolution.y;
                float scaleResolutionWidthHeight = x / y;
                // Positive when the screen is wider than the reference. For example, a 2340x1080
                // screen (2.17) against a 1280x720 reference (1.78) gives about 0.39, so height is
                // matched. Within ±0.02 the existing match value is kept.
                float dscale = scaleWidthHeight - scaleResolutionWidthHeight;
                if (dscale > 0.02f)
                {
                    scaler.matchWidthOrHeight = 1.0f;
                }
                else if (dscale < -0.02f)
                {
                    scaler.matchWidthOrHeight = 0.0f;
                }
            }
            // Waits frame by frame for FileUtil before starting the config init, then waits the
            // same way for AppConfig before checking for a new install.
            while (!FileUtil.Ready)
            {
                yield return new WaitForEndOfFrame();
            }
            AppConfig.InitPublishConfigJson();
            while (!AppConfig.Ready)
            {
                yield return new WaitForEndOfFrame();
            }
            FileUtil.CheckIsAnNewApp();
            OnStarted();
        }

        private void OnStarted()
        {
            // Toast, dialog and loading helpers are pointed at the canvas root before any step
            // here can show them.
            ToastUtil.SetToastNode(transform.root);
            DialogUtil.SetDialogNode(transform.root);
            LoadingUtil.SetLoadingNode(transform.root);
            ShowLogos();
            // Polling starts alongside the logos and only finishes after both the logo sequence
            // and the update flow have set their flags.
            StartCoroutine(StartCheckEnv());
        }

        private void ShowLogos()
        {
            List < string > list = AppConfig.Logos;
            // A null list goes straight to the package check; an empty list reaches the same end
            // through _StartShowLogo.
            if (list == null)
            {
                IsLogoShowEnded = true;
                OnShowLogosEnd();
            }
            else
            {
                _StartShowLogo(list, 0);
            }
        }

        /// <summary>
        /// Shows logos one at a time by recursion through callbacks: fade in, wait in _FadeOutLogo,
        /// fade out, then call itself with index + 1. A logo whose sprite cannot be loaded is
        /// skipped at once. Running past the end marks the sequence finished and starts the package
        /// check.
        /// </summary>
        private void _StartShowLogo(List<string> list, int index)
        {
            if (index < list.Count)
            {
                Sprite sp = AssertUtil.GetSprite(list[index], true);
                if (sp != null)
                {
                    mLogo.overrideSprite = sp;
                    // Starts fully transparent so the fade-in runs from alpha 0 to 1.
                    mLogo.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                    mLogo.DOFade(1.0f, mLogoFadeInTime).OnComplete(() =>
                    {
                        StartCoroutine(_FadeOutLogo(list, index));
                    });
                }
                else
                {
                    _StartShowLogo(list, index + 1);
                }
            }
            else
            {
                IsLogoShowEnded = true;
                OnShowLogosEnd();
            }
        }

        private void OnShowLogosEnd()
        {
            CheckApkUpdate();
        }

        /// <summary>
        /// Posts project, channel, current root version and a timestamp to the package-check URL.
        /// The callback reuses ok to mean an update is offered. A failed request, a response
        /// missing any of update, url or version, or a parse error all count as no update and lead
        /// to the content update.
        /// </summary>
        private void CheckApkUpdate()
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("project", "Norvevik");
            param.Add("channel", "Mobile");
            param.Add("version", AppConfig.RootVersion);
            param.Add("ts", Utils.GetTimestamp() + string.Empty);
            param.Add("code", "1");
            HttpUtil.Post(AppConfig.CheckNewApkUrl, param, (bool ok, string str) => 
            {
                String url = null;
                String version = null;
                if (ok)
                {
                    try
                    {
                        JsonData jd = JsonMapper.ToObject(str);
                        ICollection<string> c = jd.Keys;
                        if (c.Contains("update") && c.Contains("url") && c.Contains("version"))
                        {
                            ok = (bool)jd["update"];
                            url = (string)jd["url"];
                            version = (string)jd["version"];
                        }
                        else
                        {
                            ok = false;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.Message);
                        ok = false;
                    }
                }
                // IsLatestVersion is the inverse of the offer, so any failure above is treated as
                // already being latest.
                AppConfig.IsLatestVersion = !ok;
                if (AppConfig.IsLatestVersion)
                {
                    CheckHotUpdate();
                }
                else
                {
                    bool bShow = true;
                    // A version the player declined earlier is offered again only after more than
                    // seven days have passed since that decline.
                    string cancelVersion = DataUtil.Get("newApkVersion", null);
                    if (!string.IsNullOrEmpty(cancelVersion) && cancelVersion == version)
                    {
                        int cancelUpdateTime = DataUtil.Get("newApkCancelInstallTime", 0);
                        DateTime dt = DateTime.Now.AddDays(-7);
                        // Dates are encoded as year*1000 + day of year, which keeps them ordered
                        // across a year change. If a decline on day 100 stored Y*1000+100, then on
                        // day 105 t is Y*1000+98 and the dialog is skipped, while on day 108 t is
                        // Y*1000+101 and it is shown. With no stored time, the default 0 always
                        // lets it show.
                        int t = dt.Year * 1000;
                        t += dt.DayOfYear;
                        bShow = t > cancelUpdateTime;
                    }
                    if (bShow)
                    {
                        ShowApkUpdateDialog(url, version);
                    }
                    else
                    {
                        CheckHotUpdate();
                    }
                }
            });
        }

        private void CheckHotUpdate()
        {
            updater = new Updater(this);
            updater.CheckUpate();
        }

        private void ShowApkUpdateDialog(String url, String version)
        {
            DialogInfo dialog = new DialogInfo();
            dialog.title = "提示";
            dialog.context = "发现新版本，是否要更新？";
            dialog.enableClose = false;
            dialog.positive = "更新";
            dialog.negative = "不更新";
            dialog.OnDialogPositiveClicked = () =>
            {
                StartApkUpdate(url, version);
            };
            // Declining still continues with the content update. It also records the offered
            // version and today's encoded date so the reminder rule in CheckApkUpdate can suppress
            // the next offer, and Save persists both.
            dialog.OnDialogNegativeClicked = () =>
            {
                CheckHotUpdate();
                DataUtil.Set("newApkVersion", version);
                DateTime dt = DateTime.Now;
                int t = dt.Year * 1000;
                t += dt.DayOfYear;
                DataUtil.Set("newApkCancelInstallTime", t);
                DataUtil.Save();
            };
            DialogUtil.Show(dialog);
        }

        private void StartApkUpdate(String url, String version)
        {
            ShowLoadingProgress();
            SetLoadingProgress(0.0f);
            SetLoadingText("下载中：0%");
            // Downloads into the APK directory under external storage, with progress shown on the
            // loading bar.
            DownloadFile df = new DownloadFile(url);
            string externalPath = FileUtil.GetExternalPath();
            externalPath = Path.Combine(externalPath, AppConfig.ApkDir);
            df.Start(externalPath, null, null);
            // The first delegate refreshes the bar and text and returns the download's MoveNext
            // result; the second handles the outcome. The 00.0 format shows progress 0.456 as 45.6
            // and 0.05 as 05.0.
            Utils.StartAsyncEvent(() => 
            {
                SetLoadingProgress(df.Progress);
                SetLoadingText(string.Format("下载中：{0:00.0}%", df.Progress * 100.0f));
                return df.MoveNext();
            }, () => 
            {
                SetLoadingText(string.Format("下载中：{0:00.0}%", df.Progress * 100.0f));
                bool ok = false;
                // Installation is attempted only when there is no error and a file path exists.
                // Any other outcome, or an installer that reports failure, shows a toast and falls
                // back to the content update.
                if (string.IsNullOrEmpty(df.Error) && !string.IsNullOrEmpty(df.filePath))
                {
                    ok = PlatfromUtil.InstallNewApk(df.filePath);
                    bOnInstallNewApk = ok;
                }
                if (!ok)
                {
                    ToastUtil.Show("下载失败!");
                    CheckHotUpdate();
                }
            });
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Returning to the foreground after the installer was launched resumes the normal flow
            // with the content update. Clearing the flag first keeps later resumes from starting
            // it again.
            if (bOnInstallNewApk && !pauseStatus)
            {
                bOnInstallNewApk = false;
                CheckHotUpdate();
            }
        }

        private IEnumerator _FadeOutLogo(List<string> list, int index)
        {
            yield return new WaitForSeconds(mLogoShowTime);
            mLogo.DOFade(0.0f, mLogoFadeOutTime).OnComplete(() =>
            {
                _StartShowLogo(list, index + 1);
            });
        }

        public void ShowLoadingProgress()
        {
            mLoadingSlider.gameObject.SetActive(true);
        }

        public void HideLoadingProgress()
        {
            mLoadingSlider.gameObject.SetActive(false);
        }

        public void SetLoadingProgress(System.Object v)
        {
            // Convert.ToSingle accepts any convertible value, such as a boxed double or a numeric
            // string; a non-numeric string throws FormatException.
            mLoadingSlider.value = System.Convert.ToSingle(v);
        }

        public void SetLoadingText(System.Object text)
        {
            mLoadingText.text = System.Convert.ToString(text);
        }

        /// <summary>
        /// Called by Updater after CheckUpate, and the local version is recorded first whatever the
        /// result. A non-SUCCESS code, or LATEST or NONE mode, lets the boot continue. DIALOG mode
        /// asks the player first, and any other mode starts updating at once.
        /// </summary>
        public void OnCheckUpdated(UpdateCode code, UpdateMode mode, CancelModel cmode)
        {
            Debug.Log("====> OnCheckUpdated code=" + code + " mode:" + mode + " ");
            if (updater != null)
            {
                AppConfig.SetVersion(updater.GetLocalVersion());
            }
            if (code == UpdateCode.SUCCESS && updater != null)
            {
                if (mode == UpdateMode.DIALOG)
                {
                    string msg = updater.Message;
                    DialogInfo dialog = new DialogInfo();
                    dialog.title = "提示";
                    dialog.context = string.IsNullOrEmpty(msg) ? "有新内容需要更新" : msg;
                    dialog.enableClose = false;
                    dialog.positive = "更新";
                    // With DISABLE_GAME the decline button quits the app instead of continuing, so
                    // the update cannot be skipped.
                    if (cmode == CancelModel.DISABLE_GAME)
                    {
                        dialog.negative = "退出";
                    }
                    else
                    {
                        dialog.negative = "不更新";
                    }
                    dialog.OnDialogNegativeClicked = () =>
                    {
                        if (cmode == CancelModel.DISABLE_GAME)
                        {
                            PlatfromUtil.Quit();
                        }
                        else
                        {
                            updateEnded = true;
                        }
                    };
                    dialog.OnDialogPositiveClicked = () =>
                    {
                        updater.StartUpdate();
                    };
                    DialogUtil.Show(dialog);
                }
                else if ((mode == UpdateMode.LATEST || mode == UpdateMode.NONE))
                {
                    updateEnded = true;
                }
                else
                {
                    updater.StartUpdate();
                }
            }
            else
            {
                updateEnded = true;
            }
        }

        public void OnUpdateStart()
        {
            // In BACKGROUND mode the bar stays hidden, and OnUpdateProgress leaves it untouched
            // because it only writes to a visible bar.
            UpdateMode updateMode = updater.GetUpdateMode();
            if (updateMode != UpdateMode.BACKGROUND)
            {
                mLoadingSlider.gameObject.SetActive(true);
                mLoadingSlider.value = 0;
                mLoadingText.text = string.Format("更新中 : {0:00.0}%", mLoadingSlider.value * 100);
            }
        }

        public void OnUpdateFailture(UpdateCode code, string msg)
        {
        }

        public void OnUpdateProgress(float progress)
        {
            if (mLoadingSlider.gameObject.activeSelf)
            {
                mLoadingSlider.value = progress;
                // The 00 format rounds to whole percents, so 0.456 becomes 46.
                mLoadingText.text = string.Format("更新中 : {0:00}%", progress * 100);
            }
        }

        /// <summary>
        /// On success, the updater's final version replaces AppConfig's when it differs. On failure
        /// with DISABLE_GAME, only a quit dialog is shown and updateEnded stays false, so the boot
        /// never continues. Any other failure lets the boot continue after a 2 s delay.
        /// </summary>
        public void OnUpdateEnd(bool ok)
        {
            UpdateMode updateMode = updater.GetUpdateMode();
            CancelModel cancelMode = updater.GetCancelModel();
            Debug.Log("OnUpdateEnd : " + ok + " " + updateMode + " " + cancelMode);
            if (ok)
            {
                String finalVersion = updater.GetFinalVersion();
                if (finalVersion != AppConfig.FullVersion)
                {
                    AppConfig.SetVersion(finalVersion);
                }
                updateEnded = true;
            }
            else
            {
                if (cancelMode == CancelModel.DISABLE_GAME)
                {
                    DialogInfo dialog = new DialogInfo();
                    dialog.title = "提示";
                    if (updateMode == UpdateMode.BACKGROUND)
                    {
                        dialog.context = "服务器异常，请稍后再进！";
                    }
                    else
                    {
                        dialog.context = "更新失败，请稍后再进";
                    }
                    dialog.enableClose = false;
                    dialog.negative = "退出";
                    dialog.OnDialogNegativeClicked = () =>
                    {
                        PlatfromUtil.Quit();
                    };
                    DialogUtil.Show(dialog);
                }
                else
                {
                    // Invoke looks the method up by name, so renaming SetUpdateEnded silently
                    // breaks this call.
                    Invoke("SetUpdateEnded", 2.0f);
                }
            }
        }

        private void SetUpdateEnded()
        {
            updateEnded = true;
        }

        /// <summary>
        /// Checks every 0.2 s, runs OnCheckEnvEnded once, then ends.
        /// </summary>
        IEnumerator StartCheckEnv()
        {
            while (!CheckEnv())
            {
                yield return new WaitForSeconds(0.2f);
            }
            OnCheckEnvEnded();
        }

        private bool CheckEnv()
        {
            return updateEnded && IsLogoShowEnded && FileUtil.Ready && HttpUtil.Ready;
        }

        /// <summary>
        /// Records the version the player is entering with before handing control to the Lua VM.
        /// </summary>
        private void OnCheckEnvEnded()
        {
            DataUtil.Set("lastLoginVersion", AppConfig.FullVersion);
            DataUtil.Save();
            Luaer.startLuaVM();
        }
    }
}
