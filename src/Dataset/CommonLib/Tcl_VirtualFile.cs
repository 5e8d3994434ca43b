using System;
using System.IO;

namespace Dataset.CommonLib
{
  /// <summary>
  /// Record describing one file or folder entry of a virtual folder.
  /// </summary>
  public class Tcl_VirtualFile {
		public int	ID;								//-- Primary Key di identificazione file
		public int Parent_ID;							//-- ID della cartella genitore
    public string Folder_ID;					//-- id della cartella ("A" = generale; "R" = riservata) - Vedi Tcl_VirtualFileManager.Folders
    public string Folder_Key;					//-- Chiave di segregazione (1 cliente, 2 fornitore, 3 lavorante, ... vedi tTipoNome)
    public Tcl_VirtualFileAttr	Attributes;		//-- Attributi del file
    public string PathName;						//-- PathName Originale del file o della sua descrizione nella database - se file remoto
    public long FileSize;                       //-- Dimensioni in bytes (ove applicabile)
		public DateTime	FileDate;					//-- Data dell'ultima modifica 
    public bool ReadOnly;                       //-- Flag di Sola Lettura

		/// <summary>
		/// ID -1 marks an entry not yet numbered by the manager; see CreateNewID.
		/// </summary>
		public Tcl_VirtualFile() {
      ID = -1;
      FileDate = DateTime.Now;
      Attributes = Tcl_VirtualFileAttr.faFile;
		}

    /// <summary>
    /// Reads attributes, date and size from disk; each read fails silently and leaves the default.
    /// </summary>
    public Tcl_VirtualFile(string FileName)
      : this() {
      PathName = FileName;

      FileInfo Info = new FileInfo(PathName);

      try {
        System.IO.FileAttributes A = Info.Attributes;

        if ((A & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
          ReadOnly = true;

        if ((A & FileAttributes.Directory) == FileAttributes.Directory)
          Attributes = Tcl_VirtualFileAttr.faDirectory;       

      }
      catch {
        //-- Nel Pocket PC per alcuni files si ha errore
        //-- Non visualizziamo nessun messaggio.
      }

      try {
        FileDate = Info.LastWriteTime;
      }
      catch {
      }
      try {
        FileSize = Info.Length;
      }
      catch {
      }
    }
    ///<summary>
    ///Inizializzazione come Copia dell'istanza src.
    ///</summary>
    public Tcl_VirtualFile(Tcl_VirtualFile src)
      : this() {
      ID = src.ID;
      Parent_ID = src.Parent_ID;
      Folder_ID = src.Folder_ID;
      Folder_Key = src.Folder_Key;
      Attributes = src.Attributes;
      PathName = src.PathName;            
      ReadOnly = src.ReadOnly;
      FileSize = src.FileSize;
      FileDate = src.FileDate;
    }


    public string Path {
      get {
        return cl_Utils.ExtractFilePath(PathName);
      }
    }

    public string FileName {
      get {
        return cl_Utils.ExtractFileNameOnly(PathName);
      }
    }

    public string FileExtension {
      get {
        return cl_Utils.ExtractFileExtension(PathName);
      }
    }

    /// <summary>
    /// Assumes ExtractFileExtension keeps the leading dot, so the parts join back to the full name.
    /// </summary>
    public string FileFullName {
      get {
        return FileName + FileExtension;
      }
    }

    /// <summary>
    /// Con questa funzione andiamo ad assegnare un nuovo ID
    /// fornito dal gestore della cartella virtuale.
    /// </summary>
    public void CreateNewID() {      
        ID = Tcl_VirtualFileManager.Current.CreateNewFileID();
    }

    /// <summary>
    /// Con questa funzione andiamo a creare la rappresentazione
    /// testuale degli attributi del file virtuale
    /// </summary>
    /// <param name="vFile"></param>
    /// <returns></returns>
    public static string GetVirtualFileAttr(Tcl_VirtualFile vFile) {
      string Result = "";
      switch (vFile.Attributes) {
        case Tcl_VirtualFileAttr.faDirectory:
          Result = "D";
          if (vFile.ReadOnly)
            Result = "E";
          break;
        case Tcl_VirtualFileAttr.faFile:
          Result = "F";
          if (vFile.ReadOnly)
            Result = "G";
          break;

      }

      if (String.IsNullOrEmpty(Result))
        throw new Exception("Unsupported virtual file attribute");

      return Result;
    }

    /// <summary>
    /// Inverse of GetVirtualFileAttr; case and surrounding spaces are ignored, so " f" reads as F.
    /// A null Attr throws.
    /// </summary>
    public static void SetVirtualFileAttr(Tcl_VirtualFile vFile, string Attr) {
      Attr = Attr.ToUpper().Trim();
      if (Attr == "D") {
        vFile.Attributes = Tcl_VirtualFileAttr.faDirectory;
        vFile.ReadOnly = false;
      }
      else
        if (Attr == "E") {
          vFile.Attributes = Tcl_VirtualFileAttr.faDirectory;
          vFile.ReadOnly = true;
        }
        else
          if (Attr == "F") {
            vFile.Attributes = Tcl_VirtualFileAttr.faFile;
            vFile.ReadOnly = false;
          }
          else
            if (Attr == "G") {
              vFile.Attributes = Tcl_VirtualFileAttr.faFile;
              vFile.ReadOnly = true;
            }
            else
              throw new Exception("Unsupported virtual file attribute <" + Attr + ">");


    }

	}
}
