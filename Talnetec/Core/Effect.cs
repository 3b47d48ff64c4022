/*
 * Base class for timed rendering effects, with shared timing, blending and enable settings and
 * reflection-driven parameter loading and saving. Properties tagged [Parameter] are the unit of
 * persistence: ToXml writes each one as a parameter element with name, type and value, and
 * LoadParameter turns such an element back into a value and assigns it by name through SetParam.
 * Subclasses override Initialize, Update and Draw and call setBlend from Draw to apply the common
 * GL state. IsEnabled and Visible decide, for a given time, whether an effect should run. The
 * constructor's defaults match the DefaultValue attributes on the common properties.
 */
#define TRACE
using System;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using System.ComponentModel;
using System.Timers;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using Talnetec.Effects;
using System.Text;
using System.Drawing.Design;
using System.Security;

namespace Talnetec.Core
{
    [Serializable]
    public class Effect
    {

        // statics
        private static int unnamedCounter = 0;

        /// <summary>
        /// Named after the concrete subclass, so trace output identifies which effect wrote it.
        /// </summary>
        public TraceSource console;

        private double drawTime;
        private bool constantMode;
        private float timer;
        private PolygonMode polyMode;
        private string name;
        private TimeSpan start;
        private TimeSpan stop;
        private bool enabled;
        private Parser enabledAsParser;
        private TextureFramebuffer renderTarget;
        private bool blendEnabled;
        private BlendType blendType;

        public double DrawTime 
        {
            get { return this.drawTime; }
            set { this.drawTime = value; }
        }

        [Category("Common")]
        [Description("Constant Mode. Start and stop are ignored.")]
        [DefaultValue(false)]
        [Parameter()]
        public bool ConstantMode
        {
            get { return this.constantMode; }
            set { this.constantMode = value; }
        }

        public Image Preview;
        public bool Inited;
        public uint StartSequence;
        public uint StartRow;
        public Guid Id;

        /// <summary>
        /// The effect's own time value; subclasses such as Hsv feed it into their Parser
        /// expressions when drawing.
        /// </summary>
        public float Timer
        {
            get { return this.timer; }
            set { this.timer = value; }
        }

        private string page = "defaultpage";

        [Category("Common")]
        [Description("The Page")]
        [Parameter()]
        public string Page 
        {
            get { return page; }
            // Assigning a page registers it with EffectManager before it is stored, so an effect
            // never refers to a page that does not exist there.
            set { Core.EffectManager.EnsurePageExists(value); page = value; }
        }

        [Category("Common")]
        [Description("Polygon mode")]
        [DefaultValue(typeof(PolygonMode), "Fill")]
        [Parameter()]
        public PolygonMode PolyMode
        {
            get { return this.polyMode; }
            set { this.polyMode = value; }
        }

        [Category("Common")]
        [Description("The name")]
        [Parameter()]
        public string Name 
        {
            get { return this.name; }
            set { this.name = value; }
        }

        [Category("Common")]
        [Description("The start time")]
        [Parameter()]
        public TimeSpan Start 
        {
            get { return this.start; }
            set { this.start = value; }
        }

        [Category("Common")]
        [Description("The stop time")]
        [Parameter()]
        public TimeSpan Stop 
        {
            get { return this.stop; }
            set { this.stop = value; }
        }

        [Category("Common")]
        [Description("Whether the effect should be drawn by the effectmanager")]
        [DefaultValue(true)]
        [Parameter()]
        public bool Enabled 
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }

        /// <summary>
        /// The expression is evaluated by IsEnabled with the effect's progress from Start to Stop,
        /// and a result of exactly 0 disables the effect.
        /// </summary>
        [Category("Common")]
        [Description("Whether the effect should be drawn by the effectmanager. If 0 the " +
            "effect is disabled. This is checked after 'Enabled' parameter.")]
        [DefaultValue(typeof(Parser), "1")]
        [Parameter()]
        public Parser EnabledAsParser
        {
            get { return this.enabledAsParser; }
            set { this.enabledAsParser = value; }
        }

        [Category("Common")]
        [Description("The target fbo, set to null to render to the window manager supplied buffer.")]
        [Parameter()]
        public TextureFramebuffer RenderTarget 
        {
            get {return this.renderTarget; } 

            set { this.renderTarget = value; }
        }

        [Category("Common")]
        [Description("Enable blending?.")]
        [DefaultValue(true)]
        [Parameter()]
        public bool BlendEnabled
        {
            get { return this.blendEnabled; }
            set { this.blendEnabled = value; }
        }

        [Category("Common")]
        [Description("BlendType.")]
        [DefaultValue(BlendType.Blend)]
        [Parameter()]
        public BlendType BlendType
        {
            get { return this.blendType; }
            set { this.blendType = value; }
        }

