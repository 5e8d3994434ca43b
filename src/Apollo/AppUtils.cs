/*
 * Stateless translations between document types, contact types, reason types and their display
 * text or stored one-letter codes. Each method checks its input against a fixed list and falls
 * back to a default value when nothing matches.
 */
using System.Collections.Generic;
using Dataset.CommonLib;
using Dataset.CommonLib.Data.Firebird;

namespace Apollo
{
    public static class AppUtils
    {

         

        /// <summary>
        /// Every if compares against a different enum value, so at most one assignment runs. A
        /// value not listed returns "Altro Doc.".
        /// </summary>
        public static string GetDescrDoc(TTipoDoc TipoDoc)
        {
            string sDescr = "Altro Doc.";
            if (TipoDoc == TTipoDoc.DDT)
                sDescr = "DDT";
            if (TipoDoc == TTipoDoc.OrdineAcquisto)
                sDescr = "Ordine Acq.";
            if (TipoDoc == TTipoDoc.OrdineVendita)
                sDescr = "Ordine Vend.";
            if (TipoDoc == TTipoDoc.Mandato)
                sDescr = "Mandato";
            if (TipoDoc == TTipoDoc.Fattura)
                sDescr = "Fattura";
            if (TipoDoc == TTipoDoc.FatturaProvvisoria)
                sDescr = "Fattura Provvisoria";
            if (TipoDoc == TTipoDoc.PackingList)
                sDescr = "Packing List";
            if (TipoDoc == TTipoDoc.NC)
                sDescr = "Nota di Credito";
            if (TipoDoc == TTipoDoc.NCProvvisoria)
                sDescr = "N.C. Provvisoria";
            if (TipoDoc == TTipoDoc.System)
                sDescr = "Doc. di Sistema";
            if (TipoDoc == TTipoDoc.DDTProvvisorio)
                sDescr = "Mand. Provvisorio";
            if (TipoDoc == TTipoDoc.RicevitaFiscale)
                sDescr = "Ric. Fiscale";
            if (TipoDoc == TTipoDoc.Preventivo)
                sDescr = "Preventivo";


            return sDescr;
        }
        /// <summary>
        /// Gives the one-letter code for a contact type, for example Clienti gives "C". A type not
        /// listed gives an empty string.
        /// </summary>
        public static string GetTipoNome(TTipoNome TipoNome)
        {
            string sT = "";
            if (TipoNome == TTipoNome.Internal)
                sT = "I";
            else if (TipoNome == TTipoNome.Clienti)
                sT = "C";
            else if (TipoNome == TTipoNome.Fornitori)
                sT = "F";
            else if (TipoNome == TTipoNome.Lavoranti)
                sT = "L";
            else if (TipoNome == TTipoNome.Agenti)
                sT = "A";

            return sT;
        }

        /// <summary>
        /// Reverses the method above, so all five listed types survive a round trip. The match is
        /// case-sensitive, and "c", null, empty or any other unknown code all give Internal.
        /// </summary>
        public static TTipoNome GetTipoNome(string TipoNome)
        {
            TTipoNome Tipo = TTipoNome.Internal;
            if (TipoNome == "I")
                Tipo = TTipoNome.Internal;
            else if (TipoNome == "C")
                Tipo = TTipoNome.Clienti;
            else if (TipoNome == "F")
                Tipo = TTipoNome.Fornitori;
            else if (TipoNome == "L")
                Tipo = TTipoNome.Lavoranti;
            else if (TipoNome == "A")
                Tipo = TTipoNome.Agenti;

            return Tipo;
        }

        /// <summary>
        /// Several document types share one reason type. DDT and Mandato both give DDT_Mandati.
        /// Provisional invoices and credit notes give the same value as their final forms, Fattura
        /// and NC. A value not listed also gives DDT_Mandati.
        /// </summary>
        public static TTipoCausale GetTipoCausale(TTipoDoc TipoDoc)
        {
            TTipoCausale TipoCausale = TTipoCausale.DDT_Mandati;
            if (TipoDoc == TTipoDoc.DDT)
                TipoCausale = TTipoCausale.DDT_Mandati;
            if (TipoDoc == TTipoDoc.OrdineAcquisto)
                TipoCausale = TTipoCausale.OrdineAcquisto;
            if (TipoDoc == TTipoDoc.OrdineVendita)
                TipoCausale = TTipoCausale.OrdineVendita;
            if (TipoDoc == TTipoDoc.Mandato)
                TipoCausale = TTipoCausale.DDT_Mandati;
            if (TipoDoc == TTipoDoc.Fattura)
                TipoCausale = TTipoCausale.Fattura;
            if (TipoDoc == TTipoDoc.FatturaProvvisoria)
                TipoCausale = TTipoCausale.Fattura;
            if (TipoDoc == TTipoDoc.PackingList)
                TipoCausale = TTipoCausale.PackingList;
            if (TipoDoc == TTipoDoc.NC)
                TipoCausale = TTipoCausale.NC;
            if (TipoDoc == TTipoDoc.NCProvvisoria)
                TipoCausale = TTipoCausale.NC;
            if (TipoDoc == TTipoDoc.DDTProvvisorio)
                TipoCausale = TTipoCausale.DDTProvvisorio;
            if (TipoDoc == TTipoDoc.RicevitaFiscale)
                TipoCausale = TTipoCausale.RicevutaFiscale;

            if (TipoDoc == TTipoDoc.Preventivo)
                TipoCausale = TTipoCausale.Preventivo;

            if (TipoDoc == TTipoDoc.System)
                TipoCausale = TTipoCausale.System;

            return TipoCausale;
        }

        /// <summary>
        /// A type not listed gives the generic "Nominativo". Internal gives "Azienda".
        /// </summary>
        public static string GetTipoNomeDescr(TTipoNome TipoNome)
        {
            string s = "Nominativo";
            if (TipoNome == TTipoNome.Clienti)
                s = "Cliente";
            else if (TipoNome == TTipoNome.Fornitori)
                s = "Fornitore";
            else if (TipoNome == TTipoNome.Lavoranti)
                s = "Lavorante";
            else if (TipoNome == TTipoNome.Agenti)
                s = "Agente";
            else if (TipoNome == TTipoNome.Internal)
                s = "Azienda";

            return s;
        }


    }
}
