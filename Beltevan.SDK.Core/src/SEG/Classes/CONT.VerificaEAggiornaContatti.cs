/*
 * Keeps the contact entries linked to this record in step with its thirteen contact fields: three
 * emails, one certified email, two websites, three phones, two mobiles and two faxes. On create,
 * it looks up each filled field's contact type by code and inserts one CNTT entry per field. On
 * update, it reads the parent RECO by this record's id and loads all of that record's CNTT entries
 * into one DataTable. It then picks out at most one entry per fixed type id, and for each field it
 * updates the text, creates a missing entry or deletes a cleared one. Every read and write runs in
 * the caller's SqlTransaction, and the instance flags ourCONTHandleCNTT and ourDeleteContatto are
 * raised only around each write.
 */
#pragma warning restore CS0612

using System;
using System.Data;
using Beltevan.SDK.Core;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Modules.DDB.Classes;

namespace Beltevan.SDK.Core.Modules.SEG.Classes
{
	public partial class CONT : BoundEntity
	{
		/// <summary>
		/// Brings the shared contact entries for this record in line with its own email, certified
		/// email, website, phone, mobile and fax fields, using the caller's transaction for every
		/// read and write. theCreate takes precedence: when it is true, theUpdate is not looked at.
		/// When both are false, nothing is touched and the method returns true. It never throws.
		/// Any failure comes back as false with theErrorMessage filled in, and commit or rollback
		/// is left to the caller.
		/// </summary>
		private bool VerificaEAggiornaContatti(System.Data.SqlClient.SqlTransaction theSqlTransaction, bool theCreate, bool theUpdate, out ErrorMessage theErrorMessage)
		{
			try
			{
				// Cleared first so a successful run always leaves the out parameter null,
				// including the path where neither flag is set.
				theErrorMessage = null;

				// No existing entries are read in this branch, so each filled field adds a new
				// entry even when this record already has one of that type.
				if (theCreate)
				{
					// The email and certified email fields are skipped when null or empty.
					if (EMAIL1_EML != "" && EMAIL1_EML != null)
					{
						// Assigned by the lookup below through its out parameter before it is used
						// as the entry's type id.
						string idTcon = null;

						// On create, the contact type id is looked up by its code for each entry.
						// The update branch instead uses fixed ids written in the code. Both must
						// resolve to the same type, or a later update will not recognise entries
						// made here.
						if (!TCON.GetTipoContattoByCodice(theSqlTransaction, "APEML1", out idTcon, out theErrorMessage))
						{
							// Each failed step is rethrown as ErrorMessageException, so the first
							// failure stops the whole sequence. The catch at the end turns it back
							// into an ErrorMessage. Entries already written in this call stay in
							// the caller's transaction until the caller rolls back.
							throw new ErrorMessageException(theErrorMessage);
						}

						// A new entry starts with no id of its own and index 0. Only the column
						// that fits its kind is filled, and it is linked back to this record
						// through IDRECORD_UID.
						CNTT item = new CNTT();
						item.ID_RGD = null;
						item.CMPONOME_TXC = null;
						item.INDICE_ING = 0;
						item.PECEMAIL_EML = EMAIL1_EML;
						item.WEB_TXG = null;
						item.TELEFONO_TEL = null;
						item.IDTCON_UID = idTcon;
						// this.ID_RGD must already be set when this runs, or the new entry is
						// created with no link to this record.
						item.IDRECORD_UID = this.ID_RGD;

						// The flag is raised only around the write, so code reached during Create
						// can tell the call comes from this sync. It is cleared when Create
						// succeeds, and by the catch at the end on failure.
						ourCONTHandleCNTT = true;
						// Create reports through a result value, not a bool. Any value other than
						// Success counts as failure, not just an outright error, and Create's
						// theErrorMessage is carried into the exception.
						if (item.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCONTHandleCNTT = false;
					}

					// The same lookup, build and create steps repeat for each of the other twelve
					// fields, each with its own code. A change to one block usually needs the same
					// change in the others and in the matching update region below.
					if (EMAIL2_EML != "" && EMAIL2_EML != null)
					{
						string idTcon = null;

						// Only the code passed here and the source field set this entry apart from
						// the first email's entry; every other column is filled the same way.
						if (!TCON.GetTipoContattoByCodice(theSqlTransaction, "APEML2", out idTcon, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						CNTT item = new CNTT();
						item.ID_RGD = null;
						item.CMPONOME_TXC = null;
						item.INDICE_ING = 0;
						item.PECEMAIL_EML = EMAIL2_EML;
						item.WEB_TXG = null;
						item.TELEFONO_TEL = null;
						item.IDTCON_UID = idTcon;
						item.IDRECORD_UID = this.ID_RGD;

						ourCONTHandleCNTT = true;
						if (item.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCONTHandleCNTT = false;
					}

					if (EMAIL3_EML != "" && EMAIL3_EML != null)
					{
						string idTcon = null;

						if (!TCON.GetTipoContattoByCodice(theSqlTransaction, "APEML3", out idTcon, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						CNTT item = new CNTT();
						item.ID_RGD = null;
						item.CMPONOME_TXC = null;
						item.INDICE_ING = 0;
						item.PECEMAIL_EML = EMAIL3_EML;
						item.WEB_TXG = null;
						item.TELEFONO_TEL = null;
						item.IDTCON_UID = idTcon;
						item.IDRECORD_UID = this.ID_RGD;

						ourCONTHandleCNTT = true;
						if (item.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCONTHandleCNTT = false;
					}

					// Example: with EMAIL1_EML and PEC_EML filled and EMAIL2_EML and EMAIL3_EML
					// empty, one entry has been made so far and a second is made here, so two
					// lookups and two creates have run.
					if (PEC_EML != "" && PEC_EML != null)
					{
						string idTcon = null;

						if (!TCON.GetTipoContattoByCodice(theSqlTransaction, "APMPEC", out idTcon, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						CNTT item = new CNTT();
						item.ID_RGD = null;
						item.CMPONOME_TXC = null;
						item.INDICE_ING = 0;
						item.PECEMAIL_EML = PEC_EML;
						item.WEB_TXG = null;
						item.TELEFONO_TEL = null;
						item.IDTCON_UID = idTcon;
						item.IDRECORD_UID = this.ID_RGD;

						ourCONTHandleCNTT = true;
						if (item.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCONTHandleCNTT = false;
					}

					// From here to the end of the create branch only null skips an entry. An empty
					// string still creates one, unlike the email fields above and unlike every
					// field in the update branch.
					if (WEB1_TXG != null)
					{
						string idTcon = null;

						// Website entries carry their value in WEB_TXG and leave PECEMAIL_EML and
						// TELEFONO_TEL null, the reverse of the email blocks above.
						if (!TCON.GetTipoContattoByCodice(theSqlTransaction, "APWEB1", out idTcon, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						CNTT item = new CNTT();
						item.ID_RGD = null;
						item.CMPONOME_TXC = null;
						item.INDICE_ING = 0;
						item.PECEMAIL_EML = null;
						item.WEB_TXG = WEB1_TXG;
						item.TELEFONO_TEL = null;
						item.IDTCON_UID = idTcon;
						item.IDRECORD_UID = this.ID_RGD;

						ourCONTHandleCNTT = true;
						if (item.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCONTHandleCNTT = false;
					}

					if (WEB2_TXG != null)
					{
						string idTcon = null;

						if (!TCON.GetTipoContattoByCodice(theSqlTransaction, "APWEB2", out idTcon, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						CNTT item = new CNTT();
						item.ID_RGD = null;
						item.CMPONOME_TXC = null;
						item.INDICE_ING = 0;
						item.PECEMAIL_EML = null;
						item.WEB_TXG = WEB2_TXG;
						item.TELEFONO_TEL = null;
						item.IDTCON_UID = idTcon;
						item.IDRECORD_UID = this.ID_RGD;

						ourCONTHandleCNTT = true;
						if (item.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCONTHandleCNTT = false;
					}

					// Phones, mobiles and faxes all go into the same TELEFONO_TEL column. Only the
					// contact type id tells them apart.
					if (TELEF1_TEL != null)
					{
						string idTcon = null;

						if (!TCON.GetTipoContattoByCodice(theSqlTransaction, "APTEL1", out idTcon, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						CNTT item = new CNTT();
						item.ID_RGD = null;
						item.CMPONOME_TXC = null;
						item.INDICE_ING = 0;
						item.PECEMAIL_EML = null;
						item.WEB_TXG = null;
						item.TELEFONO_TEL = TELEF1_TEL;
						item.IDTCON_UID = idTcon;
						item.IDRECORD_UID = this.ID_RGD;

						ourCONTHandleCNTT = true;
						if (item.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCONTHandleCNTT = false;
					}

					// Example: if TELEF2_TEL is an empty string and every other field is null,
					// this block still runs and creates one entry whose TELEFONO_TEL is empty,
					// while an empty EMAIL2_EML above would have made no entry.
					if (TELEF2_TEL != null)
					{
						string idTcon = null;

						if (!TCON.GetTipoContattoByCodice(theSqlTransaction, "APTEL2", out idTcon, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						CNTT item = new CNTT();
						item.ID_RGD = null;
						item.CMPONOME_TXC = null;
						item.INDICE_ING = 0;
						item.PECEMAIL_EML = null;
						item.WEB_TXG = null;
						item.TELEFONO_TEL = TELEF2_TEL;
						item.IDTCON_UID = idTcon;
						item.IDRECORD_UID = this.ID_RGD;

						ourCONTHandleCNTT = true;
						if (item.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCONTHandleCNTT = false;
					}

					if (TELEF3_TEL != null)
					{
						string idTcon = null;

						if (!TCON.GetTipoContattoByCodice(theSqlTransaction, "APTEL3", out idTcon, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						CNTT item = new CNTT();
						item.ID_RGD = null;
						item.CMPONOME_TXC = null;
						item.INDICE_ING = 0;
						item.PECEMAIL_EML = null;
						item.WEB_TXG = null;
						item.TELEFONO_TEL = TELEF3_TEL;
						item.IDTCON_UID = idTcon;
						item.IDRECORD_UID = this.ID_RGD;

						ourCONTHandleCNTT = true;
						if (item.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCONTHandleCNTT = false;
					}

					if (MOBILE1_CEL != null)
					{
						string idTcon = null;

						// The code for mobiles differs from the phone codes. This is what keeps a
						// mobile entry apart from a phone entry that holds the same number in the
						// same column.
						if (!TCON.GetTipoContattoByCodice(theSqlTransaction, "APCEL1", out idTcon, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						CNTT item = new CNTT();
						item.ID_RGD = null;
						item.CMPONOME_TXC = null;
						item.INDICE_ING = 0;
						item.PECEMAIL_EML = null;
						item.WEB_TXG = null;
						item.TELEFONO_TEL = MOBILE1_CEL;
						item.IDTCON_UID = idTcon;
						item.IDRECORD_UID = this.ID_RGD;

						ourCONTHandleCNTT = true;
						if (item.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCONTHandleCNTT = false;
					}

					if (MOBILE2_CEL != null)
					{
						string idTcon = null;

						if (!TCON.GetTipoContattoByCodice(theSqlTransaction, "APCEL2", out idTcon, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						CNTT item = new CNTT();
						item.ID_RGD = null;
						item.CMPONOME_TXC = null;
						item.INDICE_ING = 0;
						item.PECEMAIL_EML = null;
						item.WEB_TXG = null;
						item.TELEFONO_TEL = MOBILE2_CEL;
						item.IDTCON_UID = idTcon;
						item.IDRECORD_UID = this.ID_RGD;

						ourCONTHandleCNTT = true;
						if (item.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCONTHandleCNTT = false;
					}

					if (FAX1_FAX != null)
					{
						string idTcon = null;

						if (!TCON.GetTipoContattoByCodice(theSqlTransaction, "APFAX1", out idTcon, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						CNTT item = new CNTT();
						item.ID_RGD = null;
						item.CMPONOME_TXC = null;
						item.INDICE_ING = 0;
						item.PECEMAIL_EML = null;
						item.WEB_TXG = null;
						item.TELEFONO_TEL = FAX1_FAX;
						item.IDTCON_UID = idTcon;
						item.IDRECORD_UID = this.ID_RGD;

						ourCONTHandleCNTT = true;
						if (item.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCONTHandleCNTT = false;
					}

					// If this last lookup or create fails when all thirteen fields are set, twelve
					// entries are already written in the caller's transaction and stay there until
					// the caller rolls back.
					if (FAX2_FAX != null)
					{
						string idTcon = null;

						if (!TCON.GetTipoContattoByCodice(theSqlTransaction, "APFAX2", out idTcon, out theErrorMessage))
						{
							throw new ErrorMessageException(theErrorMessage);
						}

						CNTT item = new CNTT();
						item.ID_RGD = null;
						item.CMPONOME_TXC = null;
						item.INDICE_ING = 0;
						item.PECEMAIL_EML = null;
						item.WEB_TXG = null;
						item.TELEFONO_TEL = FAX2_FAX;
						item.IDTCON_UID = idTcon;
						item.IDRECORD_UID = this.ID_RGD;

						ourCONTHandleCNTT = true;
						if (item.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
						{
							throw new ErrorMessageException(theErrorMessage);
						}
						ourCONTHandleCNTT = false;
					}
				}
				else if (theUpdate)
				{
					//Partito da record recupero la lista di CNTT
					//Partendo dal CNTT butto gli oggetti non corrispondenti alla lista e poi verifico le mancanze nelle liste di SEGNALAZIONE
					RECO objRECO = new RECO();
					// The parent record is loaded by this record's id so its linked contact
					// entries can be read as children through IDRECORD_UID.
					objRECO.ID_RGD = this.ID_RGD;
					
					// A false return from Read ends the run before any contact entry is read or
					// changed.
					if (!objRECO.Read(theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Read fills this table in memory. The Select calls below filter it, so no
					// further query is made to find each type.
					DataTable recordContatti = new DataTable();
					
					// objCNTT is used only to run this read; its own fields are not looked at
					// afterwards.
					CNTT objCNTT = new CNTT();

					// Every contact entry of this record, of any type, is loaded into one table.
					// The type filters below then split it up in memory.
					if (!objCNTT.Read(new BoundEntity.ParentReference(objRECO, "IDRECORD_UID"), recordContatti, theSqlTransaction, out theErrorMessage))
					{
						throw new ErrorMessageException(theErrorMessage);
					}

					// Each of these stays null unless exactly one existing entry of its type is
					// found. Null sends the field below down the create path, or means there is
					// nothing to delete.
					CNTT contattoEmail1Record = null;
					CNTT contattoEmail2Record = null;
					CNTT contattoEmail3Record = null;
					CNTT contattoPecRecord = null;
					CNTT contattoWEB1Record = null;
					CNTT contattoWEB2Record = null;
					CNTT contattoTelefono1Record = null;
					CNTT contattoTelefono2Record = null;
					CNTT contattoTelefono3Record = null;
					CNTT contattoMobile1Record = null;
					CNTT contattoMobile2Record = null;
					CNTT contattoFax1Record = null;
					CNTT contattoFax2Record = null;

                    // The id in each filter must match the IDTCON_UID that the matching region
                    // below writes when it creates an entry. If they differ, the next update will
                    // not find the entry and will add a second one.
                    DataRow[] dREmail1 = recordContatti.Select("IDTCON___UID = '6e33e618-c4ff-441f-ac3e-5c71b9525dd1'");
                    DataRow[] dREmail2 = recordContatti.Select("IDTCON___UID = '57f1ad2f-425f-4d3a-8259-da6586ba3245'");
                    DataRow[] dREmail3 = recordContatti.Select("IDTCON___UID = '9dfd1c46-a3bf-4a59-b1ef-36b0a7aeaf17'");
					DataRow[] dRPec = recordContatti.Select("IDTCON___UID = '306f7e83-0c21-4386-baf7-54a30556c638'");
					DataRow[] dRWEB1 = recordContatti.Select("IDTCON___UID = 'cf0ec828-c884-4718-ba4c-2538a25028fe'");
                    DataRow[] dRWEB2 = recordContatti.Select("IDTCON___UID = 'cb0063f6-093e-455a-81ad-b4daf5d8be41'");
                    DataRow[] dRTelefono1 = recordContatti.Select("IDTCON___UID = 'fba6735c-c8e2-4295-9cb1-ab5ce7aeda10'");
                    DataRow[] dRTelefono2 = recordContatti.Select("IDTCON___UID = '969f3395-09b7-4352-b2a4-3c02ad75d9e9'");
                    DataRow[] dRTelefono3 = recordContatti.Select("IDTCON___UID = 'fa05b04b-12fc-48a7-8182-6a7d7ddbc06d'");
                    DataRow[] dRMobile1 = recordContatti.Select("IDTCON___UID = '79483161-e115-4e56-839d-fe1f3d57d8f6'");
                    DataRow[] dRMobile2 = recordContatti.Select("IDTCON___UID = '4b1adc97-2f8a-4673-b372-749dc29f874a'");
                    DataRow[] dRFax1 = recordContatti.Select("IDTCON___UID = '430f3ead-e20e-4c61-8f25-8df25b397e1c'");
                    // All thirteen arrays are built before any entry is changed, and
                    // recordContatti is never modified, so the filters see the rows as read and
                    // not as changed by the regions below.
                    DataRow[] dRFax2 = recordContatti.Select("IDTCON___UID = '9ab7458c-a5b8-4ceb-a764-c25673f5cb6f'");

                    // Only a single match is loaded. With zero or with two or more rows of the
                    // same type, the variable stays null. A filled-in field then adds another
                    // entry, and an emptied field deletes none of the existing ones.
                    if (dREmail1.Length == 1)
					{
						contattoEmail1Record = new CNTT();
						// The object is filled from the matched row, so the Update or Delete below
						// acts on that existing entry and not on a new one.
						contattoEmail1Record.LoadFromDataRow(dREmail1[0]);
					}

					if (dREmail2.Length == 1)
					{
						contattoEmail2Record = new CNTT();
						contattoEmail2Record.LoadFromDataRow(dREmail2[0]);
					}

					if (dREmail3.Length == 1)
					{
						contattoEmail3Record = new CNTT();
						contattoEmail3Record.LoadFromDataRow(dREmail3[0]);
					}

					if (dRPec.Length == 1)
					{
						contattoPecRecord = new CNTT();
						contattoPecRecord.LoadFromDataRow(dRPec[0]);
					}

					if (dRWEB1.Length == 1)
					{
						contattoWEB1Record = new CNTT();
						contattoWEB1Record.LoadFromDataRow(dRWEB1[0]);
					}

					if (dRWEB2.Length == 1)
					{
						contattoWEB2Record = new CNTT();
						contattoWEB2Record.LoadFromDataRow(dRWEB2[0]);
					}

					if (dRTelefono1.Length == 1)
					{
						contattoTelefono1Record = new CNTT();
						contattoTelefono1Record.LoadFromDataRow(dRTelefono1[0]);
					}

					if (dRTelefono2.Length == 1)
					{
						contattoTelefono2Record = new CNTT();
						contattoTelefono2Record.LoadFromDataRow(dRTelefono2[0]);
					}

					if (dRTelefono3.Length == 1)
					{
						contattoTelefono3Record = new CNTT();
						contattoTelefono3Record.LoadFromDataRow(dRTelefono3[0]);
					}

					if (dRMobile1.Length == 1)
					{
						contattoMobile1Record = new CNTT();
						contattoMobile1Record.LoadFromDataRow(dRMobile1[0]);
					}

					if (dRMobile2.Length == 1)
					{
						contattoMobile2Record = new CNTT();
						contattoMobile2Record.LoadFromDataRow(dRMobile2[0]);
					}

					if (dRFax1.Length == 1)
					{
						contattoFax1Record = new CNTT();
						contattoFax1Record.LoadFromDataRow(dRFax1[0]);
					}

					if (dRFax2.Length == 1)
					{
						contattoFax2Record = new CNTT();
						contattoFax2Record.LoadFromDataRow(dRFax2[0]);
					}

					#region EMAIL1
					// In every region below, a field that is null or empty counts as cleared. An
					// existing entry of that type is deleted; a missing one is left alone.
					if (EMAIL1_EML != null && EMAIL1_EML != "")
					{
						// Example: with stored text A and field text B, the entry is updated once.
						// With field text A, nothing is written. With the field empty, the else
						// branch further down deletes the entry.
						if (contattoEmail1Record != null)
						{
							// The entry is written only when the stored text differs, so an
							// unchanged field costs no database write. The comparison is ordinal
							// string equality, so a change of letter case counts as a change.
							if (contattoEmail1Record.PECEMAIL_EML != EMAIL1_EML)
							{
								contattoEmail1Record.PECEMAIL_EML = EMAIL1_EML;
								ourCONTHandleCNTT = true;
								// Update reports through a result value, and anything but Success
								// stops the run. The in-memory object keeps the new text, but
								// nothing uses it afterwards.
								if (contattoEmail1Record.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								ourCONTHandleCNTT = false;
							}
						}
						else
						{
							// No entry of this type was found, so one is created. It uses the same
							// fixed type id that the filter above searched for.
							contattoEmail1Record = new CNTT();
							// The fields are set as in the create branch, except that IDTCON_UID
							// below is a fixed id written in the code and not one looked up by
							// code.
							contattoEmail1Record.ID_RGD = null;
							contattoEmail1Record.CMPONOME_TXC = null;
							contattoEmail1Record.INDICE_ING = 0;
							contattoEmail1Record.PECEMAIL_EML = EMAIL1_EML;
							contattoEmail1Record.WEB_TXG = null;
							contattoEmail1Record.TELEFONO_TEL = null;
							contattoEmail1Record.IDTCON_UID = "6e33e618-c4ff-441f-ac3e-5c71b9525dd1";
							contattoEmail1Record.IDRECORD_UID = this.ID_RGD;
							ourCONTHandleCNTT = true;
							if (contattoEmail1Record.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourCONTHandleCNTT = false;
						}
					}
					else
					{
						if (contattoEmail1Record != null)
						{
							// This flag is raised only around the delete, in the same way the
							// other flag is raised around create and update. It is cleared when
							// Delete succeeds, and by the catch at the end on failure.
							ourDeleteContatto = true;
							// Delete is given no extra argument beyond the transaction. Its false
							// return is treated as failure, like the other calls.
							if (!contattoEmail1Record.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourDeleteContatto = false;
						}
					}
					#endregion EMAIL1

					#region EMAIL2
					// Same steps as EMAIL1, with the second email field and the id used by
					// dREmail2.
					if (EMAIL2_EML != null && EMAIL2_EML != "")
					{
						if (contattoEmail2Record != null)
						{
							if (contattoEmail2Record.PECEMAIL_EML != EMAIL2_EML)
							{
								contattoEmail2Record.PECEMAIL_EML = EMAIL2_EML;
								ourCONTHandleCNTT = true;
								if (contattoEmail2Record.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								ourCONTHandleCNTT = false;
							}
						}
						else
						{
							contattoEmail2Record = new CNTT();
							contattoEmail2Record.ID_RGD = null;
							contattoEmail2Record.CMPONOME_TXC = null;
							contattoEmail2Record.INDICE_ING = 0;
							contattoEmail2Record.PECEMAIL_EML = EMAIL2_EML;
							contattoEmail2Record.WEB_TXG = null;
							contattoEmail2Record.TELEFONO_TEL = null;
							contattoEmail2Record.IDTCON_UID = "57f1ad2f-425f-4d3a-8259-da6586ba3245";
							contattoEmail2Record.IDRECORD_UID = this.ID_RGD;
							ourCONTHandleCNTT = true;
							if (contattoEmail2Record.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourCONTHandleCNTT = false;
						}
					}
					else
					{
						if (contattoEmail2Record != null)
						{
							ourDeleteContatto = true;
							if (!contattoEmail2Record.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourDeleteContatto = false;
						}
					}
					#endregion EMAIL2

					#region EMAIL3
					// Same steps as EMAIL1, with the third email field and the id used by
					// dREmail3.
					if (EMAIL3_EML != null && EMAIL3_EML != "")
					{
						if (contattoEmail3Record != null)
						{
							if (contattoEmail3Record.PECEMAIL_EML != EMAIL3_EML)
							{
								contattoEmail3Record.PECEMAIL_EML = EMAIL3_EML;
								ourCONTHandleCNTT = true;
								if (contattoEmail3Record.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								ourCONTHandleCNTT = false;
							}
						}
						else
						{
							contattoEmail3Record = new CNTT();
							contattoEmail3Record.ID_RGD = null;
							contattoEmail3Record.CMPONOME_TXC = null;
							contattoEmail3Record.INDICE_ING = 0;
							contattoEmail3Record.PECEMAIL_EML = EMAIL3_EML;
							contattoEmail3Record.WEB_TXG = null;
							contattoEmail3Record.TELEFONO_TEL = null;
							contattoEmail3Record.IDTCON_UID = "9dfd1c46-a3bf-4a59-b1ef-36b0a7aeaf17";
							contattoEmail3Record.IDRECORD_UID = this.ID_RGD;
							ourCONTHandleCNTT = true;
							if (contattoEmail3Record.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourCONTHandleCNTT = false;
						}
					}
					else
					{
						if (contattoEmail3Record != null)
						{
							ourDeleteContatto = true;
							if (!contattoEmail3Record.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourDeleteContatto = false;
						}
					}
					#endregion EMAIL3

					#region PEC
					if (PEC_EML != null && PEC_EML != "")
					{
						if (contattoPecRecord != null)
						{
							// The certified email shares the PECEMAIL_EML column with the three
							// plain emails. The fixed type id keeps it separate.
							if (contattoPecRecord.PECEMAIL_EML != PEC_EML)
							{
								contattoPecRecord.PECEMAIL_EML = PEC_EML;
								ourCONTHandleCNTT = true;
								if (contattoPecRecord.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								ourCONTHandleCNTT = false;
							}
						}
						else
						{
							contattoPecRecord = new CNTT();
							contattoPecRecord.ID_RGD = null;
							contattoPecRecord.CMPONOME_TXC = null;
							contattoPecRecord.INDICE_ING = 0;
							contattoPecRecord.PECEMAIL_EML = PEC_EML;
							contattoPecRecord.WEB_TXG = null;
							contattoPecRecord.TELEFONO_TEL = null;
							contattoPecRecord.IDTCON_UID = "306f7e83-0c21-4386-baf7-54a30556c638";
							contattoPecRecord.IDRECORD_UID = this.ID_RGD;
							ourCONTHandleCNTT = true;
							if (contattoPecRecord.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourCONTHandleCNTT = false;
						}
					}
					else
					{
						// A cleared certified email removes only the entry loaded from dRPec. The
						// plain email entries are left alone even though they share its column.
						if (contattoPecRecord != null)
						{
							ourDeleteContatto = true;
							if (!contattoPecRecord.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourDeleteContatto = false;
						}
					}
					#endregion PEC

					#region WEB1
					// Unlike in the create branch, an empty string here counts as cleared. An
					// empty website entry made on create is therefore deleted on update, as long
					// as this type's filter finds it.
					if (WEB1_TXG != null && WEB1_TXG != "")
					{
						if (contattoWEB1Record != null)
						{
							// Website entries compare and write WEB_TXG, not the email column.
							if (contattoWEB1Record.WEB_TXG != WEB1_TXG)
							{
								contattoWEB1Record.WEB_TXG = WEB1_TXG;
								ourCONTHandleCNTT = true;
								if (contattoWEB1Record.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								ourCONTHandleCNTT = false;
							}
						}
						else
						{
							contattoWEB1Record = new CNTT();
							contattoWEB1Record.ID_RGD = null;
							contattoWEB1Record.CMPONOME_TXC = null;
							contattoWEB1Record.INDICE_ING = 0;
							contattoWEB1Record.PECEMAIL_EML = null;
							contattoWEB1Record.WEB_TXG = WEB1_TXG;
							contattoWEB1Record.TELEFONO_TEL = null;
							contattoWEB1Record.IDTCON_UID = "cf0ec828-c884-4718-ba4c-2538a25028fe";
							contattoWEB1Record.IDRECORD_UID = this.ID_RGD;
							ourCONTHandleCNTT = true;
							if (contattoWEB1Record.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourCONTHandleCNTT = false;
						}
					}
					else
					{
						if (contattoWEB1Record != null)
						{
							ourDeleteContatto = true;
							if (!contattoWEB1Record.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourDeleteContatto = false;
						}
					}
					#endregion WEB1

					#region WEB2
					// Same steps as WEB1, with the second website field and the id used by dRWEB2.
					if (WEB2_TXG != null && WEB2_TXG != "")
					{
						if (contattoWEB2Record != null)
						{
							if (contattoWEB2Record.WEB_TXG != WEB2_TXG)
							{
								contattoWEB2Record.WEB_TXG = WEB2_TXG;
								ourCONTHandleCNTT = true;
								if (contattoWEB2Record.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								ourCONTHandleCNTT = false;
							}
						}
						else
						{
							contattoWEB2Record = new CNTT();
							contattoWEB2Record.ID_RGD = null;
							contattoWEB2Record.CMPONOME_TXC = null;
							contattoWEB2Record.INDICE_ING = 0;
							contattoWEB2Record.PECEMAIL_EML = null;
							contattoWEB2Record.WEB_TXG = WEB2_TXG;
							contattoWEB2Record.TELEFONO_TEL = null;
							contattoWEB2Record.IDTCON_UID = "cb0063f6-093e-455a-81ad-b4daf5d8be41";
							contattoWEB2Record.IDRECORD_UID = this.ID_RGD;
							ourCONTHandleCNTT = true;
							if (contattoWEB2Record.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourCONTHandleCNTT = false;
						}
					}
					else
					{
						if (contattoWEB2Record != null)
						{
							ourDeleteContatto = true;
							if (!contattoWEB2Record.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourDeleteContatto = false;
						}
					}
					#endregion WEB2

					#region TELEF1
					if (TELEF1_TEL != null && TELEF1_TEL != "")
					{
						if (contattoTelefono1Record != null)
						{
							// Phone entries compare and write TELEFONO_TEL. Mobiles and faxes
							// further down use the same column.
							if (contattoTelefono1Record.TELEFONO_TEL != TELEF1_TEL)
							{
								contattoTelefono1Record.TELEFONO_TEL = TELEF1_TEL;
								ourCONTHandleCNTT = true;
								if (contattoTelefono1Record.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								ourCONTHandleCNTT = false;
							}
						}
						else
						{
							contattoTelefono1Record = new CNTT();
							contattoTelefono1Record.ID_RGD = null;
							contattoTelefono1Record.CMPONOME_TXC = null;
							contattoTelefono1Record.INDICE_ING = 0;
							contattoTelefono1Record.PECEMAIL_EML = null;
							contattoTelefono1Record.WEB_TXG = null;
							contattoTelefono1Record.TELEFONO_TEL = TELEF1_TEL;
							contattoTelefono1Record.IDTCON_UID = "fba6735c-c8e2-4295-9cb1-ab5ce7aeda10";
							contattoTelefono1Record.IDRECORD_UID = this.ID_RGD;
							ourCONTHandleCNTT = true;
							if (contattoTelefono1Record.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourCONTHandleCNTT = false;
						}
					}
					else
					{
						if (contattoTelefono1Record != null)
						{
							ourDeleteContatto = true;
							if (!contattoTelefono1Record.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourDeleteContatto = false;
						}
					}
					#endregion TELEF1

					#region TELEF2
					// Same steps as TELEF1, with the second phone field and the id used by
					// dRTelefono2.
					if (TELEF2_TEL != null && TELEF2_TEL != "")
					{
						if (contattoTelefono2Record != null)
						{
							if (contattoTelefono2Record.TELEFONO_TEL != TELEF2_TEL)
							{
								contattoTelefono2Record.TELEFONO_TEL = TELEF2_TEL;
								ourCONTHandleCNTT = true;
								if (contattoTelefono2Record.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								ourCONTHandleCNTT = false;
							}
						}
						else
						{
							contattoTelefono2Record = new CNTT();
							contattoTelefono2Record.ID_RGD = null;
							contattoTelefono2Record.CMPONOME_TXC = null;
							contattoTelefono2Record.INDICE_ING = 0;
							contattoTelefono2Record.PECEMAIL_EML = null;
							contattoTelefono2Record.WEB_TXG = null;
							contattoTelefono2Record.TELEFONO_TEL = TELEF2_TEL;
							contattoTelefono2Record.IDTCON_UID = "969f3395-09b7-4352-b2a4-3c02ad75d9e9";
							contattoTelefono2Record.IDRECORD_UID = this.ID_RGD;

							ourCONTHandleCNTT = true;
							if (contattoTelefono2Record.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourCONTHandleCNTT = false;
						}
					}
					else
					{
						if (contattoTelefono2Record != null)
						{
							ourDeleteContatto = true;
							if (!contattoTelefono2Record.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourDeleteContatto = false;
						}
					}
					#endregion TELEF2

					#region TELEF3
					// Same steps as TELEF1, with the third phone field and the id used by
					// dRTelefono3.
					if (TELEF3_TEL != null && TELEF3_TEL != "")
					{
						if (contattoTelefono3Record != null)
						{
							if (contattoTelefono3Record.TELEFONO_TEL != TELEF3_TEL)
							{
								contattoTelefono3Record.TELEFONO_TEL = TELEF3_TEL;
								ourCONTHandleCNTT = true;
								if (contattoTelefono3Record.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								ourCONTHandleCNTT = false;
							}
						}
						else
						{
							contattoTelefono3Record = new CNTT();
							contattoTelefono3Record.ID_RGD = null;
							contattoTelefono3Record.CMPONOME_TXC = null;
							contattoTelefono3Record.INDICE_ING = 0;
							contattoTelefono3Record.PECEMAIL_EML = null;
							contattoTelefono3Record.WEB_TXG = null;
							contattoTelefono3Record.TELEFONO_TEL = TELEF3_TEL;
							contattoTelefono3Record.IDTCON_UID = "fa05b04b-12fc-48a7-8182-6a7d7ddbc06d";
							contattoTelefono3Record.IDRECORD_UID = this.ID_RGD;
							ourCONTHandleCNTT = true;
							if (contattoTelefono3Record.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourCONTHandleCNTT = false;
						}
					}
					else
					{
						if (contattoTelefono3Record != null)
						{
							ourDeleteContatto = true;
							if (!contattoTelefono3Record.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourDeleteContatto = false;
						}
					}
					#endregion TELEF3

					#region MOBILE1
					// Mobile entries follow the phone pattern: they are found by their own fixed
					// id, then compared and written through TELEFONO_TEL.
					if (MOBILE1_CEL != null && MOBILE1_CEL != "")
					{
						if (contattoMobile1Record != null)
						{
							if (contattoMobile1Record.TELEFONO_TEL != MOBILE1_CEL)
							{
								contattoMobile1Record.TELEFONO_TEL = MOBILE1_CEL;
								ourCONTHandleCNTT = true;
								if (contattoMobile1Record.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								ourCONTHandleCNTT = false;
							}
						}
						else
						{
							contattoMobile1Record = new CNTT();
							contattoMobile1Record.ID_RGD = null;
							contattoMobile1Record.CMPONOME_TXC = null;
							contattoMobile1Record.INDICE_ING = 0;
							contattoMobile1Record.PECEMAIL_EML = null;
							contattoMobile1Record.WEB_TXG = null;
							contattoMobile1Record.TELEFONO_TEL = MOBILE1_CEL;
							contattoMobile1Record.IDTCON_UID = "79483161-e115-4e56-839d-fe1f3d57d8f6";
							// The new entry is linked by this record's own id, the same id used
							// above to read the parent RECO whose children were searched.
							contattoMobile1Record.IDRECORD_UID = this.ID_RGD;
							ourCONTHandleCNTT = true;
							if (contattoMobile1Record.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourCONTHandleCNTT = false;
						}
					}
					else
					{
						if (contattoMobile1Record != null)
						{
							ourDeleteContatto = true;
							if (!contattoMobile1Record.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourDeleteContatto = false;
						}
					}
					#endregion MOBILE1

					#region MOBILE2
					// Same steps as MOBILE1, with the second mobile field and the id used by
					// dRMobile2.
					if (MOBILE2_CEL != null && MOBILE2_CEL != "")
					{
						if (contattoMobile2Record != null)
						{
							if (contattoMobile2Record.TELEFONO_TEL != MOBILE2_CEL)
							{
								contattoMobile2Record.TELEFONO_TEL = MOBILE2_CEL;
								ourCONTHandleCNTT = true;
								if (contattoMobile2Record.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								ourCONTHandleCNTT = false;
							}
						}
						else
						{
							contattoMobile2Record = new CNTT();
							contattoMobile2Record.ID_RGD = null;
							contattoMobile2Record.CMPONOME_TXC = null;
							contattoMobile2Record.INDICE_ING = 0;
							contattoMobile2Record.PECEMAIL_EML = null;
							contattoMobile2Record.WEB_TXG = null;
							contattoMobile2Record.TELEFONO_TEL = MOBILE2_CEL;
							contattoMobile2Record.IDTCON_UID = "4b1adc97-2f8a-4673-b372-749dc29f874a";
							contattoMobile2Record.IDRECORD_UID = this.ID_RGD;
							ourCONTHandleCNTT = true;
							if (contattoMobile2Record.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourCONTHandleCNTT = false;
						}
					}
					else
					{
						if (contattoMobile2Record != null)
						{
							ourDeleteContatto = true;
							if (!contattoMobile2Record.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourDeleteContatto = false;
						}
					}
					#endregion MOBILE2

					#region FAX1
					// Faxes are also stored in TELEFONO_TEL. The fixed ids in dRFax1 and in the
					// create below are what separate them from phones and mobiles.
					if (FAX1_FAX != null && FAX1_FAX != "")
					{
						if (contattoFax1Record != null)
						{
							if (contattoFax1Record.TELEFONO_TEL != FAX1_FAX)
							{
								contattoFax1Record.TELEFONO_TEL = FAX1_FAX;
								ourCONTHandleCNTT = true;
								if (contattoFax1Record.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								ourCONTHandleCNTT = false;
							}
						}
						else
						{
							contattoFax1Record = new CNTT();
							contattoFax1Record.ID_RGD = null;
							contattoFax1Record.CMPONOME_TXC = null;
							contattoFax1Record.INDICE_ING = 0;
							contattoFax1Record.PECEMAIL_EML = null;
							contattoFax1Record.WEB_TXG = null;
							contattoFax1Record.TELEFONO_TEL = FAX1_FAX;
							contattoFax1Record.IDTCON_UID = "430f3ead-e20e-4c61-8f25-8df25b397e1c";
							contattoFax1Record.IDRECORD_UID = this.ID_RGD;
							ourCONTHandleCNTT = true;
							if (contattoFax1Record.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourCONTHandleCNTT = false;
						}
					}
					else
					{
						if (contattoFax1Record != null)
						{
							ourDeleteContatto = true;
							if (!contattoFax1Record.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourDeleteContatto = false;
						}
					}
					#endregion FAX1

					#region FAX2
					// FAX2 is the last region. The regions always run in this order, so a failure
					// here comes after the writes of every earlier region.
					if (FAX2_FAX != null && FAX2_FAX != "")
					{
						if (contattoFax2Record != null)
						{
							if (contattoFax2Record.TELEFONO_TEL != FAX2_FAX)
							{
								contattoFax2Record.TELEFONO_TEL = FAX2_FAX;
								ourCONTHandleCNTT = true;
								if (contattoFax2Record.Update(theSqlTransaction, out theErrorMessage) != BoundEntity.UpdateResult.Success)
								{
									throw new ErrorMessageException(theErrorMessage);
								}
								ourCONTHandleCNTT = false;
							}
						}
						else
						{
							contattoFax2Record = new CNTT();
							contattoFax2Record.ID_RGD = null;
							contattoFax2Record.CMPONOME_TXC = null;
							contattoFax2Record.INDICE_ING = 0;
							contattoFax2Record.PECEMAIL_EML = null;
							contattoFax2Record.WEB_TXG = null;
							contattoFax2Record.TELEFONO_TEL = FAX2_FAX;
							contattoFax2Record.IDTCON_UID = "9ab7458c-a5b8-4ceb-a764-c25673f5cb6f";
							contattoFax2Record.IDRECORD_UID = this.ID_RGD;
							ourCONTHandleCNTT = true;
							if (contattoFax2Record.Create(theSqlTransaction, out theErrorMessage) != BoundEntity.CreateResult.Success)
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourCONTHandleCNTT = false;
						}
					}
					else
					{
						if (contattoFax2Record != null)
						{
							ourDeleteContatto = true;
							// This is the last possible write. After it, the update branch ends
							// and control falls through to return true.
							if (!contattoFax2Record.Delete(theSqlTransaction, null, out theErrorMessage))
							{
								throw new ErrorMessageException(theErrorMessage);
							}
							ourDeleteContatto = false;
						}
					}
					#endregion FAX2
				}

				// Reached only when no step failed, or when neither theCreate nor theUpdate was
				// set.
				return true;
			}
			catch (Exception ex)
			{
				// Every exception ends up here, including the rethrown ErrorMessageException, so
				// callers only ever see false and the message.
				ourCONTHandleCNTT = false;
				// Both flags are reset because the failure may have come between a raise and its
				// clear. Without this, a flag would stay set on this object for later calls.
				ourDeleteContatto = false;
				// The message is built from the caught exception itself, whatever its type. The
				// same path therefore covers an exception thrown inside one of the calls and the
				// rethrown ErrorMessageException.
				theErrorMessage = new ErrorMessage(ex);
				// Returning false instead of rethrowing leaves the caller to decide on rollback,
				// with theErrorMessage as its only detail.
				return false;
			}
		}
	}
}