        public Effect()
        {
            console = Logger.get(GetType().Name);
            console.TraceInformation("effect contructor called");
            this.RenderTarget = null;
            this.Inited = false;
            this.Enabled = true;
            this.BlendEnabled = true;
            this.BlendType = BlendType.Blend;
            this.PolyMode = PolygonMode.Fill;
            // The constant expression "1" never yields 0, so a new effect is enabled until either
            // flag is changed.
            this.EnabledAsParser = new Parser("1");
        }

        public virtual void Initialize ()
        {
        }

        /// <summary>
        /// param is the fraction of the Start..Stop span reached at time. For example, Start 2 s,
        /// Stop 6 s and time 3 s give 0.25. When Start equals Stop, param stays 0 to avoid dividing
        /// by zero. Enabled is tested first, so a disabled effect does not need its expression to
        /// be evaluated.
        /// </summary>
        public bool IsEnabled(TimeSpan time)
        {
            var param = 0f;
            if((Stop - Start).Ticks!=0)
                param = (float)(time - Start).Ticks / (float)(Stop - Start).Ticks;
            if (!Enabled || EnabledAsParser.Get(param) == 0)
                return false;
            return true;
        }

        public bool Visible(TimeSpan t)
        {
            if (ConstantMode)
                return true;

            // Start is exclusive and Stop inclusive, so at exactly Start the effect is not yet
            // visible.
            return Start < t && Stop >= t;
        }

        public virtual object Update ()
        {
            return null;
        }

        public virtual object Draw ()
        {
            return null;
        }

        /// <summary>
        /// Applies blending through Texture.BlendMode and calls GL.PolygonMode only when PolyMode
        /// differs from Fill.
        /// </summary>
        protected void setBlend()
        {
            if (BlendEnabled)
            {
                GL.Enable(EnableCap.Blend);
                Texture.BlendMode(BlendType);
            }
            if (PolyMode != PolygonMode.Fill)
                GL.PolygonMode(MaterialFace.FrontAndBack, PolyMode);
        }

        public Parameter GetParameterAttribute( string key)
        {
            // Throws IndexOutOfRangeException when no public member has that name, and returns
            // null when the member lacks the Parameter attribute.
            return (Parameter)(Attribute.GetCustomAttribute( GetType().GetMember(key)[0], typeof(Parameter)));
        }

        public T GetProperty<T>(string key)
        {

            Type t = GetType();
            PropertyInfo p = t.GetProperty(key);

            if (p == null)
                throw new Error(t + " does not have the parameter: \"" + key + "\"");
            // Only public instance properties are found; the cast throws if the stored value is
            // not a T.
            T value = (T)p.GetValue(this, null);
            
            return value;
        }
     
        public void SetProperty( string key, object value)
        {
            Type t = GetType();
            PropertyInfo f = t.GetProperty(key);

            if (f == null)
                throw new Error(t + " does not have the property: \"" + key + "\"");

            try
            {
                // A setter exception reaches here as TargetInvocationException, and the rethrown
                // Error names the effect, the key, the value and the setter's own exception.
                f.SetValue(this, value, null);

            }
            catch (TargetInvocationException ex)
            {
                throw new Error(string.Format("{0}: Param [{1}] can not be set to [{2}] [{3}]", Name, key, value, ex.InnerException));
            }
        }

        /// <summary>
        /// Public fields take priority over properties of the same name, so subclasses can expose
        /// parameters either way.
        /// </summary>
        public void SetParam(string key, Object value)
        {
            Type t = GetType();
            FieldInfo f = t.GetField(key);

            if (f == null)
                SetProperty(key,value);
            else
                f.SetValue(this, value);

        }

