// The project template overview page's script (ProjectTemplateData.LoadOverviewScripts); written in its plainest form:
// no part holds it. The page's category headers call these with their header's and content's ids.
function categoryClicked(headerId, contentId) {
    var content = document.getElementById(contentId);
    content.style.display = (content.style.display == 'none') ? '' : 'none';
}
function mouseOver(headerId, contentId) {
    document.getElementById(headerId).style.textDecoration = 'underline';
}
function mouseOut(headerId, contentId) {
    document.getElementById(headerId).style.textDecoration = 'none';
}
