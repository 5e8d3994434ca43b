/*
 * Provides the Firebird back end of a database utility class: it reads connection settings from a
 * config file, builds a connection string, checks the server by reading one row of a system table,
 * and serves security data, grid column layouts and virtual file storage. Each method that queries
 * the server opens its own connection through NewConnection(true) and its own transaction through
 * NewTransaction, and disposes both with using blocks. LoadDBConfiguration has to run before
 * ConnectDB and the data methods, since it fills _ConnectionString and the flags they read.
 * ConnectDB sets DataBaseavailable, which decides whether expired XML cache files under CachePath
 * are refreshed and whether UpdateUser writes at all. When CacheSecurity is set, the security
 * loaders read users, groups, memberships and ACL entries through XML cache files kept for
 * CacheExpiration.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

using Dataset.CommonLib;
using FirebirdSql.Data.FirebirdClient;

namespace Dataset.CommonLib.Data.Firebird
{
/// <summary>
/// Overrides the configuration, connection and persistence hooks of Tcl_DBUtilsDM for a Firebird
/// server reached through FirebirdSql.Data.FirebirdClient.
/// </summary>
public class Tcl_IBUtilsDM: Tcl_DBUtilsDM
{
  /// <summary>
  /// Set to true only in ConnectDB, once the system-table query returns a row; nothing shown sets
  /// it back to false.
  /// </summary>
  public bool DataBaseavailable
  {
    get
    {
      return _DataBaseavailable;
    }
  }

  /// <summary>
  /// Appends the pooling options to the base string built by LoadDBConfiguration, so the pool
  /// setting is read on each call. With pooling, the pool holds at most 15 connections with a
  /// 60-second lifetime.
  /// </summary>
  public string ConnectionString
  {
    get
    {
      string S = _ConnectionString;
      if (UseConnectionPool) {
        S += ";Pooling=true;MinPoolSize=0;MaxPoolSize=15;Connection Lifetime=60";
      } else {
        S += ";Pooling=false";
      }
      return S;
    }
  }



  /// <summary>
  /// Empty until LoadDBConfiguration runs, so ConnectionString is only usable after that call.
  /// </summary>
  private string _ConnectionString = "";
	private bool _DataBaseavailable = false;
	/// <summary>
	/// Holds the whole result of the system-table query, or the same table read back from its XML
	/// cache copy.
	/// </summary>
	public DataTable _SystemTable = null;
	/// <summary>
	/// First row of _SystemTable; it stays null when neither the server nor the cache supplied a
	/// row, and then ConnectDB throws.
	/// </summary>
	public DataRow SystemTable = null;
	/// <summary>
	/// A cache file counts as valid for this long after its creation time: 6 hours by default.
	/// </summary>
	public TimeSpan CacheExpiration = new TimeSpan(6, 0, 0);

	protected string UserName = string.Empty;
	protected string Password = string.Empty;
	protected string DataBaseName = string.Empty;
	protected string ServerName = string.Empty;
	protected int ServerPort = 0;
	protected bool AutoConnect = false;
	protected bool CacheSecurity = false;
	protected bool DataBaseOffline = false;
	protected bool UseConnectionPool = false;
	/// <summary>
	/// LoadDBConfiguration puts this back to 10 when the config file yields 0.
	/// </summary>
	protected int ConnectionTimeout = 10; // Secondi
	// --------------------------------------------------------------
	public Tcl_IBUtilsDM()
	{
	}
	// --------------------------------------------------------------
	public static string CachePath
	{
	  get
	  {
	    // The folder is created on first use, so callers can write into it without checking. The
	    // returned path has no trailing separator, which is why callers wrap it in PathTerminate.
	    string Path = cl_Utils.ApplicationPath + @"\Cache";
	    if (!Directory.Exists(Path)) cl_Utils.CreateDirTree(Path);
	    return Path;
	  }
	}
	// --------------------------------------------------------------
	protected override void LoadDBConfiguration()
	{
	  // Each Settings call with the Load operation reads the named key into the field passed by
	  // ref.
	  Tcl_ConfigFile CfgFile = new Tcl_ConfigFile(CfgFileName());
		Tcl_ConfigFile.Operation Op;
		Op = Tcl_ConfigFile.Operation.Load;
		CfgFile.SettingsString("User", Op, ref UserName);
		CfgFile.SettingsString("Password", Op, ref Password);
                // The stored password is kept encoded and is decoded here before it goes into the
                // connection string.
                Password = cl_Utils.DecodeStr(Password);
		CfgFile.SettingsString("DataBaseName", Op, ref DataBaseName);
		CfgFile.SettingsString("ServerName", Op, ref ServerName);
		CfgFile.SettingsInt("ServerPort", Op, ref ServerPort);
		CfgFile.SettingsBool("AutoConnect", Op, ref AutoConnect);
		CfgFile.SettingsBool("CacheSecurity", Op, ref CacheSecurity);
		CfgFile.SettingsBool("DataBaseOffLine", Op, ref DataBaseOffline);
		CfgFile.SettingsBool("UseConnectionPool", Op, ref UseConnectionPool);
		CfgFile.SettingsInt("ConnectionTimeout", Op, ref ConnectionTimeout);
	        if (ConnectionTimeout == 0) ConnectionTimeout = 10;
	  
		// Base string with dialect 3, no character set, 8192-byte packets and the configured
		// timeout. Example: ServerPort 3050 and timeout 10 give "...; Port=3050;...;Connection
		// Timeout=10".
		_ConnectionString = "User=" + UserName + ";Password=" + Password + ";Database=" + DataBaseName + ";DataSource="
	    + ServerName + "; Port=" + ServerPort.ToString() + ";Dialect=3; Charset=NONE;Role=;Packet Size=8192;ServerType=0;Connection Timeout="
	    + ConnectionTimeout.ToString();
	}
	// --------------------------------------------------------------
	protected override void ConnectDB()
	{
	  try
	  {
	    // An offline configuration skips the server: the throw sends control to the catch, which
	    // loads the cached system table instead.
	    if (DataBaseOffline) throw new Tcl_Exception("Offline database cache missing.");
      using (FbConnection Conn = NewConnection(true))
      {
        using (FbTransaction Tran = NewTransaction(Conn))
        {
          try
          {
            // Only one row is read; having a row is what marks the database as available.
            _SystemTable = cl_IBUtils.ExecuteIBQuery("SELECT FIRST 1 * FROM " + cl_DBUtilsDM.cl_DB_SYSTABLE, Tran);
            if (_SystemTable.Rows.Count > 0) 
            {
  		        _DataBaseavailable = true;
		          SystemTable = _SystemTable.Rows[0];
		          CurrentDBVersion = cl_Utils.ToString(SystemTable["DB_VERSION"]);
		          // The table is named before WriteXml so the cache file carries a table name. The
		          // catch block reads this file back when the server cannot be reached.
		          _SystemTable.TableName = cl_DBUtilsDM.cl_DB_SYSTABLE;
						  _SystemTable.WriteXml(cl_Utils.PathTerminate(CachePath) + cl_DBUtilsDM.cl_DB_SYSTABLE + ".XML", XmlWriteMode.WriteSchema);
		        }
            // The transaction only read data, so it is rolled back rather than committed.
            Tran.Rollback();
          }
          finally
          {
            Tran.Dispose();
          }
        }
      }
	  }
	  catch(Exception E)
	  {
		  // Fallback for any failure above, including the offline case: the last cached copy of
		  // the system table, written with its schema, is read back.
		  if (File.Exists(cl_Utils.PathTerminate(CachePath) + cl_DBUtilsDM.cl_DB_SYSTABLE + ".XML"))
		  {
  		  _SystemTable = new DataTable();
  		  _SystemTable.ReadXml(cl_Utils.PathTerminate(CachePath) + cl_DBUtilsDM.cl_DB_SYSTABLE + ".XML");
  		  if (_SystemTable.Rows.Count > 0) SystemTable = _SystemTable.Rows[0];
		  }
		  // When neither source gave a row, the error is rethrown with the original message only.
		  // Otherwise it is swallowed, and callers carry on with the cached row.
		  if (SystemTable == null) throw new Exception(E.Message);
	  }
	}
	// --------------------------------------------------------------
	public FbTransaction NewTransaction(FbConnection Conn)
	{
	  FbTransactionOptions TranOps;
	  TranOps = new FbTransactionOptions();
	  // Read-committed with record versions lets readers see the last committed version of a row
	  // instead of waiting on writers. NoWait makes a lock conflict fail at once instead of
	  // blocking.
	  TranOps.TransactionBehavior = FbTransactionBehavior.ReadCommitted | FbTransactionBehavior.RecVersion | FbTransactionBehavior.NoWait;
	  return Conn.BeginTransaction(TranOps);
	}
	// --------------------------------------------------------------
	public FbConnection NewConnection()
	{
	  // Returns a connection that is not yet open; the caller opens and disposes it.
	  return NewConnection(false);
	}
	// --------------------------------------------------------------
  public FbConnection NewConnection(bool AutoOpen)
  {
    // With AutoConnect set and no network detected, a GPRS connection is set up before the
    // FbConnection is created.
    if (AutoConnect)
    {
      if (!cl_Utils.IsNetworkConnected())
      {
				cl_GPRSConnection.Setup("http://www.softhouse.example");
      }
    }
    // Each call builds a new connection from ConnectionString. The caller owns it, and each caller
    // here disposes it with using.
    FbConnection Result = new FbConnection(ConnectionString);
    if (AutoOpen) Result.Open();
    return Result;
  }
	// --------------------------------------------------------------
	private DataTable CacheExecuteQuery(string ASQL, string TableName)
	{
	  // Returns the cached table when it can be read, otherwise the result of the live query.
	  DataTable Result = new DataTable();
	  string FileName = cl_Utils.PathTerminate(CachePath) + TableName + ".XML";
	  try
	  {
	    // Any read failure, such as a missing or unreadable cache file, falls through to a live
	    // query; so does a file past CacheExpiration while the server is available.
	    if (DataBaseavailable && DateTime.Now.Subtract(new FileInfo(FileName).CreationTime) > CacheExpiration)
	      throw new Tcl_Exception("Cache expired.");
	    // When the server is not available, the age check is skipped, so an old cache file is
	    // still used offline.
	    Result.ReadXml(FileName);
	  }
	  catch
	  {
      // A failure of this live query leaves the method as an exception. The transaction only
      // reads, so it is disposed without a commit.
      using (FbConnection Conn = NewConnection(true))
      {
        using (FbTransaction Tran = NewTransaction(Conn))
        {
          Result = cl_IBUtils.ExecuteIBQuery(ASQL, Tran);
        }
      }
	  }
	  Result.TableName = cl_DBUtilsDM.cl_DB_USERS_TABLE;
	  return Result;
	}
	// --------------------------------------------------------------
	private void CacheSaveQuery(DataTable T, string TableName)
	{
	  // The cache is written only when no file exists or the existing one has expired, so a fresh
	  // file keeps its creation time and with it its expiry.
	  string FileName = cl_Utils.PathTerminate(CachePath) + TableName + ".XML";
	  // WriteXml needs a table name, and the name set here matches the file name.
	  T.TableName = TableName;
	  if (File.Exists(FileName))
	  {
	    FileInfo FI = new FileInfo(FileName);
	    if (DateTime.Now.Subtract(FI.CreationTime) > CacheExpiration)
			{
			  try
			  {
			    // Deletion errors are ignored; the file then still exists and is not rewritten
			    // below.
			    File.Delete(FileName);
			  }
			  catch{}
			}
	  }
	  if (!File.Exists(FileName))
	  {
	    try
	    {
	      // Write errors are ignored as well; if the file cannot be read later, the next cached
	      // load goes to the server.
	      T.WriteXml(FileName, XmlWriteMode.WriteSchema);
	    }
	    catch{}
	  }
	}
	// --------------------------------------------------------------
	public override bool LoadUsers(Tcl_UserList UserList)
	{
	  DataTable DT = null;
	  string SQLText = "SELECT USERNAME,PWD,NOME_COMPLETO,MUST_CHANGE_PWD,CANNOT_CHANGE_PWD FROM " + cl_DBUtilsDM.cl_DB_USERS_TABLE;
	  // With CacheSecurity on, the rows may come from the XML cache; with it off, they come from
	  // the server.
	  if (CacheSecurity) DT = CacheExecuteQuery(SQLText, cl_DBUtilsDM.cl_DB_USERS_TABLE);
	  else
	  {
      using (FbConnection Conn = NewConnection(true))
      {
        using (FbTransaction Tran = NewTransaction(Conn))
        {
          DT = cl_IBUtils.ExecuteIBQuery(SQLText, Tran);
        }
      }
	  }
	  try {
	    foreach(DataRow R in DT.Rows)
	    {
	      Tcl_UserItem UI;
	      UI = UserList.Add(R["UserName"].ToString());
	      UI.Password = R["PWD"].ToString();
	      UI.NomeCompleto = R["NOME_COMPLETO"].ToString();
	      // Flags are stored as 'S' for yes. MUST_CHANGE_PWD 'S' sets MustChangePassword, while
	      // CANNOT_CHANGE_PWD 'S' clears CanChangePassword. Any other value, including the empty
	      // text of a NULL column, allows the change and does not require it.
	      UI.MustChangePassword = (R["MUST_CHANGE_PWD"].ToString() == "S");
	      UI.CanChangePassword = (R["CANNOT_CHANGE_PWD"].ToString() != "S");
	    }
	    // The cache is refreshed after the rows are copied; CacheSaveQuery leaves an unexpired
	    // file untouched.
	    if (CacheSecurity) CacheSaveQuery(DT, cl_DBUtilsDM.cl_DB_USERS_TABLE);
	  } finally {
		  // DT is disposed even when a row fails to convert, and that exception still reaches the
		  // caller.
		  DT.Dispose();
	  }
	  // Returns true on every normal exit; failures surface as exceptions.
	  return true;
	}
	// --------------------------------------------------------------
	public override bool LoadGroups(Tcl_UserGroupList GroupList)
	{
	  DataTable DT = null;
	  string SQLText = "SELECT GROUPNAME,DESCRIZIONE FROM " + cl_DBUtilsDM.cl_DB_GROUPS_TABLE;
	  // Same read path as LoadUsers: the cache through CacheExecuteQuery when CacheSecurity is on,
	  // the server otherwise.
	  if (CacheSecurity) DT = CacheExecuteQuery(SQLText, cl_DBUtilsDM.cl_DB_GROUPS_TABLE);
	  else
	  {
      using (FbConnection Conn = NewConnection(true))
      {
        using (FbTransaction Tran = NewTransaction(Conn))
        {
          DT = cl_IBUtils.ExecuteIBQuery(SQLText, Tran);
        }
      }
	  }
	  try {
	    foreach(DataRow R in DT.Rows)
	    {
	      Tcl_UserGroupItem UGI;
	      UGI = GroupList.Add(R["GROUPNAME"].ToString());
	      UGI.Descrizione = R["DESCRIZIONE"].ToString();
	    }
	    if (CacheSecurity) CacheSaveQuery(DT, cl_DBUtilsDM.cl_DB_GROUPS_TABLE);
	  } finally {
		  DT.Dispose();
	  }
	  return true;
	}
	// --------------------------------------------------------------
	public override bool LoadMemberships(Tcl_UserMembershipList MembershipList)
	{
	  DataTable DT = null;
	  string SQLText = "SELECT USERNAME, GROUPNAME FROM " + cl_DBUtilsDM.cl_DB_MEMBERSHIP_TABLE;
	  // Same cache-or-server read path as LoadUsers; each row below adds one user and group pair.
	  if (CacheSecurity) DT = CacheExecuteQuery(SQLText, cl_DBUtilsDM.cl_DB_MEMBERSHIP_TABLE);
	  else
	  {
      using (FbConnection Conn = NewConnection(true))
      {
        using (FbTransaction Tran = NewTransaction(Conn))
        {
          DT = cl_IBUtils.ExecuteIBQuery(SQLText, Tran);
        }
      }
	  }
	  try {
	    foreach(DataRow R in DT.Rows)
	    {
	      MembershipList.Add(R["USERNAME"].ToString(), R["GROUPNAME"].ToString());
	    }
	    if (CacheSecurity) CacheSaveQuery(DT, cl_DBUtilsDM.cl_DB_MEMBERSHIP_TABLE);
	  } finally {
		  DT.Dispose();
	  }
	  return true;
	}
	// --------------------------------------------------------------
	private Tcl_ACL_EntryStatus StrToEntryStatus(string Status)
	{
	  // 'S' gives aesEnabled and 'N' gives aesDisabled. Anything else, including lowercase letters
	  // or the empty text of a NULL column, stays aesUnassigned.
	  Tcl_ACL_EntryStatus Result = Tcl_ACL_EntryStatus.aesUnassigned;
	  if (Status == "S") Result = Tcl_ACL_EntryStatus.aesEnabled;
	  if (Status == "N") Result = Tcl_ACL_EntryStatus.aesDisabled;
	  return Result;
	}
	// --------------------------------------------------------------
	public override bool LoadACL(Tcl_ACLList ACLList)
	{
	  DataTable DT = null;
	  string SQLText = "SELECT TIPO_ACL, NOME_ACL, TIPO_TARGET, NOME_TARGET, ACL_READ, ACL_CHANGE, ACL_CREATE, ACL_DELETE, ACL_PRINT FROM " + cl_DBUtilsDM.cl_DB_ACL_TABLE;
	  if (CacheSecurity) DT = CacheExecuteQuery(SQLText, cl_DBUtilsDM.cl_DB_ACL_TABLE);
	  else
	  {
      using (FbConnection Conn = NewConnection(true))
      {
        using (FbTransaction Tran = NewTransaction(Conn))
        {
          DT = cl_IBUtils.ExecuteIBQuery(SQLText, Tran);
        }
      }
	  }
	  try {
	    foreach(DataRow R in DT.Rows)
	    {
	      Tcl_ACL_Type ACL_Type = Tcl_ACL_Type.atUser;
	      Tcl_ACL_TargetType TargetType = Tcl_ACL_TargetType.attNormal;
	      // TIPO_ACL 'G' marks a group entry and anything else a user entry. TIPO_TARGET 'C' marks
	      // a control target and anything else a normal one.
	      if (R["TIPO_ACL"].ToString() == "G") ACL_Type = Tcl_ACL_Type.atGroup;
	      if (R["TIPO_TARGET"].ToString() == "C") TargetType = Tcl_ACL_TargetType.attControl;
	      Tcl_ACLItem ACLI = ACLList.Add(ACL_Type, R["NOME_ACL"].ToString(), TargetType, R["NOME_TARGET"].ToString());
	      // The five rights are mapped separately, so one row can enable some rights and leave
	      // others unassigned.
	      ACLI[Tcl_ACL_EntryType.aclRead] = StrToEntryStatus(R["ACL_READ"].ToString());
	      ACLI[Tcl_ACL_EntryType.aclChange] = StrToEntryStatus(R["ACL_CHANGE"].ToString());
	      ACLI[Tcl_ACL_EntryType.aclCreate] = StrToEntryStatus(R["ACL_CREATE"].ToString());
	      ACLI[Tcl_ACL_EntryType.aclDelete] = StrToEntryStatus(R["ACL_DELETE"].ToString());
	      ACLI[Tcl_ACL_EntryType.aclPrint] = StrToEntryStatus(R["ACL_PRINT"].ToString());
	    }
	    if (CacheSecurity) CacheSaveQuery(DT, cl_DBUtilsDM.cl_DB_ACL_TABLE);
	  } finally {
		  DT.Dispose();
	  }
	  return true;
	}
	// --------------------------------------------------------------
	public override bool UpdateLastUser(Tcl_SecurityProvider Provider, Tcl_WriterOperation Operation)
	{
	  // The last user name is kept in the same config file as the connection settings, not in the
	  // database.
	  Tcl_ConfigFile CfgFile = new Tcl_ConfigFile(CfgFileName());
		Tcl_ConfigFile.Operation Op;
		Op = Tcl_ConfigFile.Operation.Load;
		// Any operation other than woSave loads.
		if (Operation == Tcl_WriterOperation.woSave) Op = Tcl_ConfigFile.Operation.Save;
		// Cleared first on load so a missing key loads as empty.
		if (Operation == Tcl_WriterOperation.woLoad) Provider.LastUserName = "";
		CfgFile.SettingsString("LastUserName", Op, ref Provider.LastUserName);
		// Only a save writes the file back; a load leaves it untouched.
		if (Operation == Tcl_WriterOperation.woSave) CfgFile.SaveConfig();
		return true;
	}
	// --------------------------------------------------------------
	public override bool UpdateUser(Tcl_UserItem UserItem, Tcl_WriterEdOperation Operation)
	{
	  // Off-line nothing is written.
	  if (!DataBaseavailable) return false;
	  // UPDATE is used for any operation that is neither an insert nor a delete.
	  string SQLText = "UPDATE " + cl_DBUtilsDM.cl_DB_USERS_TABLE + " SET PWD = @PWD, NOME_COMPLETO = @NOME_COMPLETO,"
	    + " MUST_CHANGE_PWD = @MUST_CHANGE_PWD, CANNOT_CHANGE_PWD = @CANNOT_CHANGE_PWD WHERE USERNAME = @USERNAME";
	  if (Operation == Tcl_WriterEdOperation.ewoInsert)
	    SQLText = "INSERT INTO " + cl_DBUtilsDM.cl_DB_USERS_TABLE + " (USERNAME, PWD, NOME_COMPLETO, MUST_CHANGE_PWD, CANNOT_CHANGE_PWD)"
	      + " VALUES (@USERNAME, @PWD, @NOME_COMPLETO, @MUST_CHANGE_PWD, @CANNOT_CHANGE_PWD)";
	  if (Operation == Tcl_WriterEdOperation.ewoDelete)
	    SQLText = "DELETE FROM " + cl_DBUtilsDM.cl_DB_USERS_TABLE + " WHERE USERNAME = @USERNAME";
      using (FbConnection Conn = NewConnection(true))
      {
        using (FbTransaction Tran = NewTransaction(Conn))
        {
          using (FbCommand C = new FbCommand(SQLText, Conn, Tran))
          {
            // A delete uses only USERNAME. The other four parameters are added for insert and
            // update, which are the statements that name them.
            C.Parameters.AddWithValue("@USERNAME", UserItem.UserName);
            if (Operation != Tcl_WriterEdOperation.ewoDelete)
            {
              C.Parameters.AddWithValue("@PWD", UserItem.Password);
              C.Parameters.AddWithValue("@NOME_COMPLETO", UserItem.NomeCompleto);
              // Uses the same 'S'/'N' encoding that LoadUsers reads. CanChangePassword is stored
              // inverted in CANNOT_CHANGE_PWD, so true becomes 'N'.
              C.Parameters.AddWithValue("@MUST_CHANGE_PWD", UserItem.MustChangePassword ? "S" : "N");
              C.Parameters.AddWithValue("@CANNOT_CHANGE_PWD", UserItem.CanChangePassword ? "N" : "S");
            }
            C.ExecuteNonQuery();
          }
          // The commit comes before the cache file is deleted, so the cache is dropped only after
          // the change is on the server. File.Delete does not throw when the file is already
          // absent.
          Tran.Commit();
        }
      }
	  // The cached users no longer match the server: the next load reads the server, as for an expired file.
	  File.Delete(cl_Utils.PathTerminate(CachePath) + cl_DBUtilsDM.cl_DB_USERS_TABLE + ".XML");
	  return true;
	}
	// --------------------------------------------------------------
	public override bool UpdateDBGridColumns(string ID, GridColumnStylesCollection Columns, Tcl_WriterOperation Operation)
	{
	  // The first backslash-separated segment of ID names the cache file: '*' becomes '.' and one
	  // trailing '.' is dropped. Example: ID "Orders*\Grid1" gives "Orders*", then "Orders.", then
	  // "Orders", which leads to GridsCache\Orders.xml under the application folder.
	  string Path = "";
	  string[] Parts = ID.Split(new char[]{'\\'});
	  if (Parts.Length > 0) Path = Parts[0];
	  if (!string.IsNullOrEmpty(Path))
	  {
	    Path = Path.Replace('*', '.');
	    if (Path.EndsWith(".")) Path = Path.Substring(0, Path.Length - 1);
	    Path = cl_Utils.PathTerminate(cl_Utils.ApplicationPath) + "GridsCache\\" + Path + ".xml";
	    // When CreateDirTree returns false, nothing is read or written, and the method still
	    // returns true.
	    if (cl_Utils.CreateDirTree(cl_Utils.ExtractFilePath(Path)))
	    {
	      DataTable DT = new DataTable();
	      try
	      {
	        // A missing file starts as an empty table with the four columns the rows use, so the
	        // first save writes that schema.
	        if (File.Exists(Path)) 
	        {
  		      DT.ReadXml(Path);
				  } else {
				    DT.TableName = "GridPos";
				    DT.Columns.Add("GRID_ID", typeof(string));
				    DT.Columns.Add("GRID_FIELDNAME", typeof(string));
				    DT.Columns.Add("CWIDTH", typeof(int));
				    DT.Columns.Add("CINDEX", typeof(int));
				  }
	        if (Operation == Tcl_WriterOperation.woLoad)
	        {
	          // The column styles are copied into a list so they can be reordered before the
	          // collection is rebuilt.
	          System.Collections.ArrayList Gr = new System.Collections.ArrayList();
	          bool ReBuildCollection = false;
	          foreach(DataGridColumnStyle C in Columns)
	          {
	            Gr.Add(C);
	          }
            foreach(DataRow R in DT.Rows)
            {
              // Only rows whose GRID_ID equals the full ID apply. One file can hold several grids
              // that share the first ID segment.
              if (cl_Utils.ToString(R["GRID_ID"]) == ID) {
                int Index = -1;
                foreach(DataGridColumnStyle C in Gr)
                {
                  // If several styles share a MappingName, the last one found wins.
                  if (cl_Utils.ToString(R["GRID_FIELDNAME"]) == C.MappingName) Index = Gr.IndexOf(C);
                }
                if (Index != -1)
                {
                  DataGridColumnStyle C = (DataGridColumnStyle)(Gr[Index]);
                  C.Width = cl_Utils.ToInt(R["CWIDTH"]);
                  // A column whose saved CINDEX differs from its current position is moved there,
                  // and an index past the end appends it. Example: with 3 columns and CINDEX 5,
                  // the column is removed and added back as the third. Rows apply in file order,
                  // so a later move can shift an earlier one.
                  if (Index != cl_Utils.ToInt(R["CINDEX"]))
                  {
                    Gr.RemoveAt(Index);
                    if (cl_Utils.ToInt(R["CINDEX"]) < Gr.Count) Gr.Insert(cl_Utils.ToInt(R["CINDEX"]), C); else Gr.Add(C);
                    ReBuildCollection = true;
                  }
                }
              }
            }
            // The collection is rebuilt only when the order changed. Widths are already set on the
            // style objects, which Gr shares with Columns.
            if (ReBuildCollection)
            {
              Columns.Clear();
              foreach(DataGridColumnStyle C in Gr)
              {
                Columns.Add(C);
              }
            }
	        }
	        if (Operation == Tcl_WriterOperation.woSave)
	        {
            // Old rows for this ID are removed from the end backwards so that no row is skipped;
            // rows of other grids in the file are kept.
            for (int I = DT.Rows.Count - 1; I >= 0; I--)
            {
              DataRow R = DT.Rows[I];
              if (cl_Utils.ToString(R["GRID_ID"]) == ID) {
                DT.Rows.Remove(R);
              }
            }
	          foreach(DataGridColumnStyle C in Columns)
	          {
	            DataRow R = DT.NewRow();
	            R["GRID_ID"] = ID;
	            R["GRID_FIELDNAME"] = C.MappingName;
	            R["CWIDTH"] = C.Width;
	            // CINDEX is the column's position at save time, which the load path uses to
	            // restore the order.
	            R["CINDEX"] = Columns.IndexOf(C);
	            DT.Rows.Add(R);
	          }
	          // The whole table is rewritten with its schema, so a later ReadXml restores the
	          // integer column types.
	          DT.WriteXml(Path, XmlWriteMode.WriteSchema);
	        }
	      } finally {
	        if (DT != null) DT.Dispose();
	      }
	    }
	  }
	  return true;
	}
	// --------------------------------------------------------------
	public override int CreateNewVirtualFileID()
	{
	  int Result = 0;
    using (FbConnection Conn = NewConnection(true))
    {
      using (FbTransaction Tran = NewTransaction(Conn))
      {
        // Takes the next value of the generator named by cl_DB_SYSTEM_FOLDERS. Firebird generator
        // increments are not undone when the uncommitted transaction is disposed, so each call
        // yields a new value.
        Result = (int)cl_IBUtils.GenID(cl_DBUtilsDM.cl_DB_SYSTEM_FOLDERS, Tran);
			}
		}
	  return Result;
	}
	// --------------------------------------------------------------
	protected void InsertVFile(Tcl_VirtualFile vFile, FbTransaction Tran)
	{
	  string TableName;
	  // VFolderTableName maps each folder ID to its own table.
	  TableName = VFolderTableName(vFile.Folder_ID);
	  // Values are written into the SQL text: strings through QuotedStr, the extension through
	  // QuotedStrNull, and the parent through IntToSQL with true. FILE_DATA is not set here;
	  // WriteVirtualFileData fills it.
	  cl_IBUtils.ExecuteIBSQL("INSERT INTO " + TableName + " (ID,PARENT_ID,FOLDER_ID,FOLDER_KEY,FILE_ATTR,FILE_NAME,FILE_DATE,FILE_EXT,FILE_SIZE)" +
	    " VALUES(" + cl_Utils.ToString(vFile.ID) + "," + cl_Utils.IntToSQL(vFile.Parent_ID, true) + "," + cl_Utils.QuotedStr(vFile.Folder_ID) + ','
	    + cl_Utils.QuotedStr(vFile.Folder_Key) + ',' + cl_Utils.QuotedStr(Tcl_VirtualFile.GetVirtualFileAttr(vFile)) + ','
	    + cl_Utils.QuotedStr(vFile.FileName) + ',' + cl_Utils.QuotedStr(cl_IBUtils.DateToSQL(vFile.FileDate)) + ',' + cl_Utils.QuotedStrNull(vFile.FileExtension) + ','
	    + vFile.FileSize.ToString() + ")", Tran);
	}
	// --------------------------------------------------------------
	public override bool WriteVirtualFileData(Tcl_VirtualFile vFile, Stream MS)
	{
	  bool Result = true;
	  try {
      using (FbConnection Conn = NewConnection(true))
      {
        using (FbTransaction Tran = NewTransaction(Conn))
        {
          string TableName = VFolderTableName(vFile.Folder_ID);
          // A scalar result of 0 is taken to mean there is no row yet, so the header row is
          // inserted before the data update.
          if (cl_IBUtils.ExecuteIBScalar_Int64("SELECT ID FROM " + TableName + " WHERE ID = " + cl_Utils.ToString(vFile.ID), Tran) == 0)
          {
            InsertVFile(vFile, Tran);
          }
    	    // The content goes in through a binary parameter, not through the SQL text.
    	    FbCommand C = new FbCommand("UPDATE " + TableName + " SET FILE_DATA = @FILE_DATA WHERE ID = @ID", Tran.Connection, Tran);
    	    C.Parameters.Add("ID", FbDbType.Integer).Value = vFile.ID;
    	    // The array is sized by MS.Length and filled by a single Read from the current
    	    // position, so the stream should be at its start for the full content to be stored.
    	    byte[] Bytes = new byte[MS.Length];
    	    MS.Read(Bytes, 0, (int)(MS.Length));
    	    C.Parameters.Add("FILE_DATA", FbDbType.Binary).Value = Bytes;
    	    C.ExecuteNonQuery();
    	    // CommitRetaining commits the insert and the update and keeps the transaction context;
    	    // the using blocks then dispose it.
    	    Tran.CommitRetaining();
        }
      }
	  }
	  catch (Exception E)
	  {
      Result = false;
      // Each exception is passed to CheckUserAbortEx, and the method reports false.
      cl_Utils.CheckUserAbortEx(E);
	  }
	  return Result;
	}
	// --------------------------------------------------------------
	public override bool ReadVirtualFileData(Tcl_VirtualFile vFile, Stream MS)
	{
	  bool Result = true;
	  try {
      string TableName = VFolderTableName(vFile.Folder_ID);
      using (FbConnection Conn = NewConnection(true))
      {
        using (FbTransaction Tran = NewTransaction(Conn))
        {
    	    // SequentialAccess streams the blob column instead of loading the whole row at once,
    	    // which fits the chunked GetBytes loop below.
    	    using (FbCommand C = new FbCommand("SELECT FILE_DATA FROM " + TableName + " WHERE ID = " + vFile.ID.ToString(), Tran.Connection, Tran))
    	    using (FbDataReader DR = C.ExecuteReader(CommandBehavior.SequentialAccess))
    	    {

    	    // When there is no row for the ID, MS is not written and the result is false.
    	    if (DR.Read())
    	    {
    	      BinaryWriter Writer = new BinaryWriter(MS, System.Text.Encoding.UTF8, true);
    	      try {
            const int BufferSize = 1024;
            long startIndex = 0;
            byte[] Buffer = new byte[BufferSize];
            // Reads 1024-byte chunks: a full chunk means more may follow, and a short one is the
            // tail. Example: 2500 bytes give two full writes and then a 452-byte tail. Exactly
            // 2048 bytes give two full writes and a final read of 0, which writes nothing.
            long bytesRead = DR.GetBytes(0, startIndex, Buffer, 0, BufferSize);
            while (bytesRead == BufferSize)
            {
              Writer.Write(Buffer);
              Writer.Flush();

              startIndex += BufferSize;
              bytesRead = DR.GetBytes(0, startIndex, Buffer, 0, BufferSize);
            }
            if (bytesRead > 0)
            {
              Writer.Write(Buffer, 0, (int)bytesRead);
              Writer.Flush();
            }
    	      } finally {
      	    // The writer leaves MS open, so the caller can read it afterwards.
      	    Writer.Close();
    	      }
          } else {
            Result = false;
          }
    	    }
        }
      }
	  }
	  catch (Exception E)
	  {
      Result = false;
      cl_Utils.CheckUserAbortEx(E);
	  }
	  return Result;
	}
	// --------------------------------------------------------------
	public override bool LoadVirtualFolder(int ParentID, string FolderID, string FolderKey, Tcl_VirtualFileList Dest)
	{
	  bool Result = true;
	  try {
	    // Dest is cleared first, so after a failure it holds only the files added before the
	    // error.
	    Dest.Clear();
      string TableName = VFolderTableName(FolderID);
      using (FbConnection Conn = NewConnection(true))
      {
        using (FbTransaction Tran = NewTransaction(Conn))
        {
	        // IS NOT DISTINCT FROM also matches NULL to NULL. If IntToSQL renders the parent as
	        // NULL, rows with a NULL PARENT_ID still match, which a plain = would not.
	        DataTable DT = cl_IBUtils.ExecuteIBQuery("SELECT ID FROM " + TableName 
	          + " WHERE PARENT_ID IS NOT DISTINCT FROM " + cl_Utils.IntToSQL(ParentID, true)
	          + " AND FOLDER_ID = " + cl_Utils.QuotedStr(FolderID)
	          + " AND FOLDER_KEY = " + cl_Utils.QuotedStr(FolderKey), Tran);
	        try
	        {
	          foreach(DataRow R in DT.Rows)
	          {
	            // Each ID is loaded through LoadVirtualFile, which opens a separate connection and
	            // transaction for each file. A null result, from a missing row or a swallowed
	            // error, is skipped.
	            Tcl_VirtualFile VF = LoadVirtualFile(cl_Utils.ToInt(R["ID"]), FolderID);
	            if (VF != null) Dest.Add(VF);
	          }
  	      } finally {
	          if (DT != null) DT.Dispose();
	        }
			  }
	    }
	  }
	  catch (Exception E)
	  {
      Result = false;
      cl_Utils.CheckUserAbortEx(E);
	  }
	  return Result;
	}
	// --------------------------------------------------------------
	public Tcl_VirtualFile LoadVirtualFile(int vFileID, string vFolderID)
	{
	  // Stays null when the row is missing or an exception occurs; errors are passed to
	  // CheckUserAbortEx.
	  Tcl_VirtualFile Result = null;
	  try {
      string TableName = VFolderTableName(vFolderID);
      using (FbConnection Conn = NewConnection(true))
      {
        using (FbTransaction Tran = NewTransaction(Conn))
        {
	        // FILE_DATA is not selected here; ReadVirtualFileData reads the content separately.
	        using (DataTable DT = cl_IBUtils.ExecuteIBQuery("SELECT PARENT_ID, FOLDER_ID, FOLDER_KEY, FILE_ATTR, FILE_NAME, FILE_EXT,"
	          + " FILE_SIZE, FILE_DATE FROM " + TableName + " WHERE ID = " + vFileID.ToString(), Tran))
	        {
	          if (DT.Rows.Count > 0) {
	            DataRow DR = DT.Rows[0];
	            Result = new Tcl_VirtualFile();
	            Result.ID = vFileID;
	            Result.Parent_ID = cl_Utils.ToInt(DR["PARENT_ID"]);
	            Result.Folder_ID = cl_Utils.ToString(DR["FOLDER_ID"]);
	            Result.Folder_Key = cl_Utils.ToString(DR["FOLDER_KEY"]);
	            Tcl_VirtualFile.SetVirtualFileAttr(Result, cl_Utils.ToString(DR["FILE_ATTR"]));
	            // PathName is FILE_NAME followed directly by FILE_EXT, with nothing inserted
	            // between them.
	            Result.PathName = cl_Utils.ToString(DR["FILE_NAME"]) + cl_Utils.ToString(DR["FILE_EXT"]);
	            Result.FileSize = cl_Utils.ToInt64(DR["FILE_SIZE"]);
	            Result.FileDate = cl_Utils.ToDateTime(DR["FILE_DATE"]);
	          }
	        }
	      }
      }
	  }
	  catch (Exception E)
	  {
      cl_Utils.CheckUserAbortEx(E);
	  }
	  return Result;
	}
}
}
