/*
 * Serves two POST actions behind a configurable custom form: one builds the form's layout and
 * initial data, and one runs the form's submission. Both read the same three posted fields (custom
 * data, parent record id, record id) and load a bound entity only when a record id is present.
 * Preparation asks overridable hooks for the form definition and its field list, then fills each
 * field's options from either a callback or a bound-entity query and runs any server-side change
 * handlers. It then adds buttons, alerts and a title, and returns everything as one JSON result.
 * Execution deserializes the posted values and hands them to an overridable execute hook.
 * Behaviour comes from subclasses overriding the virtual hooks, whose defaults return null or an
 * empty success.
 */
using Beltevan.SDK.Core.Modules.SEC.Classes;
using Beltevan.SDK.Core.Platform;
using Beltevan.SDK.Core.Platform.Data;
using Beltevan.SDK.Web.Platform.Client;
using Beltevan.SDK.Web.Platform.Json;
using Beltevan.SDK.Web.Platform.Portal;
using Beltevan.SDK.Web.Platform.UI.Definitions;
using Beltevan.SRV.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using SessionManager = Beltevan.SDK.Web.Platform.Portal.SessionManager;

namespace Beltevan.SDK.Web.Platform.MVC.Portal
{
	/// <summary>
	/// Base controller for custom forms; subclasses override the virtual hooks at the end of the
	/// class to supply definitions and handlers.
	/// </summary>
	public class ControllerCustomFormBase : ControllerFormBase
	{
		protected override void OnActionExecuting(ActionExecutingContext filterContext)
		{
			base.OnActionExecuting(filterContext);
		}
		/// <summary>
		/// Builds the client-side description of a custom form; any exception, including a missing
		/// definition, becomes an error result instead of propagating.
		/// </summary>
		[HttpPost]
		public ActionResult TELNEREXPrepareCustomForm()
		{
			try
			{
				string theCustomData = this.Request.Form["BELTEVAN_CUSTOM_DATA"];
				string theParentRecordId = this.Request.Form["BELTEVAN_PARENT_RECORD_ID"];
				string theRecordId = this.Request.Form["BELTEVAN_RECORD_ID"];

				CustomFormDefinition cfd = this.TELNEREXOnRetrieveCustomFormDefinition(theCustomData);
				if (cfd != null)
				{
					ErrorMessage theErrorMessage = null;

					BoundEntity theBoundEntity = null;
					// An empty or absent record id leaves theBoundEntity null, and the handlers
					// below then receive null.
					if (theRecordId != null && theRecordId != "")
					{
						RECO reco = (RECO)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(RECO), SessionManager.GetAccountId(this.Session));

						reco.ID_RGD = theRecordId;
						if (!reco.Read(out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);

						if (!reco.GetBoundEntityInstance(null, out theBoundEntity, out theErrorMessage))
							throw new ErrorMessageException(theErrorMessage);
					}

					List<CustomFieldDefinition> fieldDefinitions = new List<CustomFieldDefinition>();
					List<formField> formfields = new List<formField>();

					// A null field list is treated as empty, giving a form with no fields but
					// still with buttons, alerts and title.
					List<CustomFieldDefinition> initFields = this.TELNEREXOnRetrieveCustomFields(theCustomData, theParentRecordId, theRecordId);
					if (initFields != null)
						fieldDefinitions.AddRange(initFields);

					List<serverFieldData> serverFields = new List<serverFieldData>();
					// For each field, a combo definition is looked up first, a link definition
					// only if there is no combo, and a checklist only if there is neither; the
					// field's own change handler runs afterwards in every case.
					foreach(CustomFieldDefinition fd in fieldDefinitions)
					{
						formField formfield = new formField();
						formfield.required = fd.Required;
						formfield.editable = fd.Editable;
						formfield.boundFieldName = fd.FieldName;
						formfield.status = fd.Status.ToString();
						formfield.value = fd.Value;

						ComboFieldDefinition cbfD = this.GetComboFieldDefinition(fd.FieldName, theCustomData);
						if (cbfD != null)
						{
							if (cbfD.TELNEREXOnRetrieveFieldValuesFunction != null)
							{
								SortedList sortedList = null;
								// Parent values come from the other fields' initial values,
								// matched case-insensitively by name; a parent with no match or an
								// empty value maps to null, e.g. parent "Region" with field
								// "REGION" valued "" gives Region → null.
								if (cbfD.TELNEREXParentHtmlControls.Count > 0)
								{
									sortedList = new SortedList();
									foreach (string parentHtmlControlName in cbfD.TELNEREXParentHtmlControls)
									{
										object parentHtmlControlValue = null;
										foreach (CustomFieldDefinition parentField in fieldDefinitions)
										{
											if (parentField.FieldName != fd.FieldName && parentField.FieldName.ToLower() == parentHtmlControlName.ToLower())
											{
												parentHtmlControlValue = parentField.Value;
												break;
											}
										}
										// SortedList.Add throws on a duplicate key, so a parent
										// name listed twice ends in the catch block as an error
										// result.
										sortedList.Add(parentHtmlControlName, parentHtmlControlValue == null || parentHtmlControlValue.ToString() == "" ? null : parentHtmlControlValue);
									}
								}

								List<KeyValuePair<object, string>> valueList = null;
								object defaultValue = null;
								// The values callback receives null in place of a bound entity,
								// and may also supply a default value.
								if (!cbfD.TELNEREXOnRetrieveFieldValuesFunction(null, theCustomData, sortedList, out valueList, out defaultValue, out theErrorMessage))
									throw new ErrorMessageException(theErrorMessage);

								formfield.values = new List<KeyValuePair<object, string>>();
								// Keys are normalized: null becomes "", strings are upper-cased,
								// other types pass unchanged, e.g. "ab" → "AB", 5 → 5.
								foreach (KeyValuePair<object, string> item in valueList)
									formfield.values.Add(new KeyValuePair<object, string>(item.Key == null || !(item.Key is string) ? (item.Key == null ? "" : item.Key) : item.Key.ToString().ToUpper(), item.Value));

								// The default value is upper-cased only when it is a string,
								// matching the key normalization above.
								formfield.defaultValue = defaultValue != null && defaultValue is string ? defaultValue.ToString().ToUpper() : defaultValue;
							}
							else if (cbfD.TELNEREXBoundEntityType != null)
							{
								BoundEntity be = Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), cbfD.TELNEREXBoundEntityType, SessionManager.GetAccountId(this.Session));

								List<BoundEntity> beList = null;

								string orderBy = "";
								// ByText orders by the display field, ByValue by the fixed column
								// name below, and any other order type leaves orderBy empty.
								if (cbfD.TELNEREXBoundEntityOrderType == ComboFieldDefinition.OrderTypes.ByText)
									orderBy = cbfD.TELNEREXBoundEntityDisplayFieldName;
								else if (cbfD.TELNEREXBoundEntityOrderType == ComboFieldDefinition.OrderTypes.ByValue)
									orderBy = "ID_______RGD";

								// A missing parent reference is replaced with an empty one, so the
								// read always receives a non-null reference.
								BoundEntity.ParentReference parentReference = cbfD.TELNEREXBoundEntityParentReference == null ? new BoundEntity.ParentReference(null, "") : cbfD.TELNEREXBoundEntityParentReference;
								// If the read fails, no error is thrown and formfield.values stays
								// unassigned, so the form still loads without options.
								if (be.Read(parentReference, cbfD.TELNEREXBoundEntityFilterCondition, orderBy, out beList, out theErrorMessage))
								{
									List<KeyValuePair<object, string>> kvpList = new List<KeyValuePair<object, string>>();
									foreach (BoundEntity be0 in beList)
									{
										object o = be0.BindingFigures.GetTextFromFieldValue(cbfD.TELNEREXBoundEntityDisplayFieldName);
										string displayFieldValue = o == null ? "" : o.ToString();
										// The option value is the display text when so configured,
										// otherwise the upper-cased record id, consistent with the
										// upper-casing of callback keys.
										string value = cbfD.TELNEREXBoundEntityUseDisplayFieldAsValue ? displayFieldValue : be0.ID_RGD.ToUpper();
										kvpList.Add(new KeyValuePair<object, string>(value, displayFieldValue));
									}

									formfield.values = kvpList;
								}
							}
							// Parent field names are sent even when no options were loaded, so the
							// client still knows the field depends on them.
							if (cbfD.TELNEREXParentHtmlControls.Count > 0)
								formfield.parentFields = cbfD.TELNEREXParentHtmlControls;
						}
						else
						{
							LinkFieldDefinition lfD = this.GetLinkFieldDefinition(formfield.boundFieldName, theCustomData, theParentRecordId, theRecordId);
							if (lfD != null)
							{
								if (lfD.TELNEREXParentHtmlControls.Count > 0)
									formfield.parentFields = lfD.TELNEREXParentHtmlControls;
								if (lfD.TELNEREXTargetFormName != null)
									formfield.targetForm = lfD.TELNEREXTargetFormName;

								// Each managed change handler appends "c" to serverEvents, so a
								// field whose link and field-level handlers are both managed ends
								// with "cc".
								if (lfD.TELNEREXAfterValueChangeIsManaged())
								{
									formfield.serverEvents += "c";

									serverFieldData fieldData = null;
									// The link handler is called with null for both value
									// arguments, whereas the field-level call below passes the
									// field's current value.
									if (!lfD.RaiseTELNEREXAfterValueChange(theBoundEntity, theParentRecordId, theCustomData, null, null, out fieldData, out theErrorMessage))
										throw new ErrorMessageException(theErrorMessage);

									// As with the field-level change event below, a handler may
									// succeed without returning data.
									if (fieldData != null)
									{
										// Tagging the returned data with the field name lets the
										// client attach it to the right field.
										fieldData.fieldName = formfield.boundFieldName;
										serverFields.Add(fieldData);
									}
								}
							}
							else
							{
								CheckListFieldDefinition clfD = this.GetCheckListFieldDefinition(formfield.boundFieldName, theCustomData, theParentRecordId, theRecordId);
								if (clfD != null)
								{
									// Mirrors the combo branch, except that the items callback
									// receives theBoundEntity and returns no default value.
									if (clfD.TELNEREXOnRetrieveFieldItemsFunction != null)
									{
										SortedList sortedList = null;
										if (clfD.TELNEREXParentHtmlControls.Count > 0)
										{
											sortedList = new SortedList();
											foreach (string parentHtmlControlName in clfD.TELNEREXParentHtmlControls)
											{
												object parentHtmlControlValue = null;
												foreach (CustomFieldDefinition parentField in fieldDefinitions)
												{
													if (parentField.FieldName != fd.FieldName && parentField.FieldName.ToLower() == parentHtmlControlName.ToLower())
													{
														parentHtmlControlValue = parentField.Value;
														break;
													}
												}
												sortedList.Add(parentHtmlControlName, parentHtmlControlValue == null || parentHtmlControlValue.ToString() == "" ? null : parentHtmlControlValue);
											}
										}

										List<KeyValuePair<object, string>> list = null;
										if (!clfD.TELNEREXOnRetrieveFieldItemsFunction(theBoundEntity, theCustomData, sortedList, out list, out theErrorMessage))
											throw new ErrorMessageException(theErrorMessage);

										formfield.values = new List<KeyValuePair<object, string>>();
										foreach (KeyValuePair<object, string> item in list)
											formfield.values.Add(new KeyValuePair<object, string>(item.Key == null || !(item.Key is string) ? (item.Key == null ? "" : item.Key) : item.Key.ToString().ToUpper(), item.Value));
									}
									else if (clfD.TELNEREXBoundEntityType != null)
									{
										BoundEntity be = Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), clfD.TELNEREXBoundEntityType, SessionManager.GetAccountId(this.Session));

										List<BoundEntity> beList = null;

										string orderBy = "";
										if (clfD.TELNEREXBoundEntityOrderType == CheckListFieldDefinition.OrderTypes.ByText)
											orderBy = clfD.TELNEREXBoundEntityDisplayFieldName;
										else if (clfD.TELNEREXBoundEntityOrderType == CheckListFieldDefinition.OrderTypes.ByValue)
											orderBy = "ID_______RGD";

										BoundEntity.ParentReference parentReference = clfD.TELNEREXBoundEntityParentReference == null ? new BoundEntity.ParentReference(null, "") : clfD.TELNEREXBoundEntityParentReference;
										if (be.Read(parentReference, clfD.TELNEREXBoundEntityFilterCondition, orderBy, out beList, out theErrorMessage))
										{
											List<KeyValuePair<object, string>> kvpList = new List<KeyValuePair<object, string>>();
											foreach (BoundEntity be0 in beList)
											{
												object o = be0.BindingFigures.GetTextFromFieldValue(clfD.TELNEREXBoundEntityDisplayFieldName);
												string displayFieldValue = o == null ? "" : o.ToString();
												string value = clfD.TELNEREXBoundEntityUseDisplayFieldAsValue ? displayFieldValue : be0.ID_RGD.ToUpper();
												kvpList.Add(new KeyValuePair<object, string>(value, displayFieldValue));
											}

											formfield.values = kvpList;
										}
									}
									if (clfD.TELNEREXParentHtmlControls.Count > 0)
										formfield.parentFields = clfD.TELNEREXParentHtmlControls;
								}
							}
						}

