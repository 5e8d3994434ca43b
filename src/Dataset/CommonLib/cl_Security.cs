/*
 * Keeps an in-memory security model of users, groups, user-to-group memberships and access
 * entries, all owned by one Tcl_SecurityProvider that each item reaches back through its owning
 * list. Initialize must run first. It reloads every list through the SecurityWriter, then adds any
 * built-in groups, users, memberships and entries that are missing, writing some of them back.
 * Login checks a name and password against the user list, falls back to a dialog loop, and records
 * the current user. Permission checks go through Tcl_UserItem.GetAclStatus, which gathers the
 * entries for one target and layers group, Everyone, user and administrator rules into one status.
 */
using System;
using System.Windows.Forms;
using System.Collections;


namespace Dataset.CommonLib
{
    // *** Oggetti Utente ***

  public class Tcl_UserItem
  {
    /// <summary>
    /// User record; the constructor registers it in the given list and Provider is read through
    /// that list, so a user is always tied to exactly one list.
    /// </summary>
    private string _UserName = "";
    public string UserName { get { return _UserName; } }
    public bool isBuiltIn = false;
    public string Password = "";
    public string NomeCompleto = "";
    public bool CanChangePassword = true;
    public bool MustChangePassword = false;
    public bool AccountEnabled = true;
    private Tcl_UserList _UserList;

    public Tcl_SecurityProvider Provider { get { return _UserList.Provider; } }

    /// <summary>
    /// Rejects an empty name or a null list, then adds itself to the list, so callers must not also
    /// call userlist.Add or the user appears twice. Because empty names are refused here, a lookup
    /// for an empty name, as CurrentUser does after Logout, finds no user.
    /// </summary>
    public Tcl_UserItem(string username, Tcl_UserList userlist)
    {
      if (string.IsNullOrEmpty(username)) throw new Exception("username cannot be empty");
      if (userlist == null) throw new Exception("userlist cannot be empty");
      _UserName = username;
      _UserList = userlist;
      userlist.Add(this);
    }

    // La lista passata come parametro viene svuotata e riempita secondo le appartenenze
    public void MemberOf(Tcl_UserGroupList TargetList)
    {
      // Scans every membership for this exact, case-sensitive user name and adds a fresh copy of
      // each matching group to TargetList. Memberships naming a group absent from Provider.Groups
      // are skipped, and a duplicate membership yields a duplicate copy.
      if (Provider == null) throw new Exception("Security Provider unassigned");
      TargetList.Clear();
      for (int i = 0; i < Provider.MemberShips.Count(); i++)
      {
        if (Provider.MemberShips[i].UserName == UserName)
        {
          Tcl_UserGroupItem g = Provider.Groups.Find(Provider.MemberShips[i].GroupName);
          if (g != null)
          {
            // The copy is a new item owned by TargetList and carries only the flags and
            // description below. Calling Default_ACL on it needs TargetList to have been built
            // with a provider; otherwise its Provider is null and it throws.
            Tcl_UserGroupItem ng = TargetList.Add(g.GroupName);
            // ricopia i valori del gruppo
            ng.isBuiltIn = g.isBuiltIn;
            ng.isAdministrator = g.isAdministrator;
            ng.isEveryone = g.isEveryone;
            ng.isSystem = g.isSystem;
            ng.Descrizione = g.Descrizione;
          }
        }
      }
    }

    public bool isMemberOf(string GroupName)
    {
      bool r = false;
      if (Provider == null) throw new Exception("Security Provider unassigned");
      // A list with no provider is enough here because only names are compared, never entries.
      Tcl_UserGroupList g = new Tcl_UserGroupList(null);
      try
      {
        MemberOf(g);
        for (int i = 0; i < g.Count(); i++)
        {
          if (g[i].GroupName == GroupName) r = true;
        }
      }
      finally
      {

      }
      // The Everyone group counts as a membership even without a membership record, so
      // isMemberOf(cl_EVERYONE_GROUP) is true for every user.
      if ((!r) && (GroupName == cl_SecurityUtils.cl_EVERYONE_GROUP)) r = true;
      return r;
    }

    public bool isSystemUser()
    {
      bool r = false;
      if (Provider == null) throw new Exception("Security Provider unassigned");
      Tcl_UserGroupList g = new Tcl_UserGroupList(null);
      try
      {
        MemberOf(g);
        for (int i = 0; i < g.Count(); i++)
        {
          // The flag comes from Provider.Groups, so this depends on Initialize having marked the
          // system group.
          if (g[i].isSystem) r = true;
        }
      }
      finally
      {

      }
      return r;

    }

    public bool isAdministrator()
    {
      // Only the user name is compared with the built-in admin name, using case-sensitive equality
      // whatever the list's CaseSensitive setting; group membership plays no part, unlike
      // isMemberOfAdmins.
      return (UserName == cl_SecurityUtils.cl_ADMIN_USER);
    }

    public bool isMemberOfAdmins()
    {
      bool r = false;
      if (Provider == null) throw new Exception("Security Provider unassigned");
      Tcl_UserGroupList g = new Tcl_UserGroupList(null);
      try
      {
        MemberOf(g);
        for (int i = 0; i < g.Count(); i++)
        {
          // After Initialize both the admin group and the system group carry isAdministrator, so
          // members of either count.
          if (g[i].isAdministrator) r = true;
        }
      }
      finally
      {

      }
      return r;

    }

