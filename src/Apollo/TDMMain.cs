/*
 * Holds the terminal's settings for barcode reading, document generation and causale codes, checks
 * the database version at startup, and maps form folder IDs to folder tables. Initialize runs the
 * base setup and then rejects a database older than AppConst.MINIMUM_DB_VERSION. LoadConfiguration
 * and SaveConfiguration both go through LoadWriteConfiguration, so each field's key and direction
 * are defined once. The public fields are the shared state that other code reads once loading has
 * filled them in. VFolderTableName starts from the base table name and replaces it for known
 * groups of folder IDs.
 */
using System;
using FirebirdSql.Data.FirebirdClient;
using Dataset.CommonLib;
using Dataset.CommonLib.Data.Firebird;
using Dataset.CommonLib.Data;

namespace Apollo
{
	#region "Data Module Class"

	public class TDMMain : Tcl_IBUtilsDM
	{

		#region "Module Fields"

		/// <summary>
		/// Identificativo del terminale
		/// </summary>
		public string IDTerm;

		//Opzioni lettura codice di warehouse
		public bool BCodePromptQuantita = false;
		/// <summary>
		/// After a load this is true only if the config file sets it and AppModules.COLORI is also
		/// true; BCodePartitaRequired is gated the same way by AppModules.PARTITE.
		/// </summary>
		public bool BCodeColoreRequired = false;
		public bool BCodePartitaRequired = false;
		public bool BCodeEnableMapping = false;
		public bool BCodeMapOverride = false;
		public bool BCodeMapColore = false;
		public bool BCodeMapPartita = false;
		public bool BCodeOverrideColore = false;
		public bool BCodeOverridePartita = false;
		/// <summary>
		/// Stored under the key "BCodeRaggruppaArticoli", and ProponiQuantita under
		/// "BCodeUseLastQuantita", so the config keys do not match these field names.
		/// </summary>
		public bool RaggruppaArticoli = false;
		public bool ProponiQuantita = false;
		public string BCodePackageField = "";
		public string BCodePAPackageField = "";
		public bool BCodeEnableGeneraDoc = false;
		public bool BCodeEnableLabelPrint = false;
		public bool BCodeEnableSaveList = false;
		public string BCodeSerieScatola = "";
		public string BCodeLimitGeneraDocField = "";
		public string BCodeGeneraDocOptSQL = "";

		public bool EnableBarcodeImport = false;
		public string OptCausaleBarcodeImport = "";
		public bool EnablePrintDoc = false;
		public bool EnableEvasioneOrdV = false;
		public string OptCausaleDDT = "";
		public string OptCausaleMandato = "";
		public string OptCausaleFatt = "";
		public string OptCausaleNC = "";
		public string OptCausaleOrdA = "";
		public string OptCausaleOrdV = "";
		public string OptCausalePrev = "";
		public bool OptSaveGrids = false;
		/// <summary>
		/// These three are stored under "EnabledOrderMatch", "EnabledOrderPreview" and
		/// "OrderMatchRequired", not under the field names.
		/// </summary>
		public bool MatchOrder = false;
		public bool OrderPreview = false;
		public bool MatchOrderRequired = false;
		public bool BCodeForceSupplierPack = false;


		#endregion

		#region "Module Constructor and Destructors"

		public TDMMain()
		{

		}

		#endregion

		#region "Module Methods"

		public override void Initialize()
		{
			// The base setup runs before the check, so CurrentDBVersion is read only after the
			// base initialization.
			base.Initialize();

			// A version that orders below the minimum stops initialization with an exception
			// naming both versions; an equal or higher version passes.
			if (CurrentDBVersion.CompareTo(AppConst.MINIMUM_DB_VERSION) < 0)
			{
				throw new Tcl_Exception("Database non compatibile." + "\r\n" +
					"Ver. Richiesta : " + AppConst.MINIMUM_DB_VERSION + "\r\n" +
					"Ver. Attuale : " + CurrentDBVersion);
			}

		}



