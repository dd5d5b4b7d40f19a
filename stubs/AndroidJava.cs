// Stand-in for Unity's bridge to Java on an Android device, which cannot be had here: a call answers
// what the host registered for that class and member, else the type's default, as on a device
// that lacks them.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class AndroidJavaObject {
        private static readonly Dictionary<string, Func<object[], object>> answers = new Dictionary<string, Func<object[], object>>();
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args) {
            this.className = className;
        }

        /// <summary>For the host: what the device answers for a class's field or method.</summary>
        public static void Register(string className, string member, Func<object[], object> answer) {
            answers[className + "." + member] = answer;
        }

        protected T Answer<T>(string member, object[] args) {
            return answers.TryGetValue(className + "." + member, out Func<object[], object> answer) && answer(args) is T value ? value : default(T);
        }

        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) {
        }

        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, new object[0]);

        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
    }
}