    public Tcl_ACLItem Default_ACL(bool RaiseException)
    {
      // Looks for a user entry with this name, target type attNormal and an empty target name. The
      // loop does not stop at a match, so with duplicates the last one in Provider.ACL wins.
      // Returns null when none exists unless RaiseException is set.
      Tcl_ACLItem r = null;
      if (Provider == null) throw new Exception("Security Provider unassigned");
      for (int i = 0; i < Provider.ACL.Count(); i++)
      {
        if (Provider.ACL[i].ACL_Type == Tcl_ACL_Type.atUser)
          if (Provider.ACL[i].ACL_Name == UserName)
            if (Provider.ACL[i].ACL_TargetType == Tcl_ACL_TargetType.attNormal)
              if (Provider.ACL[i].ACL_TargetName == "")
              {
                // Se lo trovo mi salvo il ptr all'elemento, continuo con gli altri elementi per evetuali doppioni
                r = Provider.ACL[i];
              }
      }
      if ((r == null) && (RaiseException)) throw new Exception("No Default ACL");
      return r;
    }

    public void ACL(Tcl_ACLList TargetList)
    {
			if (Provider == null) throw new Exception("Security Provider unassigned");
			TargetList.Clear();
			Tcl_ACLItem na;
			// Memberships are resolved once, into a list that carries the provider. Every provider
			// entry is then copied if it is a user entry for this exact name or a group entry for
			// one of those groups. The Everyone group contributes only through an explicit
			// membership record.
			Tcl_UserGroupList g = new Tcl_UserGroupList(Provider);
			MemberOf(g);
      for (int i = 0; i < Provider.ACL.Count(); i++)
      {
        if (Provider.ACL[i].ACL_Type == Tcl_ACL_Type.atUser)
        {
          // ACL per l'utente diretto
          if (Provider.ACL[i].ACL_Name == this.UserName)
          {
            // Each copied item is a new object with its five statuses copied by value, so editing
            // TargetList does not change Provider.ACL.
            na = TargetList.Add(Tcl_ACL_Type.atUser, Provider.ACL[i].ACL_Name, Provider.ACL[i].ACL_TargetType, Provider.ACL[i].ACL_TargetName);
            na[Tcl_ACL_EntryType.aclRead] = Provider.ACL[i][Tcl_ACL_EntryType.aclRead];
            na[Tcl_ACL_EntryType.aclChange] = Provider.ACL[i][Tcl_ACL_EntryType.aclChange];
            na[Tcl_ACL_EntryType.aclCreate] = Provider.ACL[i][Tcl_ACL_EntryType.aclCreate];
            na[Tcl_ACL_EntryType.aclDelete] = Provider.ACL[i][Tcl_ACL_EntryType.aclDelete];
            na[Tcl_ACL_EntryType.aclPrint] = Provider.ACL[i][Tcl_ACL_EntryType.aclPrint];
          }
        }

        if (Provider.ACL[i].ACL_Type == Tcl_ACL_Type.atGroup)
        {
          // ACL per i gruppi di riferimento
          if (g.Find(Provider.ACL[i].ACL_Name) != null)
          {
            na = TargetList.Add(Tcl_ACL_Type.atGroup, Provider.ACL[i].ACL_Name, Provider.ACL[i].ACL_TargetType, Provider.ACL[i].ACL_TargetName);
            na[Tcl_ACL_EntryType.aclRead] = Provider.ACL[i][Tcl_ACL_EntryType.aclRead];
            na[Tcl_ACL_EntryType.aclChange] = Provider.ACL[i][Tcl_ACL_EntryType.aclChange];
            na[Tcl_ACL_EntryType.aclCreate] = Provider.ACL[i][Tcl_ACL_EntryType.aclCreate];
            na[Tcl_ACL_EntryType.aclDelete] = Provider.ACL[i][Tcl_ACL_EntryType.aclDelete];
            na[Tcl_ACL_EntryType.aclPrint] = Provider.ACL[i][Tcl_ACL_EntryType.aclPrint];
          }

        }

      }

      // Nota: i gruppi sono già stati calcolati prima del ciclo (per ottimizzare)
      // se la chiamata a MemberOf è stata fatta all'interno del ciclo, l'ACL conteneva il target anziché i gruppi

    }

