/*
 * Base form for the application's windows. It hides the control box, maximizes on the
 * ProfessionalW platform, restores saved grid layouts and calls UpdateActions on load, and saves
 * grids and restores the cursor on close. It can also renumber tab indices by screen position.
 * Tcl_RecordSelectWindow adds a selection contract whose defaults return null or false for
 * subclasses to override.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections;

namespace Dataset.CommonLib
{
	/// <summary>
	/// Summary description for Tcl_Window.
	/// </summary>
	public class Tcl_Window : Form
	{
		private System.Windows.Forms.Cursor SavedCursor = System.Windows.Forms.Cursor.Current;
		public static Tcl_SystemLog SystemLog = null;
		/// <summary>
		/// When true, both the grid restore at Load and the grid save at Closed are skipped.
		/// </summary>
		protected bool cl_SkipSaveGrids = false;

		public Tcl_Window()
		{
			this.Load += new EventHandler(evOnLoad);
			this.Closed+=new EventHandler(evClosed);

			this.ControlBox = false;
			this.MinimizeBox = false;
			if (cl_Utils.GetMobilePlatform() == Tcl_MobilePlatformType.ProfessionalW)
				this.WindowState = FormWindowState.Maximized;
		}

		public virtual void UpdateActions() 
		{
		}

		/// <summary>
		/// Returns the runtime type name, so each subclass gets its own ID without overriding.
		/// Tcl_SecureWindow uses it as the ACL key.
		/// </summary>
		public virtual string cl_WindowID() 
		{
			return this.GetType().Name;
		}
		
		private void evOnLoad(object sender, EventArgs e)
		{
			// The cursor captured here is put back when the window closes.
			this.SavedCursor = System.Windows.Forms.Cursor.Current;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

			if (!cl_SkipSaveGrids)
				cl_SecurityUtils.WindowManager.RestoreDBGrids(this);

			UpdateActions();
		}

		private void evClosed(object sender, EventArgs e)
		{
			if (!cl_SkipSaveGrids)
				cl_SecurityUtils.WindowManager.SaveDBGrids(this);

			System.Windows.Forms.Cursor.Current = SavedCursor;
		}

		#region Tab Order function
		private class TabSchemeComparer : System.Collections.IComparer
		{
			private Tcl_TabOrderScheme TabScheme;

			/// <summary>
			/// AcrossFirst orders by Top then Left, and any other scheme by Left then Top. For
			/// example, controls at (Left 10, Top 50) and (Left 100, Top 5) sort with the second
			/// first under AcrossFirst and the first first otherwise. Non-controls compare equal.
			/// </summary>
			public int Compare(object x, object y)
			{
				Control a = x as Control;
				Control b = y as Control;
				if( a==null || b==null )
					return 0;
				else
				{
					if( TabScheme == Tcl_TabOrderScheme.AcrossFirst )
					{
						if( a.Top < b.Top )
							return -1;
						else if( a.Top > b.Top )
							return 1;
						else
							return a.Left.CompareTo(b.Left);
					}
					else
					{
						if( a.Left < b.Left )
							return -1;
						else if( a.Left > b.Left )
							return 1;
						else
							return a.Top.CompareTo(b.Top);
					}
				}
			}


			public TabSchemeComparer(Tcl_TabOrderScheme CompareScheme)
			{
				this.TabScheme = CompareScheme;
			}
		}

		protected void SetTabOrder(Tcl_TabOrderScheme TabScheme, bool Recursive)
		{
			SetTabOrder(this, TabScheme, Recursive);
		}

		private void SetTabOrder(Control Source, Tcl_TabOrderScheme TabScheme, bool Recursive)
		{
			// Indices restart at 0 within each container. Any exception stops the renumbering
			// silently and leaves the indices already assigned.
			int i = 0;
			try
			{
				System.Collections.ArrayList list = new System.Collections.ArrayList();
				list.AddRange(Source.Controls);
				list.Sort(new TabSchemeComparer(TabScheme));
				foreach(Control c in list)
				{
					c.TabIndex = i++;
					if( c.Controls.Count > 0 && Recursive )
						SetTabOrder(c, TabScheme, Recursive);
				}
			}
			catch
			{}
		}
		#endregion
	}

	public class Tcl_RecordSelectWindow : Tcl_Window 
	{
		#region Selection Methods
		public Tcl_RecordSelectWindow() {}

		/// <summary>
		/// Shorthand for Select with an empty search buffer.
		/// </summary>
		public object Select()
		{
			return this.Select("");
		}

		public virtual object Select(string SearchBuffer)
		{
			return null; // Defer implementation to successors
		}
		#endregion

		#region Search Methods
		public virtual object GetFieldValue(string FieldName)
		{
			return null;
		}

		public virtual bool FindKey(object Key)
		{
			return false;
		}
		#endregion
	}
}
