/*
 * The CRM screens' client script: the TELNEREX* functions the 006 markup (HtmlHelperExtensions, HtmlForm) and
 * the controllers' rows call, driving the JSON actions of the Portal bases (006 MVC/Portal: ControllerDataBase,
 * ControllerFormBase, ControllerCustomFormBase). Pages, not dialogs: a form opens at /<Form>/<Form>/<id>, a new
 * record under an owner at /<Form>/<Form>?parent=<id>&field=<owner field>, a custom form at
 * /<Form>/<Form>?data=<custom data>&id=<record>. Needs jQuery, Bootstrap 4, DataTables and Inputmask.
 */

// ---------- plumbing ----------

function TELNEREXQuery(theName) {
    return new URLSearchParams(window.location.search).get(theName) || '';
}

function TELNEREXMessage(theLevel, theText) {
    if (!theText) return;
    var aClass = { 1: 'success', 2: 'warning', 3: 'danger', 4: 'danger' }[theLevel] || 'info';
    var aBox = $('#telnerex-messages');
    if (!aBox.length) aBox = $('<div id="telnerex-messages"></div>').prependTo($('main').length ? $('main').first() : $('body'));
    $('<div class="alert alert-' + aClass + ' alert-dismissible" role="alert"></div>').html(theText)
        .append('<button type="button" class="close" data-dismiss="alert">&times;</button>').appendTo(aBox);
    window.scrollTo(0, 0);
}

// Posts to /<controller>/<action>; theDone gets the ajaxResult when it reports success, other levels show their message.
function TELNEREXPost(theController, theAction, theData, theDone, theQuiet) {
    return $.ajax({ url: '/' + theController + '/' + theAction, type: 'POST', data: theData, dataType: 'json' })
        .done(function (theResult) {
            if (theResult.resultLevel == 1) theDone(theResult);
            else if (!theQuiet) TELNEREXMessage(theResult.resultLevel, theResult.message);
        })
        .fail(function (theXhr, theStatus) {
            // Without a session the secure bases answer with the login page instead of JSON.
            if (theStatus == 'parsererror') window.location.href = '/Login/Login';
            else if (!theQuiet) TELNEREXMessage(4, theXhr.statusText || theStatus);
        });
}

// A list page that fails (the Portal bases answer HTTP 500 with the message as status text) shows the message as
// TELNEREXPost does, instead of DataTables' alert: bound to a table's xhr event, which DataTables fires with no JSON.
function TELNEREXListPageFailed(e, theSettings, theJson, theXhr) {
    if (theJson !== null) return;
    if (theXhr.readyState == 4 && theXhr.status == 200) window.location.href = '/Login/Login';
    else if (theXhr.readyState == 4) TELNEREXMessage(4, theXhr.statusText || 'error');
    return true;
}

function TELNEREXControllerOf(theElement) {
    var aOwner = $(theElement).closest('[telnerex-controller]');
    return (aOwner.length ? aOwner : $('[telnerex-controller]').first()).attr('telnerex-controller');
}

function TELNEREXFormOf(theElement) {
    return $(theElement).closest('form.telnerex-form');
}

// A custom form without a record sends no record id: the bases read a record for any id posted, an empty one too.
function TELNEREXFormData(theForm) {
    var aData = {
        BELTEVAN_RECORD_ID: theForm.attr('telnerex-record-id') || '',
        BELTEVAN_PARENT_RECORD_ID: TELNEREXQuery('parent'),
        BELTEVAN_PARENT_FIELD: TELNEREXQuery('field'),
        BELTEVAN_CUSTOM_DATA: TELNEREXQuery('data')
    };
    if (!aData.BELTEVAN_RECORD_ID && theForm.hasClass('telnerex-customform')) delete aData.BELTEVAN_RECORD_ID;
    return aData;
}

function TELNEREXOpenPage(theForm, theRecordId, theParentRecordId, theParentField, theCustomData) {
    var aQuery = $.param({ parent: theParentRecordId || '', field: theParentField || '', data: theCustomData || '' });
    window.location.href = '/' + theForm + '/' + theForm + (theRecordId ? '/' + encodeURIComponent(theRecordId) : '') + '?' + aQuery;
}

function TELNEREXOpenCustomForm(theForm, theCustomData, theRecordId) {
    window.location.href = '/' + theForm + '/' + theForm + '?' + $.param({ data: theCustomData || '', id: theRecordId || '' });
}

// The page that opened this one, else the home page.
function TELNEREXClose() {
    if (document.referrer && document.referrer.indexOf(window.location.origin) == 0 && document.referrer != window.location.href) window.location.href = document.referrer;
    else window.location.href = '/';
}

function TELNEREXModal(theTitle) {
    var aModal = $('#telnerex-modal');
    if (!aModal.length) {
        aModal = $('<div class="modal fade" id="telnerex-modal" tabindex="-1" role="dialog"><div class="modal-dialog modal-lg" role="document"><div class="modal-content">' +
            '<div class="modal-header"><h5 class="modal-title"></h5><button type="button" class="close" data-dismiss="modal">&times;</button></div>' +
            '<div class="modal-body"></div></div></div></div>').appendTo('body');
    }
    aModal.find('.modal-title').text(theTitle || '');
    aModal.find('.modal-body').empty();
    aModal.modal('show');
    return aModal;
}