    public Tcl_ACL_EntryStatus GetAclStatus(Tcl_ACL_TargetType TargetType, Tcl_ACLList ACL_List, Tcl_ACL_EntryType ACLEntry)
    {
      if (Provider == null) throw new Exception("Security Provider unassigned");
      
      // r is the running result and gr collects the target-specific group result; both start
      // unassigned so each layer overrides only when it has a definite value.
      Tcl_ACL_EntryStatus r = Tcl_ACL_EntryStatus.aesUnassigned;
      Tcl_ACL_EntryStatus gr = Tcl_ACL_EntryStatus.aesUnassigned;

      Tcl_ACLItem na;
      Tcl_UserGroupList gl;
      int i;

      // The default-entry and group layers apply only to attNormal targets. Any other target type
      // goes straight to the user entries for the target, then the admin/system override and the
      // final default.
      if (TargetType == Tcl_ACL_TargetType.attNormal)
      {
        gl = new Tcl_UserGroupList(Provider);
        MemberOf(gl);

        // Priorità di considerazione: 
        // 1. ACL dei gruppi di appartenenza
        for (i = 0; i < gl.Count(); i++)
        {
          // Among the user's groups, the first definite value is taken and later ones may replace
          // it until one is Enabled, which then sticks. Disabled then Enabled ends Enabled, and
          // Enabled then Disabled also ends Enabled.
          na = gl[i].Default_ACL(false);
          if (na != null)
            if (na[ACLEntry] != Tcl_ACL_EntryStatus.aesUnassigned)
              if (r != Tcl_ACL_EntryStatus.aesEnabled) r = na[ACLEntry];
        }

          // 2. Everyone
  				if (r == Tcl_ACL_EntryStatus.aesUnassigned) 
        { 
          // The provider's Everyone entry is consulted only when no group gave a value, so any
          // group entry beats it.
          na = Provider.Default_ACL(false);
          if (na != null)
						if (na[ACLEntry] != Tcl_ACL_EntryStatus.aesUnassigned)
              r = na[ACLEntry];
        }
          // 3. ACL default utente
        na = Default_ACL(false);
        // The user's own entry overrides the group and Everyone layers whenever it has a definite
        // value.
        if (na != null)
					if (na[ACLEntry] != Tcl_ACL_EntryStatus.aesUnassigned)
            r = na[ACLEntry];

				// 5. ACL di Gruppo per il target passato, sono valutabili solo per gruppi di appartenenza
				gr = Tcl_ACL_EntryStatus.aesUnassigned;
				// Target entries for groups count only for groups the user belongs to that are not
				// flagged isEveryone, and as in the first layer Enabled wins over Disabled.
				// isMemberOf rebuilds the membership list on each call.
				for (i = 0; i < ACL_List.Count(); i++)
				{
					if (ACL_List[i].ACL_Type == Tcl_ACL_Type.atGroup)
					{
						Tcl_UserGroupItem ug = Provider.Groups.Find(ACL_List[i].ACL_Name);
						if (!ug.isEveryone) if (isMemberOf(ACL_List[i].ACL_Name))
						{
							if (ACL_List[i][ACLEntry] != Tcl_ACL_EntryStatus.aesUnassigned)
							{
								if (gr != Tcl_ACL_EntryStatus.aesEnabled) gr = ACL_List[i][ACLEntry];
							}
						}
					}
				}

				// A definite group result for the target replaces all default layers; only when
				// there is none are Everyone entries for the target tried.
				if (gr != Tcl_ACL_EntryStatus.aesUnassigned)
				{
					r = gr;
				}
				else
				{
					// 6. ACL di Gruppo Everyone per il target passato
					for (i = 0; i < ACL_List.Count(); i++)
					{
						if (ACL_List[i].ACL_Type == Tcl_ACL_Type.atGroup)
						{
							// Here the entry is matched by the Everyone group's name, not its
							// flag, and Disabled is the value that sticks. Enabled then Disabled
							// ends Disabled, while Disabled then Enabled stays Disabled.
							if (ACL_List[i].ACL_Name == cl_SecurityUtils.cl_EVERYONE_GROUP)
							{
								if (ACL_List[i][ACLEntry] != Tcl_ACL_EntryStatus.aesUnassigned)
								{
									if (gr != Tcl_ACL_EntryStatus.aesDisabled) gr = ACL_List[i][ACLEntry];
								}
							}
						}
					}
					if (gr != Tcl_ACL_EntryStatus.aesUnassigned) r = gr;
				}
			}

      // 7. ACL Utente per il target passato
      for (i = 0; i < ACL_List.Count(); i++)
      {
        // User entries for the target apply to every target type and override all group layers.
        // With several for this user, the last definite one in the list wins; the name match is
        // exact and case-sensitive.
        if (ACL_List[i].ACL_Type == Tcl_ACL_Type.atUser)
          if (ACL_List[i].ACL_Name == UserName)
          {
            if (ACL_List[i][ACLEntry] != Tcl_ACL_EntryStatus.aesUnassigned)
            {
              r = ACL_List[i][ACLEntry];
            }
          }
      }

      // Members of an administrator-flagged or system-flagged group always get Enabled, whatever
      // the entries say.
      if (isMemberOfAdmins()) r = Tcl_ACL_EntryStatus.aesEnabled;
      if (isSystemUser()) r = Tcl_ACL_EntryStatus.aesEnabled;

      // When no layer gives a definite value, access is granted, so an unconfigured target
      // resolves to Enabled.
      if (r == Tcl_ACL_EntryStatus.aesUnassigned) r = Tcl_ACL_EntryStatus.aesEnabled;
      return r;
    }

    public Tcl_ACL_EntryStatus GetAclStatus(Tcl_ACL_TargetType TargetType, string TargetName, Tcl_ACL_EntryType ACLEntry)
    {
     if (Provider == null) throw new Exception("Security Provider unassigned");
      // Builds a fresh list holding copies of the provider entries whose target type matches and
      // whose target name matches after ToUpper on both sides, then resolves it through the list
      // overload. A null TargetName throws at ToUpper.
      Tcl_ACLList t = new Tcl_ACLList();
      // Aggiunge alla lista solo le entry relative al target passato
      for (int i = 0; i < Provider.ACL.Count(); i++)
      {
        if (Provider.ACL[i].ACL_TargetType == TargetType)
					if (Provider.ACL[i].ACL_TargetName.ToUpper() == TargetName.ToUpper())
					{
						Tcl_ACLItem g = t.Add(Provider.ACL[i].ACL_Type, Provider.ACL[i].ACL_Name, Provider.ACL[i].ACL_TargetType, Provider.ACL[i].ACL_TargetName);
            g[Tcl_ACL_EntryType.aclRead] = Provider.ACL[i][Tcl_ACL_EntryType.aclRead];
            g[Tcl_ACL_EntryType.aclChange] = Provider.ACL[i][Tcl_ACL_EntryType.aclChange];
            g[Tcl_ACL_EntryType.aclCreate] = Provider.ACL[i][Tcl_ACL_EntryType.aclCreate];
            g[Tcl_ACL_EntryType.aclDelete] = Provider.ACL[i][Tcl_ACL_EntryType.aclDelete];
            g[Tcl_ACL_EntryType.aclPrint] = Provider.ACL[i][Tcl_ACL_EntryType.aclPrint];
          }
      }      

      return GetAclStatus(TargetType, t, ACLEntry);
    }

  }