						// Runs the field's own change handler with its initial value,
						// independently of any combo, link or checklist handling above.
						if (fd.TELNEREXAfterValueChangeIsManaged())
						{
							formfield.serverEvents += "c";

							serverFieldData fieldData = null;
							if (!fd.RaiseTELNEREXAfterValueChange(theBoundEntity, theParentRecordId, theCustomData, formfield.value, null, out fieldData, out theErrorMessage))
								throw new ErrorMessageException(theErrorMessage);

							if (fieldData != null)
							{
								fieldData.fieldName = formfield.boundFieldName;
								serverFields.Add(fieldData);
							}
						}

						formfields.Add(formfield);
					}

					// Form-level initialization data is appended after all per-field data and,
					// unlike those entries, gets no field name.
					serverFieldData serverFieldData = null;
					if (!this.TELNEREXOnRetrieveDataOnFormInitialization(theCustomData, out serverFieldData, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
					if (serverFieldData != null)
						serverFields.Add(serverFieldData);

					List<button> buttons = new List<button>();
					// Each declared button starts enabled, not saving first and in "ready" status;
					// the optional formatting callback can change any of this through the ref
					// argument.
					foreach (string bName in cfd.TELNEREXButtonDeclarations)
					{
						ButtonDefinition buttonDefinition = this.GetButtonDefinition(bName, theParentRecordId, theRecordId, theCustomData);
						button b = new button
						{
							name = bName,
							disabled = false,
							question = buttonDefinition.TELNEREXQuestionBeforeExecution,
							saveBefore = false,
							status = "ready"
						};
						if (cfd.TELNEREXOnFormattingButtonFunction != null)
							cfd.TELNEREXOnFormattingButtonFunction(theCustomData, ref b);
						buttons.Add(b);
					}

					List<alert> alerts = new List<alert>();
					foreach (string aName in cfd.TELNEREXAlertDeclarations)
					{
						// Alerts take their text and status straight from their definitions, in
						// declaration order.
						AlertDefinition alertDefinition = this.GetAlertDefinition(aName, theParentRecordId, theRecordId);
						alert a = new alert();
						a.name = aName;
						a.text = alertDefinition.TELNEREXText;
						a.status = alertDefinition.TELNEREXStatus;
						alerts.Add(a);
					}

					// The title stays empty unless the definition supplies a title function, which
					// receives the record id and the possibly null bound entity.
					string header = "";
					if (cfd.TELNEREXOnRetrieveCustomFormTitleFunction != null)
						header = cfd.TELNEREXOnRetrieveCustomFormTitleFunction(theCustomData, theBoundEntity, theRecordId);

					return this.Json(
						new ajaxResult
						(
							ajaxResult.resultLevels.success, 
							"",
							2,
							formfields,
							header,
							cfd.TELNEREXOkButtonCaption,
							serverFields,
							buttons,
							alerts
						)
					);
				}
				else
					throw new Exception("Definizione non trovata per la Custom Form");
			}
			catch (Exception err)
			{
				// All failures end here; ErrorMessageException carries the handler's message,
				// other exceptions their own.
				return this.TELNEREXUtilityGetExceptionResult(err);
			}
		}
		/// <summary>
		/// Runs a submitted custom form, passing the posted values and the loaded record to the
		/// execute hook.
		/// </summary>
		[HttpPost]
		public ActionResult TELNEREXCustomFormExecute()
		{
			try
			{
				string theCustomData = this.Request.Form["BELTEVAN_CUSTOM_DATA"];
				string theParentRecordId = this.Request.Form["BELTEVAN_PARENT_RECORD_ID"];
				string theRecordId = this.Request.Form["BELTEVAN_RECORD_ID"];

				JavaScriptSerializer js = new JavaScriptSerializer();
				// Raises the serializer's length limit so large posted value sets deserialize
				// instead of failing.
				js.MaxJsonLength = int.MaxValue - 3;

				// DeserializeObject gives nested arrays as object[], as the casts below expect (Mono's Deserialize to object[] leaves them ArrayList).
				object[] values = (object[])js.DeserializeObject(this.Request.Form["BELTEVAN_FORM_VALUES"]);

				CustomFormDefinition cfd = this.TELNEREXOnRetrieveCustomFormDefinition(theCustomData);

				ErrorMessage theErrorMessage = null;

				BoundEntity theBoundEntity = null;
				if (theRecordId != null && theRecordId != "")
				{
					RECO reco = (RECO)Endpoints.GetBoundEntity(HostHeaderManager.GetEndPointName(this.Request), typeof(RECO), SessionManager.GetAccountId(this.Session), SessionManager.GetSessionId(this.Session));

					reco.ID_RGD = theRecordId;
					if (!reco.Read(out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);

					if (!reco.GetBoundEntityInstance(null, out theBoundEntity, out theErrorMessage))
						throw new ErrorMessageException(theErrorMessage);
				}

				object serverData = null;
				string successMessage = null;
				// The hook receives theBoundEntity, which is null when no record id was posted,
				// plus the deserialized values; a false return is turned into an error result.
				if (!this.TELNEREXOnCustomFormExecute(theBoundEntity, values, theCustomData, out serverData, out successMessage, out theErrorMessage))
					throw new ErrorMessageException(theErrorMessage);
				// The success result carries the hook's message and data plus the definition's
				// redirect URL.
				return this.Json
				(
					new ajaxResult
					(
						ajaxResult.resultLevels.success,
						successMessage,
						serverData,
						cfd.TELNEREXSuccessRedirectUrl
					)
				);
			}
			catch (Exception err)
			{
				return this.TELNEREXUtilityGetExceptionResult(err);
			}
		}
		/// <summary>
		/// Default returns no definition, which makes preparation fail; subclasses must override it
		/// for a form to load.
		/// </summary>
		public virtual CustomFormDefinition TELNEREXOnRetrieveCustomFormDefinition(string theCustomData)
		{
			return null;
		}
		/// <summary>
		/// Default succeeds with an empty message and no data, so submitting does nothing unless
		/// overridden.
		/// </summary>
		protected virtual bool TELNEREXOnCustomFormExecute(BoundEntity theBoundEntity, object[] theValues, string theCustomData, out object theServerData, out string theSuccessMessage, out ErrorMessage theErrorMessage)
		{
			theSuccessMessage = "";
			theErrorMessage = null;
			theServerData = null;
			return true;
		}
		/// <summary>
		/// Default supplies no form-level data, so preparation adds nothing to the server field
		/// list.
		/// </summary>
		protected virtual bool TELNEREXOnRetrieveDataOnFormInitialization(string theCustomData, out serverFieldData theServerFieldData, out ErrorMessage theErrorMessage)
		{
			theServerFieldData = null;
			theErrorMessage = null;
			return true;
		}
		/// <summary>
		/// Public entry point delegating to the overridable hook; with the default hook no field is
		/// treated as a combo.
		/// </summary>
		public ComboFieldDefinition GetComboFieldDefinition(string theFieldName, string theCustomData)
		{
			return this.TELNEREXOnRetrieveComboFieldDefinition(theFieldName, theCustomData);
		}
		protected virtual ComboFieldDefinition TELNEREXOnRetrieveComboFieldDefinition(string theFieldName, string theCustomData)
		{
			return null;
		}
		/// <summary>
		/// Delegates to the checklist hook, whose default null means no field is treated as a
		/// checklist.
		/// </summary>
		protected CheckListFieldDefinition GetCheckListFieldDefinition(string theFieldName, string theCustomData, string theParentRecordId, string theRecordId)
		{
			return this.TELNEREXOnRetrieveCheckListFieldDefinition(theFieldName, theCustomData, theParentRecordId, theRecordId);
		}
		protected virtual CheckListFieldDefinition TELNEREXOnRetrieveCheckListFieldDefinition(string theFieldName, string theCustomData, string theParentRecordId, string theRecordId)
		{
			return null;
		}
	}
}