// ---------- fields ----------

function TELNEREXField(theForm, theName) {
    return theForm.find('[telnerex-fieldname="' + theName + '"]');
}

function TELNEREXIsKind(theControl, theKinds) {
    for (var i = 0; i < theKinds.length; i++) if (theControl.hasClass('telnerex-' + theKinds[i])) return true;
    return false;
}

// A field the layout has no control for (computed fields): a text box, or a list when it has values.
function TELNEREXDrawField(theForm, theField) {
    var aId = 'telnerex-extra-' + theField.boundFieldName;
    var aControl = theField.values ? $('<select class="form-control telnerex-field" onchange="TELNEREXFormFieldValueChange(this);"></select>')
        : $('<input type="text" class="form-control telnerex-field" oninput="TELNEREXFormFieldValueChange(this);">');
    aControl.attr({ id: aId, 'telnerex-fieldname': theField.boundFieldName });
    var aCell = $('<div class="col-md-6"><div class="form-group"><label></label></div></div>');
    aCell.find('label').attr('for', aId).text(theField.boundFieldName.replace(/^CUSTOM_/, '').replace(/_/g, ' '));
    aCell.find('.form-group').append(aControl);
    var aRow = theForm.find('.telnerex-fields');
    if (!aRow.length) aRow = $('<div class="row telnerex-fields"></div>').prependTo(theForm);
    aRow.append(aCell);
    return aControl;
}

function TELNEREXFillValues(theControl, theValues, theRequired) {
    if (theControl.hasClass('telnerex-checklist')) {
        theControl.empty();
        $.each(theValues || [], function (i, theItem) {
            $('<li class="list-group-item"><label class="mb-0"><input type="checkbox" class="mr-2"> <span></span></label></li>')
                .find('input').val(theItem.Key).end().find('span').text(theItem.Value).end().appendTo(theControl);
        });
        return;
    }
    theControl.empty();
    if (!theRequired) theControl.append($('<option value=""></option>'));
    $.each(theValues || [], function (i, theItem) {
        theControl.append($('<option></option>').val(theItem.Key == null ? '' : theItem.Key).text(theItem.Value));
    });
}

function TELNEREXSetValue(theControl, theValue) {
    var aValue = theValue == null ? '' : String(theValue);
    if (theControl.is(':checkbox, :radio')) theControl.prop('checked', aValue.toLowerCase() == 'true');
    else if (theControl.hasClass('telnerex-date')) {
        var aParts = aValue.split(' ');
        theControl.val(aParts[0] || '');
        theControl.siblings('.telnerex-time').val(aParts[1] || '');
    }
    else if (TELNEREXIsKind(theControl, ['linkfield', 'simplefilefield'])) {
        theControl.data('telnerex-value', aValue).val(aValue);
        if (aValue) TELNEREXDescribe(theControl, aValue);
    }
    else if (theControl.hasClass('telnerex-checklist')) {
        var aKeys = aValue.toUpperCase().split(';');
        theControl.find(':checkbox').each(function () { this.checked = aKeys.indexOf(String(this.value).toUpperCase()) >= 0; });
    }
    else if (theControl.is('select')) {
        var aOption = theControl.find('option').filter(function () { return this.value.toUpperCase() == aValue.toUpperCase(); });
        if (!aOption.length && aValue) aOption = $('<option></option>').val(aValue).text(aValue).appendTo(theControl);
        theControl.val(aOption.length ? aOption.first().val() : '');
    }
    else theControl.val(aValue);
}

// Texts as the bases read them: it-IT numbers without grouping or currency, dd/MM/yyyy[ HH:mm:ss], True/False.
function TELNEREXGetValue(theControl) {
    if (theControl.is(':checkbox, :radio')) return theControl.prop('checked') ? 'True' : 'False';
    if (theControl.hasClass('telnerex-date')) {
        var aDate = theControl.val(), aTime = theControl.siblings('.telnerex-time').val();
        return aDate && aTime ? aDate + ' ' + aTime : aDate;
    }
    if (TELNEREXIsKind(theControl, ['linkfield', 'simplefilefield'])) return theControl.data('telnerex-value') || '';
    if (TELNEREXIsKind(theControl, ['amountfield', 'decimalfield', 'integerfield'])) return String(theControl.val()).replace(/[^\d,\-]/g, '');
    if (theControl.hasClass('telnerex-checklist')) return theControl.find(':checkbox:checked').map(function () { return this.value; }).get().join(';');
    return theControl.val() == null ? '' : String(theControl.val());
}

// Link and file fields show what their id stands for.
function TELNEREXDescribe(theControl, theId) {
    var aController = TELNEREXControllerOf(theControl);
    if (theControl.hasClass('telnerex-linkfield'))
        TELNEREXPost(aController, 'TELNEREXGetEntitySummary', { BELTEVAN_RECORD_ID: theId }, function (r) { if (r.data && r.data[0]) theControl.val(r.data[0]); }, true);
    else if (/^[0-9a-fA-F-]{36}$/.test(theId))
        TELNEREXPost(aController, 'TELNEREXGetFileSummary', { BELTEVAN_RECORD_ID: theId }, function (r) { if (r.data && r.data[0]) theControl.val(r.data[0]); }, true);
}

