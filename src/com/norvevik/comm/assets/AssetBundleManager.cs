/*
 * Indexes asset bundles from a build manifest and loads them with per-bundle reference counts.
 * InitAssetManifest reads the main manifest bundle once. It creates a Bundler per bundle with its
 * dependencies and file size, and files each listed asset into a per-type dictionary keyed by its
 * path. Bundles are loaded through LoadOneBundle synchronously or through the nested enumerator
 * operations, which read bundle bytes and count users. ReleaseBundle lowers the counts, and
 * AutoUnloadBundler unloads loaded bundles whose count is at or below zero. Every file lookup
 * tries the external location first and the internal one second.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using com.norvevik.comm.assets;

namespace com.norvevik.comm.assets {
	public class AssetBundleManager {
		public string DirPath {
			get{
				return dirPath;
			}
			private set{
				dirPath = value;
			}
		}
		
		private string dirPath;
		private string manifestPath;
		/// <summary>
		/// Shared with the nested operations, which read files through it; only the constructor
		/// sets it, so Instance must exist before any read.
		/// </summary>
		private static com.norvevik.comm.io.iIO IOImp = null;
		private static AssetBundleManager _instance;
		public static AssetBundleManager Instance{
			get{
				if (_instance == null) {
					_instance = new AssetBundleManager();
				}
				return _instance;
			}
		}
		
		public bool Available{
			get; private set;
		}
		
		public bool Ready = false;
		
		
		private AssetBundleManager () {
			IOImp = new com.norvevik.comm.io.IOAndroid();
			dirPath = AppConfig.AssetBundleDir;
			// The main manifest bundle sits in the bundle folder under the folder's own name, e.g.
			// dir "AB" gives "AB/AB" where the separator is '/'.
			manifestPath = dirPath + Path.DirectorySeparatorChar + dirPath;
			
			Available = false;
			
			Debug.Log("AssetBundleManager dir path = " + dirPath);
			Debug.Log("AssetBundleManager mainfestPath path = " + manifestPath);
		}
		
		private bool bInited = false;
		public void InitAssetManifest(){
			Debug.Log ("bInited====>  " + bInited);
			// bInited is set before the read, so a missing manifest is not retried on later calls
			// and Available stays false.
			if (bInited) {
				return;
			}
			bInited = true;
			
			byte[] manifestBytes = null;
			if(IOImp.ExistsExternal(manifestPath)){
				manifestBytes = IOImp.ReadExternalBytes(manifestPath);
			}else if(IOImp.ExistsInternal(manifestPath)){
				manifestBytes = IOImp.ReadInternalBytes(manifestPath);
			}else {
				Debug.LogError("Init Asset Manifest file Error!!! -> " + manifestPath);
				Available = false;
				return;
			}
			// Available means the manifest file was found, even when its bytes then come back
			// null.
			Available = true;
			if (manifestBytes == null) {
				Debug.Log ("InitAssetManifest error! con not read manifest file->" + manifestPath);
				return;
			}
			
			var manifestBundle = AssetBundle.CreateFromMemoryImmediate(manifestBytes);
			var assetNames = manifestBundle.GetAllAssetNames();
			// The first asset in the manifest bundle is taken as the AssetBundleManifest.
			var manifest = manifestBundle.LoadAsset(assetNames[0]) as AssetBundleManifest;
			foreach(var bundle in manifest.GetAllAssetBundles()){
				Debug.Log("Find AssetBundle:"+bundle);
				var depends = manifest.GetAllDependencies(bundle);
				Bundler bundler = new Bundler();
				bundler.Name = bundle;
				bundler.Depends = depends;
				bundler.State = AssetsState.UNLOAD;
				
				// FileSize stays -1 when the bundle file exists in neither location; the
				// all-bundles load sums these sizes for its progress.
				string path = dirPath+Path.DirectorySeparatorChar+bundle;
				if(IOImp.ExistsExternal(path)){
					bundler.FileSize = IOImp.GetExternalFileSize(path);
				}else if(IOImp.ExistsInternal(path)){
					bundler.FileSize = IOImp.GetInternalFileSize(path);
				}
				
				// Dictionary.Add throws on a repeated key, here and in the per-type dictionaries
				// below, so an asset path listed under two bundles would throw.
				bundleInfo.Add(bundle, bundler);
				
				var assetFiles = GetAssetFiles(bundler);
				if(assetFiles!=null && assetFiles.Length > 0){
					bundler.AssetFiles = new Assets[assetFiles.Length];
					for(var i=0; i<assetFiles.Length; i++){
						var name = assetFiles[i];
						var assets = new Assets();
						assets.Path = name;
						assets.Bundler = bundler;
						assets.State = AssetsState.UNLOAD;
						
						bundler.AssetFiles[i] = assets;
						// Type is chosen by suffix, case-sensitive except for the image suffixes;
						// e.g. "Assets/ui/Icon.PNG" is a Sprite but "hero.Prefab" falls through to
						// Bytes.
						if(name.EndsWith(".unity")){
							assets.Type = AssetsType.Scene;
							sceneInfo.Add(name, assets);
						}else if(name.EndsWith(".prefab")){
							assets.Type = AssetsType.Prefab;
							prefabInfo.Add(name, assets);
						}else if(name.EndsWith(".jpg")||name.EndsWith(".JPG")
						         || name.EndsWith(".jpeg")|| name.EndsWith(".JPEG")
						         || name.EndsWith(".png")|| name.EndsWith(".PNG")){
							assets.Type = AssetsType.Sprite;
							spriteInfo.Add(name, assets);
						}else if(name.EndsWith(".anim")){
							assets.Type = AssetsType.Animation;
							animationInfo.Add(name, assets);
						}else if(name.EndsWith(".controller")){
							assets.Type = AssetsType.Animator;
							animatorInfo.Add(name, assets);
						}else{
							assets.Type = AssetsType.Bytes;
							bytesInfo.Add(name, assets);
						}
					}
				}
			}
			
			// Unload(true) also drops the manifest object; the Bundler records built above keep
			// only strings and sizes, so they outlive it.
			manifestBundle.Unload(true);
			Object.Destroy(manifestBundle);
		}
		
		/// <summary>
		/// Reads the bundle's text .manifest and returns the paths listed under its Assets:
		/// section, e.g. lines "Assets:", "- Assets/scenes/a.unity", "Dependencies:", "-
		/// Assets/x.mat" give only "Assets/scenes/a.unity". When the file is in neither location it
		/// returns null and marks the bundle UNEXISTS, so LoadOneBundle later refuses it.
		/// </summary>
		private string[] GetAssetFiles(Bundler bundle){
			string path = dirPath+Path.DirectorySeparatorChar+bundle.Name;
			path += ".manifest";
			byte[] manifestBytes = null;
			if(IOImp.ExistsExternal(path)){
				manifestBytes = IOImp.ReadExternalBytes(path);
			}else if(IOImp.ExistsInternal(path)){
				manifestBytes = IOImp.ReadInternalBytes(path);
			}else{
				Debug.LogError("Init Asset file Error!!! -> "+path);
				bundle.State = AssetsState.UNEXISTS;
				return null;
			}
			if(manifestBytes != null){
				var fileNames = new List<string>();
				using(var stream = new MemoryStream(manifestBytes)){
					var reader = new StreamReader(stream);
					string line = null;
					var begin = false;
					do{
						line = reader.ReadLine();
						if(line == null){
							break;
						}
						// Lines before the Assets: header are skipped; the header itself doesn't
						// start with "- ", so collecting begins with the next line.
						if(!begin && !line.StartsWith("Assets:")){
							continue;
						}
						begin = true;
						if(line.StartsWith("Dependencies:")){
							break;
						}
						if(line.StartsWith("- ")){
							fileNames.Add(line.Substring(2));
						}
						
					}while(line != null);
				}
				return fileNames.ToArray();
			}
			return null;
		}
		
		/// <summary>
		/// Returns null for a name the manifest did not list.
		/// </summary>
		public Bundler GetBundler(string name){
			if(bundleInfo.ContainsKey(name)){
				return bundleInfo[name];
			}
			return null;
		}
		
		private Dictionary<string, Bundler> bundleInfo = new Dictionary<string, Bundler>();
		private Dictionary<string, Assets> sceneInfo = new Dictionary<string, Assets>();
		private Dictionary<string, Assets> prefabInfo = new Dictionary<string, Assets>();
		private Dictionary<string, Assets> spriteInfo = new Dictionary<string, Assets>();
		private Dictionary<string, Assets> animationInfo = new Dictionary<string, Assets>();
		private Dictionary<string, Assets> animatorInfo = new Dictionary<string, Assets>();
		private Dictionary<string, Assets> bytesInfo = new Dictionary<string, Assets>();
		
		
		//加载场景
		public bool LoadScene(string name){
			// Normalizes a short name, e.g. "town" becomes "Assets/scenes/town.unity", to match
			// the asset paths keyed in sceneInfo.
			string path = name;
			if(!path.StartsWith("Assets/scenes/")){
				path = "Assets/scenes/"+path;
			}
			if(!path.EndsWith(".unity")){
				path += ".unity";
			}
			
			Bundler bundle = null;
			if(sceneInfo.ContainsKey(path)){
				bundle = sceneInfo[path].Bundler;
			}else{
				// Fallback: the first key, in dictionary enumeration order, that contains the name
				// as given.
				foreach(var item in sceneInfo){
					if(item.Key.IndexOf(name)>-1){
						bundle = item.Value.Bundler;
						break;
					}
				}
			}
			
			if(bundle != null){
				bool loaded = LoadOneBundle(bundle);
				if(loaded){
					var depends = bundle.Depends;
					// Each dependency gains a reference too; at the first missing one the loop
					// stops and false is returned, while bundles loaded so far keep their counts.
					foreach(var depend in depends){
						loaded = bundleInfo.ContainsKey(depend);	
						if(loaded){
							loaded = LoadOneBundle(bundleInfo[depend]);	
						}
						if(!loaded){//有一个ab包不存在，则判定场景非正常，停止加载
							break;
						}
					}
				}
				return loaded;
			}
			
			Debug.LogError("not find scene of:"+name);
			return false;
		}
		
		
		/// <summary>
		/// 加载AssetBundle（可以加载的有Scene、Prefab、Native、Image文件）
		/// </summary>
		/// <returns><c>true</c>, if one bundle was loaded <c>false</c> otherwise.</returns>
		/// <param name="bundler">Bundler.</param>
		public bool LoadOneBundle(Bundler bundler){
			// UNEXISTS is sticky: once a read or creation fails, the bundle is not read again.
			if(bundler.State == AssetsState.UNEXISTS){
				return false;
			}
			if(bundler.Bundle == null){
				string path = dirPath+Path.DirectorySeparatorChar+bundler.Name;
				byte[] bundlerBytes = null;
				if(IOImp.ExistsExternal(path)){
					bundlerBytes = IOImp.ReadExternalBytes(path);
				}else if(IOImp.ExistsInternal(path)){
					bundlerBytes = IOImp.ReadInternalBytes(path);
				}
				if(bundlerBytes != null){
					bundler.Bundle = AssetBundle.CreateFromMemoryImmediate(bundlerBytes);
				}
				bundlerBytes = null;
				// The byte array is dropped and a full collection forced right after the bundle is
				// created.
				System.GC.Collect();
				if(bundler.Bundle!=null){
					bundler.State = AssetsState.LOADED;
					// The first successful load counts as one user; an already loaded bundle only
					// gains a user below.
					bundler.reference++;
				}else{
					bundler.State = AssetsState.UNEXISTS;
					Debug.LogError("Load bundler error -> "+path);
				}
				
				return bundler.Bundle != null;
			}
			bundler.reference++;
			return true;
		}
		
		/// <summary>
		/// The read starts in the constructor; the operation must then be stepped with MoveNext
		/// until IsDown.
		/// </summary>
		public LoadAnsyOperation LoadOneBundleAnsy(Bundler bundler){
			return new BundlerLoadOnceAnsyOperation(dirPath, bundler);
		}
		
		/// <summary>
		/// Loads the bundle first, then its dependencies one after another in manifest order, each
		/// through its own single-bundle operation.
		/// </summary>
		public LoadAnsyOperation LoadAllBundleAnsy(Bundler bundler){
			return new BundlerLoadAllAnsyOperation (this, bundler);
		}
		
		/// <summary>
		/// Reads one bundle's bytes asynchronously and creates the AssetBundle once the read
		/// finishes. While the read exists, Progress, IsDown and Error come from it; on failure _op
		/// is cleared so the local _Error and _IsDown are reported instead.
		/// </summary>
		private class BundlerLoadOnceAnsyOperation : IEnumerator, LoadAnsyOperation {
			protected bool _IsDown;
			protected string _Error;
			private com.norvevik.comm.io.IIoAsyncOperation _op;
			private Bundler bundler;
			private string dirPath;
			
			public BundlerLoadOnceAnsyOperation(string dir, Bundler bundler){
				this.dirPath = dir;
				this.bundler = bundler;
				Start ();
			}
			
			public float Progress{
				get{
					return _op == null?1f: _op.Progress;
				}
			}
			
			public bool IsDown
			{
				get{
					return _op == null?_IsDown: _op.IsDown;
				}
			}
			
			public string Error
			{
				get{
					return _op == null?_Error: _op.Error;
				}
			}

			public object Current {
				get {
					return bundler;
				}
			}
			
			public bool MoveNext() {
				if(_op!=null){
					_op.MoveNext();
				}
				// _IsDown makes sure the finished read is handled once, since MoveNext keeps being
				// called until IsDown.
				if(_op!=null && _op.IsDown && !_IsDown){
					_IsDown = true;
					if(_op.Error==null){
						if(bundler.Bundle==null && bundler.State!=AssetsState.UNEXISTS){
							byte[] dataBytes = _op.Data;
							if(dataBytes!=null){
								bundler.Bundle = AssetBundle.CreateFromMemoryImmediate(dataBytes);
								if(bundler.Bundle == null){
									_Error = "create AssetBundle error! -> " + bundler.Name;
									_op = null;
									bundler.State = AssetsState.UNEXISTS;
								}else{
									bundler.reference++;
									bundler.State = AssetsState.LOADED;
								}
							}else{
								_Error = "Read file byte[] error! -> " + bundler.Name;
								_op = null;
								bundler.State = AssetsState.UNEXISTS;
							}
							dataBytes = null;
							System.GC.Collect();
						}else if(bundler.Bundle!=null){
							// Another load created the bundle while this one was reading it, so this
							// load is one more user.
							bundler.reference++;
						}else{
							// Bundle is still null but marked UNEXISTS, so another load failed in
							// the meantime.
							_Error = "bundler unexists:"+bundler.Name;
							_op = null;
						}
					}
				}
				return !IsDown;
			}

			public void Reset() {
			}
			
			/// <summary>
			/// Three cases: a bundle known missing fails at once; an unloaded one starts a read, or
			/// is marked UNEXISTS if no file exists; an already loaded one just gains a user and
			/// finishes without a read.
			/// </summary>
			private void Start(){
				if(bundler.State == AssetsState.UNEXISTS){
					_IsDown = true;
					_Error = "bundler unexists:"+bundler.Name;
				}
				else if(bundler.Bundle==null){
					string path = dirPath+Path.DirectorySeparatorChar+bundler.Name;
					if(IOImp.ExistsExternal(path)){
						_op = IOImp.ReadExternalAsync(path);
					}else if(IOImp.ExistsInternal(path)){
						_op = IOImp.ReadInternalAsync(path);
					}else{
						bundler.State = AssetsState.UNEXISTS;
						_IsDown = true;
						_Error = "bundler unexists:"+path;
					}
				}else{
					bundler.State = AssetsState.LOADED;
					bundler.reference++;
					_IsDown = true;
				}
			}
		}
	
		/// <summary>
		/// Runs one single-bundle operation at a time, starting with the requested bundle and then
		/// taking dependencies from the front of mDepends.
		/// </summary>
		private class BundlerLoadAllAnsyOperation : IEnumerator, LoadAnsyOperation {
			protected float _Progress;
			protected bool _IsDown;
			protected string _Error;
			private AssetBundle mAssetBundle;
			private long _TotalFileSize;
			private Bundler bundler;
			private string dirPath;
			private string bundlerName;
			private float mLastProgress = 0f;
			private List<string> mDepends = new List<string>();
			private BundlerLoadOnceAnsyOperation _op;
			private AssetBundleManager mAssetBundleManager;
			public BundlerLoadAllAnsyOperation(AssetBundleManager abm, Bundler bundler){
				dirPath = abm.dirPath;
				mAssetBundleManager = abm;
				bundlerName = bundler.Name;
				
				// Progress weights each bundle by file size; dependencies unknown to the manager
				// add nothing to the total.
				_TotalFileSize = bundler.FileSize;
				if(bundler.Depends!=null && bundler.Depends.Length>0){
					for(int i=0, j=bundler.Depends.Length; i<j; i++){
						Bundler bundle = abm.GetBundler(bundler.Depends[i]);
						if(bundle!=null){
							_TotalFileSize += bundle.FileSize;
						}
					}
					mDepends.AddRange(bundler.Depends);
				}
				
				Start (bundler);
			}
			
			public float Progress{
				get{
					return _Progress;
				}
			}
			
			public bool IsDown
			{
				get{
					return _IsDown;
				}
			}
			
			public string Error
			{
				get{
					return _Error;
				}
			}
			
			public object Current {
				get {
					return bundler;
				}
			}
			
			public bool MoveNext() {
				if(_op!=null){
					// E.g. a main bundle of 300 and one dependency of 100 give a total of 400, so
					// the main read moves progress up to 0.75 and the dependency's share is added
					// on top. The value is computed before stepping, so it trails the read by one
					// step.
					_Progress = mLastProgress + _op.Progress * bundler.FileSize / _TotalFileSize;
					if(!_op.MoveNext()){
						if(_op.Error==null){
							if(mDepends.Count==0){
								_IsDown = true;
							}else{
								// A dependency name the manager doesn't know ends the whole
								// operation with an error; bundles loaded so far keep their
								// references.
								string depend = mDepends[0];
								mDepends.RemoveAt(0);
								Bundler b = mAssetBundleManager.GetBundler(depend);
								if(b!=null){
									Start(b);
								}else{
									_IsDown = true;
									_Error = bundler.Name +" not fond depends : "+depend;
								}
							}
						}else{
							_IsDown = true;
							_Error = _op.Error;
						}
					}
				}
				return !IsDown;
			}

			public void Reset() {
			}
			
			private void Start(Bundler bundle)
			{
				// The progress reached so far becomes the base for the next bundle's share.
				mLastProgress = _Progress;
				bundler = bundle;
				_op = new BundlerLoadOnceAnsyOperation (dirPath, bundle);
			}
		}
		
		/// <summary>
		/// Removes one user from the bundle and one from each known loaded dependency, matching what
		/// LoadScene adds. Nothing is unloaded here.
		/// </summary>
		public void ReleaseBundle(Bundler bundler, bool all=true){
			// A bundle that failed or is not loaded is left unchanged, and so are its
			// dependencies.
			if(bundler.State == AssetsState.UNEXISTS || bundler.Bundle == null){
				return;
			}
			bundler.reference--;
			var depends = bundler.Depends;
			foreach(var depend in depends){
				if(bundleInfo.ContainsKey(depend)){
					var bundle = bundleInfo[depend];
					if(bundle.State != AssetsState.UNEXISTS && bundle.Bundle != null){
						bundle.reference--;
					}
				}
			}
			
		}

		/// <summary>
		/// 自动回收
		/// </summary>
		public void AutoUnloadBundler(){
			// Nothing here calls this, so the caller decides when to run it. Unload(true) also
			// destroys objects already loaded from the bundle, and resetting reference to 0 clears
			// any negative count left by extra releases.
			foreach(var pair in bundleInfo){
				var bundler = pair.Value;
				if(bundler.reference <= 0){
					if(bundler.State==AssetsState.LOADED ||
						bundler.State==AssetsState.USED){
						bundler.reference = 0;
						bundler.State = AssetsState.UNLOAD;
						bundler.Bundle.Unload(true);
						GameObject.Destroy(bundler.Bundle);
						bundler.Bundle = null;
						Debug.LogError("AutoUnloadBundler ===>" + bundler.Name);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Per-bundle record built by InitAssetManifest: reference counts users, FileSize is -1 until a
	/// file is found, and Bundle holds the loaded AssetBundle or null.
	/// </summary>
	public class Bundler{
		public int reference;
		public string Name;
		public long FileSize = -1;
		public AssetBundle Bundle;
		public AssetsState State;
		public string[] Depends;
		public Assets[] AssetFiles;
	}
}
