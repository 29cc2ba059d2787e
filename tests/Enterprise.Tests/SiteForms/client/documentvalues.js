// A document's value (DMS_VADC) as the site writes it, with its view's script, driven in jsdom as saveform.js drives a
// form: the field's server data (its type's code and cardinality) leaves only the input of that type's value showing, on
// opening (a date) and on choosing another field (a text). Exits non-zero on a failed check.
const assert = require('assert');
const page = require('./page');

const theValues = ['VALLINK__TXG', 'VALINTER_ING', 'VALLKDES_TXG', 'VALTESLU_TXX', 'VALFLDES_TXG', 'VALTESTO_TXG', 'VALEMAIL_TXG', 'VALVALUT_IMP', 'VALDATA__DTC', 'VALHTML__TXX', 'VALSINO__SNG'];
const theCell = (theName) => '<div class="col-md-6"><div class="form-group"><label>' + theName + '</label><input type="text" class="form-control telnerex-field" telnerex-fieldname="' + theName + '" onchange="TELNEREXFormFieldValueChange(this);"></div></div>';

const aWindow = page.open('/DMS_VADC/DMS_VADC/5EED0000-0000-0000-0000-00000000CCCC', '<main><form class="telnerex-form" telnerex-controller="DMS_VADC" telnerex-record-id="5EED0000-0000-0000-0000-00000000CCCC"><div class="row telnerex-fields">' +
    '<div class="col-md-6"><div class="form-group"><label>Id Campo</label><select class="form-control telnerex-field" telnerex-fieldname="IDCAMPO__UID" onchange="TELNEREXFormFieldValueChange(this);"></select></div></div>' +
    theValues.map(theCell).join('') + '</div></form></main>', 'DMS_VADC');
const $ = aWindow.$;
const aFields = [{ boundFieldName: 'IDCAMPO__UID', editable: true, required: true, serverEvents: 'c', value: 'SCADENZA', values: [{ Key: 'SCADENZA', Value: 'Scadenza' }, { Key: 'NOTE', Value: 'Note' }] }]
    .concat(theValues.map(n => ({ boundFieldName: n, editable: true, value: '' })));
$.ajax = function (theOptions) {
    const aAction = theOptions.url.split('/')[2];
    const aData = aAction == 'TELNEREXPrepareForm' ? [2, aFields, 'Valore', [{ fieldName: 'IDCAMPO__UID', data: ['5', '0N'] }], [], null, [], true]
        : { fieldName: 'IDCAMPO__UID', data: [theOptions.data.BELTEVAN_CONTROL_VALUE == 'NOTE' ? '1' : '5', '0N'] };
    return $.Deferred().resolve({ resultLevel: 1, message: '', data: aData }).promise();
};
const aShown = () => theValues.filter(n => $('[telnerex-fieldname="' + n + '"]').closest('.col-md-6').css('display') != 'none');

setTimeout(function () {
    assert.deepStrictEqual(aShown(), ['VALDATA__DTC']);
    $('[telnerex-fieldname="IDCAMPO__UID"]').val('NOTE').trigger('change');
    setTimeout(function () {
        assert.deepStrictEqual(aShown(), ['VALTESTO_TXG']);
        console.log('ok');
    }, 500);
}, 100);
