/*
 * Holds the data for one agent entry as plain settable properties, with no parsing or writing code
 * of its own. The two lists start empty rather than null, so callers can add to them at once,
 * while the type, name and extra info stay null until assigned.
 */
using System.Collections.Generic;

namespace Taldaro.SDK.Core.Conservazione.UNI_11386_2020.PIndex
{
    /// <summary>
    /// Classe con modello dati per l'elemento Agent:<br/>
    /// - Container.PreservationDescriptionInformation.Agents.Agent<br/>
    /// </summary>
    public class Agent
    {
        private string ourAgentType = null;
        /// <summary>
        /// Replaceable through the setter, so a caller may still store null here.
        /// </summary>
        private List<AgentID> ourAgentIDs = new List<AgentID>();
        private AgentName ourAgentName = null;
        private List<RelevantDocument> ourRelevantDocuments = new List<RelevantDocument>();
        private MoreInfo ourMoreInfo = null;

        /// <summary>
        /// Obbligatorio
        /// </summary>
        public string AgentType { get { return ourAgentType; } set { ourAgentType = value; } }
        public List<AgentID> AgentIDs { get { return ourAgentIDs; } set { ourAgentIDs = value; } }
        public AgentName AgentName { get { return ourAgentName; } set { ourAgentName = value; } }
        public List<RelevantDocument> RelevantDocuments { get { return ourRelevantDocuments; } set { ourRelevantDocuments = value; } }
        public MoreInfo MoreInfo { get { return ourMoreInfo; } set { ourMoreInfo = value; } }

    }
}