  /// <summary>
  /// Ordered user list. Items register themselves through the Tcl_UserItem constructor, so
  /// Add(string) returns a user that is already in the list.
  /// </summary>
  public class Tcl_UserList
  {
    private ArrayList _List;
    public Tcl_SecurityProvider Provider;
    /// <summary>
    /// Only Find honours this flag; membership, group and ACL name comparisons elsewhere in the
    /// file stay case-sensitive.
    /// </summary>
    public bool CaseSensitive = true;
    public Tcl_UserList(Tcl_SecurityProvider provider)
    {
      Provider = provider;
      _List = new ArrayList();
    }

    public int Count() { return _List.Count; }

    public Tcl_UserItem this[int Index]
    {
      get { return (Tcl_UserItem)_List[Index]; }
    }

    public void Add(Tcl_UserItem User)
    {
      // There is no duplicate check: adding the same name twice keeps both, and Find then returns
      // the later one.
      _List.Add(User);
    }

    public Tcl_UserItem Add(string UserName)
    {
      return new Tcl_UserItem(UserName, this);
    }

    public Tcl_UserItem Find(string UserName)
    {
      Tcl_UserItem r = null;
      foreach (Tcl_UserItem u in _List)
      {
        StringComparison how;
        // Compares with the invariant culture, ignoring case only when CaseSensitive is false.
        // Every user is visited and the last match is kept; the result is null when nothing
        // matches.
        if (CaseSensitive) how = StringComparison.InvariantCulture; else how = StringComparison.InvariantCultureIgnoreCase;
        if (u.UserName.Equals(UserName, how)) r = u;
      }
      return r;
    }

    public void Clear() { _List.Clear(); }

  }

  /// <summary>
  /// Group record. Unlike a user it accepts a null list; the group is then registered nowhere, and
  /// reading Provider throws a NullReferenceException because it goes through the list.
  /// </summary>
  public class Tcl_UserGroupItem
  {
    private string _GroupName;
    public string GroupName { get { return _GroupName; } }
    public bool isBuiltIn = false;
    public bool isSystem = false;
    public bool isEveryone = false;
    public bool isAdministrator = false;
    public string Descrizione = "";
    private Tcl_UserGroupList _GroupList;
    public Tcl_SecurityProvider Provider { get { return _GroupList.Provider; } }

    public Tcl_UserGroupItem(string groupname, Tcl_UserGroupList grouplist)
    {
      _GroupName = groupname;
      _GroupList = grouplist;
      if (grouplist != null) grouplist.Add(this);
    }

    public Tcl_ACLItem Default_ACL(bool RaiseException)
    {
      // Same search as the user version but for group entries with this group name: last match
      // wins, and it returns null or throws when absent. On membership copies it works only if the
      // copy's list carries a provider.
      Tcl_ACLItem r = null;
      if (Provider == null) throw new Exception("Security Provider unassigned");
      for (int i = 0; i < Provider.ACL.Count(); i++)
      {
        if (Provider.ACL[i].ACL_Type == Tcl_ACL_Type.atGroup)
          if (Provider.ACL[i].ACL_Name == GroupName)
            if (Provider.ACL[i].ACL_TargetType == Tcl_ACL_TargetType.attNormal)
              if (Provider.ACL[i].ACL_TargetName == "")
              {
                r = Provider.ACL[i];
              }
      }
      if ((r == null) && (RaiseException)) throw new Exception("No Default ACL");
      return r;
    }

    public void ACL(Tcl_ACLList TargetList)
    {
      if (Provider == null) throw new Exception("Security Provider unassigned");
      // Fills TargetList with copies of every provider group entry for this group name, for any
      // target type; memberships are not consulted.
      TargetList.Clear();
      Tcl_ACLItem na;
      for (int i = 0; i < Provider.ACL.Count(); i++)
      {
        if (Provider.ACL[i].ACL_Type == Tcl_ACL_Type.atGroup)
        {
          // ACL per il gruppo
          if (Provider.ACL[i].ACL_Name == this.GroupName)
          {
            na = TargetList.Add(Tcl_ACL_Type.atGroup, Provider.ACL[i].ACL_Name, Provider.ACL[i].ACL_TargetType, Provider.ACL[i].ACL_TargetName);
            na[Tcl_ACL_EntryType.aclRead] = Provider.ACL[i][Tcl_ACL_EntryType.aclRead];
            na[Tcl_ACL_EntryType.aclChange] = Provider.ACL[i][Tcl_ACL_EntryType.aclChange];
            na[Tcl_ACL_EntryType.aclCreate] = Provider.ACL[i][Tcl_ACL_EntryType.aclCreate];
            na[Tcl_ACL_EntryType.aclDelete] = Provider.ACL[i][Tcl_ACL_EntryType.aclDelete];
            na[Tcl_ACL_EntryType.aclPrint] = Provider.ACL[i][Tcl_ACL_EntryType.aclPrint];
          }
        }
      }
    } 
  }