function TELNEREXSetField(theForm, theField) {
    var aControl = TELNEREXField(theForm, theField.boundFieldName);
    if (!aControl.length) aControl = TELNEREXDrawField(theForm, theField);
    var aGroup = aControl.closest('.form-group, .form-check');
    var aLabel = aGroup.find('label').first();
    if (theField.captionOverride) aLabel.text(theField.captionOverride);
    aLabel.toggleClass('telnerex-required', !!theField.required);
    aGroup.toggle(theField.visible !== false);
    aControl.data('telnerex-field', theField);
    if (theField.values) TELNEREXFillValues(aControl, theField.values, theField.required);
    TELNEREXSetValue(aControl, theField.value != null && theField.value !== '' ? theField.value : theField.defaultValue);
    var aReadOnly = !theField.editable || theField.forceReadOnly;
    if (aControl.is('select, :checkbox, :radio')) aControl.prop('disabled', aReadOnly);
    else if (!TELNEREXIsKind(aControl, ['linkfield', 'simplefilefield', 'textlistfield'])) aControl.prop('readonly', aReadOnly);
    aControl.siblings('.telnerex-time').prop('disabled', aReadOnly);
    aControl.find(':checkbox').prop('disabled', aReadOnly);
    aGroup.find('.telnerex-browse, .telnerex-edit, .telnerex-delete').prop('disabled', aReadOnly);
}

// A field's server data: its message, and values for the fields a view names in TELNEREXServerDataTargets
// (field name -> the fields that data[0], data[1], ... go to, a null value emptying its field, or a function given the
// form and the data). theKeepValues (a saved record opening): only a function runs, the stored values stay.
function TELNEREXApplyServerData(theForm, theData, theKeepValues) {
    if (!theData) return;
    if (theData.message) TELNEREXMessage(theData.status == 'danger' ? 4 : 2, theData.message);
    var aTargets = (window.TELNEREXServerDataTargets || {})[theData.fieldName];
    if (typeof aTargets == 'function') aTargets(theForm, theData.data || []);
    else if (aTargets && theData.data && !theKeepValues) {
        $.each(aTargets, function (i, theName) {
            if (i < theData.data.length) TELNEREXSetValue(TELNEREXField(theForm, theName), theData.data[i]);
        });
    }
}

// Every field's value, those the user can't edit too (a save sends back what the controller gave them).
function TELNEREXFieldValues(theForm) {
    var aValues = [];
    $.each(theForm.data('telnerex-fields') || [], function (i, theField) {
        aValues.push([theField.boundFieldName, TELNEREXGetValue(TELNEREXField(theForm, theField.boundFieldName))]);
    });
    return aValues;
}

function TELNEREXReloadCombo(theForm, theField) {
    var aData = TELNEREXFormData(theForm);
    aData.BELTEVAN_CONTROL_NAME = theField.boundFieldName;
    aData.BELTEVAN_PARENT_KEYS = JSON.stringify($.map(theField.parentFields, function (theName) { return [[theName, TELNEREXGetValue(TELNEREXField(theForm, theName))]]; }));
    TELNEREXPost(theForm.attr('telnerex-controller'), 'TELNEREXGetComboItems', aData, function (r) {
        var aControl = TELNEREXField(theForm, theField.boundFieldName), aValue = TELNEREXGetValue(aControl);
        TELNEREXFillValues(aControl, r.data[0], theField.required);
        TELNEREXSetValue(aControl, aValue || r.data[1]);
        aControl.trigger('change');
    });
}

function TELNEREXFormFieldValueChange(theControl) {
    var aControl = $(theControl);
    if (aControl.hasClass('telnerex-time')) aControl = aControl.siblings('.telnerex-date');
    var aForm = TELNEREXFormOf(theControl), aField = aControl.data('telnerex-field');
    if (!aField || !aForm.length) return;
    $.each(aForm.data('telnerex-fields') || [], function (i, theOther) {
        if (theOther.parentFields && theOther.parentFields.indexOf(aField.boundFieldName) >= 0 && theOther.values) TELNEREXReloadCombo(aForm, theOther);
    });
    if ((aField.serverEvents || '').indexOf('c') < 0) return;
    clearTimeout(aControl.data('telnerex-timer'));
    aControl.data('telnerex-timer', setTimeout(function () {
        var aData = TELNEREXFormData(aForm);
        aData.BELTEVAN_CONTROL_NAME = aField.boundFieldName;
        aData.BELTEVAN_CONTROL_VALUE = TELNEREXGetValue(aControl);
        aData.BELTEVAN_CLIENT_DATA = JSON.stringify($.map(TELNEREXFieldValues(aForm), function (theValue) { return theValue[1]; }));
        TELNEREXPost(aForm.attr('telnerex-controller'), 'TELNEREXGetDataForControlValueChange', aData, function (r) { TELNEREXApplyServerData(aForm, r.data); });
    }, 300));
}

