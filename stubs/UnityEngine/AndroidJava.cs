// Stand-in for Unity's UnityEngine.AndroidJavaObject / AndroidJavaClass (the JNI bridge; there is no
// JVM here). A "Java class" is the loaded C# class whose full name equals the Java class name (the
// Android app's Java side is stood in for in stubs/Android). Fields and methods are reached by
// reflection: a method is picked by name, argument count and argument types (as a JNI signature
// would pick an overload) and by a return type that fits the call (void for Call, T for
// Call<T>/CallStatic<T>). An unknown class, field or method throws AndroidJavaException, as JNI does;
// an exception inside the called method comes back wrapped the same way. Results: primitives,
// strings and arrays as they are; any other object wrapped in an AndroidJavaObject.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class AndroidJavaObject
    {
        protected Type javaType;
        protected object javaObject; // null for a class

        protected AndroidJavaObject() { }

        internal AndroidJavaObject(object obj)
        {
            javaObject = obj;
            javaType = obj.GetType();
        }

        public void Call(string methodName, params object[] args) { Invoke(javaObject, methodName, typeof(void), args); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Wrap<ReturnType>(Invoke(javaObject, methodName, typeof(ReturnType), args)); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Wrap<ReturnType>(Invoke(null, methodName, typeof(ReturnType), args)); }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            FieldInfo f = javaType.GetField(fieldName, flags);
            PropertyInfo p = f == null ? javaType.GetProperty(fieldName, flags) : null;
            Type t = f != null ? f.FieldType : p != null && p.CanRead ? p.PropertyType : null;
            if (t == null || !Fits(t, typeof(FieldType)))
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + javaType.FullName + "." + fieldName);
            return Wrap<FieldType>(f != null ? f.GetValue(null) : p.GetValue(null));
        }

        // Does a member of type 'actual' answer a request for 'wanted'?
        static bool Fits(Type actual, Type wanted)
        {
            if (wanted == typeof(void)) return actual == typeof(void);
            if (wanted == typeof(AndroidJavaObject)) return actual != typeof(void) && !actual.IsPrimitive && actual != typeof(string);
            return wanted.IsAssignableFrom(actual);
        }

        static bool Accepts(Type param, object arg)
        {
            return arg == null ? !param.IsValueType : param.IsInstanceOfType(arg);
        }

        object Invoke(object target, string name, Type ret, object[] args)
        {
            args = (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.javaObject : a).ToArray();
            BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            MethodInfo m = javaType.GetMethods(flags).FirstOrDefault(mi =>
            {
                if (mi.Name != name || mi.IsGenericMethodDefinition || !Fits(mi.ReturnType, ret)) return false;
                ParameterInfo[] ps = mi.GetParameters();
                if (ps.Length != args.Length) return false;
                for (int i = 0; i < ps.Length; i++)
                    if (!Accepts(ps[i].ParameterType, args[i])) return false;
                return true;
            });
            if (m == null)
            {
                string sig = string.Join(",", args.Select(a => a == null ? "null" : a.GetType().Name));
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + javaType.FullName + "." + name + "(" + sig + ") returning " + ret.Name);
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException ?? e;
                throw new AndroidJavaException(inner.GetType().FullName + ": " + inner.Message, inner);
            }
        }

        static T Wrap<T>(object value)
        {
            if (value == null) return default(T);
            if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value);
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            javaType = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(className, false))
                .FirstOrDefault(t => t != null);
            if (javaType == null)
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
    }
}
