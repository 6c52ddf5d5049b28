/*
 * Plain holder for one asset's type, path, bundler, state and reference count.
 */
using UnityEngine;
namespace com.norvevik.comm.assets
{

    public class Assets 
    {
        public AssetsType Type;
        public int reference =0;
        public string Path;
        public Bundler Bundler;
        public AssetsState State;
      

    }

}