function TELNEREXExpandTextArea(theArea) {
    theArea.style.height = 'auto';
    theArea.style.height = theArea.scrollHeight + 'px';
}

function TELNEREXTextListFieldBrowse(theButton) {
    TELNEREXMessage(2, 'Scelta non disponibile in questa pagina');
}

// ---------- link fields ----------

function TELNEREXLinkControl(theElement) {
    return $(theElement).closest('.input-group').find('.telnerex-linkfield');
}

function TELNEREXLinkFieldBrowse(theElement) {
    var aControl = TELNEREXLinkControl(theElement), aForm = TELNEREXFormOf(theElement), aField = aControl.data('telnerex-field') || {};
    if (aControl.prop('disabled') || $(theElement).prop('disabled') || !aField.editable) return;
    var aName = aControl.attr('telnerex-fieldname'), aController = aForm.attr('telnerex-controller');
    var aParentKeys = JSON.stringify($.map(aField.parentFields || [], function (theName) { return [[theName, TELNEREXGetValue(TELNEREXField(aForm, theName))]]; }));
    var aLink = { BELTEVAN_LINKFIELD_NAME: aName, BELTEVAN_LINKFIELD_ENTITY_ID: aForm.attr('telnerex-record-id') || '', BELTEVAN_LINKFIELD_OWNER_ENTITY_ID: TELNEREXQuery('parent'), BELTEVAN_CUSTOM_DATA: TELNEREXQuery('data'), BELTEVAN_PARENT_KEYS: aParentKeys };
    TELNEREXPost(aController, 'TELNEREXPrepareLinkFieldListDialog', $.extend({ BELTEVAN_CONTROL_NAME: aName, BELTEVAN_CONTROL_LABEL: aControl.closest('.form-group').find('label').first().text() }, aLink), function (r) {
        var aModal = TELNEREXModal(r.data[2]);
        var aTable = $('<table class="table table-bordered table-hover" width="100%"></table>').appendTo(aModal.find('.modal-body'));
        var aDataTable = aTable.on('xhr.dt', TELNEREXListPageFailed).DataTable({
            serverSide: true, processing: true, pageLength: r.data[1].pageLength || 10, language: TELNEREXDataTablesLanguage,
            columns: $.map(r.data[0], function (theColumn) { return { title: theColumn.title, visible: theColumn.visible, className: theColumn.className }; }),
            ajax: { url: '/' + aController + '/TELNEREXGetDatalistPage', type: 'POST', data: function (q) { $.extend(q, aLink); } }
        });
        aTable.on('click', 'tbody tr', function () {
            var aRow = aDataTable.row(this).data();
            if (!aRow) return;
            // The cells come HTML-encoded, as the list shows them as HTML; the field takes their text.
            aControl.data('telnerex-value', aRow[0]).val($('<textarea>').prop('innerHTML', $.grep(aRow.slice(1), function (theCell) { return theCell !== ''; })[0] || aRow[0]).text());
            aModal.modal('hide');
            aControl.trigger('change');
            TELNEREXFormFieldValueChange(aControl[0]);
        });
    });
}

function TELNEREXLinkFieldOpen(theElement) {
    var aControl = TELNEREXLinkControl(theElement), aField = aControl.data('telnerex-field') || {};
    if (aField.targetForm && aControl.data('telnerex-value')) TELNEREXOpenPage(aField.targetForm, aControl.data('telnerex-value'));
}

function TELNEREXLinkFieldDelete(theElement) {
    var aControl = TELNEREXLinkControl(theElement);
    aControl.data('telnerex-value', '').val('');
    TELNEREXFormFieldValueChange(aControl[0]);
}

// ---------- file fields: a new file goes to the save as "<name>;data:<mime>;base64,<data>" ----------

function TELNEREXFileControl(theElement) {
    return $(theElement).closest('.input-group').find('.telnerex-simplefilefield');
}

function TELNEREXSimpleFileFieldEdit(theButton) {
    $(theButton).closest('.input-group').find('input[type=file]').click();
}

function TELNEREXSimpleFileFieldSelected(theInput) {
    var aFile = theInput.files[0], aControl = TELNEREXFileControl(theInput);
    if (!aFile) return;
    var aReader = new FileReader();
    aReader.onload = function () {
        aControl.data('telnerex-value', aFile.name + ';' + aReader.result).val(aFile.name);
        TELNEREXFormFieldValueChange(aControl[0]);
    };
    aReader.readAsDataURL(aFile);
}

function TELNEREXSimpleFileFieldOpen(theButton, theDownload) {
    var aId = TELNEREXFileControl(theButton).data('telnerex-value');
    if (aId && /^[0-9a-fA-F-]{36}$/.test(aId)) window.open('/' + TELNEREXControllerOf(theButton) + (theDownload ? '/TELNEREXDownloadFile/' : '/TELNEREXOpenFile/') + aId);
}

function TELNEREXSimpleFileFieldDownload(theButton) {
    TELNEREXSimpleFileFieldOpen(theButton, true);
}

function TELNEREXSimpleFileFieldDelete(theButton) {
    var aControl = TELNEREXFileControl(theButton);
    aControl.data('telnerex-value', '').val('');
    TELNEREXFormFieldValueChange(aControl[0]);
}