  /// <summary>
  /// Ordered group list. Lists built with a null provider serve as scratch holders for membership
  /// copies in Tcl_UserItem.
  /// </summary>
  public class Tcl_UserGroupList
  {
    private ArrayList _List;
    public Tcl_SecurityProvider Provider;
    public Tcl_UserGroupList(Tcl_SecurityProvider provider)
    {
      Provider = provider;
      _List = new ArrayList();
    }

    public int Count() { return _List.Count; }

    public Tcl_UserGroupItem this[int Index]
    {
      get { return (Tcl_UserGroupItem)_List[Index]; }
    }

    public void Add(Tcl_UserGroupItem Group)
    {
      _List.Add(Group);
    }

    public Tcl_UserGroupItem Add(string GroupName)
    {
      return new Tcl_UserGroupItem(GroupName, this);
    }


    public Tcl_UserGroupItem Find(string GroupName)
    {
      Tcl_UserGroupItem r = null;
      foreach (Tcl_UserGroupItem g in _List)
      {
        // Uses an exact, case-sensitive match whatever the users' CaseSensitive setting, and the
        // last match wins.
        if (g.GroupName == GroupName) r = g;
      }
      return r;
    }

    public void Clear() { _List.Clear(); }

  }

  /// <summary>
  /// Fixed pair of user name and group name; nothing here checks that either name exists in the
  /// provider's lists.
  /// </summary>
  public class Tcl_UserMembershipItem
  {
    private string _UserName;
    private string _GroupName;

    public string UserName { get { return _UserName; } }
    public string GroupName { get { return _GroupName; } }

    public Tcl_UserMembershipItem(string UserName, string GroupName)
    {
      _UserName = UserName;
      _GroupName = GroupName;
    }

  }

  public class Tcl_UserMembershipList
  {
    private ArrayList _List;

    public Tcl_UserMembershipList()
    {
      _List = new ArrayList();
    }

    public int Count() { return _List.Count; }

    public void Clear() { _List.Clear(); }

    public Tcl_UserMembershipItem Add(string UserName, string GroupName)
    {
      // Adds without looking for an existing pair, which is why Initialize calls Find before
      // adding.
      Tcl_UserMembershipItem m = new Tcl_UserMembershipItem(UserName, GroupName);
      _List.Add(m);
      return m;
    }

    public Tcl_UserMembershipItem Find(string UserName, string GroupName)
    {
      Tcl_UserMembershipItem r = null;
      foreach (Tcl_UserMembershipItem m in _List)
      {
        // Both names must match exactly, and the last match wins.
        if (m.GroupName == GroupName) if (m.UserName == UserName) r = m;
      }
      return r;
    }

    public Tcl_UserMembershipItem this[int Index]
    {
      get { return (Tcl_UserMembershipItem)_List[Index]; }
    }

  }


  // *** Definizione ACL ***

  public class Tcl_ACLItem
  {
    /// <summary>
    /// One access entry holds a user or group name, a target type and name, and five statuses
    /// indexed by Tcl_ACL_EntryType. Only the statuses can change after construction.
    /// </summary>
    private string _ACL_Name = "";
    private Tcl_ACL_Type _ACL_Type;
    public Tcl_ACL_Type ACL_Type { get { return _ACL_Type; } }
    public string ACL_Name { get { return _ACL_Name; } }
    private string _ACL_TargetName = "";
    private Tcl_ACL_TargetType _ACL_TargetType;
    public Tcl_ACL_TargetType ACL_TargetType { get { return _ACL_TargetType; } }
    public string ACL_TargetName { get { return _ACL_TargetName; } }

    public int EntryCount
    {
      get 
      {
        // Reports how many statuses apply to the target type: 5 for attNormal, 2 for attControl
        // and 0 otherwise, while storage always holds five.
        int r = 0;
        if (ACL_TargetType == Tcl_ACL_TargetType.attNormal) r = 5;
				if (ACL_TargetType == Tcl_ACL_TargetType.attControl) r = 2;
				return r;
      }
    }
    private Tcl_ACL_EntryStatus[] _Entries = new Tcl_ACL_EntryStatus[5];

    public Tcl_ACLItem(Tcl_ACL_Type AType, string Name, Tcl_ACL_TargetType ATargetType, string TargetName)
    {
      _ACL_Type = AType;
      _ACL_Name = Name;
      _ACL_TargetType = ATargetType;
      _ACL_TargetName = TargetName;
      for (int i = _Entries.GetLowerBound(0); i <= _Entries.GetUpperBound(0); i++)
      {
        // Every status starts unassigned, which GetAclStatus treats as no value, so a new entry
        // changes no result until a status is set.
        _Entries[i] = Tcl_ACL_EntryStatus.aesUnassigned;
      }
    }

    public Tcl_ACL_EntryStatus this[Tcl_ACL_EntryType Index]
    {
      get { return GetEntry(Index); }
      set { SetEntry(Index, value); }
    }

    public Tcl_ACL_EntryStatus GetEntry(Tcl_ACL_EntryType Index)
    {
      // The enum value is used as the array index, so it must lie in 0 to 4 or an
      // IndexOutOfRangeException is thrown; the setter below works the same way.
      return (_Entries[(int)Index]);
    }

