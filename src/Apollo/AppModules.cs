/*
 * Holds one public static on/off flag per application module, a process-wide set of switches
 * shared by all code that reads them.
 */
namespace Apollo {
  // Moduli Compresi
  public static class AppModules {
    /// <summary>
    /// Every flag starts false and nothing in this class assigns them, so each module counts as off
    /// until other code sets its flag. They are plain fields, not constants, so they can change
    /// while the program runs.
    /// </summary>
    public static bool APOLLOTEX = false;
    public static bool APOLLOCOM = false;
    public static bool APOLLOTEK = false;
    public static bool PACK      = false;
    public static bool DDT       = false;
    public static bool ORDA      = false;
    public static bool ORDV      = false;
    public static bool MANDATI   = false;
    public static bool FAT       = false;
    public static bool PROD      = false;
    public static bool BARCODE   = false;
    public static bool COLORI    = false;
    public static bool PARTITE   = false;
    public static bool LISTINI   = false;
    public static bool CONT      = false;
    public static bool CONTFISC  = false;
    public static bool MAGAZZINO = false;
    public static bool SECURITY  = false;
    public static bool QUERYPAR  = false;
    public static bool ESTERO    = false;
    public static bool AGENTI    = false;
    public static bool COMMESSE  = false;
    public static bool COMUNICAZIONI = false;
    public static bool FIDO      = false;
    public static bool PRESENZE  = false;
    public static bool D_BASE    = false;
    public static bool MISURE    = false;
    public static bool RICFISC   = false;
    public static bool PREVENTIVI= false;
    public static bool RAPPRESENT= false;
    public static bool CESPITI   = false;
    public static bool MAGAZZINO_FISC = false;
    public static bool PLUS             = false;
    public static bool PLUS_NEW         = false;
  }
}
