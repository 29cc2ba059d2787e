#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Xml;
using Beltevan.SDK.Core.Modules.ARC.Classes;
using Beltevan.SDK.Core.Modules.WKF.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
#endregion

namespace Beltevan.SDK.Core.Modules.SEC.Classes
{
	public partial class RECO : BoundEntity
	{
		/// <summary>
		/// Archives this record under the given policy and returns false with an error instead of
		/// throwing. It builds an XML envelope from the policy map and stores it in a volume. For
		/// each entity in the envelope it removes workflow, ownership and log data and then deletes
		/// or re-points the entity. Last, it deletes the master's entity data and marks this record
		/// as archived. On success theErrorMessage is whatever the last called step left in it.
		/// </summary>
		public bool CopyToFolder(PLCY thePLCY, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;

				// The record is refused only when both the volume id and the policy id are set;
				// either one alone does not block a new archive.
				if (IDVOLU_UID != null && IDPLCY_UID != null)
				{
					theErrorMessage = new ErrorMessage("Errore. Il Record è stato già archiviato.", ErrorMessage.ErrorMessageTypes.LogicalViolation);
					return false;
				}
				SqlTransaction vSqlTransaction = null;
				// A transaction exists only when the policy's USETRANS_SNG flag is set; otherwise
				// every step receives null and the commit and rollback below are skipped.
				if (thePLCY.USETRANS_SNG) vSqlTransaction = SqlServerDriver.GetTransaction();
				try
				{
					XmlDocument vMapXmlDocument = new XmlDocument();
					// A malformed map makes LoadXml throw, which ends in the returned error
					// through the outer catch.
					vMapXmlDocument.LoadXml(thePLCY.MAPPAXML_TXX);
					XmlDocument vXmlDocument;
					SortedList vListFilesToSave;
					// When the envelope cannot be built, the archive fields are cleared and the
					// build error is saved on the record. The method still commits and returns
					// true, so the failure is recorded only in ARCERROR_TXX.
					if (!CreateXmlDocument(vSqlTransaction, thePLCY, vMapXmlDocument, out vXmlDocument, out vListFilesToSave, out theErrorMessage))
					{
						IDVOLU_UID = null;
						IDPLCY_UID = null;
						IDARCENV_UID = null;
						ARCSUMRY_TXX = null;
						// The message is copied before UpdateRaw runs, because UpdateRaw reuses
						// theErrorMessage as its own out parameter and would replace it.
						ARCERROR_TXX = theErrorMessage.Message;
						if (UpdateRaw(vSqlTransaction, out theErrorMessage) != UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
					}
					else
					{
						string vUIDVolume;
						// The volume id returned here is written to the master and to every
						// preserved nested record below.
						if (!VOLU.ArchiviaInVolume(vSqlTransaction, this, vXmlDocument, vListFilesToSave, out vUIDVolume, out theErrorMessage)) throw new
								ErrorMessageException(theErrorMessage);
						// The envelope's first child is taken as the master entity; it must match
						// this record, otherwise the archive is rejected and the open
						// transaction is rolled back.
						string vIdMaster = vXmlDocument.DocumentElement.ChildNodes[0].Attributes["Id"].Value.ToString();

						//In Alcuni entità potrebbe mancare l'UID di riferimento ma partire l'archiviazioen tramite Policy, allora per sicurezza
						//considero che chi effettua il Copy To Folder è il Master...
						if (vIdMaster.ToUpper() != ID_RGD.ToUpper()) {
							theErrorMessage = new ErrorMessage("Compilazione del Documento XML errata.");
							throw new ErrorMessageException(theErrorMessage);
						}
						// The XPath matches Entity elements at any depth, so the master can appear
						// in this list alongside the nested entities.
						XmlNodeList vNodeListEntity = vXmlDocument.SelectNodes("//Entity");
						if (vNodeListEntity.Count > 0)
						{
							DataTable vDataTableEntity = new DataTable();
							vDataTableEntity.Columns.Add(new DataColumn("Id", typeof (string)));
							vDataTableEntity.Columns.Add(new DataColumn("ReferenceLevel", typeof (int)));
							vDataTableEntity.Columns.Add(new DataColumn("ModelNumber", typeof (string)));
							vDataTableEntity.Columns.Add(new DataColumn("Summary", typeof (string)));
							vDataTableEntity.Columns.Add(new DataColumn("Name", typeof (string)));
							vDataTableEntity.Columns.Add(new DataColumn("PreserveMasterRecord", typeof (string)));
							// Each Entity must carry Id, an integer ReferenceLevel, ModelNumber,
							// Summary and Name. PreserveMasterRecord is read only for non-master
							// entities and is lowercased. A missing attribute throws, which rolls
							// the transaction back.
							foreach (XmlNode vNodeIstanza in vNodeListEntity)
							{
								string vIdIstanza = vNodeIstanza.Attributes["Id"].Value.ToUpper();
								int vReferenceLevel = Convert.ToInt32(vNodeIstanza.Attributes["ReferenceLevel"].Value);
								string vModelNumber = vNodeIstanza.Attributes["ModelNumber"].Value.ToString();
								string vSummary = vNodeIstanza.Attributes["Summary"].Value.ToString();
								string vName = vNodeIstanza.Attributes["Name"].Value.ToString();
								string vPreserveMasterRecord = null;
								if (vIdMaster.ToUpper() != vIdIstanza.ToUpper()) vPreserveMasterRecord = vNodeIstanza.Attributes["PreserveMasterRecord"].Value.ToLower();

								DataRow vNewDataRow = vDataTableEntity.NewRow();
								vNewDataRow["Id"] = vIdIstanza;
								vNewDataRow["ReferenceLevel"] = vReferenceLevel;
								vNewDataRow["ModelNumber"] = vModelNumber;
								vNewDataRow["Summary"] = vSummary;
								vNewDataRow["Name"] = vName;
								vNewDataRow["PreserveMasterRecord"] = vPreserveMasterRecord;
								vDataTableEntity.Rows.Add(vNewDataRow);
							}
							// The empty filter keeps all rows, and the sort puts the highest level
							// first. For example, levels 0, 2 and 1 are processed in the order 2,
							// 1, 0.
							foreach (DataRow vDataRow in vDataTableEntity.Select("", "ReferenceLevel DESC"))
							{
								string vIdIstanza = vDataRow["Id"].ToString();
								string vPreserveMasterRecord = vDataRow["PreserveMasterRecord"].ToString();
								// A fresh instance is loaded for every id, including the master's,
								// so the changes made here do not touch this object's fields.
								RECO vProgressivoReference = new RECO();
								vProgressivoReference.ID_RGD = vIdIstanza;
								if (!vProgressivoReference.Read(vSqlTransaction, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
								//Se c'è il Thread del Progressivo lo devo Cancellare Altrimenti nel default funnel per la possizioning rimane
								THRD vTHRDProgressivoReference = null;
								if (!vProgressivoReference.GetThread(vSqlTransaction, out vTHRDProgressivoReference, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
								// The thread's two SREC references are cleared and saved before
								// the record's SREC rows are deleted. After that, the PRMT rows
								// under the thread and the thread itself are removed.
								if (vTHRDProgressivoReference != null)
								{
									vTHRDProgressivoReference.IDSRECCR_UID = null;
									vTHRDProgressivoReference.IDSRECUL_UID = null;
									if (vTHRDProgressivoReference.UpdateRaw(vSqlTransaction, out theErrorMessage) != UpdateResult.Success)
										throw new ErrorMessageException(theErrorMessage);
									SREC vSREC = new SREC();
									if (!vSREC.Delete(vSqlTransaction, new ParentReference(vProgressivoReference, "IDRECO___UID"), out theErrorMessage))
										throw new ErrorMessageException(theErrorMessage);
									PRMT vPRMT = new PRMT();
									if (!vPRMT.Delete(vSqlTransaction, new ParentReference(vTHRDProgressivoReference, "IDTHRD___UID"), out theErrorMessage))
										throw new ErrorMessageException(theErrorMessage);
									if (!vTHRDProgressivoReference.Delete(vSqlTransaction, null, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
								}
								// RCOW and RLOG rows are removed for every listed entity,
								// including the master.
								RCOW vRCOW = new RCOW();
								if (!vRCOW.Delete(vSqlTransaction, new ParentReference(vProgressivoReference, "IDRECORD_UID"), out theErrorMessage))
									throw new ErrorMessageException(theErrorMessage);
								//Log
								RLOG vRLOG = new RLOG();
								if (!vRLOG.Delete(vSqlTransaction, new ParentReference(vProgressivoReference, "IDRECORD_UID"), out theErrorMessage))
									throw new ErrorMessageException(theErrorMessage);
								// The summary is read before the entity data is deleted, because
								// afterwards there would be nothing left to summarise.
								if (vIdMaster.ToUpper() != vIdIstanza.ToUpper())
								{
									BoundEntity vBoundEntity = null;
									if (!vProgressivoReference.GetBoundEntityInstance(vSqlTransaction, out vBoundEntity, out theErrorMessage)) throw new
											ErrorMessageException(theErrorMessage);
									string theSummary = "";
									if (!vBoundEntity.GetSummary(vSqlTransaction, out theSummary, out theErrorMessage)) throw new
											ErrorMessageException(theErrorMessage);
									//Se non ha un IDVOLU_UID risulta archiviato al VOLU dell'entity Master, quindi rimuovo l'entità x evitare doppioni
									//Se ha IDVOLU_UID e IDARCENV_UID, sono in una busta e verranno gestiti nel save funnel, quindi me li tiro indietro
									if (vProgressivoReference.IDVOLU_UID == null || vProgressivoReference.IDARCENV_UID != null)
									{
										//A seconda di PreserveMasterRecord decido cosa fare, se Update o Cancellazione dell'istanza
										if (vPreserveMasterRecord.ToLower() == "true")
										{
											// When PreserveMasterRecord is "true", only the entity
											// data goes. The record stays, linked to the master's
											// envelope, volume and policy, with its error cleared.
											// Records that have a volume but no envelope skip this
											// whole branch and are left unchanged.
											if (!vBoundEntity.DeleteOnlyEntity(vSqlTransaction, null, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
											// An empty summary keeps the record's previous
											// ARCSUMRY_TXX instead of blanking it.
											if (theSummary != "") vProgressivoReference.ARCSUMRY_TXX = theSummary;
											vProgressivoReference.ARCERROR_TXX = null;
											vProgressivoReference.IDARCENV_UID = vIdMaster;
											vProgressivoReference.IDVOLU_UID = vUIDVolume;
											vProgressivoReference.IDPLCY_UID = thePLCY.ID_RGD;
											if (vProgressivoReference.UpdateRaw(vSqlTransaction, out theErrorMessage) != UpdateResult.Success)
												throw new ErrorMessageException(theErrorMessage);
										}
										else
										{
											// Any value other than "true" deletes the entity
											// together with its record.
											if (!vBoundEntity.Delete(vSqlTransaction, null, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
										}
									}
								}
							}
						}
						//Gestione MasterEntity
						BoundEntity vBoundEntityMaster = null;
						// The master always uses DeleteOnlyEntity, so this record survives to hold
						// the archive details written below.
						if (!GetBoundEntityInstance(vSqlTransaction, out vBoundEntityMaster, out theErrorMessage)) throw new
								ErrorMessageException(theErrorMessage);
						string theSummaryMaster = "";
						if (!vBoundEntityMaster.GetSummary(vSqlTransaction, out theSummaryMaster, out theErrorMessage)) throw new
								ErrorMessageException(theErrorMessage);
						if (!vBoundEntityMaster.DeleteOnlyEntity(vSqlTransaction, null, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
						//Faccio Update dell'entità PROGRESSIVO
						if (theSummaryMaster != "") ARCSUMRY_TXX = theSummaryMaster;
						ARCERROR_TXX = null;
						IDARCENV_UID = null; //L'Entity Master non ha Envelope esterno
						IDVOLU_UID = vUIDVolume;
						IDPLCY_UID = thePLCY.ID_RGD;
						// This record is saved last, so the commit follows only when every
						// deletion and update before it has succeeded.
						if (UpdateRaw(vSqlTransaction, out theErrorMessage) != UpdateResult.Success) throw new ErrorMessageException(theErrorMessage);
					}
					//Commit Transazione
					if (vSqlTransaction != null) SqlServerDriver.CommitTransaction(vSqlTransaction);
				}
				catch (Exception)
				{
					// The rollback runs before the exception propagates, so an error raised
					// anywhere in the archive leaves no partial transactional changes.
					if (vSqlTransaction != null) SqlServerDriver.RollbackTransaction(vSqlTransaction);
					// Rethrows the failure as it came; the outer catch turns it into the returned error.
					throw;
				}
				// This point is also reached when the envelope build failed at the start.
				return true;
			}
			catch (Exception vExc)
			{
				// Every exception, including ErrorMessageException, is wrapped in a new
				// ErrorMessage built from the exception.
				theErrorMessage = new ErrorMessage(vExc);
				return false;
			}
		}

		/// <summary>
		/// Builds an envelope document with an XML declaration and a BeltevanEnvelope root, holding
		/// one entity node made by GetEntityNode from the first child of the map's root. The file
		/// list starts null and is passed by ref so that GetEntityNode can fill it. On failure both
		/// outputs are null and the error is set.
		/// </summary>
		private bool CreateXmlDocument(SqlTransaction theSqlTransaction, PLCY thePLCY, XmlDocument theMapXmlDocument,
			out XmlDocument theXmlDocument, out SortedList theListFilesToSave, out ErrorMessage theErrorMessage)
		{
			try
			{
				theErrorMessage = null;
				theXmlDocument = null;
				theListFilesToSave = null;
				theXmlDocument = new XmlDocument();
				XmlNode vXmlDeclaration = theXmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
				theXmlDocument.AppendChild(vXmlDeclaration);
				XmlNode vEnvelope = theXmlDocument.CreateElement("BeltevanEnvelope");
				theXmlDocument.AppendChild(vEnvelope);
				XmlNode vMasterEntityNode;
				//Recupero la Mappatura Entità Relativa alla Busta
				XmlNode vMasterEntityNodeMap = null;
				// A null map passes a null node map to GetEntityNode; from CopyToFolder the map is
				// always a loaded document.
				if (theMapXmlDocument != null) vMasterEntityNodeMap = theMapXmlDocument.DocumentElement.FirstChild;
				if (!GetEntityNode(theSqlTransaction, thePLCY, theXmlDocument, vMasterEntityNodeMap, out vMasterEntityNode,
						ref theListFilesToSave, out theErrorMessage)) throw new ErrorMessageException(theErrorMessage);
				// Only this one child is appended, which is why CopyToFolder reads ChildNodes[0]
				// as the master entity.
				vEnvelope.AppendChild(vMasterEntityNode);
				return true;
			}
			catch (Exception vExc)
			{
				theErrorMessage = new ErrorMessage(vExc);
				theXmlDocument = null;
				theListFilesToSave = null;
				return false;
			}
		}
	}
}