    public void SetEntry(Tcl_ACL_EntryType Index, Tcl_ACL_EntryStatus Value)
    {
      _Entries[(int)Index] = Value;
    }

  }

  /// <summary>
  /// Ordered entry list. Add builds the item itself and returns it with all statuses unassigned for
  /// the caller to fill in; apart from Clear there is no removal.
  /// </summary>
  public class Tcl_ACLList
  {
    private ArrayList _List;

    public Tcl_ACLList()
    {
      _List = new ArrayList();
    }

    public Tcl_ACLItem Add(Tcl_ACL_Type AType, string Name, Tcl_ACL_TargetType ATargetType, string TargetName)
    {
      Tcl_ACLItem i = new Tcl_ACLItem(AType, Name, ATargetType, TargetName);
      _List.Add(i);
      return i;
    }

    public Tcl_ACLItem this[int Index]
    {
      get { return (Tcl_ACLItem)_List[Index]; }
    }

    public int Count() { return _List.Count; }

    public void Clear() { _List.Clear(); }

  }

  // *** Security Provider ***

  public class Tcl_SecurityProvider
  {
    // Liste superiori
    public Tcl_UserList Users;
    /// <summary>
    /// Users and Groups are created with this provider so their items can reach the other lists;
    /// Initialize empties and refills all four.
    /// </summary>
    public Tcl_UserGroupList Groups;
    public Tcl_UserMembershipList MemberShips;
    public Tcl_ACLList ACL;

    /// <summary>
    /// Loads and stores the lists; Initialize, Login and ChangePassword go through it.
    /// </summary>
    public Tcl_SecurityWriter SecurityWriter;

    // Implementa un sottoinsieme delle proprietà di un elenco Gruppi
    public bool CaseSensitive { get { return Users.CaseSensitive; } set { Users.CaseSensitive=value; } }
		/// <summary>
		/// onAfterLogin fires after a successful login but before any forced password change, and
		/// onAfterLogOut fires after the current user is cleared.
		/// </summary>
		public event EventHandler onAfterLogin;
		public event EventHandler onAfterLogOut;

    /// <summary>
    /// Holds the name of the logged-in user, empty when there is none; CurrentUser looks it up in
    /// Users on every call.
    /// </summary>
    private string _CurrentUserName = "";
    /// <summary>
    /// Holds the last non-system user who logged in; it is loaded and saved through
    /// SecurityWriter.UpdateLastUser.
    /// </summary>
    public string LastUserName = "";

    public Tcl_SecurityProvider()
    {
      Users = new Tcl_UserList(this);
      Groups = new Tcl_UserGroupList(this);
      MemberShips = new Tcl_UserMembershipList();
      ACL = new Tcl_ACLList();
      SecurityWriter = new Tcl_SecurityWriter();
    }

    #region "Funzioni di interfaccia al sistema"

    /// <summary>
    /// Presets the dialog with the given values and copies them back only when the dialog closes
    /// with OK, so on cancel the ref arguments are left unchanged.
    /// </summary>
    public bool AskLogin(ref string UserName, ref string Password)
    {
      bool Ok = false;
      using (Tcl_UserLogin dlg = new Tcl_UserLogin())
      {
        dlg.UserName = UserName;
        dlg.Password = Password;
        Ok = (dlg.ShowDialog() == DialogResult.OK);
        if (Ok)
        {
          UserName = dlg.UserName;
          Password = dlg.Password;
        }
      }
      return Ok;

    }
    #endregion