		public void LoadConfiguration()
		{
			LoadWriteConfiguration(Tcl_ConfigFile.Operation.Load);
		}

		public void SaveConfiguration()
		{
			LoadWriteConfiguration(Tcl_ConfigFile.Operation.Save);
		}

		/// <summary>
		/// Each Settings call reads the key into the ref field on Load and writes the field under
		/// the same key on Save, so one line per setting keeps both directions in step. The extra
		/// lines run only on Load, so a save writes the in-memory values unchanged.
		/// </summary>
		private void LoadWriteConfiguration(Tcl_ConfigFile.Operation operation)
		{
			Tcl_ConfigFile cfg = new Tcl_ConfigFile(CfgFileName());
			cfg.SettingsString("OptTermID", operation, ref IDTerm);
			// If OptTermID is missing or empty in the file, the load falls back to "Apollo_M01". A
			// save writes whatever IDTerm currently holds.
			if (string.IsNullOrEmpty(IDTerm) && operation == Tcl_ConfigFile.Operation.Load) IDTerm = "Apollo_M01";

			cfg.SettingsBool("BCodePromptQuantita", operation, ref BCodePromptQuantita);
			cfg.SettingsBool("BCodeColoreRequired", operation, ref BCodeColoreRequired);
			// Example: the file has true and COLORI is false, so the field becomes false. A later
			// SaveConfiguration then writes false back under this key.
			if (operation == Tcl_ConfigFile.Operation.Load) BCodeColoreRequired = AppModules.COLORI && BCodeColoreRequired;
			cfg.SettingsBool("BCodePartitaRequired", operation, ref BCodePartitaRequired);
			if (operation == Tcl_ConfigFile.Operation.Load) BCodePartitaRequired = (BCodePartitaRequired && AppModules.PARTITE);
			cfg.SettingsBool("BCodeMapOverride", operation, ref BCodeMapOverride);
			cfg.SettingsBool("BCodeMapColore", operation, ref BCodeMapColore);
			cfg.SettingsBool("BCodeMapPartita", operation, ref BCodeMapPartita);
			cfg.SettingsBool("BCodeOverrideColore", operation, ref BCodeOverrideColore);
			cfg.SettingsBool("BCodeOverridePartita", operation, ref BCodeOverridePartita);

			cfg.SettingsBool("BCodeRaggruppaArticoli", operation, ref RaggruppaArticoli);
			cfg.SettingsBool("BCodeUseLastQuantita", operation, ref ProponiQuantita);
			cfg.SettingsString("BCodePackageField", operation, ref BCodePackageField);
			cfg.SettingsString("BCodePAPackageField", operation, ref BCodePAPackageField);
			cfg.SettingsBool("BCodeEnableGeneraDoc", operation, ref BCodeEnableGeneraDoc);
			cfg.SettingsBool("BCodeEnableLabelPrint", operation, ref BCodeEnableLabelPrint);
			cfg.SettingsBool("BCodeEnableSaveList", operation, ref BCodeEnableSaveList);
			cfg.SettingsBool("BCodeEnableMapping", operation, ref BCodeEnableMapping);
			cfg.SettingsString("BCodeSerieScatola", operation, ref BCodeSerieScatola);
			cfg.SettingsString("BCodeLimitGeneraDocField", operation, ref BCodeLimitGeneraDocField);
			cfg.SettingsString("BCodeGeneraDocOptSQL", operation, ref BCodeGeneraDocOptSQL);

			cfg.SettingsBool("EnableBarcodeImport", operation, ref EnableBarcodeImport);
			cfg.SettingsString("OptCausaleBarcodeImport", operation, ref OptCausaleBarcodeImport);
			cfg.SettingsBool("EnablePrintDoc", operation, ref EnablePrintDoc);
			cfg.SettingsBool("EnableEvasioneOrdV", operation, ref EnableEvasioneOrdV);
			cfg.SettingsString("OptCausaleDDT", operation, ref OptCausaleDDT);
			cfg.SettingsString("OptCausaleMandato", operation, ref OptCausaleMandato);
			cfg.SettingsString("OptCausaleFatt", operation, ref OptCausaleFatt);
			cfg.SettingsString("OptCausaleNC", operation, ref OptCausaleNC);
			cfg.SettingsString("OptCausaleOrdA", operation, ref OptCausaleOrdA);
			cfg.SettingsString("OptCausaleOrdV", operation, ref OptCausaleOrdV);
			cfg.SettingsString("OptCausalePrev", operation, ref OptCausalePrev);
			cfg.SettingsBool("OptSaveGrids", operation, ref OptSaveGrids);
			cfg.SettingsBool("EnabledOrderMatch", operation, ref MatchOrder);
			cfg.SettingsBool("EnabledOrderPreview", operation, ref OrderPreview);
			cfg.SettingsBool("OrderMatchRequired", operation, ref MatchOrderRequired);

			cfg.SettingsBool("BCodeForceSupplierPack", operation, ref BCodeForceSupplierPack);
		}

