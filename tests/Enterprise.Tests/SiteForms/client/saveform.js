// A record's form (CNT_FODO) as the site writes it, driven in jsdom as customform.js drives a custom form: the
// controller gives the supplier to a field the user can't edit, and the save posts it back with the rest.
// Exits non-zero on a failed check.
const assert = require('assert');
const page = require('./page');

const theField = (theName) => '<div class="form-group"><label>' + theName + '</label><input type="text" class="form-control telnerex-field" telnerex-fieldname="' + theName + '"></div>';

const aWindow = page.open('/CNT_FODO/CNT_FODO/5EED0000-0000-0000-0000-00000000BBBB', '<main><form class="telnerex-form" telnerex-controller="CNT_FODO" telnerex-record-id="5EED0000-0000-0000-0000-00000000BBBB">' +
    theField('IDFORN___UID') + theField('DATADOC__DTC') + theField('CUSTOM_TIPODOC') + '<button type="button" class="telnerex-button-ok">Ok</button></form></main>');
const $ = aWindow.$, aPosts = [];
const aFields = [
    { boundFieldName: 'IDFORN___UID', editable: false, value: '5EED0033-0000-0000-0000-000000000004' },
    { boundFieldName: 'DATADOC__DTC', editable: true, value: '' },
    { boundFieldName: 'CUSTOM_TIPODOC', editable: true, forceReadOnly: true, value: 'DURC' }];
$.ajax = function (theOptions) {
    const aAction = theOptions.url.split('/')[2];
    aPosts.push({ action: aAction, data: theOptions.data });
    return $.Deferred().resolve({ resultLevel: 1, message: '', data: aAction == 'TELNEREXPrepareForm' ? [2, aFields, 'Documento', [], [], null, [], true] : ['5EED0000-0000-0000-0000-00000000BBBB'] }).promise();
};
aWindow.scrollTo = aWindow.TELNEREXClose = function () { };

setTimeout(function () {
    const aForm = $('form');
    aForm.find('[telnerex-fieldname="DATADOC__DTC"]').val('01/12/2026');
    aWindow.TELNEREXFormOkClicked(aForm.find('.telnerex-button-ok')[0]);
    assert.strictEqual(aPosts[1].action, 'TELNEREXSaveForm');
    assert.strictEqual(aPosts[1].data.BELTEVAN_FORM_VALUES, '[["IDFORN___UID","5EED0033-0000-0000-0000-000000000004"],["DATADOC__DTC","01/12/2026"],["CUSTOM_TIPODOC","DURC"]]');
    console.log('ok');
}, 100);
