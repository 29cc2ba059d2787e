/*
 * Gives Italian-named classes for the IPdA over the UNI 11386-2010 IdC types by inheriting each
 * UNI class and adding properties that read and write the inherited members directly. Every alias
 * property has no field of its own, so a value set through the Italian name is the same value seen
 * through the UNI name, and the UNI Create and CreateNode methods work on these objects unchanged.
 * Two classes, PdAPre and SoggettoNome, add nothing and only supply the Italian type name.
 */
using System;
using Taldaro.SDK.Core;

namespace Taldaro.SDK.Core.Conservazione.DPCM_13_11_2014.IPdA
{
    /// <summary>
    /// DPCM 13 11 2014 IPdA: alias of the UNI CreatingApplication (Producer/Name/Version)
    /// Applicazione
    /// </summary>
    public class Applicazione : SDK.Core.Conservazione.UNI_11386_2010.IdC.CreatingApplication
    {
        /// <summary>
        /// Forwards to the inherited Producer, so setting Produttore and then reading Producer
        /// returns the same string.
        /// </summary>
        public string Produttore
        {
            get
            {
                return Producer;
            }
            set
            {
                Producer = value;
            }
        }

        /// <summary>
        /// Shares storage with the inherited Name; Nome adds no state.
        /// </summary>
        public string Nome
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }

        /// <summary>
        /// Same pattern for Version: one value reachable under two names.
        /// </summary>
        public string Versione
        {
            get
            {
                return Version;
            }
            set
            {
                Version = value;
            }
        }
    }
    /// <summary>
    /// DPCM 13 11 2014 IPdA: alias of the UNI EmbeddedMetadata.EmbeddedMetadataInfo
    /// ExtraInfo
    /// </summary>
    public class ExtraInfo : SDK.Core.Conservazione.UNI_11386_2010.IdC.EmbeddedMetadata
    {
        /// <summary>
        /// Maps to the single inherited EmbeddedMetadataInfo string, with no conversion on either
        /// side.
        /// </summary>
        public string MetadatiIntegrati
        {
            get
            {
                return EmbeddedMetadataInfo;
            }
            set
            {
                EmbeddedMetadataInfo = value;
            }
        }
    }
    /// <summary>
    /// DPCM 13 11 2014 IPdA: alias of the UNI File (ID/Path)
    /// File
    /// </summary>
    public class File : SDK.Core.Conservazione.UNI_11386_2010.IdC.File
    {
        /// <summary>
        /// Hides the inherited ID with new, but both accessors go through base.ID, so the hidden
        /// and the hiding property always hold the same Identifier.
        /// </summary>
        public new SDK.Core.Conservazione.UNI_11386_2010.IdC.Identifier ID
        {
            get
            {
                return base.ID;
            }
            set
            {
                base.ID = value;
            }
        }

        /// <summary>
        /// File path
        /// </summary>
        public string Indirizzo
        {
            get
            {
                return Path;
            }
            set
            {
                Path = value;
            }
        }
    }
    /// <summary>
    /// DPCM 13 11 2014 IPdA: alias of the UNI SourceIdC (ID/Path/Hash)
    /// IPdAPre
    /// </summary>
    public class IPdAPre : SDK.Core.Conservazione.UNI_11386_2010.IdC.SourceIdC
    {
        /// <summary>
        /// Identifier
        /// </summary>
        public new SDK.Core.Conservazione.UNI_11386_2010.IdC.Identifier Identifier
        {
            get
            {
                return base.Identifier;
            }
            set
            {
                base.Identifier = value;
            }
        }

        /// <summary>
        /// Forwards to the inherited Path, so the UNI serializer writes whatever is set here.
        /// </summary>
        public string Indirizzo
        {
            get
            {
                return Path;
            }
            set
            {
                Path = value;
            }
        }

        /// <summary>
        /// Impronta is the inherited Hash under its Italian name; setting it replaces the Hash that
        /// the base class serializes.
        /// </summary>
        public SDK.Core.Conservazione.UNI_11386_2010.IdC.Hash Impronta
        {
            get
            {
                return Hash;
            }
            set
            {
                Hash = value;
            }
        }
    }
    /// <summary>
    /// DPCM 13 11 2014 IPdA: alias of the UNI ExternalMetadata (ID/Path/Hash/MoreInfo)
    /// MetadatiEsterni
    /// </summary>
    public class MetadatiEsterni : SDK.Core.Conservazione.UNI_11386_2010.IdC.ExternalMetadata
    {
        /// <summary>
        /// Identifier
        /// </summary>
        public new SDK.Core.Conservazione.UNI_11386_2010.IdC.Identifier Identifier
        {
            get
            {
                return base.Identifier;
            }
            set
            {
                base.Identifier = value;
            }
        }

        public string Indirizzo
        {
            get
            {
                return Path;
            }
            set
            {
                Path = value;
            }
        }

        public SDK.Core.Conservazione.UNI_11386_2010.IdC.Hash Impronta
        {
            get
            {
                return Hash;
            }
            set
            {
                Hash = value;
            }
        }

        /// <summary>
        /// Redeclared with new but backed by base.MoreInfo, so there is still only one stored
        /// value.
        /// </summary>
        public new SDK.Core.Conservazione.UNI_11386_2010.IdC.MoreInfo MoreInfo
        {
            get
            {
                return base.MoreInfo;
            }
            set
            {
                base.MoreInfo = value;
            }
        }
    }
    /// <summary>
    /// DPCM 13 11 2014 IPdA: alias of the UNI NameAndSurname (FirstName/LastName)
    /// NomeECognome
    /// </summary>
    public class NomeECognome : SDK.Core.Conservazione.UNI_11386_2010.IdC.NameAndSurname
    {
        /// <summary>
        /// Maps to the inherited FirstName, and Cognome below maps to LastName, with no trimming or
        /// checks.
        /// </summary>
        public string Nome
        {
            get
            {
                return FirstName;
            }
            set
            {
                FirstName = value;
            }
        }

        public string Cognome
        {
            get
            {
                return LastName;
            }
            set
            {
                LastName = value;
            }
        }
    }
    /// <summary>
    /// DPCM 13 11 2014 IPdA: alias of the UNI VdCGroup (Label/Identifier/Description)
    /// PdAGruppo
    /// </summary>
    public class PdAGruppo : SDK.Core.Conservazione.UNI_11386_2010.IdC.VdCGroup
    {
        /// <summary>
        /// Only Label gets an Italian alias; Identifier and Description stay reachable under their
        /// UNI names.
        /// </summary>
        public string Denominazione
        {
            get
            {
                return Label;
            }
            set
            {
                Label = value;
            }
        }
    }
    /// <summary>
    /// DPCM 13 11 2014 IPdA: alias of the UNI SourceVdC (Identifier/IdC_ID)
    /// PdAPre
    /// </summary>
    public class PdAPre : SDK.Core.Conservazione.UNI_11386_2010.IdC.SourceVdC
    {
    }
    /// <summary>
    /// DPCM 13 11 2014 IPdA: alias of the UNI AgentName
    /// SoggettoNome
    /// </summary>
    public class SoggettoNome : SDK.Core.Conservazione.UNI_11386_2010.IdC.AgentName
    {
    }
}
