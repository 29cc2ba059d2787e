// The answers of a field's change that fill other fields, on the forms of CNT_FPPG, SEG_PROTE and SEG_PRDS: each form with
// its view's script, driven in jsdom as customform.js drives a custom form; the change is answered with the controller's
// data (in the order its method gives the values) and each target field must show its value. Exits non-zero on a failed check.
const assert = require('assert');
const page = require('./page');

const theAmount = '<input type="text" class="form-control telnerex-field telnerex-amountfield" telnerex-fieldname="IMPORTO__IMP" data-inputmask="\'alias\': \'decimal\', \'radixPoint\': \',\', \'groupSeparator\': \'.\', \'autoGroup\': true, \'digits\': 2, \'digitsOptional\': false, \'prefix\': \'€ \', \'placeholder\': \'0\'">';

// theValues: field name -> value the form opens with; the change of theField is answered with theData; theExpected: field
// name -> the value it must then hold (as the save posts it).
function check(theController, theMarkup, theValues, theField, theData, theExpected) {
    const aWindow = page.open('/' + theController + '/' + theController, '<main><form class="telnerex-form" telnerex-controller="' + theController + '">' + theMarkup + '</form></main>', theController);
    const $ = aWindow.$;
    const aFields = Object.keys(theValues).map(n => ({ boundFieldName: n, editable: n == theField, value: theValues[n], serverEvents: n == theField ? 'c' : '' }));
    $.ajax = function (theOptions) {
        const aAction = theOptions.url.split('/')[2];
        const aData = aAction == 'TELNEREXPrepareForm' ? [2, aFields, '', [], [], null, [], true] : { data: theData, fieldName: theField };
        return $.Deferred().resolve({ resultLevel: 1, message: '', data: aData }).promise();
    };
    return new Promise(function (theDone) {
        setTimeout(function () {
            const aForm = $('form');
            aWindow.TELNEREXFormFieldValueChange(aForm.find('[telnerex-fieldname="' + theField + '"]').val('5EED0033-0000-0000-0000-000000000001')[0]);
            setTimeout(function () {
                Object.keys(theExpected).forEach(n => assert.strictEqual(aWindow.TELNEREXGetValue(aForm.find('[telnerex-fieldname="' + n + '"]')), theExpected[n], theController + ' ' + n));
                theDone();
            }, 400);
        }, 100);
    });
}

// A saved payment opens with its stored amount, though the answer given with the form (its order payment's, all matched)
// would make it 0; a save without changes posts that amount.
function saved() {
    const aWindow = page.open('/CNT_FPPG/CNT_FPPG/5EED0000-0000-0000-0000-00000000DDDD', '<main><form class="telnerex-form" telnerex-controller="CNT_FPPG" telnerex-record-id="5EED0000-0000-0000-0000-00000000DDDD">' + theAmount + '</form></main>', 'CNT_FPPG');
    const $ = aWindow.$, aSaves = [];
    $.ajax = function (theOptions) {
        const aAction = theOptions.url.split('/')[2];
        if (aAction == 'TELNEREXSaveForm') aSaves.push(theOptions.data.BELTEVAN_FORM_VALUES);
        const aData = aAction == 'TELNEREXPrepareForm' ? [2, [{ boundFieldName: 'IDOPAG___UID', editable: true, value: '5EED0033-0000-0000-0000-000000000001', serverEvents: 'c' }, { boundFieldName: 'IMPORTO__IMP', editable: true, value: '152,5' }], '', [{ fieldName: 'IDOPAG___UID', data: ['0'] }], [], null, [], true] : ['5EED0000-0000-0000-0000-00000000DDDD'];
        return $.Deferred().resolve({ resultLevel: 1, message: '', data: aData }).promise();
    };
    aWindow.scrollTo = function () { };
    return new Promise(function (theDone) {
        setTimeout(function () {
            aWindow.TELNEREXSaveForm($('form'), false);
            assert.strictEqual(aSaves[0], '[["IDOPAG___UID","5EED0033-0000-0000-0000-000000000001"],["IMPORTO__IMP","152,50"]]');
            theDone();
        }, 100);
    });
}

const theSender = ['ENTDENOM_DNM', 'ENTCOGN__COG', 'ENTNOME__NOM', 'ENTTITOL_TXG', 'ENTINDIR_IND', 'ENTCITTA_CIT', 'PROVINC__TXC', 'ENTCAP___CAP', 'ENTNAZ___NZE'];
const theRecipient = ['AZNDDENM_DNM', 'AZNDSIGL_TXG', 'PERSCOGN_COG', 'PERSNOME_NOM', 'PERSTITO_TXG', 'INDIRIZZ_IND', 'CITTA____CIT', 'PROVINC__TXC', 'CAP______CAP', 'NAZIONE__NZE', 'EMAIL1___EML', 'EMAIL2___EML', 'FAX1_____FAX', 'FAX2_____FAX'];
const theOpened = (theNames, theField) => theNames.reduce((o, n) => (o[n] = '', o), { [theField]: '' });
const theFilled = (theNames, theValues) => theNames.reduce((o, n, i) => (o[n] = theValues[i], o), {});
const aSender = ['Azienda Esempio S.r.l.', null, null, null, 'Via Roma 1', 'Milano', 'MI', '20121', 'Italia'], aRecipient = [null, null, 'Bianchi', 'Luca', null, 'Via Po 2', 'Torino', 'Torino', '10100', 'Italia', 'luca.bianchi@example.com', '', '', ''];

// One form after the other (each loads once its page is ready). The payment's amount: the order payment's suggested
// amount, as the controller formats it.
check('CNT_FPPG', theAmount, { IDOPAG___UID: '', IMPORTO__IMP: '0' }, 'IDOPAG___UID', ['152,5'], { IMPORTO__IMP: '152,50' }).then(() =>
    // The sender, a company, replaces a person's (null: the method gives no surname, name or title for a company).
    check('SEG_PROTE', '', Object.assign(theOpened(theSender, 'ENTCONID_UID'), { ENTCOGN__COG: 'Bianchi', ENTNOME__NOM: 'Luca' }), 'ENTCONID_UID',
        aSender, theFilled(theSender, aSender.map(v => v || '')))).then(() =>
    // The recipient, a person.
    check('SEG_PRDS', '', theOpened(theRecipient, 'DESCONID_UID'), 'DESCONID_UID', aRecipient, theFilled(theRecipient, aRecipient.map(v => v || '')))).then(saved).then(() => console.log('ok'));
