/*
 * Serializable project metadata: settable arrays of clients, domains, subjects, and source and
 * target language codes, each null until assigned.
 */
using RentaZo.Networking.Common.LanguageTerminal.Data;

namespace RentaZo.Networking.Common.LanguageTerminal
{
  [System.Serializable]
  public class LTProjectMeta
  {
    public LTClient[] Clients { get; set; }

    public LTDomain[] Domains { get; set; }

    public string[] SourceLangCodes { get; set; }

    public LTSubject[] Subjects { get; set; }

    public string[] TargetLangCodes { get; set; }
  }
}
