// The custom form of CRM_TOOL2 as the site writes it, driven by the scripts the site's layout loads (jQuery, Bootstrap,
// DataTables, Inputmask, telnerex.js, which loads the form once the page is ready) in jsdom; the JSON actions answer
// from the table below and every post is recorded. Exits non-zero on a failed check.
const assert = require('assert');
const page = require('./page');

const theField = (theName, theCaption, theControl) => '<div class="col-md-6"><div class="form-group"><label>' + theCaption + '</label>' + theControl.replace('>', ' telnerex-fieldname="' + theName + '" onchange="TELNEREXFormFieldValueChange(this);">') + '</div></div>';

function open(theRecordId) {
    const aWindow = page.open('/CRM_TOOL2/CRM_TOOL2?data=&id=' + (theRecordId || ''), '<main><form class="telnerex-form telnerex-customform" telnerex-controller="CRM_TOOL2"' + (theRecordId ? ' telnerex-record-id="' + theRecordId + '"' : '') + '><div class="row telnerex-fields">' +
        theField('TIPOARTI_TXC', 'TIPOARTI TXC', '<select class="form-control telnerex-field"></select>') +
        theField('IDPRODOT_UID', 'IDPRODOT UID', '<select class="form-control telnerex-field"></select>') +
        theField('CUSTOM_QUANTITA', 'QUANTITA', '<input type="text" class="form-control telnerex-field">') +
        '</div><button type="button" class="telnerex-button-ok">Ok</button></form></main>');
    const $ = aWindow.$, aPosts = [];
    const aFields = [
        { boundFieldName: 'TIPOARTI_TXC', required: true, editable: true, values: [{ Key: 'LICN', Value: 'Licenza' }, { Key: 'SOTT', Value: 'Abbonamento' }] },
        { boundFieldName: 'IDPRODOT_UID', required: true, editable: true, values: [], parentFields: ['TIPOARTI_TXC'] },
        { boundFieldName: 'CUSTOM_QUANTITA', required: true, editable: true, value: '1', serverEvents: 'c' }];
    const aAnswers = {
        TELNEREXPrepareForm: [2, aFields, 'Aggiungi al carrello', 'Aggiungi al carrello', [], [], []],
        TELNEREXGetComboItems: [[{ Key: 'P1', Value: 'Prodotto' }], null],
        TELNEREXCustomFormExecute: [null, '/CRM/ORDNC']
    };
    $.ajax = function (theOptions) {
        const aAction = theOptions.url.split('/')[2];
        aPosts.push({ action: aAction, data: theOptions.data });
        return $.Deferred().resolve({ resultLevel: 1, message: '', data: aAnswers[aAction] }).promise();
    };
    const aForm = $('form');
    return { $, aForm, aPosts, aWindow };
}

// Without a record, no call names one (an empty id failed every combo and value change); with one, each call names it.
{
    const { $, aForm, aPosts, aWindow } = open(null);
    const aOnRecord = open('5EED0000-0000-0000-0000-00000000AAAA');
    setTimeout(function () {
        aForm.find('[telnerex-fieldname="TIPOARTI_TXC"]').val('LICN').trigger('change');
        aWindow.TELNEREXFormFieldValueChange(aForm.find('[telnerex-fieldname="CUSTOM_QUANTITA"]').val('2')[0]);
        setTimeout(function () {
            assert.deepStrictEqual(aPosts.map(p => p.action), ['TELNEREXPrepareForm', 'TELNEREXGetComboItems', 'TELNEREXGetDataForControlValueChange']);
            aPosts.forEach(p => assert.ok(!('BELTEVAN_RECORD_ID' in p.data), p.action + ' posts a record id'));
            assert.strictEqual(aPosts[1].data.BELTEVAN_PARENT_KEYS, '[["TIPOARTI_TXC","LICN"]]');

            // Ok with the product empty: refused naming its caption, nothing posted; once chosen, the form posts.
            aForm.find('.telnerex-button-ok').each(function () { aWindow.TELNEREXCustomFormOkClicked(this); });
            assert.strictEqual(aPosts.length, 3);
            assert.match($('#telnerex-messages .alert-warning').text(), /^Inserire un valore per il campo "IDPRODOT UID"/);
            aForm.find('[telnerex-fieldname="IDPRODOT_UID"]').val('P1');
            aForm.find('.telnerex-button-ok').each(function () { aWindow.TELNEREXCustomFormOkClicked(this); });
            assert.strictEqual(aPosts[3].action, 'TELNEREXCustomFormExecute');
            assert.strictEqual(aPosts[3].data.BELTEVAN_FORM_VALUES, '[["TIPOARTI_TXC","LICN"],["IDPRODOT_UID","P1"],["CUSTOM_QUANTITA","2"]]');

            assert.strictEqual(aOnRecord.aPosts[0].data.BELTEVAN_RECORD_ID, '5EED0000-0000-0000-0000-00000000AAAA');
            console.log('ok');
        }, 400);
    }, 100);
}