function TELNEREXSimpleFileFieldHistory(theButton) {
    TELNEREXMessage(2, 'Le versioni precedenti non sono disponibili in questa pagina');
}

function TELNEREXSimpleFileFieldSign(theButton) {
    TELNEREXMessage(2, 'La firma elettronica non è disponibile in questa pagina');
}

// A file a row names (rows of CNT and CRM lists).
function TELNEREXOpenWindowFile(theId, theName) {
    window.open('/' + TELNEREXControllerOf(document.body) + '/TELNEREXOpenFile/' + theId, theId);
}

// A custom form a row opens (CRM licences: the record id is the form's custom data).
function MSTAPI_FORM_OpenCustomForm(theElement, theForm, theRecordId) {
    TELNEREXOpenCustomForm(theForm, theRecordId, theRecordId);
}

// ---------- forms ----------

function TELNEREXLoadForm(theForm) {
    var aCustom = theForm.hasClass('telnerex-customform');
    TELNEREXPost(theForm.attr('telnerex-controller'), 'TELNEREXPrepareForm', TELNEREXFormData(theForm), function (r) {
        var d = r.data;
        if (d[0] == 0) { TELNEREXMessage(2, 'La scheda non esiste più'); return; }
        // entity form: [2, fields, title, serverData, buttons, workflow, alerts, updatable]; custom form: [2, fields, title, okCaption, serverData, buttons, alerts]
        theForm.data('telnerex-fields', d[1]);
        if (d[2]) theForm.prev('.telnerex-form-title').text(d[2]);
        $.each(d[1] || [], function (i, theField) { TELNEREXSetField(theForm, theField); });
        $.each((aCustom ? d[4] : d[3]) || [], function (i, theData) { TELNEREXApplyServerData(theForm, theData, !aCustom && !!theForm.attr('telnerex-record-id')); });
        TELNEREXSetButtons(theForm, aCustom ? d[5] : d[4]);
        TELNEREXSetAlerts(theForm, d[6]);
        if (aCustom) {
            if (d[3]) theForm.find('.telnerex-button-ok').text(d[3]);
            theForm.find('.telnerex-button-ok').show();
        }
        else {
            TELNEREXSetWorkflow(theForm, d[5]);
            theForm.find('.telnerex-button-ok, .telnerex-button-apply').toggle(d[7] !== false);
            TELNEREXInitLists($('table.telnerex-form-datalist'), theForm.attr('telnerex-record-id') || '');
        }
        theForm.find(':input[data-inputmask]').inputmask();
    });
}

function TELNEREXSaveForm(theForm, theClose, theAfter) {
    var aController = theForm.attr('telnerex-controller');
    var aData = TELNEREXFormData(theForm);
    aData.BELTEVAN_FORM_VALUES = JSON.stringify(TELNEREXFieldValues(theForm));
    TELNEREXPost(aController, 'TELNEREXSaveForm', aData, function (r) {
        var aId = r.data[0], aWasNew = !theForm.attr('telnerex-record-id');
        TELNEREXMessage(r.message ? 2 : 1, r.message || 'Scheda salvata');
        if (theAfter) { theForm.attr('telnerex-record-id', aId); theAfter(); }
        else if (theClose) TELNEREXClose();
        else if (aWasNew) TELNEREXOpenPage(aController, aId, TELNEREXQuery('parent'), TELNEREXQuery('field'), TELNEREXQuery('data'));
        else TELNEREXLoadForm(theForm);
    });
}

function TELNEREXFormOkClicked(theButton) {
    TELNEREXSaveForm(TELNEREXFormOf(theButton), true);
}

function TELNEREXFormApplyClicked(theButton) {
    TELNEREXSaveForm(TELNEREXFormOf(theButton), false);
}

// A required field left empty is refused as a form's save refuses it, naming the field's caption, and nothing is posted.
function TELNEREXCustomFormOkClicked(theButton) {
    var aForm = TELNEREXFormOf(theButton);
    var aEmpty = $.grep(aForm.data('telnerex-fields') || [], function (theField) { return theField.required && TELNEREXGetValue(TELNEREXField(aForm, theField.boundFieldName)) === ''; });
    if (aEmpty.length) return TELNEREXMessage(2, 'Inserire un valore per il campo "' + TELNEREXField(aForm, aEmpty[0].boundFieldName).closest('.form-group, .form-check').find('label').first().text() + '"');
    var aData = TELNEREXFormData(aForm);
    aData.BELTEVAN_FORM_VALUES = JSON.stringify(TELNEREXFieldValues(aForm));
    TELNEREXPost(aForm.attr('telnerex-controller'), 'TELNEREXCustomFormExecute', aData, function (r) {
        // data: [server data, success URL]
        if (r.data && r.data[1]) window.location.href = r.data[1];
        else TELNEREXMessage(1, r.message || 'Operazione eseguita');
    });
}

function TELNEREXSetButtons(theForm, theButtons) {
    $.each(theButtons || [], function (i, theButton) {
        var aButton = theForm.find('[telnerex-buttonname="' + theButton.name + '"]');
        aButton.data('telnerex-button', theButton).toggle(theButton.visible !== false).prop('disabled', !!theButton.disabled);
        if (theButton.captionOverride) aButton.text(theButton.captionOverride);
    });
}

