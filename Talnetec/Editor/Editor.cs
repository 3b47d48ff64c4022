/*
 * Shows a Windows Forms editor beside the render window, listing the known effect types, the
 * effects now running, and a timeline grid with one cell per effect. The constructor fills the
 * type list, the running list and the grid once. The running list is rebuilt whenever the effect
 * manager raises EffectlistUpdate. The render loop calls ProcessEvents every frame; it pumps form
 * messages and refreshes the FPS label at most every 100 ms.
 */
using System.Drawing;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Talnetec.Core;
using Talnetec.Main;

namespace Talnetec.Editor
{
	/// <summary>
	/// Must be built after Core.Core.EffectManager and Core.Core.Music exist, since the constructor
	/// reads both.
	/// </summary>
	public class Editor : Form
	{	
		TimeSpan fpsRefreshRate = new TimeSpan(0,0,0,0,100);
		KickStart gioMain;
		private Talnetec.Editor.NodeGrid nodeGrid;
		/// <summary>
		/// Timeline pixels per second of music; an effect starting at 3.5 s is placed at x = 35.
		/// </summary>
		int gridScale = 10;
		
		/// <summary>
		/// Starts at DateTime.MinValue, so the first ProcessEvents call always updates the label.
		/// </summary>
		DateTime lastUpdate;
		
		private global::System.ComponentModel.IContainer components = null;
		
		public Editor(KickStart gioMain)
		{	
			InitializeComponent();
			this.gioMain =gioMain;
			// The label holds gioMain.RenderFrequency until ProcessEvents next writes the value it
			// is passed.
			fpsLbl.Text ="FPS: " + gioMain.RenderFrequency; 
			foreach(var effectName in Core.Core.EffectManager.EffectTypes.Keys) {
				effectList.Items.Add(effectName);
			}
			
			// Subscribing and then calling the handler once fills the list now and refills it on
			// each later update; Dispose removes the handler so the manager stops calling into
			// this form.
			Core.Core.EffectManager.EffectlistUpdate+= OnEffectlistUpdate; 			
			OnEffectlistUpdate(this, EventArgs.Empty);
		
			// Row counter: each effect gets its own row, in the order the manager lists them, so
			// cells never share a row.
			int l = 0;
			foreach(var effect in Core.Core.EffectManager.Effects){
				// Grid width is the music length in seconds times 10, matching gridScale only
				// while gridScale stays 10; a 90.7 s track truncates to 900 columns, and the
				// height is kept.
				nodeGrid.GridSize = new Size((int)Core.Core.Music.Length.TotalSeconds*10,nodeGrid.GridSize.Height);
				// Width comes from duration: an effect running from 2 s to 5 s is (5 - 2) * 10 =
				// 30 cells wide.
				var c = new GridCell(new Point((int)(effect.Start.TotalSeconds*gridScale),l++)){
					Text = effect.Name,
					Width=(int)((effect.Stop-effect.Start).TotalSeconds*gridScale)
				};
				nodeGrid.Workspace.GridCells.Add(c);
			}
		}
	
		/// <summary>
		/// Rebuilds the list from scratch, numbering only running effects from 1 and showing each
		/// one's type and draw time.
		/// </summary>
		public void OnEffectlistUpdate(object sender,EventArgs e){
			this.activeList.Items.Clear();
			var  i="";
			int j=1;
			
			foreach(var effect in Core.Core.EffectManager.Effects){
				// Visibility is asked at the current music position, so the list is a snapshot
				// that stays as it is until the next EffectlistUpdate.
				if(effect.Visible(Core.Core.Music.Pos)){
					// GetType() prints the namespace-qualified type name, for example
					// Talnetec.Effects.Distort.
					i = (j++) + " - " +effect.Name+" (" + effect.GetType() +")  Perf: " + effect.DrawTime; 
					activeList.Items.Add(i);
				}
			}
			
		}
		
		public void ProcessEvents(double fps){
			// Pumps pending form messages between render frames so the editor stays responsive.
			Application.DoEvents();
			
			// Compares wall-clock time, so the label changes at most ten times a second however
			// often frames arrive; fps is shown unformatted.
			if(DateTime.Now-lastUpdate>=fpsRefreshRate){
				lastUpdate = DateTime.Now;
				this.fpsLbl.Text ="FPS: " + fps; 
			}
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Unsubscribes before the controls are disposed, so a later EffectlistUpdate no longer
			// reaches the cleared activeList.
			if( disposing )
				Core.Core.EffectManager.EffectlistUpdate -= OnEffectlistUpdate;
			if( disposing && components != null)
				components.Dispose();
			base.Dispose( disposing );
		}
		
