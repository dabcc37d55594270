// Stand-in for the Unity engine (not the real UnityEngine), holding only what src/, the example and
// the tests call. AndroidJavaObject and AndroidJavaClass stand for the Java side of the native
// Fenvatra SDK: they record every call that reaches them and answer with what the example or a test
// set for it, else the type's default. No behaviour of the native SDK is played here.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

    public class Object {
        public string name;
        private bool destroyed;

        // There are no scenes here, so the object simply stays.
        public static void DontDestroyOnLoad(Object target) {
        }

        public static void Destroy(Object target) {
            target.destroyed = true;
            GameObject gameObject = target as GameObject;
            if (!ReferenceEquals(gameObject, null)) {
                foreach (MonoBehaviour component in gameObject.components) {
                    component.destroyed = true;
                }
            }
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) {
            bool aIsNull = ReferenceEquals(a, null) || a.destroyed;
            bool bIsNull = ReferenceEquals(b, null) || b.destroyed;
            return (aIsNull && bIsNull) || ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public override bool Equals(object other) {
            return this == (other as Object);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }

    public class MonoBehaviour : Object {
        public GameObject gameObject;
    }

    public class GameObject : Object {
        private static List<GameObject> gameObjects = new List<GameObject>();
        internal List<MonoBehaviour> components = new List<MonoBehaviour>();

        public GameObject(string name) {
            this.name = name;
            gameObjects.Add(this);
        }

        /// <summary>
        /// Makes the component and calls its Awake, as Unity does.
        /// </summary>
        public T AddComponent<T>() where T : MonoBehaviour, new() {
            T component = new T();
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            MethodInfo awake = typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (awake != null) {
                awake.Invoke(component, null);
            }
            return component;
        }

        public T GetComponent<T>() where T : MonoBehaviour {
            foreach (MonoBehaviour component in components) {
                if (component is T) {
                    return (T)component;
                }
            }
            return null;
        }

        /// <summary>
        /// Calls the named method on each component that has it; an exception it throws comes through.
        /// </summary>
        public void SendMessage(string methodName, object value) {
            foreach (MonoBehaviour component in components.ToArray()) {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null) {
                    try {
                        method.Invoke(component, new object[] { value });
                    } catch (TargetInvocationException e) {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
        }

        public static GameObject Find(string name) {
            foreach (GameObject gameObject in gameObjects) {
                if (gameObject != null && gameObject.name == name) {
                    return gameObject;
                }
            }
            return null;
        }
    }

    public class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// One call that reached the Java side: its class, method and arguments, and the object it was
    /// made on.
    /// </summary>
    public class AndroidJavaCall {
        public AndroidJavaObject javaObject;
        public string className;
        public string methodName;
        public object[] args;

        public override string ToString() {
            List<string> argStrings = new List<string>();
            foreach (object arg in args) {
                argStrings.Add(arg == null ? "null" : arg is string ? "\"" + arg + "\"" : arg.ToString());
            }
            return className + "." + methodName + "(" + string.Join(", ", argStrings) + ")";
        }
    }

    public class AndroidJavaObject {
        private static List<AndroidJavaCall> calls = new List<AndroidJavaCall>();
        protected static Dictionary<string, object> staticAnswers = new Dictionary<string, object>();
        private Dictionary<string, object> answers = new Dictionary<string, object>();
        protected string className;

        public AndroidJavaObject(string className, params object[] args) {
            this.className = className;
        }

        public static List<AndroidJavaCall> getCalls() {
            return calls;
        }

        /// <summary>
        /// Forgets the recorded calls and the answers set for classes.
        /// </summary>
        public static void reset() {
            calls.Clear();
            staticAnswers.Clear();
        }

        public static void setStaticAnswer(string className, string methodName, object answer) {
            staticAnswers[className + "." + methodName] = answer;
        }

        public void setAnswer(string methodName, object answer) {
            answers[methodName] = answer;
        }

        public override string ToString() {
            return className;
        }

        protected void record(string methodName, object[] args) {
            AndroidJavaCall call = new AndroidJavaCall();
            call.javaObject = this;
            call.className = className;
            call.methodName = methodName;
            call.args = args ?? new object[] { null };
            calls.Add(call);
        }

        protected static T answer<T>(Dictionary<string, object> answerSet, string key) {
            object value;
            if (answerSet.TryGetValue(key, out value) && value != null) {
                return (T)value;
            }
            return default(T);
        }

        public void Call(string methodName, params object[] args) {
            record(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args) {
            record(methodName, args);
            return answer<T>(answers, methodName);
        }

    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) {
        }

        public void CallStatic(string methodName, params object[] args) {
            record(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args) {
            record(methodName, args);
            return answer<T>(staticAnswers, className + "." + methodName);
        }
    }
}