function TELNEREXSetAlerts(theForm, theAlerts) {
    $.each(theAlerts || [], function (i, theAlert) {
        var aAlert = theForm.find('[telnerex-alertname="' + theAlert.name + '"]');
        aAlert.removeClass('alert-info alert-warning alert-danger').addClass('alert-' + (theAlert.status || 'info'))
            .html(theAlert.text || '').toggle(!!theAlert.text);
    });
}

function TELNEREXButtonClick(theElement) {
    var aElement = $(theElement), aForm = TELNEREXFormOf(theElement), aButton = aElement.data('telnerex-button') || {};
    if (aButton.question && !confirm(aButton.question)) return;
    var aRun = function () {
        var aRecordId = aForm.attr('telnerex-record-id') || '';
        if (aButton.customFormToOpen) return TELNEREXOpenCustomForm(aButton.customFormToOpen, aButton.customData, aRecordId);
        if (aButton.entityFormToOpen) return TELNEREXOpenPage(aButton.entityFormToOpen, aButton.entityIdToOpen, aRecordId, aButton.parentField, aButton.customData);
        var aData = TELNEREXFormData(aForm);
        aData.BELTEVAN_BUTTON_NAME = aElement.attr('telnerex-buttonname');
        TELNEREXPost(aForm.attr('telnerex-controller'), 'TELNEREXButtonClick', aData, function (r) {
            var aResult = r.data && r.data[0];
            if (!aResult) return;
            TELNEREXMessage(1, aResult.successMessage);
            TELNEREXMessage(2, aResult.warningMessage);
            if (aResult.reloadForm) TELNEREXLoadForm(aForm);
        });
    };
    if (aButton.saveBefore) TELNEREXSaveForm(aForm, false, aRun);
    else aRun();
}

// ---------- workflow ----------

function TELNEREXSetWorkflow(theForm, theStatus) {
    var aBox = theForm.find('.telnerex-workflow');
    aBox.toggle(!!theStatus);
    if (!theStatus) return;
    aBox.find('h4').first().text(theStatus.statusName || '');
    aBox.find('.telnerex-workflowdescription').text(theStatus.statusDescription || '');
    aBox.find('.telnerex-workflowdate').text(theStatus.statusDate || '');
    aBox.find('.telnerex-workflownote').text(theStatus.statusNote || '');
    aBox.find('.telnerex-workflowuser').text(theStatus.userFullName || '');
    aBox.find('.telnerex-workflowinchargetype').text(theStatus.inChargeType || '');
    aBox.find('.telnerex-workflowinchargename').text(theStatus.inChargeName || '');
    aBox.find('.telnerex-workflowincharge').toggle(!!theStatus.inChargeName);
    var aTransitions = aBox.find('.telnerex-workflowtransitions').empty();
    $.each(theStatus.transitions || [], function (i, theTransition) {
        $('<button type="button" class="btn btn-outline-secondary mr-2 mb-2"></button>').text(theTransition.transitionName || theTransition.targetStatusName)
            .attr('title', theTransition.transitionDescription || '').appendTo(aTransitions)
            .click(function () { TELNEREXCreateTransition(theForm, theTransition); });
    });
}

function TELNEREXCreateTransition(theForm, theTransition) {
    var aNote = theTransition.transitionNoteRequired ? prompt('Nota per "' + (theTransition.transitionName || '') + '"') : '';
    if (aNote === null || (theTransition.transitionNoteRequired && !aNote)) return;
    if (!theTransition.transitionNoteRequired && !confirm('Passare a "' + (theTransition.targetStatusName || theTransition.transitionName) + '"?')) return;
    var aData = TELNEREXFormData(theForm);
    $.extend(aData, { BELTEVAN_STATUS_ID: theTransition.targetStatusId, BELTEVAN_WORKFLOW_NOTE: aNote, BELTEVAN_WORKFLOW_ALERT: theTransition.transitionAlert || '' });
    TELNEREXPost(theForm.attr('telnerex-controller'), 'TELNEREXCreateTransition', aData, function () { TELNEREXLoadForm(theForm); });
}

function TELNEREXOpenThreadForm(theButton) {
    var aForm = TELNEREXFormOf(theButton);
    TELNEREXPost(aForm.attr('telnerex-controller'), 'TELNEREXGetThreadInfo', TELNEREXFormData(aForm), function (r) {
        var aThread = r.data[0], aList = $('<ul class="list-group"></ul>');
        $.each(aThread.steps || [], function (i, theStep) {
            $('<li class="list-group-item"></li>').text(theStep.stepDate + ' · ' + theStep.statusName + ' · ' + (theStep.userFullName || '') + (theStep.stepNote ? ' · ' + theStep.stepNote : '')).appendTo(aList);
        });
        TELNEREXModal(aThread.name).find('.modal-body').append(aList);
    });
}

// The change of assignee is a WKF_SREC record under this one.
function TELNEREXOpenTransitionForm(theButton) {
    TELNEREXOpenPage($(theButton).attr('telnerex-controller'), null, TELNEREXFormOf(theButton).attr('telnerex-record-id'));
}

