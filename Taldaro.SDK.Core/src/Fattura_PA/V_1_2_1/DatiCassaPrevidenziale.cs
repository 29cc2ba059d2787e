/*
 * Holds one cassa entry's type, rates, amounts and references, and maps its Tipo enum to and from
 * the codes "TC01" through "TC22" and to a descriptive label. ConvertiStringaTipoCassa parses a
 * code, ConvertiTipoCassa writes one back, InfoTipoCassa gives the label, and GetTipiCassa lists
 * every recognised member. None of the four methods throws: unknown input becomes NonRiconosciuto
 * when parsing, null when writing a code, and a fixed not-recognised label when describing. Adding
 * a code needs a new enum member plus a case in each of the three switches; GetTipiCassa picks it
 * up on its own.
 */
using System;
using System.Collections.Generic;

namespace Taldaro.SDK.Core.Fattura_PA.V_1_2_1
{
    public class DatiCassaPrevidenziale
    {
        #region Properties
        /// <summary>
        /// Because NonRiconosciuto is the first enum member, a new instance reports NonRiconosciuto
        /// here until a type is assigned.
        /// </summary>
        public Tipo TipoCassa { get; set; }
        public decimal AlCassa { get; set; }
        public decimal ImportoContributoCassa { get; set; }
        /// <summary>
        /// The only nullable amount here, so a missing ImponibileCassa stays null, while AlCassa,
        /// ImportoContributoCassa and AliquotaIVA default to zero.
        /// </summary>
        public decimal? ImponibileCassa { get; set; }
        public decimal AliquotaIVA { get; set; }
        /// <summary>
        /// Kept as free text; nothing in this class checks or converts it.
        /// </summary>
        public string Ritenuta { get; set; }
        public Documento.Nature? Natura { get; set; }
        public string RiferimentoAmministrazione { get; set; }
        #endregion

        #region Metodi
        /// <summary>
        /// Exact, case-sensitive match against the 22 codes. Anything else, including null, "tc01"
        /// or "TC01" with a leading space, falls to NonRiconosciuto instead of throwing, so callers
        /// must test for that member to detect bad input. For example, "TC07" gives Tipo.TC07 and
        /// "TC23" gives NonRiconosciuto.
        /// </summary>
        public static Tipo ConvertiStringaTipoCassa (string theTipoCassa)
        {
            switch (theTipoCassa)
            {
                case "TC01":
                    return Tipo.TC01;
                case "TC02":
                    return Tipo.TC02;
                case "TC03":
                    return Tipo.TC03;
                case "TC04":
                    return Tipo.TC04;
                case "TC05":
                    return Tipo.TC05;
                case "TC06":
                    return Tipo.TC06;
                case "TC07":
                    return Tipo.TC07;
                case "TC08":
                    return Tipo.TC08;
                case "TC09":
                    return Tipo.TC09;
                case "TC10":
                    return Tipo.TC10;
                case "TC11":
                    return Tipo.TC11;
                case "TC12":
                    return Tipo.TC12;
                case "TC13":
                    return Tipo.TC13;
                case "TC14":
                    return Tipo.TC14;
                case "TC15":
                    return Tipo.TC15;
                case "TC16":
                    return Tipo.TC16;
                case "TC17":
                    return Tipo.TC17;
                case "TC18":
                    return Tipo.TC18;
                case "TC19":
                    return Tipo.TC19;
                case "TC20":
                    return Tipo.TC20;
                case "TC21":
                    return Tipo.TC21;
                case "TC22":
                    return Tipo.TC22;
                default:
                    return Tipo.NonRiconosciuto;
            }
        }

        /// <summary>
        /// Builds the list from Enum.GetValues, which returns members in ascending underlying
        /// value, then drops NonRiconosciuto. The result is the 22 members TC01 to TC22 in
        /// declaration order, in a new list on each call, so callers may change it without
        /// affecting later calls.
        /// </summary>
        public static List<Tipo> GetTipiCassa()
        {
            List<Tipo> nListOut = new List<Tipo>();
            foreach (Tipo t in Enum.GetValues(typeof(Tipo)))
            {
                nListOut.Add(t);
            }
            // NonRiconosciuto has value 0 and occurs once, so this removes exactly the first
            // entry.
            nListOut.Remove(Tipo.NonRiconosciuto);
            return nListOut;
        }

