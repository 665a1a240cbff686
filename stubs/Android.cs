// Stand-in for the Unity engine's Java bridge (not Unity itself) and for the game's Android activity,
// a device host that can't be had here. The activity answers nothing by itself: Call records the
// method and its arguments, Call<T> answers what the host set for that method (a value, or a
// function of the arguments), else default(T).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>The activity that UnityPlayer.currentActivity gives.</summary>
        public static readonly AndroidJavaObject activity = new AndroidJavaObject();
        public readonly List<string> calls = new List<string>();
        public readonly Dictionary<string, object> answers = new Dictionary<string, object>();

        public void Call(string methodName, params object[] args)
        {
            string call = methodName + "(" + string.Join(", ", args) + ")";
            calls.Add(call);
            Console.WriteLine("activity: " + call);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            if (!answers.TryGetValue(methodName, out object answer)) return default(T);
            return answer is Func<object[], object> byArgs ? (T)byArgs(args) : (T)answer;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            object value = className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? activity : null;
            return (T)value;
        }
    }
}
