using System;
using System.Xml;
using System.Collections.Generic;
using System.Reflection;
using Talnetec.Core;
using Talnetec.Core.Log;

namespace Talnetec.Core
{
    /// <summary>
    /// Base of all effects
    /// </summary>
    public class Effect
    {
        /// <summary>
        /// name as defined in the scene manager
        /// </summary>
        public string Name;

        /// <summary>
        /// from which sequence and row will the effect start
        /// </summary>
        public uint StartSequence;
        public uint StartRow;

        /// <summary>
        /// Start and stop time for an effect. 
        /// </summary>
        public TimeSpan Start;
        public TimeSpan Stop;

        /// <summary>
        /// if the effect is running this is true
        /// </summary>
        public bool Running;

        /// <summary>
        /// at fx init, one time call
        /// </summary>
        public bool Inited;

        /// <summary>
        /// Some effects have a subeffect or multiple parts to them
        /// </summary>
        public Dictionary<string, Effect> subEffects;

        /// <summary>
        /// contains all settable parameters
        /// </summary>
        public Dictionary<string, Parameter> Parameters;

        /// <summary>
        /// Render to this texture instead of the default
        /// </summary>
        public Texture RenderTarget;

        public static Parser Parser0 = new Parser("0");
        public static Parser Parser1 = new Parser("1");

        public Logger console;

        public long drawTime = 0;

        public Effect()
        {
            console = Logger.GetLogger("effect");
            console.WriteLine("effect contructor called");
            RenderTarget = null;
            subEffects = new Dictionary<string, Effect>();
            Inited = false;
        }

        /// <summary>
        /// calculate if the effect is going to be running at time t
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public bool Visible(TimeSpan t)
        {
            if (Start < t && Stop >= t)
                Running = true;
            else
                Running = false;

            return Running;
        }

        /// <summary>
        /// Initialize all objects belonging to this effect
        /// </summary>
        public virtual void Initialize() { }

        /// <summary>
        /// The beef!
        /// </summary>
        public virtual object Draw()
        {
            return null;
        }

        public Parameter GetParameterAttribute(string key)
        {
            return (Parameter)Attribute.GetCustomAttribute(GetType().GetMember(key)[0], typeof(Parameter));
        }

        public T GetParameter<T>(string key)
        {
            Type myClass = GetType();
            FieldInfo fi = myClass.GetField(key);
            if (fi == null)
                throw new Error(myClass + " does not have the parameter: \"" + key + "\"");
            T value = (T)fi.GetValue(this);
            return value;
        }

        public void SetParam<T>(string key, T value)
        {
            Type myClass = this.GetType();

            // obtain the field
            FieldInfo fi = myClass.GetField(key);
            if (fi == null)
                throw new Error(myClass + " does not have the parameter: \"" + key + "\"");

            // set the variable
            fi.SetValue(this, value);
        }

        /// <summary>
        /// if effects have subsets, sync the parameter
        /// </summary>
        public void SyncParameters()
        { /* NoOp for most */ }

        public override string ToString()
        {
            string s = "effect[" + Name + "] ";
            return s;
        }

        public void LoadParameter(XmlNode node)
        {
            string param_key = node.Attributes.GetNamedItem("name").InnerText;
            switch (node.Attributes.GetNamedItem("type").InnerText)
            {
                case "function":
                    Parser p = new Parser(node.Attributes.GetNamedItem("value").InnerText);
                    p.SetSample(Parser.EventChannels);
                    p.SetFftBar(Parser.FftBar);
                    this.SetParam(param_key, p);
                    break;

                case "texture":
                    this.SetParam(param_key, Manager<Texture>.Get(node.Attributes.GetNamedItem("value").InnerText));
                    break;

                case "System.String":
                    this.SetParam(param_key, node.Attributes.GetNamedItem("value").InnerText);
                    break;

                case "System.Int32":
                    this.SetParam(param_key, Convert.ToInt32(node.Attributes.GetNamedItem("value").InnerText));
                    break;

                case "System.float":
                    this.SetParam(param_key, Convert.ToSingle(node.Attributes.GetNamedItem("value").InnerText));
                    break;

                case "System.Boolean":
                    this.SetParam(param_key, Convert.ToBoolean(node.Attributes.GetNamedItem("value").InnerText));
                    break;

                default:
                    throw new Error("unknown parameter type : " + node.Name + " = " + node.InnerText);
            }
        }

        public virtual void Link(Effect effect)
        {
        }
    }

    public class Parameter : Attribute
    {
        public string Name;
        public string Description;
        public string[] Strings;
        public float Min = float.NaN;
        public float Max = float.NaN;
    }
}