		#region Windows Forms Designer generated code
		/// <summary>
		/// The left split holds the running list above the type list, and the right split holds the
		/// property grid above the scrolling node grid; cells are 1 pixel wide and 25 high, so one
		/// grid column is one timeline unit.
		/// </summary>
		private void InitializeComponent()
		{
			this.effectList = new global::System.Windows.Forms.ListBox();
			this.activeGrp = new global::System.Windows.Forms.GroupBox();
			this.activeList = new global::System.Windows.Forms.CheckedListBox();
			this.statusStrip1 = new global::System.Windows.Forms.StatusStrip();
			this.fpsLbl = new global::System.Windows.Forms.ToolStripStatusLabel();
			this.loadingLbl = new global::System.Windows.Forms.ToolStripStatusLabel();
			this.loadingBar = new global::System.Windows.Forms.ToolStripProgressBar();
			this.propsGrp = new global::System.Windows.Forms.GroupBox();
			this.propertyGrid1 = new global::System.Windows.Forms.PropertyGrid();
			this.panel1 = new global::System.Windows.Forms.Panel();
			this.splitContainer1 = new global::System.Windows.Forms.SplitContainer();
			this.splitContainer2 = new global::System.Windows.Forms.SplitContainer();
			this.splitContainer3 = new global::System.Windows.Forms.SplitContainer();
			this.nodeGrid = new global::Talnetec.Editor.NodeGrid();
			this.activeGrp.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.propsGrp.SuspendLayout();
			this.panel1.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.splitContainer3.Panel1.SuspendLayout();
			this.splitContainer3.Panel2.SuspendLayout();
			this.splitContainer3.SuspendLayout();
			this.SuspendLayout();
			// 
			// effectList
			// 
			this.effectList.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
			this.effectList.FormattingEnabled = true;
			this.effectList.Location = new global::System.Drawing.Point(2, 3);
			this.effectList.Name = "effectList";
			this.effectList.Size = new global::System.Drawing.Size(320, 290);
			this.effectList.TabIndex = 0;
			// 
			// activeGrp
			// 
			this.activeGrp.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
			this.activeGrp.Controls.Add(this.activeList);
			this.activeGrp.Location = new global::System.Drawing.Point(3, 3);
			this.activeGrp.Name = "activeGrp";
			this.activeGrp.Size = new global::System.Drawing.Size(322, 149);
			this.activeGrp.TabIndex = 1;
			this.activeGrp.TabStop = false;
			this.activeGrp.Text = "Active";
			// 
			// activeList
			// 
			this.activeList.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
			this.activeList.FormattingEnabled = true;
			this.activeList.Location = new global::System.Drawing.Point(6, 20);
			this.activeList.Name = "activeList";
			this.activeList.Size = new global::System.Drawing.Size(310, 124);
			this.activeList.TabIndex = 0;
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
									this.fpsLbl,
									this.loadingLbl,
									this.loadingBar});
			this.statusStrip1.Location = new global::System.Drawing.Point(0, 469);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new global::System.Drawing.Size(918, 22);
			this.statusStrip1.TabIndex = 2;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// fpsLbl
			// 
			this.fpsLbl.Name = "fpsLbl";
			this.fpsLbl.Size = new global::System.Drawing.Size(29, 17);
			this.fpsLbl.Text = "FPS:";
			// 
			// loadingLbl
			// 
			this.loadingLbl.Name = "loadingLbl";
			this.loadingLbl.Size = new global::System.Drawing.Size(48, 17);
			this.loadingLbl.Text = "Loading:";
			// 
			// loadingBar
			// 
			this.loadingBar.Name = "loadingBar";
			this.loadingBar.Size = new global::System.Drawing.Size(100, 16);
			// 
			// propsGrp
			// 
			this.propsGrp.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right;
			this.propsGrp.Controls.Add(this.propertyGrid1);
			this.propsGrp.Location = new global::System.Drawing.Point(422, 3);
			this.propsGrp.Name = "propsGrp";
			this.propsGrp.Size = new global::System.Drawing.Size(160, 226);
			this.propsGrp.TabIndex = 3;
			this.propsGrp.TabStop = false;
			this.propsGrp.Text = "Properties";
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
			this.propertyGrid1.Location = new global::System.Drawing.Point(8, 21);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new global::System.Drawing.Size(151, 199);
			this.propertyGrid1.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.AutoScroll = true;
			this.panel1.Controls.Add(this.nodeGrid);
			this.panel1.Dock = global::System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new global::System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new global::System.Drawing.Size(585, 225);
			this.panel1.TabIndex = 5;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
			this.splitContainer1.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitContainer1.Location = new global::System.Drawing.Point(1, 1);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer3);
			this.splitContainer1.Size = new global::System.Drawing.Size(917, 465);
			this.splitContainer1.SplitterDistance = 326;
			this.splitContainer1.TabIndex = 6;
			// 
			// splitContainer2
			// 
			this.splitContainer2.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitContainer2.Dock = global::System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.Location = new global::System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Orientation = global::System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.activeGrp);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.effectList);
			this.splitContainer2.Size = new global::System.Drawing.Size(326, 465);
			this.splitContainer2.SplitterDistance = 157;
			this.splitContainer2.TabIndex = 0;
			// 
			// splitContainer3
			// 
			this.splitContainer3.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
			this.splitContainer3.Dock = global::System.Windows.Forms.DockStyle.Fill;
			this.splitContainer3.Location = new global::System.Drawing.Point(0, 0);
			this.splitContainer3.Name = "splitContainer3";
			this.splitContainer3.Orientation = global::System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer3.Panel1
			// 
			this.splitContainer3.Panel1.Controls.Add(this.propsGrp);
			// 
			// splitContainer3.Panel2
			// 
			this.splitContainer3.Panel2.Controls.Add(this.panel1);
			this.splitContainer3.Size = new global::System.Drawing.Size(587, 465);
			this.splitContainer3.SplitterDistance = 234;
			this.splitContainer3.TabIndex = 0;
			// 
			// nodeGrid
			// 
			this.nodeGrid.AllowDrop = true;
			this.nodeGrid.BackColor = global::System.Drawing.SystemColors.ControlLight;
			this.nodeGrid.CellSize = new global::System.Drawing.Size(1, 25);
			this.nodeGrid.Cursor = global::System.Windows.Forms.Cursors.Hand;
			this.nodeGrid.GridCoords = false;
			this.nodeGrid.GridLineColor = global::System.Drawing.SystemColors.ControlDark;
			this.nodeGrid.GridSize = new global::System.Drawing.Size(100, 100);
			this.nodeGrid.Location = new global::System.Drawing.Point(0, 0);
			this.nodeGrid.Name = "nodeGrid";
			this.nodeGrid.Size = new global::System.Drawing.Size(585, 225);
			this.nodeGrid.TabIndex = 4;
			// 
			// Editor
			// 
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new global::System.Drawing.Size(918, 491);
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.statusStrip1);
			this.Name = "Editor";
			this.Text = "Editor";
			this.activeGrp.ResumeLayout(false);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.propsGrp.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			this.splitContainer3.Panel1.ResumeLayout(false);
			this.splitContainer3.Panel2.ResumeLayout(false);
			this.splitContainer3.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
 		private global::System.Windows.Forms.GroupBox activeGrp;
		private global::System.Windows.Forms.StatusStrip statusStrip1;
		private global::System.Windows.Forms.ToolStripStatusLabel fpsLbl;
		private global::System.Windows.Forms.ListBox effectList;
		private global::System.Windows.Forms.CheckedListBox activeList;
		private global::System.Windows.Forms.ToolStripStatusLabel loadingLbl;
		private global::System.Windows.Forms.GroupBox propsGrp;
		private global::System.Windows.Forms.PropertyGrid propertyGrid1;
		private global::System.Windows.Forms.ToolStripProgressBar loadingBar;
		private global::System.Windows.Forms.Panel panel1;
		private global::System.Windows.Forms.SplitContainer splitContainer1;
		private global::System.Windows.Forms.SplitContainer splitContainer2;
		private global::System.Windows.Forms.SplitContainer splitContainer3;
	}
}
