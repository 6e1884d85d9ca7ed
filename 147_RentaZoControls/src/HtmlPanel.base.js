// The base script every page shown in an HtmlPanel starts with: no part held this file; written in its plainest form.
// Clicks on links reach the page's control through the document's Click event; the tab headers (HtmlTabControl) and the
// show/hide links of the project overview pages call the two functions below.

// Shows (show 1) or hides (show 0) the element with the id.
function toggleDiv(id, show) {
    var e = document.getElementById(id);
    if (e) e.style.display = show ? '' : 'none';
}

// Shows the element with the id if it is hidden (by its style or the "hidden" class), hides it otherwise.
function toggleDiv2(id) {
    var e = document.getElementById(id);
    if (!e) return;
    var hidden = e.style.display == 'none' || (e.style.display == '' && (' ' + e.className + ' ').indexOf(' hidden ') >= 0);
    e.style.display = hidden ? 'block' : 'none';
}
