/*
 * Keeps an ordered list of timed effects, creates them by type name from Effect subclasses found
 * through reflection, and renders them for a given demo time. Each Draw call groups visible
 * effects by render target and runs every effect's Update in parallel. It then draws the targeted
 * groups into their framebuffers before drawing the remaining effects to the screen viewport.
 * Adding or removing effects keeps the demo length at least the latest Stop time and raises change
 * events. Effects sit on named pages, and an effect is only updated and drawn while its page
 * renders. The manager can be written with BinaryFormatter or exported as XML.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using Talnetec.Core;
using System.Threading.Tasks;
using OpenTK.Graphics.OpenGL;
using System.Diagnostics;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

namespace Talnetec.Core
{
	
	/// <summary>
	/// Serializable so SaveBin can write the manager with its effects, registered types and pages;
	/// fields and events tagged NonSerialized are left out of that output.
	/// </summary>
	[Serializable]
	public sealed class EffectManager
	{
		[NonSerialized]
		private TraceSource _console = Logger.get("effectmanager");
		/// <summary>
		/// The add and remove methods keep this as the largest Stop among the effects, but the
		/// DemoLength setter can assign any value.
		/// </summary>
		private TimeSpan _demoLength = new TimeSpan();
		[NonSerialized]
		private Stopwatch _watch = new Stopwatch();
		/// <summary>
		/// Order matters: within each render-target group, and among screen effects, later entries
		/// are drawn after, and so over, earlier ones. MoveUp and MoveDown change this order.
		/// </summary>
		private List<Effect> _effects;
		/// <summary>
		/// Keyed by the short type name (Type.Name), so two Effect subclasses with the same name in
		/// different namespaces share one key.
		/// </summary>
		private Dictionary<string,Type> _effectTypes;
		/// <summary>
		/// When false, targeted effects are drawn into the current framebuffer and copied into the
		/// target texture by copyToTexture instead of binding the target's framebuffer object.
		/// </summary>
		private bool _useFBO = true;
		/// <summary>
		/// Filled by ViewOne and read back by ViewOneOff; each ViewOne call overwrites the entries
		/// and nothing removes them.
		/// </summary>
		private Dictionary<Effect, bool> _oldEnabled = new Dictionary<Effect,bool>();
		private Dictionary<Effect, TextureFramebuffer> _oldRT = new Dictionary<Effect, TextureFramebuffer>();
		/// <summary>
		/// Searched by name with a linear scan; EnsurePageExists keeps the names unique.
		/// </summary>
		private List<EffectPage> _pages = new List<EffectPage>();
		
		/// <summary>
		/// Raised after any add, remove or reorder, including MoveUp or MoveDown calls that leave
		/// the order unchanged.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler EffectlistUpdate;
		[field: NonSerialized]
		public event EventHandler DemoLengthChanged;
		
		#region properties
		public TimeSpan DemoLength 
		{
			get {
				return _demoLength;
			}
			// Raises DemoLengthChanged on every set, even when the value is unchanged.
			set {
				_demoLength = value;
				if(DemoLengthChanged != null) DemoLengthChanged(this,EventArgs.Empty);
			}
		}

		public Dictionary<string,Type> EffectTypes {
			get { return _effectTypes; }
			set { _effectTypes = value; }
		}

		public List<Effect> Effects {
			get { return _effects; }
		}
		#endregion
		
		#region constructor
		public EffectManager ()
		{
			_effects = new List<Effect>();
			_effectTypes = new Dictionary<string, Type>();
			loadAllModules();
			
		}
		#endregion
		#region private

		/// <summary>
		/// Sets the effect's Timer to the fraction of its Start..Stop span elapsed at time, then
		/// returns its Update result. Returns null when the effect is disabled or its page is not
		/// rendering. Example: Start 2 s, Stop 6 s and time 3 s give 1 s of 4 s, so Timer is 0.25;
		/// a zero-length span leaves it at 0. Draw calls this on thread-pool threads, for several
		/// effects at once.
		/// </summary>
		private object update (Effect effect, TimeSpan time)
		{
			float delta = 0;
			if ((effect.Stop - effect.Start).Ticks != 0)
			{
				delta = (float)(time - effect.Start).Ticks / (float)(effect.Stop - effect.Start).Ticks;
			}
			
			// GetPage must find the effect's page here; AddEffect and AddEffectsAt create it
			// through EnsurePageExists.
			if(effect == null || !effect.IsEnabled(time) || !GetPage(effect.Page).RenderEffects) return null;
			
			effect.Timer = delta;
			return effect.Update();
		}
		
		private void draw(Effect effect, TimeSpan time)
		{
			if(effect == null || !effect.IsEnabled(time) || !GetPage(effect.Page).RenderEffects) return;
			// Pushing all attribute bits around the effect's Draw restores GL state afterwards, so
			// one effect's blend, depth or texture settings do not carry over to the next.
			GL.PushAttrib(AttribMask.AllAttribBits);
			effect.Draw();
			GL.PopAttrib();
		}
		
		/// <summary>
		/// Used when framebuffer objects are off. Copies the lower-left target.Width by
		/// target.Height area of the current framebuffer into the texture bound on unit 0. It ends
		/// by clearing color and depth, so the next group starts from an empty buffer.
		/// </summary>
		private void copyToTexture (Texture target)
		{
			target.Bind(0);
			GL.CopyTexImage2D(TextureTarget.Texture2D,0,PixelInternalFormat.Rgba,0,0,target.Width,target.Height,0);
			
			// Clear with copy shader instead
			Util.DrawQuad(target);
			GL.Flush();
			
			GL.CopyTexImage2D(TextureTarget.Texture2D,0,PixelInternalFormat.Rgba,0,0,target.Width,target.Height,0);
			GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
			GL.Flush();
			
		}

		#endregion
		
		#region public
		public void Draw(TimeSpan time) {
			// build up list with potential parallel call to Update in mind.
			Dictionary<TextureFramebuffer, List<Effect>> effectsWithFbo = new Dictionary<TextureFramebuffer, List<Effect>>();
			List<Effect> effectsNoFbo = new List<Effect>();

			// Effects whose Visible returns false are skipped entirely this frame: they are
			// neither updated nor drawn.
			foreach(Effect e in _effects) {
				if(e.Visible(time) == false) continue;
				if(e.RenderTarget != null) {
					if(!effectsWithFbo.ContainsKey(e.RenderTarget)) {
						effectsWithFbo[e.RenderTarget] = new List<Effect>();
					}
					effectsWithFbo[e.RenderTarget].Add(e);
				} else {
					effectsNoFbo.Add(e);
				}
			}
			
			List<Effect> drawlist = new List<Effect>();
			foreach(TextureFramebuffer fbo in effectsWithFbo.Keys) {
				drawlist.AddRange(effectsWithFbo[fbo]);
			}
			drawlist.AddRange(effectsNoFbo);
			
			// Parallel.ForEach returns only after every Update has finished, so all effects are
			// updated before any drawing starts, while the GL calls stay on the calling thread.
			Parallel.ForEach(drawlist, effect => update(effect,time));
			
			// Effect rendering
			foreach(TextureFramebuffer fbo in effectsWithFbo.Keys) {
				// Targeted groups are drawn first, so screen effects drawn afterwards see this
				// frame's target contents; each target gets its own viewport and is cleared to
				// transparent black.
				if(_useFBO)fbo.BindFBO();
				GL.Viewport(0,0,fbo.Width,fbo.Height);
				GL.ClearColor(0,0,0,0);
				GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
				foreach(Effect e in effectsWithFbo[fbo]) {
					_watch.Reset();
					_watch.Start();					
					draw(e,time);
					_watch.Stop();
					// DrawTime is the wall-clock milliseconds of the draw call; GL commands may
					// still be executing when the watch stops.
					e.DrawTime = _watch.Elapsed.TotalMilliseconds;
				}
				
				// create crude deep copy if not using fbo.
				if(!_useFBO) {
					copyToTexture(fbo);
				}
			}
			// unbind fbo
			if(_useFBO)TextureFramebuffer.UnBindFBO();
			
			// Restores the configured screen viewport and clears the screen before the effects
			// without a target.
			GL.Viewport(Configuration.get().viewPort);
			GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
			
			foreach(Effect e in effectsNoFbo) {
				_watch.Reset();
				_watch.Start();
				GL.PushAttrib(AttribMask.AllAttribBits);
				draw(e,time);
				GL.PopAttrib();
				_watch.Stop();
				e.DrawTime = _watch.Elapsed.TotalMilliseconds;
			}

		}
		
		/// <summary>
		/// Returns null when no page has that name.
		/// </summary>
		public EffectPage GetPage(string name) {
			foreach(EffectPage p in _pages) {
				if(p.Name == name) {
					return p;
				}
			}
			return null;
		}

		public void EnsurePageExists(string name) {
			EffectPage page = GetPage(name);
			if(page == null) {
				page = new EffectPage();
				page.Name = name;
				_pages.Add(page);
			}
		}
		#region Effect object handling.
		
		/// <summary>
		/// Looks up the name among the registered types and creates an instance with the public
		/// parameterless constructor. Throws Error when no types are registered, when the name is
		/// unknown, or when the constructor throws (wrapping TargetInvocationException). The new
		/// effect is not added to the list.
		/// </summary>
		public Effect CreateEffect(string name)
		{
			_console.TraceInformation("creating effect object : " + name);
			
			if(!(_effectTypes.Count > 0)) 
				throw new Error("Missing effect dlls");
			if(!_effectTypes.ContainsKey(name)) 
				throw new Error("effect type: " + name + " not found in any of the effect dlls.");
			
			try {
				return  (Effect)Activator.CreateInstance(_effectTypes[name]);
			} catch(System.Reflection.TargetInvocationException e) {
				throw new Error(e);
			}

		}
		#endregion
		
		#region module loader
		/// <summary>
		/// Called from the constructor. Scans the assemblies already loaded in the current
		/// application domain and, in the one whose simple name is Talnetec.Core, registers every
		/// type deriving directly or indirectly from Effect. Dictionary.Add throws
		/// ArgumentException when two such types share a short name.
		/// </summary>
		private void loadAllModules()
		{
			
			foreach(Assembly ass in System.Threading.Thread.GetDomain().GetAssemblies())
			{
				if(ass.FullName.Split(',')[0] == "Talnetec.Core") {
					_console.TraceInformation("loading effect assembly: "+ ass);
					Type[] types = ass.GetTypes();
					foreach(Type type in types)
					{
						if(type.IsSubclassOf(typeof(Effect))) {
							_console.TraceInformation("adding type effect: "+ type);
							_effectTypes.Add(type.Name, type);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Errors from Util.LoadAssembly are wrapped in Error. Assigning through the indexer lets a
		/// later module replace a registered type with the same short name.
		/// </summary>
		public void LoadModule(string filename)
		{
			Assembly ass = null;
			try {
				ass = Util.LoadAssembly(filename);
			} catch (Exception e) {
				throw new Error(e);
			}
			
			_console.TraceInformation("loading effect assembly: "+ ass);
			Type[] types = ass.GetTypes();
			foreach(Type type in types)
			{
				if(type.IsSubclassOf(typeof(Effect))) {
					_console.TraceInformation("adding type effect: "+ type);
					_effectTypes[type.Name] = type;
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Clears only the effect list: pages, demo length and saved ViewOne state remain, and no
		/// event is raised.
		/// </summary>
		public void Clear() {
			_effects.Clear();
		}
		
		/// <summary>
		/// Inserts the effects at idx, keeping their order, and grows the demo length to the latest
		/// Stop when that is larger; it never shrinks here. Example: a 10 s demo with effects
		/// stopping at 8 s and 12 s becomes 12 s and raises DemoLengthChanged once. idx must lie
		/// between 0 and Count, as InsertRange requires.
		/// </summary>
		public void AddEffectsAt(int idx, Effect[] effects) {
			TimeSpan newTime = TimeSpan.FromSeconds(0);
			foreach(Effect effect in effects) {
				EnsurePageExists(effect.Page);
				if(effect.Stop > newTime)
					newTime = effect.Stop;
			}
			
			if(newTime > _demoLength) {
				_demoLength = newTime;
				if(DemoLengthChanged != null) DemoLengthChanged(this, EventArgs.Empty);
			}
			_effects.InsertRange(idx, effects);
			
			if(EffectlistUpdate != null) {
				EffectlistUpdate(this, EventArgs.Empty);
			}
		}

		public void AddEffect(Effect effect) {
			EnsurePageExists(effect.Page);
			if(effect.Stop > _demoLength) {
				_demoLength = effect.Stop;
				if(DemoLengthChanged != null) DemoLengthChanged(this, EventArgs.Empty);
			}
			_effects.Add(effect);
			if(EffectlistUpdate != null) {
				EffectlistUpdate(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Recomputes the demo length as the largest remaining Stop, which is zero for an empty
		/// list. Raises both events even when the effect was not in the list.
		/// </summary>
		public void RemoveEffect(Effect effect) {
			_effects.Remove(effect);
			
			// Recalculate demolength
			_demoLength = TimeSpan.FromMilliseconds(0);
			foreach(Effect e in _effects) {
				if(_demoLength < e.Stop) _demoLength = e.Stop;
			}
			
			if(DemoLengthChanged != null) DemoLengthChanged(this, EventArgs.Empty);
			if(EffectlistUpdate != null) {
				EffectlistUpdate(this, EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Swaps the effect with its predecessor; nothing moves when it is first, or absent
		/// (IndexOf gives -1, so idx - 1 is -2).
		/// </summary>
		public void MoveUp(Effect effect) {
			int idx = _effects.IndexOf(effect);
			if((idx - 1) >= 0) {
				_effects.Remove(effect);
				_effects.Insert(idx -1, effect);
			}
			if(EffectlistUpdate != null) {
				EffectlistUpdate(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Swaps the effect with its successor; nothing moves when it is already last.
		/// </summary>
		public void MoveDown(Effect effect) {
			int idx = _effects.IndexOf(effect);
			if((idx + 1) < _effects.Count) {
				_effects.Remove(effect);
				_effects.Insert(idx + 1, effect);
			}
			if(EffectlistUpdate != null) {
				EffectlistUpdate(this, EventArgs.Empty);
			}
		}


		public string[] GetPages() {
			List<string> pages = new List<string>();
			foreach(EffectPage p in _pages) {
				if(!pages.Contains(p.Name)) {
					pages.Add(p.Name);
				}
			}
			return pages.ToArray();
		}
		
		public Effect[] GetEffectsOnPage(string page) {
			List<Effect> effects = new List<Effect>();
			foreach(Effect e in _effects) {
				if(e.Page == page) {
					effects.Add(e);
				}
			}
			return effects.ToArray();
		}
		/// <summary>
		/// Solo view: records each effect's Enabled and RenderTarget, disables all the others, and
		/// sends eff to the screen by clearing its render target. If eff is not in the list, every
		/// effect ends up disabled.
		/// </summary>
		public void ViewOne(Effect eff) {
			foreach(Effect e in _effects) {
				_oldEnabled[e] = e.Enabled;
				_oldRT[e] = e.RenderTarget;
				if (e == eff) {
					e.RenderTarget = null;
					e.Enabled = true;
				} else {
					e.Enabled = false;
				}
			}
		}
		/// <summary>
		/// Restores the saved state only for effects that ViewOne recorded; effects added since
		/// then keep their current state.
		/// </summary>
		public void ViewOneOff() {
			foreach(Effect e in _effects) {
				if(_oldEnabled.ContainsKey(e)) {
					e.Enabled = _oldEnabled[e];
				}
				if(_oldRT.ContainsKey(e)) {
					e.RenderTarget = _oldRT[e];
				}
			}
		}
		#endregion
		#region serialize
		/// <summary>
		/// FileMode.Create creates or truncates the file; the finally block closes the stream even
		/// when serialization throws.
		/// </summary>
		public void SaveBin(string filename)
		{
			//Open our file.
			Stream writeStream = File.Open(filename, FileMode.Create);
			
			try {
				BinaryFormatter converter = new BinaryFormatter();
				converter.Serialize(writeStream, this);
			} finally {
				writeStream.Close();
			}
		}
		
		/// <summary>
		/// Concatenates each effect's own XML inside one effects element with no declaration. The
		/// page overload adds a declaration and a script root, and includes only that page's
		/// effects.
		/// </summary>
		public string ToXml() 
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("<effects>");
			foreach(Effect e in _effects) {
				sb.Append(e.ToXml());
			}
			sb.AppendLine("</effects>");
			return sb.ToString();
		}
		public string ToXml(string page) 
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("<?xml version=\"1.0\"?>");
			sb.AppendLine("<script> "); 
			sb.AppendLine("<effects>");
			foreach(Effect e in GetEffectsOnPage(page)) {
				sb.Append(e.ToXml());
			}
			sb.AppendLine("</effects>");
			sb.AppendLine("</script>");
			
			return sb.ToString();
		}
		#endregion
	}
}
