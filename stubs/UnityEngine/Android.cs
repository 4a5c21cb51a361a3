// Stands in for UnityEngine.AndroidJavaObject/AndroidJavaClass, the bridge to the Java side, which can't be
// had here. Each call it gets is printed through Debug.Log ("[Java] class.method(args)"); a call that
// returns something gets the default value, as no Java code runs.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Print("<init>", args);
        }

        void Print(string method, object[] args)
        {
            string[] texts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                texts[i] = args[i] is string ? "\"" + args[i] + "\"" : Convert.ToString(args[i], System.Globalization.CultureInfo.InvariantCulture);
            }
            Debug.Log("[Java] " + className + "." + method + "(" + string.Join(", ", texts) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Print(methodName, args);
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Print(methodName, args);
        }

        public T Get<T>(string fieldName)
        {
            Print(fieldName, new object[0]);
            return default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            Print(fieldName, new object[0]);
            return default(T);
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return "AndroidJavaObject(" + className + ")";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
