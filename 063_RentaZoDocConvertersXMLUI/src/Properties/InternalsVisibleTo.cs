using System.Runtime.CompilerServices;

// MuLiXML's XSLT chooser (040, built in RentaZo.DocConverters.MuLiXML) shows its files in this part's TriStateTreeView.
[assembly: InternalsVisibleTo("RentaZo.DocConverters.MuLiXML")]