// ---------- data lists ----------

var TELNEREXDataTablesLanguage = {
    search: 'Cerca:', lengthMenu: 'Mostra _MENU_ righe', info: 'Righe _START_-_END_ di _TOTAL_', infoEmpty: 'Nessuna riga',
    infoFiltered: '', zeroRecords: 'Nessuna riga', emptyTable: 'Nessuna riga', processing: 'Caricamento...',
    paginate: { first: 'Prima', last: 'Ultima', next: 'Successiva', previous: 'Precedente' }
};

function TELNEREXInitLists(theTables, theParentRecordId) {
    theTables.each(function () { TELNEREXInitList($(this), theParentRecordId); });
}

// PrepareDatalist: [2, options, columns, child lists, bound forms, custom data, buttons, checks, breadcrumb, parent id, alert].
function TELNEREXInitList(theTable, theParentRecordId) {
    var aController = TELNEREXControllerOf(theTable), aName = theTable.attr('telnerex-datalistname');
    var aInfo = $('.alert[telnerex-datalist-id="' + theTable.attr('id') + '"]');
    var aBar = theTable.data('telnerex-bar');
    if ($.fn.dataTable.isDataTable(theTable)) { theTable.DataTable().destroy(); theTable.empty(); }
    if (aBar) aBar.remove();
    TELNEREXPost(aController, 'TELNEREXPrepareDatalist', { BELTEVAN_DATALIST_NAME: aName, BELTEVAN_PARENT_RECORD_ID: theParentRecordId || '' }, function (r) {
        var d = r.data;
        if (d[0] == 1) { aInfo.text('Elenco disponibile dopo il salvataggio della scheda').show(); return; }
        aInfo.html(d[10] || '').toggle(!!d[10]);
        var aOptions = d[1], aParentId = d[9] || theParentRecordId || '', aCustomData = d[5] || '';
        var aList = { name: aName, controller: aController, options: aOptions, parentId: aParentId, customData: aCustomData, children: d[3] || [] };
        aBar = $('<div class="mb-2 telnerex-datalist-bar"></div>').insertBefore(theTable);
        theTable.data('telnerex-bar', aBar);
        TELNEREXListBar(theTable, aBar, aList, d[6], d[7], d[8]);
        var aColumns = $.map(d[2], function (theColumn) { return { title: theColumn.title, visible: theColumn.visible, className: theColumn.className, width: theColumn.width || null }; });
        if (aOptions.showEditButton || aOptions.showDeleteButton) {
            aColumns.push({ title: '', orderable: false, searchable: false, data: null, className: 'text-nowrap', render: function () {
                return (aOptions.showEditButton ? '<button type="button" class="btn btn-sm btn-outline-primary telnerex-row-edit" title="Apri"><i class="fas fa-pencil-alt"></i></button> ' : '') +
                    (aOptions.showDeleteButton ? '<button type="button" class="btn btn-sm btn-outline-danger telnerex-row-delete" title="Elimina"><i class="fas fa-trash"></i></button>' : '');
            } });
        }
        var aDataTable = theTable.off('xhr.telnerex').on('xhr.dt.telnerex', TELNEREXListPageFailed).DataTable({
            serverSide: true, processing: true, pageLength: aOptions.pageLength || 10, language: TELNEREXDataTablesLanguage, columns: aColumns,
            ajax: { url: '/' + aController + '/TELNEREXGetDatalistPage', type: 'POST', data: function (q) {
                q.BELTEVAN_DATALIST_NAME = aName; q.BELTEVAN_PARENT_RECORD_ID = aParentId; q.BELTEVAN_CUSTOM_DATA = aCustomData;
                q.BELTEVAN_CUSTOM_CHECKS = JSON.stringify(aBar.find('.telnerex-datalist-check:checked').map(function () { return this.value; }).get());
            } }
        });
        theTable.off('click.telnerex').on('click.telnerex', 'tbody tr', function (e) {
            var aRow = aDataTable.row(this).data();
            if (!aRow || $(e.target).closest('a').length) return;
            if ($(e.target).closest('.telnerex-row-edit').length) return TELNEREXOpenListForm(aList, aRow[0]);
            if ($(e.target).closest('.telnerex-row-delete').length) return TELNEREXDeleteRow(aList, aRow[0], aDataTable);
            if (aOptions.enableChildNavigation) return TELNEREXInitList(theTable, aRow[0]);
            $(this).toggleClass('table-active');
            TELNEREXShowChildLists(theTable, aList, aRow[0]);
        });
    });
}

