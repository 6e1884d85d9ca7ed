// The base script every page shown in an HtmlPanel starts with: no part held this file; written in its plainest form.
// No page of the program calls a function of it (the panel hands clicks to the page through the document's Click event).