		public override string VFolderTableName(string FolderID)
		{
			// Folder IDs not named in the groups below keep the table name chosen by the base
			// class.
			string TblName = base.VFolderTableName(FolderID);

			// The groups are checked one after another with separate ifs, so if an ID were listed
			// in two groups, the later group would win. Each group below maps several form IDs to
			// one shared folder table.
			if (cl_Utils.StrTextCompare(FolderID, "TGestNomi") ||
				cl_Utils.StrTextCompare(FolderID, "TGestClienti") ||
				cl_Utils.StrTextCompare(FolderID, "TGestFornitori") ||
				cl_Utils.StrTextCompare(FolderID, "TGestLavoranti") ||
				cl_Utils.StrTextCompare(FolderID, "TGestAgenti"))
			{
				TblName = "NOMI_FOLDERS";
			}

			if (cl_Utils.StrTextCompare(FolderID, "TGestArticoli") ||
				cl_Utils.StrTextCompare(FolderID, "TGestArticoliAC") ||
				cl_Utils.StrTextCompare(FolderID, "TGestArticoliCOMP") ||
				cl_Utils.StrTextCompare(FolderID, "TGestArticoliMP") ||
				cl_Utils.StrTextCompare(FolderID, "TGestArticoliPF") ||
				cl_Utils.StrTextCompare(FolderID, "TGestArticoliSL"))
			{
				TblName = "ARTICOLI_FOLDERS";
			}

			if (cl_Utils.StrTextCompare(FolderID, "TGestFatture") ||
				cl_Utils.StrTextCompare(FolderID, "TGestPreventivi") ||
				cl_Utils.StrTextCompare(FolderID, "TGestDDT") ||
				cl_Utils.StrTextCompare(FolderID, "TGestMandati") ||
				cl_Utils.StrTextCompare(FolderID, "TGestNDC") ||
				cl_Utils.StrTextCompare(FolderID, "TGestOrdini") ||
				cl_Utils.StrTextCompare(FolderID, "TGestOrdiniVendita") ||
				cl_Utils.StrTextCompare(FolderID, "TGestFattureProvvisorie") ||
				cl_Utils.StrTextCompare(FolderID, "TGestPackingList") ||
				cl_Utils.StrTextCompare(FolderID, "TGestDDTMandProvv") ||
				cl_Utils.StrTextCompare(FolderID, "TGestRicevuteFisc"))
			{
				TblName = "DOCUMENTI_FOLDERS";
			}

			// Job folders and SAL folders share one table.
			if (cl_Utils.StrTextCompare(FolderID, "TGestCommesse") ||
				cl_Utils.StrTextCompare(FolderID, "TGestSal"))
				TblName = "COMMESSE_FOLDERS";

			if (cl_Utils.StrTextCompare(FolderID, "TGestPrimaNota"))
				TblName = "PNOTA_FOLDERS";

			return TblName;
		}

		#endregion

	}

	#endregion
}
