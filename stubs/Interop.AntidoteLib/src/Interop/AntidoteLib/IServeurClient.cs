// Stand-in for Interop.AntidoteLib's IServeurClient: the COM interface through which the Antidote grammar
// checker calls back into the host program (implemented by 022's AntidoteClient). Members as that
// implementer has them.
using System.Runtime.InteropServices;

namespace Interop.AntidoteLib
{
    [ComVisible(true)]
    public interface IServeurClient
    {
        void ActiveApplication();
        void ActiveDocument(long idDoc);
        long DonneDebutSelection(long idDoc, long idZone);
        long DonneFinSelection(long idDoc, long idZone);
        long DonneIdDocumentCourant();
        long DonneIdZoneDeTexte(long id, long indice);
        long DonneIdZoneDeTexteCourante(long id);
        string DonneIntervalle(long idDoc, long idZone, long leDebut, long laFin);
        long DonneLongueurZoneDeTexte(long idDoc, long idZone);
        long DonneNbZonesDeTexte(long id);
        string DonnePolice(long idDoc, long idZone);
        string DonneTitreDocCourant();
        void RemplaceIntervalle(long idDoc, long idZone, long leDebut, long laFin, ref string laChaine);
        void SelectionneIntervalle(long idDoc, long idZone, long leDebut, long laFin);
    }
}
