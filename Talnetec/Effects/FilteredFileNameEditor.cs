/*
 * Lets a property grid edit a file-name property through a modal open-file dialog filtered to .utd
 * files, keeping only the chosen file's name without its folder.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.IO;

namespace Talnetec.Effects
{
	
	internal class FilteredFileNameEditor:UITypeEditor{
        private OpenFileDialog ofd = new OpenFileDialog();
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
 
        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            ofd.RestoreDirectory = true;
            ofd.Filter = "Utd files|*.utd|All Files|*.*";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                return Path.GetFileName(ofd.FileName);
            }
            else return base.EditValue(context, provider, value);
        }
	}
}
