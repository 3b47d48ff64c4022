/*
 * Shows a borderless launcher form whose controls write the player's choices into the object
 * returned by Configuration.get(). The checkbox handlers write fullscreen and volume as soon as
 * they change. Resolution, device and anti-aliasing are written only when the go image is clicked,
 * which also closes the form. The nogo image ends the process instead, and the mouse overrides let
 * the window be dragged by its background.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using launcher.Properties;

using Talnetec.Core;

namespace launcher
{
    /// <summary>
    /// Apart from the drag fields, the form keeps no copy of the choices; each handler writes
    /// straight into the shared Configuration.get() object, so code that reads it after the form
    /// closes sees the last values written here.
    /// </summary>
    public class frmLauncher : Form
    {
        public frmLauncher()
        {
            // InitializeComponent must come first: it creates the combo boxes and checkboxes and
            // fills the FSAA list with its three items, and every later line in the constructor
            // dereferences those controls.
            InitializeComponent();
            fillResolutions();
            // This must follow fillResolutions, or index 5 is out of range; it selects the sixth
            // entry, 1920x1080.
            this.comboBoxResosulotions.SelectedIndex = 5;
            // Selects the last entry, "4x", which btnOk_Click maps to Fsaa 4.
            this.comboBoxFSAA.SelectedIndex = this.comboBoxFSAA.Items.Count - 1;

            // Setting Checked raises CheckedChanged only when the value changes, so the writes
            // below always run and turn any nonzero stored volume, such as 64, into 128.
            cbxFS.Checked = Configuration.get().FullScreen ;
            // A stored Volume of 0 leaves the box unchecked; any other value, negative included,
            // checks it.
            cbxSound.Checked = ! (Configuration.get().Volume == 0);

            // Writing the checkbox state back here covers the case where assigning Checked raised
            // no CheckedChanged, so the configuration matches the form either way.
            Configuration.get().FullScreen = cbxFS.Checked;
            if (cbxSound.Checked)
            {
                Configuration.get().Volume = 128;  
            }
            else
            {
                Configuration.get().Volume = 0;
            }
        }

        /// <summary>
        /// A value type, so btnOk_Click unboxes SelectedItem with a cast; the resolution list uses
        /// the DropDownList style, which keeps the selection to the Reso items added by
        /// fillResolutions.
        /// </summary>
        struct Reso
        {
            public int Width, Height;
            /// <summary>
            /// The combo box shows items through ToString, so Width 1280 and Height 720 display as
            /// "1280x720".
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0}x{1}", Width, Height);
            }
        }

        /// <summary>
        /// The entries are not sorted, since 640x360 follows 1024x768, and the constructor selects
        /// by fixed index, so inserting or reordering an entry before 1920x1080 changes the default
        /// size.
        /// </summary>
        void fillResolutions()
        {
            this.comboBoxResosulotions.Items.Add( new Reso  { Width=640, Height=480 });
            this.comboBoxResosulotions.Items.Add( new Reso  { Width=800, Height=600 });
            this.comboBoxResosulotions.Items.Add( new Reso {Width=1024, Height=768});
            this.comboBoxResosulotions.Items.Add(new Reso {Width=640, Height=360});
            this.comboBoxResosulotions.Items.Add(new Reso {Width=1280, Height=720});
            this.comboBoxResosulotions.Items.Add(new Reso {Width=1920, Height=1080});
            this.comboBoxResosulotions.Items.Add(new Reso { Width = 5760, Height = 1080 });
        }

        private void frmLauncher_Load(object sender, EventArgs e)
        {

        }

        private void comboBoxResolutions_SelectedIndexChanged(object sender, EventArgs e)
        {
  
        }

        private void btnCncl_Click(object sender, EventArgs e)
        {
            // Ends the process at once with exit code -1, so Application.Run in SetConfiguration
            // never returns.
            System.Environment.Exit(-1);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Device and Resolution both come from the default display device; the form offers no
            // choice of monitor.
            Configuration.get().Device = OpenTK.DisplayDevice.Default;
            
            // The viewport takes the exact listed size, while Resolution on the next line may be a
            // different, closest mode, so the two can disagree, for example when the device has no
            // 5760x1080 mode.
            Configuration.get().viewPort = new Rectangle(0, 0, ((Reso)this.comboBoxResosulotions.SelectedItem).Width, ((Reso)this.comboBoxResosulotions.SelectedItem).Height);
            
            // OpenTK picks the default device's closest display mode to the chosen size at 32 bits
            // per pixel and 75 Hz.
            Configuration.get().Resolution = OpenTK.DisplayDevice.Default.SelectResolution(((Reso)this.comboBoxResosulotions.SelectedItem).Width, ((Reso)this.comboBoxResosulotions.SelectedItem).Height, 32, 75.0f);
            
            // Index 0 ("Off") and no selection (-1) both fall to the default and give Fsaa 0.
            switch (this.comboBoxFSAA.SelectedIndex)
            {
                // Maps the list position to a sample count: "2x" at index 1 gives 2 and "4x" at
                // index 2 gives 4.
                case 1: Configuration.get().Fsaa = 2; break;
                case 2: Configuration.get().Fsaa = 4; break;
                default: Configuration.get().Fsaa = 0; break;                    
            }
   
            // Closing the form lets Application.Run in SetConfiguration return with the
            // configuration filled in.
            this.Close();
        }

        private void cbxFS_CheckedChanged(object sender, EventArgs e)
        {
            // Also runs when the constructor assigns Checked, if that assignment changes the
            // value.
            Configuration.get().FullScreen = this.cbxFS.Checked;
        }

        private void folderBrowserDialog1_HelpRequest(object sender, EventArgs e)
        {

        }

        private void comboBoxDisplayDevices_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Sound is only on or off: checked writes 128, unchecked writes 0, and no level in between
        /// is offered.
        /// </summary>
        private void cbxSound_CheckedChanged(object sender, EventArgs e)
        {
            if (cbxSound.Checked)
            {
                Configuration.get().Volume = 128;
            }
            else
            {
                Configuration.get().Volume = 0;
            }
        }

        #region Mouse Draggin
        /// <summary>
        /// While a button is held, oldLoc is the press point in client coordinates; because the
        /// form moves under the cursor, that point stays fixed relative to the form for the whole
        /// drag.
        /// </summary>
        Point oldLoc;
        bool dragging = false;
        /// <summary>
        /// True from OnMouseDown until OnMouseUp; OnMouseMove moves the window only while it is
        /// set.
        /// </summary>
        bool down = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            oldLoc = new Point(this.Location.X, this.Location.Y);
        }

        /// <summary>
        /// The form receives mouse events only over its own background, since child controls take
        /// their own, so pressing on a combo box, checkbox or image never starts a drag.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Both axes must change before the window moves, so a purely horizontal or vertical
            // motion leaves it in place.
            if (down && e.X != oldLoc.X && e.Y != oldLoc.Y)
            {
                dragging = true;                    
                // The form moves with the cursor, so oldLoc stays the grab point: pressing at
                // (100, 50) and moving to (110, 55) shifts the window by (10, 5).
                Form.ActiveForm.SetDesktopLocation(this.Location.X + (e.X - oldLoc.X), this.Location.Y + (e.Y - oldLoc.Y));
            }
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            down = true;
            // Replaces the screen location stored by OnLoad, so drags are measured from the press
            // point in client coordinates.
            oldLoc = new Point(e.X, e.Y);
        }
        
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (dragging)
                this.dragging = false;
            // Clearing down stops further moves from shifting the window until the next press.
            down = false;
        }
       #endregion

       #region Generated code
        /// <summary>
        /// Sets FormBorderStyle to None and ControlBox to false, so the window has no title bar to
        /// drag by; the two images are wired to btnCncl_Click and btnOk_Click as their Click
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboBoxResosulotions = new System.Windows.Forms.ComboBox();
            this.cbxFS = new System.Windows.Forms.CheckBox();
            this.cbxSound = new System.Windows.Forms.CheckBox();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.comboBoxFSAA = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxResosulotions
            // 
            this.comboBoxResosulotions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxResosulotions.BackColor = System.Drawing.Color.Black;
            this.comboBoxResosulotions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxResosulotions.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxResosulotions.ForeColor = System.Drawing.Color.White;
            this.comboBoxResosulotions.Location = new System.Drawing.Point(440, 14);
            this.comboBoxResosulotions.Name = "comboBoxResosulotions";
            this.comboBoxResosulotions.Size = new System.Drawing.Size(96, 21);
            this.comboBoxResosulotions.TabIndex = 1;
            this.comboBoxResosulotions.SelectedIndexChanged += new System.EventHandler(this.comboBoxResolutions_SelectedIndexChanged);
            // 
            // cbxFS
            // 
            this.cbxFS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxFS.BackColor = System.Drawing.Color.Transparent;
            this.cbxFS.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbxFS.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbxFS.ForeColor = System.Drawing.Color.Black;
            this.cbxFS.Location = new System.Drawing.Point(340, 10);
            this.cbxFS.Name = "cbxFS";
            this.cbxFS.Size = new System.Drawing.Size(20, 27);
            this.cbxFS.TabIndex = 3;
            this.cbxFS.UseVisualStyleBackColor = false;
            this.cbxFS.CheckedChanged += new System.EventHandler(this.cbxFS_CheckedChanged);
            // 
            // cbxSound
            // 
            this.cbxSound.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxSound.BackColor = System.Drawing.Color.Transparent;
            this.cbxSound.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbxSound.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbxSound.ForeColor = System.Drawing.SystemColors.WindowText;
            this.cbxSound.Location = new System.Drawing.Point(339, 28);
            this.cbxSound.Name = "cbxSound";
            this.cbxSound.Size = new System.Drawing.Size(21, 27);
            this.cbxSound.TabIndex = 11;
            this.cbxSound.UseVisualStyleBackColor = false;
            this.cbxSound.CheckedChanged += new System.EventHandler(this.cbxSound_CheckedChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.AccessibleDescription = "Do not choose this one.";
            this.pictureBox1.AccessibleName = "What no go ?!";
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Image = global::launcher.Properties.Resources.nogo;
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new System.Drawing.Point(16, 16);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(58, 21);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 14;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.btnCncl_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox2.Image = global::launcher.Properties.Resources.go;
            this.pictureBox2.InitialImage = null;
            this.pictureBox2.Location = new System.Drawing.Point(478, 98);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(58, 21);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 15;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // comboBoxFSAA
            // 
            this.comboBoxFSAA.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxFSAA.BackColor = System.Drawing.Color.Black;
            this.comboBoxFSAA.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBoxFSAA.ForeColor = System.Drawing.Color.White;
            this.comboBoxFSAA.Items.AddRange(new object[] {
            "Off",
            "2x",
            "4x"});
            this.comboBoxFSAA.Location = new System.Drawing.Point(371, 14);
            this.comboBoxFSAA.Name = "comboBoxFSAA";
            this.comboBoxFSAA.Size = new System.Drawing.Size(58, 21);
            this.comboBoxFSAA.TabIndex = 16;
            // 
            // frmLauncher
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::launcher.Properties.Resources.launcher;
            this.ClientSize = new System.Drawing.Size(551, 131);
            this.ControlBox = false;
            this.Controls.Add(this.comboBoxFSAA);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.cbxSound);
            this.Controls.Add(this.comboBoxResosulotions);
            this.Controls.Add(this.cbxFS);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmLauncher";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Launch";
            this.Load += new System.EventHandler(this.frmLauncher_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
 
        
        #region Generated Variables
        /// <summary>
        /// Filled by fillResolutions and read by btnOk_Click through SelectedItem.
        /// </summary>
        private ComboBox comboBoxResosulotions;
        private CheckBox cbxFS;
        private CheckBox cbxSound;
        private FolderBrowserDialog folderBrowserDialog1;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        /// <summary>
        /// Holds "Off", "2x" and "4x"; unlike the resolution list it keeps the default editable
        /// style, so typed text can leave SelectedIndex at -1.
        /// </summary>
        private ComboBox comboBoxFSAA;
        private System.ComponentModel.IContainer components = null;
        #endregion
    }
}
