/*
 * Shows the contents of one virtual folder, chosen by parent ID, folder ID and folder key, and
 * lets the user open files from it. When the form loads, Tcl_VirtualFileManager.Current fills
 * FileList, and each entry becomes a list item showing name and extension, tagged with a copy of
 * the record. The Open menu and the Return key both go through OpenCurrentFile, which acts only on
 * plain files. UpdateActions enables Open only while exactly one item is selected. Errors in the
 * event handlers are reported through cl_Utils.ShowException rather than thrown out.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Dataset.CommonLib
{
  public partial class Tcl_VirtualFolder : Tcl_SecureWindow
  {
    private string _RootFolderName = null;
    private int    _ParentID = 0;
    private string _FolderID = null;
    private string _FolderKey = null;
    private Tcl_VirtualFileList FileList = null;

    /// <summary>
    /// Crea l'istanza della finestra di gestione dei files.
    /// </summary>
    /// <param name="rootFolderName">Cartella principale in cui creare le cartelle.</param>
    /// <param name="folderID">ID della cartella da Aprire.</param>
    /// <param name="folderKey">Key della cartella da Aprire.</param>
    public Tcl_VirtualFolder(string rootFolderName, string folderID, string folderKey) {
      InitializeComponent();
      _RootFolderName = rootFolderName;
      // Set to 0 here and never changed in this class, so LoadFolder always asks the manager for
      // parent 0.
      _ParentID = 0;
      _FolderID = folderID;
      _FolderKey = folderKey;

      FileList = new Tcl_VirtualFileList();
      // FolderPath returns RootFolderName, so the label shows the root folder name.
      lPath.Text = FolderPath;
    }
    /// <summary>
    /// Restituisce il percorso principale delle cartelle
    /// da gestire.
    /// </summary>
    public string RootFolderName {
      get {
        return _RootFolderName;
      }
    }
    /// <summary>
    /// Identifica il nodo genitore della cartella.
    /// </summary>
    public int ParentID {
      get {
        return _ParentID;
      }
    }

    /// <summary>
    /// Identifica la cartella da gestire.
    /// </summary>
    public string FolderID {
      get {
        return _FolderID;
      }
    }

    /// <summary>
    /// Key di Segregazione per la cartella.
    /// </summary>
    public string FolderKey {
      get {
        return _FolderKey;
      }
    }

    public string FolderPath {
      get {
        return RootFolderName;
      }
    }

    public Tcl_VirtualFile CurrentFile {
      get {
        Tcl_VirtualFile Result = null;
        // Returns null when nothing or more than one item is selected; the tag cast also gives
        // null for an item whose tag is not a Tcl_VirtualFile.
        if (lwListaFiles.SelectedIndices.Count == 1) {
          Result = lwListaFiles.Items[lwListaFiles.SelectedIndices[0]].Tag as Tcl_VirtualFile;
        }
        return Result;

      }
    }

    public override void UpdateActions() {
      base.UpdateActions();
      mnuApri.Enabled = (CurrentFile != null);
    }

    private void LoadFolder() {
      // A false result becomes an exception, which evFormLoad catches and shows.
      if (Tcl_VirtualFileManager.Current.LoadFolder(ParentID, FolderID, FolderKey, FileList)) {
        //-- Carichiamo gli elementi nella ListView
        LoadFileList(FileList);
      }
      else {
        throw new Exception("Non è stato possibile leggere il contenuto della cartella.");
      }
    }

    private void LoadFileList(Tcl_VirtualFileList List) {
      // Clearing first keeps a repeated load from duplicating items.
      lwListaFiles.Items.Clear();
      foreach (Tcl_VirtualFile F in List) {
        AddFileItem(F);
      }
    }

    private void AddFileItem(Tcl_VirtualFile vFileInfo) {
      ListViewItem item = new ListViewItem(vFileInfo.FileName);
      // The tag holds a separate copy, so changing it does not alter the record held in FileList.
      Tcl_VirtualFile tag = new Tcl_VirtualFile(vFileInfo);      //-- Eseguiamo una copia delle informazioni sul file.


      item.SubItems.Add(vFileInfo.FileExtension);
      item.Tag = tag;
      lwListaFiles.Items.Add(item);
    }

    private ListViewItem GetFileItem(Tcl_VirtualFile vFile) {
      ListViewItem Result = null;
      foreach (ListViewItem item in lwListaFiles.Items) {
        // Matches by ID and keeps scanning, so with duplicate IDs the last matching item is
        // returned; the result is null if none match.
        if (item.Tag != null && (item.Tag as Tcl_VirtualFile).ID == vFile.ID)
          Result = item;
      }
      return Result;
    }

    private void evFormLoad(object sender, EventArgs e) {
      cl_Utils.SetCursor();
      try {
        LoadFolder();
      }
      catch (Exception E) {
        cl_Utils.ShowException(E);
      }
      finally {
        cl_Utils.ResetCursor();
      }
    }

    private void evClick(object sender, EventArgs e) {
      if (sender == mnuChiudi)
        DialogResult = DialogResult.OK;
      if (sender == mnuApri)
        OpenCurrentFile();
    }

    private void OpenCurrentFile() {
      try {
        Tcl_VirtualFile vFile = CurrentFile;
        if (vFile != null) {
          cl_Utils.SetCursor();
          try {
            // Directories and the parent directory entry only beep; only faFile entries are
            // opened, and any other attribute does nothing.
            if (vFile.Attributes == Tcl_VirtualFileAttr.faDirectory) {
              cl_CoreDLL.MessageBeep(0);
            }
            else if (vFile.Attributes == Tcl_VirtualFileAttr.faParentDirectory) {
              cl_CoreDLL.MessageBeep(0);
            }
            else if (vFile.Attributes == Tcl_VirtualFileAttr.faFile) {
              if (!Tcl_VirtualFileManager.Current.OpenVirtualFile(vFile)) {
                cl_Utils.InformationDialog("Non è stato possibile aprire il file.");
              }
            }
          }
          finally {
            cl_Utils.ResetCursor();
          }
        }
      }
      catch (Exception E) {
        cl_Utils.ShowException(E);
      }

    }


    private void evOnChange(object sender, EventArgs e) {
      if (sender == lwListaFiles) {
        UpdateActions();
      }
    }

    private void evKeyDown(object sender, KeyEventArgs e) {
      if (sender == lwListaFiles) {
        if (e.KeyCode == Keys.Return) {
          // With no single selected item, Return only beeps.
          if (CurrentFile != null)
            OpenCurrentFile();
          else
            cl_CoreDLL.MessageBeep(0);
        }
      }
    }

  }
}
