// Stand-in for Silverlight 2's System.Windows.Browser namespace: the hosting page is a Jint engine
// with setTimeout (on the dispatcher) and console.log (to standard output). Values cross as
// booleans, numbers (double), strings, objects (ScriptObject) and null; a script error is printed
// as a browser's console shows it and thrown as InvalidOperationException.
using System;
using System.Linq;
using System.Windows.Threading;
using Jint;
using Jint.Native;
using Jint.Native.Object;
using Jint.Runtime;
using Jint.Runtime.Interop;

namespace System.Windows.Browser
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    public class ScriptableMemberAttribute : Attribute
    {
    }

    public class ScriptObject
    {
        internal ObjectInstance Value;

        internal ScriptObject(ObjectInstance value)
        {
            Value = value;
        }

        public object GetProperty(string name)
        {
            return HtmlPage.Run(delegate { return Value.Get(name); });
        }

        public void SetProperty(string name, object value)
        {
            HtmlPage.Run(delegate { Value.Set(name, HtmlPage.ToScript(value)); return JsValue.Undefined; });
        }

        public object Invoke(string name, params object[] args)
        {
            return HtmlPage.Run(delegate { return HtmlPage.Engine.Invoke(Value.Get(name), Value, args.Select(a => (object)HtmlPage.ToScript(a)).ToArray()); });
        }
    }

    public class HtmlWindow : ScriptObject
    {
        internal HtmlWindow(ObjectInstance value) : base(value)
        {
        }

        public object Eval(string code)
        {
            return HtmlPage.Run(delegate { return HtmlPage.Engine.Evaluate(code); });
        }

        /// <summary>
        /// Opens no window: prints "navigate uri target".
        /// </summary>
        public void Navigate(Uri navigateToUri, string target)
        {
            Console.WriteLine("navigate " + navigateToUri + " " + target);
        }
    }

    public class HtmlElement : ScriptObject
    {
        internal HtmlElement(ObjectInstance value) : base(value)
        {
        }
    }

    public class HtmlDocument
    {
        public Uri DocumentUri
        {
            // This stub always gives this fixed address, where Silverlight gives the address of
            // the page that hosts the plug-in.
            get { return new Uri("http://localhost/SpaceRocks.html"); }
        }
    }

    public static class HtmlPage
    {
        internal static Engine Engine;

        static HtmlPage()
        {
            Open();
        }

        public static HtmlWindow Window { get; private set; }
        public static HtmlDocument Document { get; private set; }
        public static HtmlElement Plugin { get; private set; }

        /// <summary>
        /// Puts the object under content.name of the plug-in's script object.
        /// </summary>
        public static void RegisterScriptableObject(string scriptKey, object instance)
        {
            // The key and the object are not checked here, and no member is filtered by
            // ScriptableMember; Silverlight turns down an empty key or an object with no
            // scriptable members, and shows script only the members marked ScriptableMember.
            Plugin.Value.Get("content").AsObject().Set(scriptKey, JsValue.FromObject(Engine, instance));
        }

        /// <summary>
        /// Opens a new, empty page.
        /// </summary>
        internal static void Open()
        {
            Engine = new Engine();
            Engine.SetValue("setTimeout", new Action<JsValue, double>(SetTimeout));
            Engine.SetValue("__log", new Action<string>(Console.WriteLine));
            Engine.Execute("var window = this; var console = { log: function () { __log(Array.prototype.join.call(arguments, ' ')); } };");
            Window = new HtmlWindow((ObjectInstance)Engine.Evaluate("this"));
            Document = new HtmlDocument();
            Plugin = new HtmlElement((ObjectInstance)Engine.Evaluate("({ content: {} })"));
        }

        static void SetTimeout(JsValue callback, double milliseconds)
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(milliseconds);
            timer.Tick += delegate
            {
                timer.Stop();
                try
                {
                    Engine.Invoke(callback);
                }
                catch (JavaScriptException ex)
                {
                    // A browser reports a timer's script error on its console and goes on.
                    Console.WriteLine("Uncaught " + ex.Error);
                }
            };
            timer.Start();
        }

        internal static object Run(Func<JsValue> script)
        {
            try
            {
                return FromScript(script());
            }
            catch (JavaScriptException ex)
            {
                Console.WriteLine("Uncaught " + ex.Error);
                throw new InvalidOperationException(ex.Message, ex);
            }
        }

        internal static JsValue ToScript(object value)
        {
            ScriptObject scriptObject = value as ScriptObject;
            return scriptObject != null ? scriptObject.Value : JsValue.FromObject(Engine, value);
        }

        static object FromScript(JsValue value)
        {
            if (value.IsNull() || value.IsUndefined())
            {
                return null;
            }
            if (value.IsBoolean())
            {
                return value.AsBoolean();
            }
            if (value.IsNumber())
            {
                return value.AsNumber();
            }
            if (value.IsString())
            {
                return value.AsString();
            }
            if (value is ObjectWrapper)
            {
                return ((ObjectWrapper)value).Target;
            }
            return new ScriptObject(value.AsObject());
        }
    }
}