        /// <summary>
        /// Returns a fixed Italian label per member. NonRiconosciuto and any out-of-range cast
        /// value get the generic not-recognised text rather than null.
        /// </summary>
        public static string InfoTipoCassa (Tipo theTipoCassa)
        {
            switch (theTipoCassa)
            {
                case Tipo.TC01:
                    return "Cassa Nazionale Previdenza e Assistenza Avvocati e Procuratori Legali";
                case Tipo.TC02:
                    return "Cassa Previdenza Dottori Commercialisti";
                case Tipo.TC03:
                    return "Cassa Previdenza e Assistenza Geometri";
                case Tipo.TC04:
                    return "Cassa Nazionale Previdenza e Assistenza Ingegneri e Architetti Liberi Professionisti";
                case Tipo.TC05:
                    return "Cassa Nazionale del Notariato";
                case Tipo.TC06:
                    return "Cassa Nazionale Previdenza e Assistenza Ragionieri e Periti Commerciali";
                case Tipo.TC07:
                    return "Ente Nazionale Assistenza Agenti e Rappresentanti di Commercio (ENASARCO)";
                case Tipo.TC08:
                    return "Ente Nazionale Previdenza e Assistenza Consulenti del Lavoro (ENPACL)";
                case Tipo.TC09:
                    return "Ente Nazionale Previdenza e Assistenza Medici (ENPAM)";
                case Tipo.TC10:
                    return "Ente Nazionale Previdenza e Assistenza Farmacisti (ENPAF)";
                case Tipo.TC11:
                    return "Ente Nazionale Previdenza e Assistenza Veterinari (ENPAV)";
                case Tipo.TC12:
                    return "Ente Nazionale Previdenza e Assistenza Impiegati dell'Agricoltura (ENPAIA)";
                case Tipo.TC13:
                    return "Fondo Previdenza Impiegati Imprese di Spedizione e Agenzie Marittime";
                case Tipo.TC14:
                    return "Istituto Nazionale Previdenza Giornalisti Italiani (INPGI)";
                case Tipo.TC15:
                    return "Opera Nazionale Assistenza Orfani Sanitari Italiani (ONAOSI)";
                case Tipo.TC16:
                    return "Cassa Autonoma Assistenza Integrativa Giornalisti Italiani (CASAGIT)";
                case Tipo.TC17:
                    return "Ente Previdenza Periti Industriali e Periti Industriali Laureati (EPPI)";
                case Tipo.TC18:
                    return "Ente Previdenza e Assistenza Pluricategoriale (EPAP)";
                case Tipo.TC19:
                    return "Ente Nazionale Previdenza e Assistenza Biologi (ENPAB)";
                case Tipo.TC20:
                    return "Ente Nazionale Previdenza e Assistenza Professione Infermieristica (ENPAPI)";
                case Tipo.TC21:
                    return "Ente Nazionale Previdenza e Assistenza Psicologi (ENPAP)";
                case Tipo.TC22:
                    return "INPS";
                default:
                    return "Tipo Cassa non riconosciuto";
            }
        }

        /// <summary>
        /// Inverse of ConvertiStringaTipoCassa for every recognised member, so parsing its output
        /// returns the same value. NonRiconosciuto yields null, which a caller writing output must
        /// handle.
        /// </summary>
        public static string ConvertiTipoCassa(Tipo theTipoCassa)
        {
            switch (theTipoCassa)
            {
                case Tipo.TC01:
                    return "TC01";
                case Tipo.TC02:
                    return "TC02";
                case Tipo.TC03:
                    return "TC03";
                case Tipo.TC04:
                    return "TC04";
                case Tipo.TC05:
                    return "TC05";
                case Tipo.TC06:
                    return "TC06";
                case Tipo.TC07:
                    return "TC07";
                case Tipo.TC08:
                    return "TC08";
                case Tipo.TC09:
                    return "TC09";
                case Tipo.TC10:
                    return "TC10";
                case Tipo.TC11:
                    return "TC11";
                case Tipo.TC12:
                    return "TC12";
                case Tipo.TC13:
                    return "TC13";
                case Tipo.TC14:
                    return "TC14";
                case Tipo.TC15:
                    return "TC15";
                case Tipo.TC16:
                    return "TC16";
                case Tipo.TC17:
                    return "TC17";
                case Tipo.TC18:
                    return "TC18";
                case Tipo.TC19:
                    return "TC19";
                case Tipo.TC20:
                    return "TC20";
                case Tipo.TC21:
                    return "TC21";
                case Tipo.TC22:
                    return "TC22";
                default:
                    return null;
            }
        }
        #endregion

        #region Enum
        /// <summary>
        /// Member order matters: NonRiconosciuto must stay first with value 0 so that defaults and
        /// GetTipiCassa's removal work as described, and TC01 to TC22 then take values 1 to 22.
        /// </summary>
        public enum Tipo
        {
            NonRiconosciuto,
            TC01, 
            TC02,
            TC03,
            TC04,
            TC05,
            TC06,
            TC07,
            TC08,
            TC09,
            TC10,
            TC11,
            TC12,
            TC13,
            TC14,
            TC15,
            TC16,
            TC17,
            TC18,
            TC19,
            TC20,
            TC21,
            TC22
        }
        #endregion
    }
}
