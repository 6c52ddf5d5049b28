/*
 * Runs a resource hot update driven by a listener. CheckUpate asks a version endpoint whether an
 * update is needed and records the remote version. StartUpdate then walks a chain of numbered
 * steps: it loads the local manifest, fetches the remote manifest (or reuses a temp copy saved for
 * the same version), and diffs the asset hashes. It sizes each changed file with HEAD requests and
 * downloads each one to a temp-suffixed path with an MD5 check. Finally it renames the temp files
 * on background threads and writes the final version. Steps hand off through HTTP and async-event
 * callbacks and share state in fields, so CheckUpate should finish before StartUpdate, because the
 * temp-manifest reuse and the final version both read the remote version.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Collections.Generic;
using com.norvevik.util;

using LitJson;
using com.norvevik.comm.net;

namespace com.norvevik.comm {
	public class Updater {

		/// <summary>
		/// Number of BatchDownload chains started at once; with 1, changed files are fetched
		/// strictly one after another.
		/// </summary>
		private const int maxDownThreadNums = 1;

		private OnUpdaterListener mOnUpdaterListener;
		private string PackageUrl;
		private string RemoteVersionUrl;
		private string RemoteManifestUrl;
		private string _LocalVersion;
		private string _RemoteVersion;
		private JsonData localProjectJsonData;
		private JsonData remoteProjectJsonData;
		private UpdateMode mUpdateMode;
		private CancelModel mCancelModel;
		private Dictionary<string, string> mDiffMD5Files;
		/// <summary>
		/// Count of downloads in flight; BatchDownload only treats the list as finished when this
		/// is zero and the enumerator is exhausted.
		/// </summary>
		private int curDownThreadNum;

		/// <summary>
		/// Walks mDiffMD5Files twice: once for size probing and again, freshly created, for
		/// downloading.
		/// </summary>
		private Dictionary<string,string>.Enumerator mDiffMD5FilesEnumerator;
		/// <summary>
		/// Keeps the recursive calls of Updating_7_Get_Files_Size from re-creating the enumerator;
		/// StartUpdate clears it.
		/// </summary>
		private bool bGetFilesSizeStart;
		private long mFilesTotalSize;
		private long mFilesDownSize;

		/// <summary>
		/// Number of files sized so far, used only for the 0 to 0.2 progress band.
		/// </summary>
		private int curCheckIndex;

		private bool CHECK_DOWNLOAD_MD5 = true;

		private string TEMPSUFFIX = AppConfig.DOWNLOADTEMPSUFFIX;
		/// <summary>
		/// Remaining check attempts; each CheckUpate call decrements it, so a failed request is
		/// retried once, while a malformed reply sets it to zero and is not retried.
		/// </summary>
		private int mCheckCount = 2;
		public Updater(OnUpdaterListener listener)
		{
			mOnUpdaterListener = listener;

		}
		/// <summary>
		/// Static, so it is shared by every instance; once true, BatchDownload starts no further
		/// files.
		/// </summary>
		public static bool stopDownload = false;
		/// <summary>
		/// Filled from the optional "message" field of the version reply.
		/// </summary>
		public string Message {
			get;
			private set;
		}


		/// <summary>
		/// Has an empty body, so informational messages passed here are dropped; only LogcatError
		/// writes to the Unity log.
		/// </summary>
		private static void Logcat(string msg) {
		}

		private static void LogcatError(string msg) {
			UnityEngine.Debug.LogError("Updater error : " + msg);
		}

		/// <summary>
		/// Computed once and cached. The stored version file is preferred, but when
		/// CompareVersion(projVersion, apkVersion) returns 1 it is discarded, and the manifest
		/// version (or AppConfig.FullVersion) is written back to the file and used instead.
		/// </summary>
		public string GetLocalVersion() {
			if(_LocalVersion == null) {
				//load version
				string apkVersion = null;
				string projVersion = null;

				if(FileUtil.ExistsExternal(AppConfig.LocalVersionFile)) {
					apkVersion = FileUtil.ReadExternal(AppConfig.LocalVersionFile);
				}

				if(localProjectJsonData == null) {
					localProjectJsonData = GetLocalProjectJsonData();
				}

				if(localProjectJsonData != null) {
					try {
						projVersion = Convert.ToString(localProjectJsonData["version"]);
					} catch(Exception e) {
						LogcatError("GetLocalVersion error : " + e.Message);
					}
				}

				// A missing or unreadable "version" in the local manifest falls back to the
				// build's configured version.
				if(projVersion == null) {
					projVersion = AppConfig.FullVersion;
				}
					
				//apkversion>projversion 
				if(apkVersion != null && projVersion != null) {
					if(Utils.CompareVersion(projVersion, apkVersion) == 1) {
						apkVersion = null;
					}
				}

				//apkVersion projVersion
				if(apkVersion == null && projVersion != null) {
					FileUtil.WriteExternal(AppConfig.LocalVersionFile, projVersion);
					apkVersion = projVersion;
				}

				_LocalVersion = (apkVersion != null) ? apkVersion : projVersion;
			}
			return _LocalVersion;
		}

		public string GetRemoteVersion() {
			return _RemoteVersion;
		}

		private void SetRemoteVersion(string version) {
			_RemoteVersion = version;
		}

		/// <summary>
		/// Gives the remote version only when CompareVersion(local, remote) returns 2, the same
		/// case CheckUpate treats as an update; otherwise it gives the local one, including when no
		/// check has run yet.
		/// </summary>
		public string GetFinalVersion() {
			if(GetRemoteVersion() == null) {
				return GetLocalVersion();
			} else {
				if(Utils.CompareVersion(GetLocalVersion(), GetRemoteVersion()) == 2) {
					return GetRemoteVersion();
				} else {
					return GetLocalVersion();
				}
			}
		}

		/// <summary>
		/// Decrements the attempt budget before sending, so a re-entry from the callback sees the
		/// reduced count.
		/// </summary>
		public void CheckUpate() {
			   
			mCheckCount--;

			UnityEngine.Debug.LogError("AppConfig.CheckUpdateUrl=======>" +AppConfig.CheckUpdateUrl);
			// The ts parameter makes each URL unique, and v sends the current local version to the
			// server.
			HttpUtil.Get(AppConfig.CheckUpdateUrl + "?ts=" + Utils.GetTimestamp() + "&v=" + GetLocalVersion(), delegate(bool ok, string content) {
				UnityEngine.Debug.Log("CheckUpdateUrl :" + ok + " => " + content);

				if(ok && !string.IsNullOrEmpty(content)) {
					JsonData remoteVersionJson = null;
					try{
							remoteVersionJson = JsonMapper.ToObject(content);	
					}catch (Exception exx){
						LogcatError("CheckUpate json error:" + exx.Message);	
					}
					if(remoteVersionJson != null) {
						ICollection<string> keys = remoteVersionJson.Keys;
						// All four keys must be present; otherwise the reply counts as malformed
						// and the attempt budget is zeroed below.
						if(keys.Contains("version") && keys.Contains("updateMode") && keys.Contains("cancelMode") && keys.Contains("updateFlag")) {

							try {

								string remoteVersion = null;
								
								int updateMode = -1;
								int cancelMode = -1;
								bool needUpdate = false;

								remoteVersion = Convert.ToString(remoteVersionJson["version"]);


								// updateMode and cancelMode may arrive as JSON numbers or as
								// numeric strings; a non-numeric string throws and is handled as
								// malformed.
								JsonData json = remoteVersionJson["updateMode"];
								if (json.IsString)
								{
									updateMode = Convert.ToInt32(Convert.ToString(json));
								}
								else
								{
									updateMode = (int)json;
								}
								json = remoteVersionJson["cancelMode"];
								if (json.IsString)
								{
									cancelMode = Convert.ToInt32(Convert.ToString(json));
								}
								else
								{
									cancelMode = (int)json;
								}
								// updateFlag accepts "true"/"false" strings, a nonzero integer, or
								// a boolean; any other JSON type leaves needUpdate false.
								json = remoteVersionJson["updateFlag"];
								if (json.IsString)
								{
									needUpdate = Convert.ToBoolean(Convert.ToString(json));
								}
								else if (json.IsInt)
								{
									needUpdate = (int)json != 0;
								}
								else if (json.IsBoolean)
								{
									needUpdate = (bool)json;
								}

								SetRemoteVersion(remoteVersion);

								if(keys.Contains("message")){
									// The cast throws if "message" is not a string, which turns
									// the whole reply into the malformed case.
									Message = (string)remoteVersionJson["message"];
								}

								if(!needUpdate) {
									if(mOnUpdaterListener != null) {
										mOnUpdaterListener.OnCheckUpdated(UpdateCode.SUCCESS, UpdateMode.NONE, CancelModel.NONE);
									}
								} else{
									// With the update flag set, -1 reports a version format error
									// and 2 reports an update; any other result reports
									// UpdateMode.LATEST.
									int compareRet = Utils.CompareVersion(GetLocalVersion(), GetRemoteVersion());
									if(compareRet == -1) {
										if(mOnUpdaterListener != null) {
											mOnUpdaterListener.OnCheckUpdated(UpdateCode.VERSION_FORMAT_ERROR, UpdateMode.NONE, CancelModel.NONE);
										}
									} else if(compareRet == 2) {
										if(mOnUpdaterListener != null) {
											bool valid = true;
											mUpdateMode = UpdateMode.NONE;
											// Server codes 3, 4 and 5 map to FORCE, DIALOG and
											// BACKGROUND, and cancel codes 1 and 2 to DISABLE_GAME
											// and ENABLE_GAME; any other code reports OTHER_ERROR
											// while still passing the fields along.
											switch(updateMode) {
											case 3:
												mUpdateMode = UpdateMode.FORCE;
												break;
											case 4:
												mUpdateMode = UpdateMode.DIALOG;
												break;
											case 5:
												mUpdateMode = UpdateMode.BACKGROUND;
												break;
											default:
												valid = false;
												break;
											}
											switch(cancelMode) {
											case 1:
												mCancelModel = CancelModel.DISABLE_GAME;
												break;
											case 2:
												mCancelModel = CancelModel.ENABLE_GAME;
												break;
											default:
												valid = false;
												break;
											}

											mOnUpdaterListener.OnCheckUpdated(valid ? UpdateCode.SUCCESS : UpdateCode.OTHER_ERROR, mUpdateMode, mCancelModel);
										}
									} else {
										//GetLocalVersion() >= remoteversion
										if(mOnUpdaterListener != null) {
											mOnUpdaterListener.OnCheckUpdated(UpdateCode.SUCCESS, UpdateMode.LATEST, CancelModel.NONE);
										}
									}

								}
								// Leaves the callback so that a handled reply never reaches the
								// retry or final-error path below.
								return;
							} catch (Exception e){
								LogcatError("CheckUpate json error e:" + e.Message);	
							}
						}
					}
				
					// A successful request with unusable content ends retries at once, unlike a
					// failed request, which keeps the remaining budget.
					mCheckCount = 0;								// json error
				} 
				if(mCheckCount <= 0) {
					if(mOnUpdaterListener != null) {
						mOnUpdaterListener.OnCheckUpdated(UpdateCode.CHECK_UPDATE_ERROR, UpdateMode.NONE, CancelModel.NONE);
					}
						
				} else {
					//重试check
					CheckUpate();
				}
					
			});
		}

		public UpdateMode GetUpdateMode() {
			return mUpdateMode;
		}

		public CancelModel GetCancelModel() {
			return mCancelModel;
		}

		/// <summary>
		/// Resets the per-run counters, but keeps the cached local and remote manifests, so a
		/// second StartUpdate on the same instance reuses them without fetching again.
		/// </summary>
		public void StartUpdate() {
			Logcat("StartUpdate ...");

			if(mOnUpdaterListener != null) {
				mOnUpdaterListener.OnUpdateStart();
			}
			bGetFilesSizeStart = false;
			mFilesTotalSize = 0;
			mFilesDownSize = 0;
			curCheckIndex = 0;
			stopDownload = false;
			Updating_1_CheckLocalProjectManifest();

		}

		public void SetUpdateListener(OnUpdaterListener listener) {
			mOnUpdaterListener = listener;
		}

		/// <summary>
		/// Prefers the external (previously updated) manifest over the internal one; an empty file
		/// or unparsable JSON gives null.
		/// </summary>
		private JsonData GetLocalProjectJsonData() {
			JsonData retData = null;
			string dataStr = null;
			if(FileUtil.ExistsExternal(AppConfig.LocalManifestFile)) {
				dataStr = FileUtil.ReadExternal(AppConfig.LocalManifestFile);
			}else if(FileUtil.ExistsInternal(AppConfig.LocalManifestFile)){
				dataStr = FileUtil.ReadInternal(AppConfig.LocalManifestFile);
			}
			if(string.IsNullOrEmpty(dataStr)) {
				return null;
			}
			try {
				retData = JsonMapper.ToObject(dataStr);
			} catch (Exception e) {
				Logcat("Updater error : " + e.Message);
			}

			return retData;
		}


		//return manifest.temp first
		private void GetRemoteProjectJsonData(Action<int, JsonData, string> callback) {
			// Reports through callback(status, data, message): 0 means success, -1 a failed
			// request, -2 an invalid manifest shape, and -4 a JSON exception. A saved temp
			// manifest is reused only if it validates and its version equals GetRemoteVersion();
			// if no check has run, the remote version is null and the temp copy is always
			// discarded.
			JsonData data = null;


			if(FileUtil.ExistsExternal(AppConfig.LocalManifestFile + TEMPSUFFIX)) {
				string dataStr = FileUtil.ReadExternal(AppConfig.LocalManifestFile + TEMPSUFFIX);
				try {
					data = JsonMapper.ToObject(dataStr);
					if(!CheckProjectJsonData(data)) {
						data = null;
					} else {
						string version = Convert.ToString(data["version"]);
						if(!version.Equals(GetRemoteVersion())) {
							data = null;
						}
					}
				} catch(Exception e) {
					data = null;
					Logcat("GetRemoteProjectJsonData error : project.manifest.tmp not a json data! ==> " + e.Message);
				}
				if(data == null) {
					// A rejected temp manifest means the leftover temp files belong to some other
					// update, so all of them are removed before downloading again.
					ClearAllTempFile();
				}

			}
			if(data == null) {
				HttpUtil.Get(RemoteManifestUrl + "?ts=" + Utils.GetTimestamp(), delegate(bool ok, string info) {
					if(ok) {
						try {
							data = JsonMapper.ToObject(info);
							if(!CheckProjectJsonData(data)) {
								callback(-2, null, "无效的远程project.manifest文件格式");
							} else {
								string version = Convert.ToString(data["version"]);
								version.Equals(GetRemoteVersion());
								// Saves the fresh manifest under the temp suffix so an interrupted
								// run can resume with it; it only replaces the real manifest in
								// Updated_9_3_MoveTempFile.
								FileUtil.WriteExternal(AppConfig.LocalManifestFile + TEMPSUFFIX, info);
								callback(0, data, null);
							}
						} catch(Exception e) {
							data = null;
							callback(-4, null, "无效的远程project.manifest文件 json异常:" + e.Message);
						}
					} else {
						callback(-1, null, "Get RemoteManifestUrl error! => " + info);
					}
				});
			} else {
				callback(0, data, null);
			}
		}

		/// <summary>
		/// Requires string fields version, packageUrl, remoteVersionUrl and remoteManifestUrl, plus
		/// an object named assets; any lookup exception yields false.
		/// </summary>
		private bool CheckProjectJsonData(JsonData data) {
			if(data == null) {
				return false;
			}

			bool valid = false;
			try {
				valid = data["version"].IsString
				        && data["packageUrl"].IsString
				        && data["remoteVersionUrl"].IsString
				        && data["remoteManifestUrl"].IsString
				        && data["assets"].IsObject;
			} catch(Exception e) {
				LogcatError("CheckProjectJsonData error:" + e.Message);
			}
			return valid;
		}

		private void Updating_1_CheckLocalProjectManifest() {
			Logcat("Updating 1 ... ...");
			NotifyUpdateProgress(0f);
			if(localProjectJsonData == null) {
				localProjectJsonData = GetLocalProjectJsonData();
			}

			if(!CheckProjectJsonData(localProjectJsonData)) {
				if(mOnUpdaterListener != null) {
					mOnUpdaterListener.OnUpdateFailture(UpdateCode.LOCAL_MANIFEST_INVALID, "本地project.manifest异常，请检测json数据格式");
					mOnUpdaterListener.OnUpdateEnd(false);
				}
				return;
			}

			// The URLs come from the local manifest first because the remote manifest's address is
			// needed to fetch it.
			PackageUrl = Convert.ToString(localProjectJsonData["packageUrl"]);
			RemoteVersionUrl = Convert.ToString(localProjectJsonData["remoteVersionUrl"]);
			RemoteManifestUrl = Convert.ToString(localProjectJsonData["remoteManifestUrl"]);
			if(remoteProjectJsonData == null) {
				GetRemoteProjectJsonData(Updating_2_CheckRemoteProjectManifest);
			} else {
				Updating_2_CheckRemoteProjectManifest(0, remoteProjectJsonData, null);
			}
		}

		private void Updating_2_CheckRemoteProjectManifest(int status, JsonData data, string msg) {
			Logcat("Updating 2 ... ... :" + msg);
			if(status == 0) {
				Updating_3_Prepare_download(data);
			} else {
				if(mOnUpdaterListener != null) {
					mOnUpdaterListener.OnUpdateFailture(UpdateCode.DOWN_MANIFEST_ERROR, msg);
					mOnUpdaterListener.OnUpdateEnd(false);
				}
			}
		}



		/// <summary>
		/// Replaces the URLs with those of the remote manifest, so files are downloaded from the
		/// new package location.
		/// </summary>
		private void Updating_3_Prepare_download(JsonData data) {
			Logcat("Updating 3 ... ...");

			remoteProjectJsonData = data;
			PackageUrl = Convert.ToString(data["packageUrl"]);
			RemoteVersionUrl = Convert.ToString(data["remoteVersionUrl"]);
			RemoteManifestUrl = Convert.ToString(data["remoteManifestUrl"]);

			JsonData localAssets = localProjectJsonData["assets"];
			JsonData remoteAssets = remoteProjectJsonData["assets"];

			Updating_4_5_CompareAssets(localAssets, remoteAssets);
		}



		/// <summary>
		/// assets maps a relative path to its MD5. A remote entry is queued when it is missing
		/// locally, empty locally, or has a different hash, so local {"a":"x"} against remote
		/// {"a":"y","b":"z"} queues both. Entries found only locally are ignored. Exceptions thrown
		/// synchronously by later steps are also caught here and reported as ASSETS_FIELD_INVALID.
		/// </summary>
		private void Updating_4_5_CompareAssets(JsonData localAssetsData, JsonData remoteAssetsData) {
			Logcat("Updating 4 5 ... ...");
			if(localAssetsData == null) {
				localAssetsData = new JsonData();
			}

			ICollection<string> localKeys = localAssetsData.Keys;
			ICollection<string> remoteKeys = remoteAssetsData.Keys;

			mDiffMD5Files = new Dictionary<string, string>();

			string assetVersion = null;
			string keyVersion = null;
			try{
				foreach(string key in remoteKeys) {
					keyVersion = Convert.ToString(remoteAssetsData[key]);
					if(localKeys.Contains(key)) {
						assetVersion = Convert.ToString(localAssetsData[key]);
					} else {
						assetVersion = null;
					}

					if(string.IsNullOrEmpty(assetVersion) || !keyVersion.Equals(assetVersion)) {
						// A key that resolves outside the external folder aborts the whole
						// comparison rather than being skipped.
						if(!IsInsideExternalPath(key)) {
							throw new Exception("invalid asset path: " + key);
						}
						mDiffMD5Files.Add(key, keyVersion);
						Logcat("CompareAsset get diff : " + key);
					}
				}
				Updating_6_Filter_Exists();
			}catch (Exception e) {
				LogcatError("compareAssets Json Error: " + e.Message);
				if(mOnUpdaterListener != null) {
					mOnUpdaterListener.OnUpdateFailture(UpdateCode.ASSETS_FIELD_INVALID, "比较json里的assets字段异常");
					mOnUpdaterListener.OnUpdateEnd(false);
				}
			}
		}



		/// <summary>
		/// Resolves the key against the external root and checks the prefix. The separator is
		/// appended first so that a root "/data/game" does not accept "/data/game2/x". A key such
		/// as "../x", or a rooted path (which Path.Combine returns unchanged), fails the check.
		/// </summary>
		private static bool IsInsideExternalPath(string key) {
			string root = FileUtil.GetExternalPath();
			root = Path.GetFullPath(string.IsNullOrEmpty(root) ? "." : root);
			string full = Path.GetFullPath(Path.Combine(root, key));
			if(!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
				root += Path.DirectorySeparatorChar;
			}
			return full.StartsWith(root, StringComparison.Ordinal);
		}

		/// <summary>
		/// Resumes an interrupted run: a temp file whose MD5 already matches is dropped from the
		/// download list, a mismatching one is deleted and queued again, and files with no temp
		/// copy stay queued.
		/// </summary>
		private void Updating_6_Filter_Exists() {
			string file = null;
			string keyMD5 = null;

			Dictionary<string, string> newDiffFiles = new Dictionary<string, string>();

			foreach(var kv in mDiffMD5Files) {
				file = Path.Combine(FileUtil.GetExternalPath(),kv.Key);
				file += TEMPSUFFIX;
				if(File.Exists(file)) {
					keyMD5 = Utils.Md5file(file);
					if(!keyMD5.Equals(kv.Value)) {
						newDiffFiles.Add(kv.Key, kv.Value);
						File.Delete(file);
					} else {
						Logcat("Fitler file:" + file);
					}
				} else {
					newDiffFiles.Add(kv.Key, kv.Value);
				}
			}

			mDiffMD5Files = newDiffFiles;

			Updating_7_Get_Files_Size();
		}

		/// <summary>
		/// Re-enters itself from each HEAD completion until the enumerator is exhausted, adding
		/// each ContentLength to the total. With 10 files, the third success reports 3/10*0.2 =
		/// 0.06. Any failure ends the update, and an empty list goes straight to 0.2 and
		/// downloading.
		/// </summary>
		private void Updating_7_Get_Files_Size() {
			if(!bGetFilesSizeStart) {
				bGetFilesSizeStart = true;
				mDiffMD5FilesEnumerator = mDiffMD5Files.GetEnumerator();
			}

			if(mDiffMD5FilesEnumerator.MoveNext()) {
				string file = mDiffMD5FilesEnumerator.Current.Key;

				string url = PackageUrl + "/" + file;
				url = url.Trim();
				HttpResponse res = new HttpResponse();
				res.SetUrl(url);
				res.SetMethod(HttpResponse.ResponseMethod.HEAD);
				res.Start();
				Utils.StartAsyncEvent(() => res.MoveNext(), () => {
					bool success = string.IsNullOrEmpty(res.Error) && res.Code == HttpStatusCode.OK;
					if(success) {

						NotifyUpdateProgress((float)(++curCheckIndex) / mDiffMD5Files.Count * 0.2f);
						mFilesTotalSize += res.ContentLength;
						Updating_7_Get_Files_Size();

					} else {
						if(mOnUpdaterListener != null) {
							mOnUpdaterListener.OnUpdateFailture(UpdateCode.DOWN_FILE_ERRO, "下载:" + file + "失败");
							mOnUpdaterListener.OnUpdateEnd(false);
						}
					}
				});

			} else {
				NotifyUpdateProgress(0.2f);
				Updating_7_Download_Files();
			}
		}


		/// <summary>
		/// Rebuilds the enumerator, because size probing consumed it; the chains share it, so each
		/// file is taken by exactly one chain.
		/// </summary>
		private void Updating_7_Download_Files() {
			curDownThreadNum = 0;
			mDiffMD5FilesEnumerator = mDiffMD5Files.GetEnumerator();
			for(int i = 0; i < maxDownThreadNums; i++) {
				BatchDownload();
			}
		}

		//开启的多线程同时通过同一个方式下载
		private void BatchDownload() {
			if(stopDownload) {
				return;
			}
			bool hasNext = mDiffMD5FilesEnumerator.MoveNext();

			// Runs only after the last file has completed; setting stopDownload afterwards makes
			// any further call return at once.
			if(!hasNext && curDownThreadNum == 0) {
				Updating_8_Check_Files_Md5();
				//this finish
				stopDownload = true;
			} else if(hasNext && curDownThreadNum < maxDownThreadNums){
				curDownThreadNum++;
				//有下载
				string file = mDiffMD5FilesEnumerator.Current.Key;
				string md5 = mDiffMD5FilesEnumerator.Current.Value;

				string url = PackageUrl + "/" + file;
				url = url.Trim();

				HttpResponse res = new HttpResponse();
				res.SetUrl(url);
				res.SetMethod(HttpResponse.ResponseMethod.GET);
				res.Start();
				Utils.StartAsyncEvent(() => {
					float progress = res.Progress;
					long curFileSize = (long)(res.ContentLength*progress);
					if(mFilesTotalSize > 0) {
						progress = ((0.75f) * (mFilesDownSize + curFileSize) / mFilesTotalSize);
						NotifyUpdateProgress(progress + 0.2f);
					}
					return res.MoveNext();

				}, () => {
					bool success = string.IsNullOrEmpty(res.Error) && res.Code == HttpStatusCode.OK;
					if(success) {
						mFilesDownSize += res.ContentLength;

						curDownThreadNum--;

						string tempFileName = Path.Combine(FileUtil.GetExternalPath(),file);
						tempFileName += TEMPSUFFIX;

						// The body is written to the temp path, never over the live file, so a
						// failed or mismatched download leaves the current assets untouched.
						FileUtil.Write(tempFileName, (byte[])(res.Current));

						string keyMD5 = null;
						if(CHECK_DOWNLOAD_MD5) {
							keyMD5 = Utils.Md5file(tempFileName);
						}

						// On a hash mismatch the temp file is left in place; the next run's
						// Updating_6_Filter_Exists finds the mismatch and deletes it.
						if((!CHECK_DOWNLOAD_MD5) || keyMD5.Equals(md5)) {
							BatchDownload();
						} else {
							LogcatError("down file md5 unequals : file=>" + file
							                                + " md5" + keyMD5
							                                + " manifest md5=>" + md5);
							success = false;
						}

					} else {
						LogcatError("down file error : file=>" + file);
					}

					if(!success) {
						if(mOnUpdaterListener != null) {
							mOnUpdaterListener.OnUpdateFailture(UpdateCode.DOWN_FILE_ERRO, "下载:" + file + "失败");
							// OnUpdateEnd(false) is sent only while stopDownload is still false,
							// so with several chains only the first failure ends the update, and
							// setting the flag below stops the rest.
							if(!stopDownload) {
								mOnUpdaterListener.OnUpdateEnd(false);
							}
						}
						//this finished
						stopDownload = true;
					}
				});
			}
		}

		/// <summary>
		/// MD5 was already verified for each file as it was downloaded, so this step only moves on
		/// to renaming.
		/// </summary>
		private void Updating_8_Check_Files_Md5() {
			//check in download step
			Updated_9_1_MoveTempFile();
		}

		/// <summary>
		/// The rename runs on a background thread while the main flow waits on bEnded, then moves
		/// to the asset-bundle folder. The thread is started after the wait is registered.
		/// </summary>
		private void Updated_9_1_MoveTempFile() {
			NotifyUpdateProgress(0.96f);
			bool bEnded = false;
			string folder = FileUtil.GetExternalPath();
			Thread thread = new Thread(
					        delegate() {
					MoveDirectoryTempFile(Path.Combine(folder, AppConfig.LuaDir));
					bEnded = true;
				});
			Utils.StartAsyncEvent(() => {
				return !bEnded;
			}, () => {
				Updated_9_2_MoveTempFile();
			});
			thread.IsBackground = true;
			thread.Start();
		}

		private void Updated_9_2_MoveTempFile() {
			NotifyUpdateProgress(0.97f);
			bool bEnded = false;
			string folder = FileUtil.GetExternalPath();
			string dir = AppConfig.AssetBundleDir;
			Thread thread = new Thread(
					        delegate() {
					MoveDirectoryTempFile(Path.Combine(folder, dir));
					bEnded = true;
				});
			Utils.StartAsyncEvent(() => {
				return !bEnded;
			}, () => {
				
				Updated_9_3_MoveTempFile();
			});
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// The manifest is renamed last, so the local manifest lists the new hashes only after the
		/// Lua and asset-bundle files are in place.
		/// </summary>
		private void Updated_9_3_MoveTempFile() {
			NotifyUpdateProgress(0.98f);
			bool bEnded = false;
			string manifest = FileUtil.ToExternalAbsolutePath(AppConfig.LocalManifestFile + TEMPSUFFIX);
			Thread thread = new Thread(
					        delegate() {
					// Strips the suffix to get the live path; the existing file is deleted first
					// because File.Move fails when the destination already exists.
					string newFile = manifest.Substring(0, manifest.Length - TEMPSUFFIX.Length);
					
					if(File.Exists(manifest)) {
						if(File.Exists(newFile)) {
							File.Delete(newFile);
						}

						File.Move(manifest, newFile);
					}
					bEnded = true;
				});
			Utils.StartAsyncEvent(() => {
				return !bEnded;
			}, () => {
				Updated_9_End();
			});
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Persists the chosen version to the version file, which GetLocalVersion reads on a later
		/// run; this instance's cached _LocalVersion is not changed.
		/// </summary>
		private void Updated_9_End() {
			FileUtil.WriteExternal(AppConfig.LocalVersionFile, GetFinalVersion());
			NotifyUpdateProgress(1f);

			if(mOnUpdaterListener != null) {
				mOnUpdaterListener.OnUpdateEnd(true);
			}
		}

		/// <summary>
		/// Removes temp-suffixed files from the Lua and asset-bundle trees and the temp manifest,
		/// the same locations the rename steps cover.
		/// </summary>
		private void ClearAllTempFile() {
			string folder = FileUtil.GetExternalPath();
			ClearDirectoryTempFile(Path.Combine(folder, AppConfig.LuaDir));
			ClearDirectoryTempFile(Path.Combine(folder, AppConfig.AssetBundleDir));
			FileUtil.DeleteExternalFile(AppConfig.LocalManifestFile + TEMPSUFFIX);
		}

		/// <summary>
		/// Walks the tree depth-first and deletes only names ending with the temp suffix; a missing
		/// directory is a no-op.
		/// </summary>
		private void ClearDirectoryTempFile(string path) {
			if(!Directory.Exists(path)) {
				return;
			} else {
				string[] files = Directory.GetFiles(path);
				foreach(string file in files) {
					if(file.EndsWith(TEMPSUFFIX)) {
						File.Delete(file);
					}
				}
				string[] dirs = Directory.GetDirectories(path);
				foreach(string bundle in dirs) {
					ClearDirectoryTempFile(bundle);
				}
			}
		}

		/// <summary>
		/// Renames each "x" + TEMPSUFFIX to "x", replacing any existing file, then recurses into
		/// subfolders; a missing directory is a no-op.
		/// </summary>
		private void MoveDirectoryTempFile(string path) {
			if(!Directory.Exists(path)) {
				return;
			} else {
				string[] files = Directory.GetFiles(path);
				string newFile = null;
				foreach(string file in files) {
					//realpath => file.NoSuffix() = file excluding last suffix where tempsuffix
					if(file.EndsWith(TEMPSUFFIX)) {
						newFile = file.Substring(0, file.Length - TEMPSUFFIX.Length);

						if(File.Exists(newFile)) {
							File.Delete(newFile);
						}
						File.Move(file, newFile);
					}
				}
				string[] dirs = Directory.GetDirectories(path);
				foreach(string bundle in dirs) {
					MoveDirectoryTempFile(bundle);
				}
			}
		}

		/// <summary>
		/// Progress is only delivered when a listener is set; without one, values are dropped.
		/// </summary>
		private void NotifyUpdateProgress(float v) {
			if(mOnUpdaterListener != null) {
				mOnUpdaterListener.OnUpdateProgress(v);
			}
		}

	}
}