    public void Initialize()
    {
      _CurrentUserName = "";
      LastUserName = "";
      Users.Clear();
      Groups.Clear();
      MemberShips.Clear();
      ACL.Clear();
      // Groups load before users and memberships, and all the built-in checks below run only after
      // the four lists and the last user are loaded.
      SecurityWriter.LoadGroups(Groups);
      SecurityWriter.LoadUsers(Users);
      SecurityWriter.LoadMemberships(MemberShips);
      SecurityWriter.LoadACL(ACL);
      SecurityWriter.UpdateLastUser(this, Tcl_WriterOperation.woLoad);

			// Verifica la presenza del gruppo di sistema
			Tcl_UserGroupItem na;
			// The system group is ensured in memory only, and its flags are forced on every run;
			// nothing here writes it back.
			na = Groups.Find(cl_SecurityUtils.cl_SYSTEM_GROUP);
			if (na == null) na = Groups.Add(cl_SecurityUtils.cl_SYSTEM_GROUP);
			na.isBuiltIn = true;
			na.isSystem = true;
			na.isAdministrator = true;   // Tecnicamente non sarebbe necessario
			na.Descrizione = "Gruppo di Sistema predefinito";

			// Verifica la presenza del gruppo di amministratori
      na = Groups.Find(cl_SecurityUtils.cl_ADMIN_GROUP);
      // The admin group is written back only when it had to be created, but its flags are still
      // forced every time.
      if (na == null) 
      {
        na = Groups.Add(cl_SecurityUtils.cl_ADMIN_GROUP);
        na.Descrizione = "Gruppo Amministratori predefinito";
        SecurityWriter.UpdateGroup(na, Tcl_WriterEdOperation.ewoInsert);
      }
      na.isBuiltIn = true;
      na.isAdministrator = true;

			// Verifica la presenza del gruppo di tutti
			na = Groups.Find(cl_SecurityUtils.cl_EVERYONE_GROUP);
			// The Everyone group, like the system group, is ensured in memory only.
			if (na == null) na = Groups.Add(cl_SecurityUtils.cl_EVERYONE_GROUP);
			na.isBuiltIn = true;
			na.isEveryone = true;
			na.Descrizione = "Gruppo Everyone (Tutti gli utenti)";

			// Verifica la presenza dell'utente di sistema
			Tcl_UserItem nu;
			nu = Users.Find(cl_SecurityUtils.cl_SYSTEM_USER);
			if (nu == null) nu = Users.Add(cl_SecurityUtils.cl_SYSTEM_USER);
			// The system user's password is reset from the constant on each run and cannot be
			// changed by the user. Its membership in the system group is added in memory only.
			nu.Password = cl_SecurityUtils.cl_SYSTEM_PWD;
			nu.isBuiltIn = true;
			nu.CanChangePassword = false;
			nu.NomeCompleto = "Account di sistema predefinito";
      if (MemberShips.Find(cl_SecurityUtils.cl_SYSTEM_USER, cl_SecurityUtils.cl_SYSTEM_GROUP) == null) MemberShips.Add(cl_SecurityUtils.cl_SYSTEM_USER, cl_SecurityUtils.cl_SYSTEM_GROUP);

			// Verifica la presenza dell'utente admin
      nu = Users.Find(cl_SecurityUtils.cl_ADMIN_USER);
      // A missing admin user is created with the default password and MustChangePassword set, so
      // the first login forces a new password, and it is written back.
      if (nu == null)
      {
        nu = Users.Add(cl_SecurityUtils.cl_ADMIN_USER);
        nu.Password = cl_SecurityUtils.cl_ADMIN_DEFAULT_PWD;
        nu.MustChangePassword = true;
        nu.NomeCompleto = "Account Amministratore predefinito";
        SecurityWriter.UpdateUser(nu, Tcl_WriterEdOperation.ewoInsert);
      }
      nu.isBuiltIn = true;

			// Verifica la presenza di membership
      if (MemberShips.Find(cl_SecurityUtils.cl_ADMIN_USER, cl_SecurityUtils.cl_ADMIN_GROUP) == null)
        SecurityWriter.UpdateMembership(MemberShips.Add(cl_SecurityUtils.cl_ADMIN_USER, cl_SecurityUtils.cl_ADMIN_GROUP), Tcl_WriterEdOperation.ewoInsert);

			// Verifica la presenza di ACL di default
			Tcl_ACLItem nAcl;
			// When no Everyone entry with an empty target name exists, one is created with all
			// five statuses Enabled and written back.
			nAcl = Default_ACL(false);
			if (nAcl == null)
			{
				nAcl = ACL.Add(Tcl_ACL_Type.atGroup, cl_SecurityUtils.cl_EVERYONE_GROUP, Tcl_ACL_TargetType.attNormal, "");
				nAcl[Tcl_ACL_EntryType.aclRead] = Tcl_ACL_EntryStatus.aesEnabled;
				nAcl[Tcl_ACL_EntryType.aclChange] = Tcl_ACL_EntryStatus.aesEnabled;
				nAcl[Tcl_ACL_EntryType.aclCreate] = Tcl_ACL_EntryStatus.aesEnabled;
				nAcl[Tcl_ACL_EntryType.aclDelete] = Tcl_ACL_EntryStatus.aesEnabled;
				nAcl[Tcl_ACL_EntryType.aclPrint] = Tcl_ACL_EntryStatus.aesEnabled;
				SecurityWriter.UpdateACL(nAcl, Tcl_WriterEdOperation.ewoInsert);
			}

			// Crea le ACL di default per utenti e gruppi
			for (int i = 0; i < Users.Count(); i++)
      {
        // Runs after the system membership exists, so isSystemUser skips the system user. Every
        // other user without its own entry gets one with all statuses unassigned, which leaves the
        // result to the group layers.
        if (!Users[i].isSystemUser())
        {
        nAcl = Users[i].Default_ACL(false);
          if (nAcl == null)
          {
            nAcl = ACL.Add(Tcl_ACL_Type.atUser, Users[i].UserName, Tcl_ACL_TargetType.attNormal, "");
            SecurityWriter.UpdateACL(nAcl, Tcl_WriterEdOperation.ewoInsert);
          }
        }
			}

      for (int i = 0; i < Groups.Count(); i++)
      {
        // Groups flagged system or Everyone get no entry of their own; the Everyone group is
        // covered by the provider-level entry above.
        if (!Groups[i].isSystem && !Groups[i].isEveryone)
        {
          nAcl = Groups[i].Default_ACL(false);
          if (nAcl == null)
          {
            nAcl = ACL.Add(Tcl_ACL_Type.atGroup, Groups[i].GroupName, Tcl_ACL_TargetType.attNormal, "");
            SecurityWriter.UpdateACL(nAcl, Tcl_WriterEdOperation.ewoInsert);
          }
        }
      }


    }

    // Gli utenti normali non possono modificare o cancellare i gruppi System e All Users
    // Gli utenti normali non possono modificare o cancellare l'utente System e il gruppo di default dell'utente Admin
    // Gli utenti normali non possono modificare o cancellare l'utente Admin
    // Gli utenti normali possono cancellare e modificare solo se stessi

