using System;
using System.Windows.Forms;

namespace Apollo {
	/// <summary>
	/// Summary description for OffLineWnd.
	/// </summary>
	public class TAppOffLineWnd : Dataset.CommonLib.Tcl_SecureWindow {

		public TAppOffLineWnd() {
			this.Load += new EventHandler(this.evOnLoad);
		}

		private void evOnLoad(object sender, EventArgs e) {
			// Runs after the base load handler has already restored grids, so this setting only
			// governs saving on close.
			this.cl_SkipSaveGrids = !Program.MainDM.OptSaveGrids;
		}

		/// <summary>
		/// Automatically select all text when the textbox receives-focus
		/// </summary>
		protected void SelectAllOnFocus(TextBox control) {
			control.GotFocus += new System.EventHandler(this.evSelectOnFocus);
		}

		private void evSelectOnFocus(object sender, EventArgs e) {
			if( sender is TextBox ) {
				TextBox control = (TextBox)sender;
				// SelectAll is deferred until after focus handling completes, otherwise the
				// control could reset the selection.
				this.BeginInvoke(new MethodInvoker(delegate () { control.SelectAll(); }));
			}
		}

		/// <summary>
		/// Allow alternate '#' key input to act as decimal-point/period.
		/// </summary>
		/// <remarks>Safe workaround for missing period-key on some terminals' hardware-keyboards.</remarks>
		protected void SetInputPoundAsDecimal(TextBox control) {
			control.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.evPoundAsDecimal);
		}

		private void evPoundAsDecimal(object sender, System.Windows.Forms.KeyPressEventArgs e) {
			if( sender is TextBox ) {
				TextBox control = (TextBox)sender;
				if( e.KeyChar == '#' ) {
					// Always appends at the end, whatever the caret position, then moves the caret
					// after the new period.
					control.Text += ".";
					// NOTE: Advance the cursor/caret after the text is actually appended (refreshed)
					control.SelectionStart = control.Text.Length;
					control.SelectionLength = 0;
					// Marking handled stops the '#' itself from being inserted.
					e.Handled = true;
				}
			}
		}

	} // endclass
} // endnamespace
