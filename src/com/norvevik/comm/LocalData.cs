/*
 * Keeps typed key/value settings in an encrypted local file and reads them back on construction.
 * The constructor reads the file and checks the header, the stored key and the decrypted content
 * in that order; any failed check deletes the file and starts over with a new random key and empty
 * data. The Set overloads change only the in-memory Data, so Save must be called to write them
 * out. Get and Set act only while Valid is true; otherwise Get returns the caller's default and
 * Set changes nothing.
 */
using UnityEngine;
using System;
using System.IO;
using com.norvevik.comm.crypto;
using com.norvevik.comm.io;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace com.norvevik.comm {
    /// <summary>
    /// Holds the whole stored state as four string-keyed dictionaries, one per value type; it is
    /// serialized as a unit by BinaryFormatter, and any type added here must also be listed in
    /// DataBinder or reading it back fails.
    /// </summary>
    [Serializable]
    public class Data
    {
		
		public string Version = "0.1";
        /// <summary>
        /// str类型的数据
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> DataStr = new System.Collections.Generic.Dictionary<string, string>();
        /// <summary>
        /// int类型的数据
        /// </summary>
        public System.Collections.Generic.Dictionary<string, int> DataInt = new System.Collections.Generic.Dictionary<string, int>();
        /// <summary>
        /// float类型的数据
        /// </summary>
        public System.Collections.Generic.Dictionary<string, float> DataFloat = new System.Collections.Generic.Dictionary<string, float>();
        /// <summary>
        /// bool类型的数据
        /// </summary>
        public System.Collections.Generic.Dictionary<string, bool> DataBool = new System.Collections.Generic.Dictionary<string, bool>(); 			
		
    }
    /// <summary>
    /// 文件数据格式： 文件头标志 \r\n(文件密钥)\r\n文件加密内容
    /// </summary>
    public class LocalData
    {
        /// <summary>
        /// False until a file is loaded or a fresh one is saved; Get and Set check this first.
        /// </summary>
        public bool Valid {get; private set;}

        /// <summary>
        /// Ten header bytes ending in CR LF; the key search starts right after them, so the
        /// header's own line break is not taken as the key's end.
        /// </summary>
        private static byte[] _FileHead = new byte[] { (byte)'c', (byte)'z' ,(byte)'l' ,(byte)'\t',(byte)'v' , (byte)':',(byte)'0', (byte)'1',(byte)'\r',(byte)'\n'};
        public LocalData (string path)
        {
            // The fields must be assigned before _Init, which uses _IOImp and _Crypto.
            _LocalPath = path;
            _IOImp = new IOAndroid();
            _Crypto = new XXTEACrypto();
            _Init(path);
        }

        private string _LocalPath;
        private iIO _IOImp;
        private iCrypto _Crypto;
        private Data _Data;
        private byte[] _Password;

        private byte[] _ReadFile(string file)
        {
            return _IOImp.ReadExternalBytes(file);
        }

        private bool _WriteFile(string file, byte[] content)
        {
            return _IOImp.WriteExternal(file, content);
        }

        private void _Init(string path)
        {
            // A missing file leaves buf null, which _CheckHead rejects, so a first run goes
            // through _InitFile.
            byte[] buf = null;
            if(_IOImp.ExistsExternal(path))
            {
                buf = _IOImp.ReadExternalBytes(path);
            }
            if(!_CheckHead(buf))
            {
               _InitFile(path);
               return;
            }
            if(!_CheckPassword(buf, out _Password))
            {
               _InitFile(path);
               return;
            }
            if(!_CheckContent(buf, _Password, out _Data))
            {
               _InitFile(path);
               return;
            }
            Valid = true;           
        }

        private void _InitFile(string path)
        {
            // Deletes any bad file, then writes a new one under a new key, so Valid reports
            // whether that write worked.
            _IOImp.DeleteExternalFile(path);
            _Password = _RandomPassword(16);
            UnityEngine.Debug.Log("InitFile :" + path);
            _Data = new Data();
            Valid = Save();
        }
        private bool _CheckHead(byte[] content)
        {
            if(content == null)
            {
                return false;
            }
            if(content.Length < _FileHead.Length)
            {
                return false;
            }
            for(int i = 0; i < _FileHead.Length; i++)
            {
                if(content[i] != _FileHead[i])
                {
                    return false;
                }
            }
            return true;
        }

        private bool _CheckPassword(byte[] content, out byte[] pw)
        {
            pw = null;
            int end = -1;
            // Finds the first CR LF after the header. The key never holds CR or LF, so this is the
            // end of the key even if the ciphertext contains those bytes.
            for(int i = _FileHead.Length ;i < content.Length ; i++)
            {
                if(content[i] == (byte)'\n' && content[i-1] == (byte)'\r')
                {
                    end = i;
                    break;
                }
            }
            // Key length is end - 1 - header length: with a 10-byte header and a 16-byte key, LF
            // sits at index 27 and 27 - 1 - 10 = 16. A missing CR LF (end = -1) or an empty key
            // gives zero or less and fails.
            if(end - 1 - _FileHead.Length <= 0)
            {
                return false;
            }
            byte[] buf = new byte[end - 1 - _FileHead.Length];
            Array.Copy(content, _FileHead.Length, buf, 0 ,buf.Length);
            pw = buf;
            return true;
        }

        private bool _CheckContent(byte[] content, byte[] pw, out Data data)
        {
            data = null;
            int pos = -1;
            for(int i = _FileHead.Length ;i < content.Length ; i++)
            {
                if(content[i] == (byte)'\n' && content[i-1] == (byte)'\r')
                {
                    pos = i;
                    break;
                }
            }
            // Ciphertext starts just after the LF; if nothing follows it there is no content to
            // decrypt.
            int begin = pos + 1;
            if(begin >= content.Length)
            {
                return false;
            }

            byte[] buf = new byte[content.Length-begin];
            Array.Copy(content, begin, buf, 0 ,buf.Length);
            // A null result from Decrypt counts as a wrong key or damaged data.
            buf = _Crypto.Decrypt(buf, pw);
            if(buf == null)
            {
                UnityEngine.Debug.LogError("_CheckContext Error : Decrypt Error!");
                return false;
            }
            data = _Deserialize(buf);
            return data != null;
        }

        private byte[] _RandomPassword(int len)
        {
            byte[] pw = new byte[len];
            int i = 0;
            byte[] one = new byte[1];
            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                while(i < len)
                {
                    rng.GetBytes(one);
                    byte b = one[0];
                    // Skips NUL, CR and LF so the key cannot end early at a CR LF when the file is
                    // parsed; draws continue until len bytes are accepted.
                    if(b != (byte)'\0' && b != (byte)'\r' && b != (byte)'\n')
                    {
                        pw[i++] = b;
                    }
                }
            }
            return pw;
        }

        private Data _Deserialize(byte[] data)
        {
            Data localData = null; 
            BinaryFormatter bf = new BinaryFormatter();
            // The binder limits which types the stream may create; a rejected type surfaces as the
            // SerializationException caught below.
            bf.Binder = new DataBinder();
            using (var ms = new MemoryStream(data))
            {   
                try
                {
                    localData = (Data)bf.Deserialize(ms);
                }
                catch(SerializationException e)
                {
                     // Only SerializationException is caught and turned into a null result; other
                     // exceptions reach the caller.
                     UnityEngine.Debug.LogError("_CheckContext Error : " + e.Message);
                }
            }
            return localData;
        }

        /// <summary>
        /// 只允许读出Data本身含有的类型，其余类型让Deserialize抛出SerializationException。
        /// 类型名去掉程序集部分再比较，mscorlib或System.Private.CoreLib名下的同一类型都认得。
        /// </summary>
        private class DataBinder : SerializationBinder
        {
            private static readonly Type[] _Types = new Type[] {
                typeof(Data),
                typeof(System.Collections.Generic.Dictionary<string, string>),
                typeof(System.Collections.Generic.Dictionary<string, int>),
                typeof(System.Collections.Generic.Dictionary<string, float>),
                typeof(System.Collections.Generic.Dictionary<string, bool>),
                typeof(System.Collections.Generic.KeyValuePair<string, string>),
                typeof(System.Collections.Generic.KeyValuePair<string, int>),
                typeof(System.Collections.Generic.KeyValuePair<string, float>),
                typeof(System.Collections.Generic.KeyValuePair<string, bool>),
                Type.GetType("System.Collections.Generic.GenericEqualityComparer`1[[System.String]]"),
            };

            /// <summary>
            /// Removes each ", …" run that holds no brackets, i.e. the assembly part of a name:
            /// "System.Collections.Generic.KeyValuePair`2[[System.String, mscorlib,
            /// …],[System.Int32, mscorlib, …]]" becomes
            /// "System.Collections.Generic.KeyValuePair`2[[System.String],[System.Int32]]". The
            /// "],[" between type arguments has no space after the comma and is kept.
            /// </summary>
            private static string _TypeName(string typeName)
            {
                return Regex.Replace(typeName, @", [^\[\]]*", "");
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type t in _Types)
                {
                    // Type.GetType can return null for the comparer entry, so null entries are
                    // skipped; both names are cut the same way before they are compared.
                    if (t != null && _TypeName(t.FullName) == _TypeName(typeName))
                    {
                        return t;
                    }
                }
                throw new SerializationException("type not allowed : " + typeName);
            }
        }

        private bool _Serialize(Data d, out byte[] oData )
        {
            oData = null;
            // No binder is needed here; writing only emits the types Data already holds.
            BinaryFormatter bf = new BinaryFormatter();
            
            using (var ms = new MemoryStream())
            {   
                try
                {
                    bf.Serialize(ms, d);
                    oData = new byte[ms.Length];
                    // Serialize leaves the stream at its end, so it is rewound before the bytes
                    // are copied out.
                    ms.Seek(0, SeekOrigin.Begin);
                    ms.Read(oData, 0, oData.Length);
                }
                catch(SerializationException e)
                {
                     UnityEngine.Debug.LogError("_CheckContext Error : " + e.Message);
                    return false;
                }
            }
            return true;
        }

        public bool Save()
        {
             byte[] buf;
             // Valid is reset on every save, so a serialization or encryption failure also
             // disables Get and Set.
             Valid = _Serialize(_Data, out buf);
             if(Valid)
             {
                 buf = _Crypto.Encrypt(buf, _Password);
             }
             Valid = !(buf == null);

             if(Valid)
             {
                 // 整个文件一次写出：几次写之间停下不会留下半个文件，写失败时返回false
                 using (var ms = new MemoryStream())
                 {
                     ms.Write(_FileHead, 0, _FileHead.Length);
                     // Layout is header, raw key, CR LF, ciphertext, the same order _CheckPassword
                     // and _CheckContent parse.
                     ms.Write(_Password, 0, _Password.Length);
                     ms.Write(new byte[] { (byte)'\r', (byte)'\n' }, 0, 2);
                     ms.Write(buf, 0, buf.Length);
                     // Returns the write result directly; Valid stays as it was after encryption.
                     return _IOImp.WriteExternal(_LocalPath, ms.ToArray());
                 }
             }
             return Valid;
        }

        /// <summary>
        /// Adds or replaces the key in memory only; returns false without a change while Valid is
        /// false.
        /// </summary>
        public bool Set(string k, int v)
        {
            if(Valid)
            {
                _Data.DataInt[k] = v;
            }
            return Valid;
        }

        public bool Set(string k, bool v)
        {
            if(Valid)
            {
                _Data.DataBool[k] = v;
            }
            return Valid;
        }

        public bool Set(string k, string v)
        {
            if(Valid)
            {
                _Data.DataStr[k] = v;
            }
            return Valid;
        }

        public bool Set(string k, float v)
        {
            if(Valid)
            {
                _Data.DataFloat[k] = v;
            }
            return Valid;
        }

        /// <summary>
        /// Returns v when the store is not Valid or the key is absent from the int table; each
        /// value type has its own table, so the same key can hold different values in each.
        /// </summary>
        public int Get(string k, int v)
        {
            if( Valid && _Data.DataInt.ContainsKey(k) )
            {
                return _Data.DataInt[k];
            }
            return v;
        }

        public bool Get(string k, bool v)
        {
            if(Valid && _Data.DataBool.ContainsKey(k) )
            {
                return _Data.DataBool[k];
            }
            return v;
        }

        public string Get(string k, string v)
        {
            if(Valid && _Data.DataStr.ContainsKey(k))
            {
                return _Data.DataStr[k];
            }
            return v;
        }

        public float Get(string k, float v)
        {
            if(Valid && _Data.DataFloat.ContainsKey(k))
            {
                return _Data.DataFloat[k];
            }
            return v;
        }
    }
}