        public void LoadParameter(XmlNode node)
        {
            var paramName = node.Attributes.GetNamedItem("name").InnerText;
            var type = node.Attributes.GetNamedItem("type").InnerText;
            // Forces the name AlphaReference to load as a Parser whatever type the element
            // declares.
            if (paramName == "AlphaReference")
                type = "Talnetec.Core.Parser";
            switch (type)
            {
                case "function":
                case "Talnetec.Core.Parser":
                    Parser p = new Parser(node.Attributes.GetNamedItem("value").InnerText);
                    SetParam(paramName, p);
                    break;

                case "texture":
                case "Talnetec.Core.TextureFramebuffer":
                case "Talnetec.Core.Texture":
                    // Texture-like values are stored by name and resolved through
                    // Manager<Texture>, so the texture must already be registered under that name.
                    SetParam(paramName, Manager<Texture>.Get(node.Attributes.GetNamedItem("value").InnerText));
                    break;

                case "System.String":
                    SetParam(paramName, node.Attributes.GetNamedItem("value").InnerText);
                    break;
                case "System.Int32":
                    SetParam(paramName, Convert.ToInt32(node.Attributes.GetNamedItem("value").InnerText));
                    break;
                case "System.Guid":

                    SetParam(paramName, new Guid(node.Attributes.GetNamedItem("value").InnerText));
                    break;
                case "System.Single":
                case "System.float":
                    SetParam(paramName, Convert.ToSingle(node.Attributes.GetNamedItem("value").InnerText));
                    break;

                case "System.Boolean":
                    SetParam(paramName, Convert.ToBoolean(node.Attributes.GetNamedItem("value").InnerText));
                    break;

                // TimeSpan parameters are ignored here; ToXml writes Start and Stop as attributes
                // of the effect element instead.
                case "System.TimeSpan":
                    break;
                case "System.Drawing.Font, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a":
                    string font = node.Attributes.GetNamedItem("value").InnerText;
                    // The value looks like "Family, 24pt": the family is matched by prefix, and
                    // the part after the first comma, minus "pt", becomes the size, which must be
                    // a whole number. The font is always bold, and if several families match, each
                    // assignment replaces the last, so the final match wins.
                    foreach (FontFamily family in Core.Fonts.Families)
                    {
                        if(font.StartsWith( family.Name)){
                            string[] splits = font.Split(',');
                            string sizes = splits[1];
                            sizes = sizes.Replace("pt", "");
                            Font f = new Font(family, (float)Convert.ToInt32(sizes), FontStyle.Bold);
                            SetParam (paramName, f);
                        }
                    }
                    break;
                default:
                    Type t;
                    // Types whose converter is declared on the type are written by ToXml with
                    // assembly-qualified names, so Type.GetType can resolve them and the converter
                    // rebuilds the value from its invariant string.
                    t = Type.GetType(type);
                    if (t != null)
                    {
                        object[] attrs = t.GetCustomAttributes(typeof(TypeConverterAttribute), true);

                        if (attrs.Length > 0)
                        {
                            
                            TypeConverterAttribute attr = (TypeConverterAttribute)attrs[0];
                            TypeConverter converter = (TypeConverter)Activator.CreateInstance(
                                        Type.GetType(attr.ConverterTypeName));
                            object value =converter.ConvertFromInvariantString(node.Attributes.GetNamedItem("value").InnerText);
                            SetParam(paramName, value);
                            break;
                        }

                    }
                   


                    // Reached both for type names that do not resolve and for resolved types
                    // without a TypeConverter.
                    throw new Error("unknown parameter type : " + node.Name + " = " + node.Attributes.GetNamedItem("type").InnerText);

            }
        }

        public void SyncParameters()
        {

        }

        public override string ToString()
        {
            return Name + ", " + GetType().Name;

        }

        public virtual void Link(Effect effect)
        {

        }

        /// <summary>
        /// Emits one effect element carrying the escaped name, Start and Stop in seconds, and the
        /// class name after the last dot, followed by one parameter element per [Parameter]
        /// property in the form LoadParameter reads.
        /// </summary>
        public virtual string ToXml()
        {
            // real generation
            Type t = GetType();
            string str = t.ToString();
            int i = str.LastIndexOf('.');
            str = str.Substring( i + 1);

            unnamedCounter++;
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("\t\t<effect name=\"{0}\" start=\"{1}\" stop=\"{2}\" type=\"{3}\">\n", SecurityElement.Escape(Name), Start.TotalSeconds, Stop.TotalSeconds, str);

            PropertyInfo[] fields = t.GetProperties();

            foreach (PropertyInfo f in fields)
            {
                if (f.GetCustomAttributes(typeof(Parameter), true).Length == 0)
                    continue;
                string name = f.Name;
                string typeString = f.PropertyType.ToString();

                object[] attrs = f.PropertyType.GetCustomAttributes(typeof(TypeConverterAttribute), true);
                object value2 = f.GetValue(this, null);
                // Converter-backed types are written with the assembly-qualified name and
                // invariant string, so they round-trip through the default branch of
                // LoadParameter; for example a Parser is saved as its expression text.
                if (attrs.Length > 0)
                {
                    typeString = f.PropertyType.AssemblyQualifiedName;
                    TypeConverterAttribute attr = (TypeConverterAttribute)attrs[0];
                    TypeConverter converter = (TypeConverter)Activator.CreateInstance(
                                Type.GetType(attr.ConverterTypeName));
                    value2 = converter.ConvertToInvariantString(value2);
                }else if (f.PropertyType.IsEnum)
                {
                    typeString = "System.Int32"; 
                    value2 = (int)value2;
                }
                // An empty render target is left out, so loading leaves RenderTarget at its null
                // default, which means the window's buffer.
                if (f.PropertyType == typeof(TextureFramebuffer) && (value2 == null || value2.ToString()==""))
                    continue;

                if (f.PropertyType == typeof(TextureText))
                    continue;

                // Null becomes an empty value attribute; every other value is XML-escaped so
                // quotes and angle brackets cannot break the element.
                string value = (value2 == null) ? "" : SecurityElement.Escape(value2.ToString()); 
                sb.AppendFormat("\t\t\t<parameter name=\"{0}\" type=\"{1}\" value=\"{2}\" />\n", name, typeString, value);
            }
            sb.AppendLine("\t\t</effect>");
            return sb.ToString();
        }
    }
}
