/*
 * Sets up the application at startup while a splash window shows progress. Initialize keeps the
 * splash form in a shared static field and then runs three steps in a fixed order, each writing
 * its status text to that form first. Module flags come from the decoded DB_SERIAL_NUMBER in the
 * system table, one character per module. Product-dependent UI labels come from the same table,
 * with defaults filled in where they are empty. The chosen splash type is then saved to the INI
 * config file, and the security provider is initialized last.
 */
using Dataset.CommonLib;
using Dataset.CommonLib.Data;
using Dataset.CommonLib.Data.Firebird;




namespace Apollo
{
    public static class AppStartUpManager
    {
        /// <summary>
        /// Shared by all three init steps, which write to it without a null check, so it must be
        /// set before any of them runs.
        /// </summary>
        private static TSplashW SplashW =null;
        /// <summary>
        /// The order is fixed: protection, then module flags, then security. Calling a step before
        /// this method has stored a splash form throws on the first InfoText write.
        /// </summary>
        public static void Initialize(TSplashW SplashForm)
        {
            SplashW = SplashForm;
            InitProtection();
            InitAppModuli();
            InitSecurity();
        }

        private static void InitProtection()
        {
            SplashW.InfoText = "Convalida...";

        }
        private static void InitAppModuli()
        {
            SplashW.InfoText = "Caric. Impostazioni";

            // The stored serial is converted to text and then decoded, giving one '0'/'1'
            // character per module.
            string sN = cl_Utils.Decode5Bit(cl_Utils.ToString(Program.MainDM.SystemTable["DB_SERIAL_NUMBER"]));
            // Pads to at least 50 characters so that reading positions 0 to 31 below can never go
            // out of range. A short or empty serial leaves every missing position as '0', which
            // turns that module off.
            while (sN.Length < 50)
                sN += '0';
            
            // Each position maps to exactly one module, and only the character '1' enables it. For
            // example, a decoded serial starting with "010" enables APOLLOCOM and disables
            // APOLLOTEX and APOLLOTEK.
            AppModules.APOLLOTEX = sN[0] == '1';
            AppModules.APOLLOCOM = sN[1] == '1';
            AppModules.APOLLOTEK = sN[2] == '1';
            AppModules.PACK = sN[3] == '1';
            AppModules.DDT = sN[4] == '1';
            AppModules.ORDA = sN[5] == '1';
            AppModules.ORDV = sN[6] == '1';
            AppModules.MANDATI = sN[7] == '1';
            AppModules.FAT = sN[8] == '1';
            AppModules.PROD = sN[9] == '1';
            AppModules.BARCODE = sN[10] == '1';
            AppModules.COLORI = sN[11] == '1';
            AppModules.PARTITE = sN[12] == '1';
            AppModules.LISTINI = sN[13] == '1';
            AppModules.CONT = sN[14] == '1';
            AppModules.CONTFISC = sN[15] == '1';
            AppModules.MAGAZZINO = sN[16] == '1';
            AppModules.SECURITY = sN[17] == '1';
            AppModules.QUERYPAR = sN[18] == '1';
            AppModules.ESTERO = sN[19] == '1';
            AppModules.AGENTI = sN[20] == '1';
            AppModules.COMMESSE = sN[21] == '1';
            AppModules.COMUNICAZIONI = sN[22] == '1';
            AppModules.FIDO = sN[23] == '1';
            AppModules.PRESENZE = sN[24] == '1';
            AppModules.D_BASE = sN[25] == '1';
            AppModules.MISURE = sN[26] == '1';
            AppModules.RICFISC = sN[27] == '1';
            AppModules.PREVENTIVI = sN[28] == '1';
            AppModules.RAPPRESENT = sN[29] == '1';
            AppModules.CESPITI = sN[30] == '1';
            AppModules.MAGAZZINO_FISC = sN[31] == '1';

            // These two flags are fixed here whatever the serial contains.
            AppModules.PLUS = true;
            AppModules.PLUS_NEW = false;
            
            
            
            // Any exception while reading the ten labels skips all the defaults below. Control
            // then goes to the catch block, which overwrites every label with a fallback marked by
            // an asterisk.
            try
            {
                AppConst.APPLABEL_COLORE=cl_Utils.ToString(Program.MainDM.SystemTable["APPLABEL_COLORE"]);
                AppConst.APPLABEL_COLORI=cl_Utils.ToString(Program.MainDM.SystemTable["APPLABEL_COLORI"])	;
                AppConst.APPLABEL_PARTITA=cl_Utils.ToString(Program.MainDM.SystemTable["APPLABEL_PARTITA"]);
                AppConst.APPLABEL_PARTITE=cl_Utils.ToString(Program.MainDM.SystemTable["APPLABEL_PARTITE"]);
                AppConst.APPLABEL_PCHIUSA=cl_Utils.ToString(Program.MainDM.SystemTable["APPLABEL_PCHIUSA"]);
                AppConst.APPLABEL_PCHIUSE=cl_Utils.ToString(Program.MainDM.SystemTable["APPLABEL_PCHIUSE"]);
                AppConst.APPLABEL_Q_FATTURARE=cl_Utils.ToString(Program.MainDM.SystemTable["APPLABEL_Q_FATTURARE"]);
                AppConst.APPLABEL_PERC_FATTURARE=cl_Utils.ToString(Program.MainDM.SystemTable["APPLABEL_PERC_FATTURARE"]);
                AppConst.APPLABEL_PZ_CONF=cl_Utils.ToString(Program.MainDM.SystemTable["APPLABEL_PZ_CONF"]);
                AppConst.APPLABEL_MISURE_CONF =cl_Utils.ToString(Program.MainDM.SystemTable["APPLABEL_MISURE_CONF"]);
                
                // These two labels get defaults whatever the product, unlike the eight below.
                if (AppConst.APPLABEL_PZ_CONF == "")
                    AppConst.APPLABEL_PZ_CONF = "Pz.";
                if (AppConst.APPLABEL_MISURE_CONF == "")
                    AppConst.APPLABEL_MISURE_CONF = "Misure";
                
                // The product checks run in the order TEX, then COM, then TEK, so TEX wins when
                // several flags are set. If none is set, the eight labels keep their stored
                // values, even when those are empty.
                if (AppModules.APOLLOTEX == true)
                {
                    if (AppConst.APPLABEL_COLORE == "") AppConst.APPLABEL_COLORE = "Colore"; 
                    if (AppConst.APPLABEL_COLORI == "") AppConst.APPLABEL_COLORI = "Colori"; 
                    if (AppConst.APPLABEL_PARTITA == "") AppConst.APPLABEL_PARTITA = "Partita"; 
                    if (AppConst.APPLABEL_PARTITE == "") AppConst.APPLABEL_PARTITE = "Partite"; 
                    if (AppConst.APPLABEL_PCHIUSA == "") AppConst.APPLABEL_PCHIUSA = "Chiusa"; 
                    if (AppConst.APPLABEL_PCHIUSE == "") AppConst.APPLABEL_PCHIUSE = "Chiuse"; 
                    if (AppConst.APPLABEL_Q_FATTURARE == "") AppConst.APPLABEL_Q_FATTURARE = "Peso Cond."; 
                    if (AppConst.APPLABEL_PERC_FATTURARE == "") AppConst.APPLABEL_PERC_FATTURARE = "%.Condiz."; 
                    

                }
                else if (AppModules.APOLLOCOM == true)
                {
                    if (AppConst.APPLABEL_COLORE == "") AppConst.APPLABEL_COLORE = "Marca";
                    if (AppConst.APPLABEL_COLORI == "") AppConst.APPLABEL_COLORI = "Marche";
                    if (AppConst.APPLABEL_PARTITA == "") AppConst.APPLABEL_PARTITA = "Modello";
                    if (AppConst.APPLABEL_PARTITE == "") AppConst.APPLABEL_PARTITE = "Modelli";
                    if (AppConst.APPLABEL_PCHIUSA == "") AppConst.APPLABEL_PCHIUSA = "Inattivo";
                    if (AppConst.APPLABEL_PCHIUSE == "") AppConst.APPLABEL_PCHIUSE = "Inattivi";
                    if (AppConst.APPLABEL_Q_FATTURARE == "") AppConst.APPLABEL_Q_FATTURARE = "Q.da Fatt.";
                    if (AppConst.APPLABEL_PERC_FATTURARE == "") AppConst.APPLABEL_PERC_FATTURARE = "% da Fatt.";

                }
                else if (AppModules.APOLLOTEK == true)
                {
                    if (AppConst.APPLABEL_COLORE == "") AppConst.APPLABEL_COLORE = "Gruppo";
                    if (AppConst.APPLABEL_COLORI == "") AppConst.APPLABEL_COLORI = "Gruppi";
                    if (AppConst.APPLABEL_PARTITA == "") AppConst.APPLABEL_PARTITA = "S.Gruppo";
                    if (AppConst.APPLABEL_PARTITE == "") AppConst.APPLABEL_PARTITE = "S.Gruppi";
                    if (AppConst.APPLABEL_PCHIUSA == "") AppConst.APPLABEL_PCHIUSA = "Inattivo";
                    if (AppConst.APPLABEL_PCHIUSE == "") AppConst.APPLABEL_PCHIUSE = "Inattivi";
                    if (AppConst.APPLABEL_Q_FATTURARE == "") AppConst.APPLABEL_Q_FATTURARE = "Q.da Fatt.";
                    if (AppConst.APPLABEL_PERC_FATTURARE == "") AppConst.APPLABEL_PERC_FATTURARE = "% da Fatt.";
                }
  

            }
            catch
            {
                AppConst.APPLABEL_COLORE = "Colore*";
                AppConst.APPLABEL_COLORI = "Colori*";
                AppConst.APPLABEL_PARTITA = "Partita*";
                AppConst.APPLABEL_PARTITE = "Partite*";
                AppConst.APPLABEL_PCHIUSA = "Chiusa*";
                AppConst.APPLABEL_PCHIUSE = "Chiuse*";
                AppConst.APPLABEL_Q_FATTURARE = "Q.da Fatt.*";
                AppConst.APPLABEL_PERC_FATTURARE = "% da Fatt.*";
                AppConst.APPLABEL_PZ_CONF = "Pz.*";
                AppConst.APPLABEL_MISURE_CONF = "Misure*";
            }
     
            // The config file sits in the application folder and is opened whether or not the
            // label block failed. An error from here on is not caught in this method.
            Tcl_ConfigFile OCFG = new Tcl_ConfigFile(cl_Utils.ApplicationPath + "\\" + Tcl_DBUtilsDM.cl_INI_CFG_FILENAME);

            string sAppSplashType = "";
            // The precedence here differs from the label block: TEK comes before TEX. With both
            // set, labels use the TEX defaults but the splash type saved is "TEK". With neither
            // set, "COM" is saved.
            if (AppModules.APOLLOTEK == true)
                sAppSplashType = "TEK";
            else if (AppModules.APOLLOTEX == true)
                sAppSplashType = "TEX";
            else 
                sAppSplashType = "COM";

            // Save mode writes the value into the settings, but it reaches disk only through the
            // SaveConfig call that follows.
            OCFG.SettingsString("AppSplashType", Tcl_ConfigFile.Operation.Save, ref sAppSplashType);
            OCFG.SaveConfig();
 

 

        }
        /// <summary>
        /// Runs after the module flags have been set.
        /// </summary>
        private static void InitSecurity()
        {
            SplashW.InfoText = "Caric. Security...";
            cl_SecurityUtils.SecurityProvider.Initialize();
            
        }
        


    }


}
