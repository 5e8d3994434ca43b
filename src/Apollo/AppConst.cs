/*
 * Keeps application-wide strings in public static fields rather than constants, so any code can
 * reassign them at runtime. Every label field starts empty, while the minimum database version and
 * the two code markers have fixed initial values.
 */
namespace Apollo
{
  public static class AppConst
  {
    public static string MINIMUM_DB_VERSION = "5.8.1";

    public static string APPLABEL_COLORE = "";
    public static string APPLABEL_COLORI = "";

    public static string APPLABEL_PARTITA = "";
    public static string APPLABEL_PARTITE = "";

    public static string APPLABEL_PCHIUSA = "";
    public static string APPLABEL_PCHIUSE = "";

    public static string APPLABEL_Q_FATTURARE = "";
    public static string APPLABEL_PERC_FATTURARE = "";

    public static string APPLABEL_PZ_CONF = "";
    public static string APPLABEL_MISURE_CONF = "";

    public static string CODE_AZIENDA = "**********"; //non modificare !!!
    public static string CODE_NON_CODIFICATO = "*"; //non modificare !!!
  }
}
