// Stand-in for Unity's Java bridge (UnityEngine.AndroidJavaClass/AndroidJavaObject). A Java class
// name is looked up as the C# class of the same full name (the device side in stubs/Android), and
// calls are dispatched to it by reflection. Not Unity's code.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal object target;
        internal Type type;

        internal AndroidJavaObject(object target, Type type)
        {
            this.target = target;
            this.type = type;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (field == null)
            {
                throw new Exception("java.lang.NoSuchFieldError: " + fieldName);
            }
            return Wrap<T>(field.GetValue(null));
        }

        static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value, value.GetType());
            }
            return (T)value;
        }

        object Invoke(string methodName, object[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] is AndroidJavaObject o)
                {
                    args[i] = o.target;
                }
            }
            foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name == methodName && ps.Length == args.Length && Array.TrueForAll(ps, p => args[p.Position] == null || p.ParameterType.IsInstanceOfType(args[p.Position])))
                {
                    return m.Invoke(m.IsStatic ? null : target, args);
                }
            }
            throw new Exception("java.lang.NoSuchMethodError: " + methodName);
        }

        /// <summary>
        /// Empty in this stub; in Unity, Dispose releases the reference to the Java object.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(null, Find(className))
        {
        }

        static Type Find(string className)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = assembly.GetType(className);
                if (t != null)
                {
                    return t;
                }
            }
            throw new Exception("java.lang.ClassNotFoundException: " + className);
        }
    }
}
