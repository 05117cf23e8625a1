// Stand-in for Unity's JNI bridge: AndroidJavaObject and AndroidJavaClass find the class among the
// loaded assemblies by its Java name (stubs/Android) and call it. Each call is printed. Dispose
// releases the reference: a later call on it fails.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly Type type;
        protected readonly object instance;
        bool disposed;

        public AndroidJavaObject(string className, params object[] args) : this(FindClass(className), null)
        {
            instance = Activator.CreateInstance(type, args);
        }
        internal AndroidJavaObject(Type type, object instance) { this.type = type; this.instance = instance; }

        internal static Type FindClass(string className)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
                ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        object Invoke(string methodName, object[] args)
        {
            if (disposed) throw new ObjectDisposedException(type.Name);
            args = args ?? new object[0];
            Host.Print("android: " + type.Name + "." + methodName + "(" + string.Join(", ", args) + ")");
            // A method is picked by name and argument count alone, the first such one found; Unity
            // instead builds a JNI signature from the arguments' types, so it can tell apart
            // overloads that take the same number of arguments.
            MethodInfo m = type.GetMethods().FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length)
                ?? throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            try { return m.Invoke(instance, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        public void Dispose() { disposed = true; }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }

        public T GetStatic<T>(string fieldName)
        {
            MemberInfo member = type.GetMember(fieldName, BindingFlags.Public | BindingFlags.Static).First();
            object value = member is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)member).GetValue(null);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value.GetType(), value);
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null) { }
    }
}
