// A page of the site in jsdom: the markup at its address, the view's own scripts (when a view is named), then the scripts
// the site's layout loads (jQuery, Bootstrap, DataTables, Inputmask, telnerex.js, which loads the form once the page is
// ready). Returns the page's window.
const fs = require('fs');
const path = require('path');
const { JSDOM } = require('jsdom');

const theWebRoot = path.resolve(__dirname, '../../../../Beltevan.WEB.CRM/src/Beltevan.WEB.CRM/Beltevan.WEB.CRM');

exports.open = function (theAddress, theMarkup, theView) {
    const aWindow = new JSDOM(theMarkup, { url: 'http://127.0.0.1:8080' + theAddress, runScripts: 'dangerously' }).window;
    if (theView) (fs.readFileSync(path.join(theWebRoot, 'Views', theView, theView + '.cshtml'), 'utf8').match(/<script>[\s\S]*?<\/script>/g) || []).forEach(s => aWindow.eval(s.replace(/<\/?script>/g, '')));
    ['jquery.min.js', 'bootstrap.bundle.min.js', 'jquery.dataTables.min.js', 'dataTables.bootstrap4.min.js', 'jquery.inputmask.min.js', 'telnerex.js'].forEach(n => aWindow.eval(fs.readFileSync(path.join(theWebRoot, 'Scripts', n), 'utf8')));
    return aWindow;
};