    public Tcl_ACLItem Default_ACL(bool RaiseException)
    {
      // Initialize relies on a null result here to decide whether to create the Everyone entry;
      // with duplicates the last one wins.
      Tcl_ACLItem r = null;
      // Cerca l'ACL di default (Everyone Group Read+Write)
      for (int i = 0; i < ACL.Count(); i++)
      {
        if (ACL[i].ACL_Type == Tcl_ACL_Type.atGroup)
          if (ACL[i].ACL_TargetType == Tcl_ACL_TargetType.attNormal)
            if (ACL[i].ACL_Name == cl_SecurityUtils.cl_EVERYONE_GROUP)
              if (ACL[i].ACL_TargetName == "")
              {
                // Se lo trovo mi salvo il ptr all'elemento, continuo con gli altri elementi per evetuali doppioni
                r = ACL[i];
              }
      }
      if ((r == null) && (RaiseException)) throw new Exception("No Default ACL");
      return r;
    }

    public Tcl_UserItem CurrentUser()
    {
      // Throws when nobody is logged in.
      return CurrentUser(true);
    }

    public Tcl_UserItem CurrentUser(bool RaiseException)
    {
      // The name is empty after Logout or a cancelled Login, and no user can have an empty name,
      // so the lookup then finds nothing.
      Tcl_UserItem r = Users.Find(_CurrentUserName);
      if ((r == null) && (RaiseException)) throw new Exception("No Current User");
      return r;
    }

    public virtual bool Login(string UserName, string Password)
    {
      bool r = true;
      _CurrentUserName = ""; // Nessuna operazione accettata fin quando non entrato nel ciclo do

      bool Auth;
      do
      {
        // 1. Trovare l'utente e verificare la password
        Tcl_UserItem nu;
        nu = Users.Find(UserName);
        // The user must exist and the password must match exactly.
        Auth = ((nu != null) && (nu.Password == Password));
        // 2. Se non identificato chiedere UID e PWD e ripetere
        if (!Auth)
        {
          // No error is shown when the supplied password was empty, so a first call with an empty
          // password opens the dialog silently.
          if (!string.IsNullOrEmpty(Password))
          {
            MessageBox.Show("Nome Utente o Password non Validi.");
          }
          // 3a. Se non identificato abilitare UID, Password sempre vuota
          Password = "";
          // Cancelling ends the loop with r false, while OK loops back to check the new name and
          // password.
          if (!AskLogin(ref UserName, ref Password))
          {
            // 3b. Se annullato il login non riesce
            Auth = true;
            r = false;
          }
        }
      }
      while (!Auth);
      if (r)
      {
        _CurrentUserName = UserName;
        Tcl_UserItem nu;
        nu = Users.Find(_CurrentUserName);
        // The system user is never stored as the last user.
        if (!nu.isSystemUser())
        {
          LastUserName = UserName;
          SecurityWriter.UpdateLastUser(this, Tcl_WriterOperation.woSave);
        }
        // Attenzione: non si può usare una query, perché l'utente non è ancora stato identificato

  	    if (onAfterLogin != null) onAfterLogin(this, EventArgs.Empty);
        
        // The result of the forced password change replaces the login result. If it fails, Login
        // returns false, yet _CurrentUserName stays set and onAfterLogin has already fired.
        if (nu.MustChangePassword)
        {
          MessageBox.Show("ATTENZIONE: per proseguire è necessario cambiare la password.");
          r = ChangePassword();
        }
      }
      return r;
    }

    public virtual void Logout()
    {
            _CurrentUserName = "";
            if (onAfterLogOut != null) onAfterLogOut(this, EventArgs.Empty);
    }

    public bool LoginAsSystem()
    {
      bool r = false;
      // Requires the system user to exist and belong to a system-flagged group, then logs in with
      // its stored password, so no dialog appears when that password matches.
      Tcl_UserItem u = Users.Find(cl_SecurityUtils.cl_SYSTEM_USER);
      if (u != null)
        if (u.isSystemUser())
          r = Login(u.UserName, u.Password);
      return r;
    }

    public bool LoginAsAdmin()
    {
      bool r = false;
      Tcl_UserItem u = Users.Find(cl_SecurityUtils.cl_ADMIN_USER);
      if (u != null)
        if (u.isAdministrator())
				{
					// Clearing MustChangePassword in memory first stops Login from forcing a
					// password change for this login.
					u.MustChangePassword = false;
					r = Login(u.UserName, u.Password);
				}
      return r;
    }

    // La nuova password viene chiesta con il dialogo di login; annullato o vuoto il cambio non riesce
    public bool ChangePassword()
    {
      bool r = false;
      // CurrentUser() throws when nobody is logged in.
      Tcl_UserItem nu = CurrentUser();
      if (nu.CanChangePassword)
      {
        using (Tcl_UserLogin dlg = new Tcl_UserLogin())
        {
          dlg.Text = "Security : Cambio Password";
          dlg.UserName = nu.UserName;
          // Cancel or an empty password leaves the user unchanged.
          if ((dlg.ShowDialog() == DialogResult.OK) && !string.IsNullOrEmpty(dlg.Password))
          {
            nu.Password = dlg.Password;
            nu.MustChangePassword = false;
            // The return value follows the writer's update result, but the in-memory password has
            // already been changed before the write.
            r = SecurityWriter.UpdateUser(nu, Tcl_WriterEdOperation.ewoUpdate);
          }
        }
      }
      return r;
    }
  }

  // *** Application Messagging ***

  public class Tcl_AppMessageHandler
  {
  } // end Tcl_AppMessageHandler

  // *** Tcl_RecordSelectItem  *** 
  public class Tcl_RecordSelectItem
  {
  }

}