function TELNEREXListBar(theTable, theBar, theList, theButtons, theChecks, theBreadCrumb) {
    if (theList.options.showAddButton)
        $('<button type="button" class="btn btn-sm btn-primary mr-2"><i class="fas fa-plus mr-1"></i>Nuovo</button>').appendTo(theBar).click(function () { TELNEREXOpenListForm(theList, null); });
    $.each(theButtons || [], function (i, theButton) {
        $('<button type="button" class="btn btn-sm mr-2"></button>').addClass('btn-' + (theButton.color || 'info')).attr('title', theButton.toolTip || '')
            .text(theButton.toolTip || theButton.buttonName).appendTo(theBar).click(function () { TELNEREXListButtonClick(theTable, theList, theButton); });
    });
    $.each(theChecks || [], function (i, theCheck) {
        $('<label class="ml-2 mb-0"><input type="checkbox" class="telnerex-datalist-check mr-1"> <span></span></label>').find('input').val(theCheck.checkName).prop('checked', theCheck.isChecked).end()
            .find('span').text(theCheck.caption).end().appendTo(theBar).find('input').change(function () { theTable.DataTable().ajax.reload(); });
    });
    if (theList.options.showBreadCrumb && theBreadCrumb && theBreadCrumb.length) {
        var aCrumbs = $('<ol class="breadcrumb mt-2"></ol>').appendTo(theBar);
        $.each(theBreadCrumb, function (i, theItem) {
            $('<li class="breadcrumb-item"><a href="#"></a></li>').find('a').text(theItem.name).click(function (e) { e.preventDefault(); TELNEREXInitList(theTable, theItem.id); }).end().appendTo(aCrumbs);
        });
    }
}

// PrepareDatalistFormDialog: [target form, its owner field, custom data].
function TELNEREXOpenListForm(theList, theRecordId) {
    TELNEREXPost(theList.controller, 'TELNEREXPrepareDatalistFormDialog', { BELTEVAN_DATALIST_NAME: theList.name, BELTEVAN_PARENT_RECORD_ID: theList.parentId }, function (r) {
        if (r.data[0]) TELNEREXOpenPage(r.data[0], theRecordId, theList.parentId, r.data[1], r.data[2]);
    });
}

function TELNEREXDeleteRow(theList, theRecordId, theDataTable) {
    var aData = { BELTEVAN_DATALIST_NAME: theList.name, BELTEVAN_RECORD_ID: theRecordId, BELTEVAN_PARENT_RECORD_ID: theList.parentId };
    var aDelete = function (theQuestion) {
        if (!confirm(theQuestion || 'Eliminare la riga?')) return;
        TELNEREXPost(theList.controller, 'TELNEREXDeleteRecord', aData, function () { theDataTable.ajax.reload(); });
    };
    if (theList.options.requireSecondConfirmation) TELNEREXPost(theList.controller, 'TELNEREXDeleteSecondConfirmation', aData, function (r) { aDelete(r.data); });
    else aDelete();
}

function TELNEREXListButtonClick(theTable, theList, theButton) {
    var aSelected = theTable.find('tbody tr.table-active').map(function () { return theTable.DataTable().row(this).data()[0]; }).get();
    if (theButton.requireSelectedRow && !aSelected.length) return TELNEREXMessage(2, 'Selezionare una riga');
    if (theButton.questionBeforeExecution && !confirm(theButton.questionBeforeExecution)) return;
    if (theButton.customFormToOpen) return TELNEREXOpenCustomForm(theButton.customFormToOpen, theButton.customData, aSelected[0] || theList.parentId);
    TELNEREXPost(theList.controller, 'TELNEREXCustomDatalistButtonClick', { BELTEVAN_PARENT_RECORD_ID: theList.parentId, BELTEVAN_DATALIST_NAME: theList.name, BELTEVAN_BUTTON_NAME: theButton.buttonName, BELTEVAN_CUSTOM_DATA: theButton.customData || '', BELTEVAN_SELECTED_KEYS: JSON.stringify(aSelected) }, function (r) {
        var aResult = r.data || {};
        TELNEREXMessage(1, aResult.successMessage);
        TELNEREXMessage(2, aResult.warningMessage);
        theTable.DataTable().ajax.reload();
    });
}

// The child lists of an area list, under it, for the row picked.
function TELNEREXShowChildLists(theTable, theList, theRecordId) {
    var aContainer = theTable.closest('.telnerex-datalist-container');
    $.each(theList.children, function (i, theChild) {
        var aChild = aContainer.parent().find('table[telnerex-datalistname="' + theChild + '"]');
        if (!aChild.length) {
            var aId = theTable.attr('id') + '-' + theChild;
            $('<div class="telnerex-datalist-container mt-4"><div class="alert alert-info" style="display:none"></div></div>').find('.alert').attr('telnerex-datalist-id', aId).end()
                .append($('<table class="table table-bordered telnerex-datalist" width="100%" cellspacing="0"></table>').attr({ id: aId, 'telnerex-datalistname': theChild }))
                .insertAfter(aContainer.parent().find('.telnerex-datalist-container').last());
            aChild = $('#' + aId);
        }
        TELNEREXInitList(aChild, theRecordId);
    });
}

// ---------- start ----------

$(function () {
    // The 006 markup's buttons inside a form have no type: nothing here submits a form.
    $(document).on('submit', 'form.telnerex-form, form.telnerex-smartform', function (e) { e.preventDefault(); });
    $('form.telnerex-form').each(function () { TELNEREXLoadForm($(this)); });
    if (!$('form.telnerex-form').length) TELNEREXInitLists($('table.telnerex-datalist'), TELNEREXQuery('parent'));
    $(':input[data-inputmask]').inputmask();
    $('[data-toggle="tooltip"]').tooltip();
});
